/*
 * Turns keyboard and gamepad input into player actions each frame. Awake fills KeyCommands with
 * key-to-action-name pairs, registers threshold state for two analog axes, maps the stick axes for
 * player one and copies the navigation keys and axis names onto UICamera. Start then attaches
 * those keys to matching buttons under UIRelated, so it relies on Awake having run first. Update
 * drives camera rotation from the right stick's X axis, steps the weapon index when the
 * weapon-change axis crosses its thresholds, and steers radar deployment from the left stick's
 * direction.
 */
using UnityEngine;
using System.Collections.Generic;

public class PlayerInputScript : MonoBehaviour
{
	public GameObject [] UIRelated;
	public UICamera UICamera;
    public KeyCode RightKey;
    public KeyCode LeftKey;
    public KeyCode UpKey;
    public KeyCode DownKey;
    public KeyCode FireKey;
    public string LeftStickX;
    public string LeftStickY;
    public string RightStickX;
    public string VerticalAxisName;
    public string HorizontalAxisName;
    public string ChangeWeaponAxisName;
    private const float RightStickDeadZone = 0.25f;
    private const float LeftStickDeadZone = 0.5f;
	private const float LeftStickMoveEpsilon = 0.25f;
    public PlayerActionsScript playerActions;
	private const float LeftStickMoveUpperMax = 4f / 3f;
	private const float LeftStickMoveLowerMax = 4f / 3f;

	/// <summary>
	/// Values are action names that CreateUIKeyBindings looks up as child object names; several
	/// keys may share one action.
	/// </summary>
	public Dictionary<KeyCode, string> KeyCommands = new Dictionary<KeyCode, string>();

	/// <summary>
	/// Only axes registered through CreateAxis answer the IsGamepadAxis queries; any other name
	/// reads as false or 0.
	/// </summary>
	private Dictionary<string, AxisValues> axes = new Dictionary<string, AxisValues>();

	/// <summary>
	/// Per-axis thresholds plus the in-or-out state from the previous query, which lets callers
	/// detect the frame a threshold is crossed.
	/// </summary>
	private class AxisValues
	{
		public string AxisName;
		public bool IsLowerState;
		public bool IsUpperState;
		public float LowerValue;
		public float UpperValue;
	}

	/// <summary>
	/// Reports whether the axis reads above UpperValue. With oneShot it is true only on the first
	/// call after crossing: readings 0.3, 0.6, 0.7 against 0.5 give false, true, false. Without
	/// oneShot it is true on every call above the threshold. Every call stores the new state, so
	/// all callers of one axis share it.
	/// </summary>
	public bool IsGamepadAxisDown(string axisName, bool oneShot)
	{
		if (string.IsNullOrEmpty(axisName))
		{
			return false;
		}

		if (!axes.ContainsKey(axisName))
		{
			return false ;
		}

		AxisValues axisValues = axes[axisName];
		float result = OuyaInputWrapper.GetAxis ( axisName );
		bool prevIsUpperState = axisValues.IsUpperState;
		axisValues.IsUpperState = result > axisValues.UpperValue;
		return axisValues.IsUpperState && (!prevIsUpperState || !oneShot);
	}

	/// <summary>
	/// Mirror of IsGamepadAxisDown for readings below LowerValue, tracked in its own flag so both
	/// directions can be edge-detected independently.
	/// </summary>
	public bool IsGamepadAxisUp(string axisName, bool oneShot)
	{
		if (string.IsNullOrEmpty(axisName))
		{
			return false;
		}
		
		if (!axes.ContainsKey(axisName))
		{
			return false ;
		}
		
		AxisValues axisValues = axes[axisName];
		float result = OuyaInputWrapper.GetAxis ( axisName );
		bool prevIsLowerState = axisValues.IsLowerState;
		axisValues.IsLowerState = result < axisValues.LowerValue;
		return axisValues.IsLowerState && (!prevIsLowerState || !oneShot);
	}

	/// <summary>
	/// Despite the name, returns the raw axis value rather than a bool, gated only on the axis
	/// being registered.
	/// </summary>
	public float IsGamepadAxisPressed(string axisName)
	{
		if ( string.IsNullOrEmpty ( axisName ) )
		{
			return 0.0f;
		}

		if ( !axes.ContainsKey ( axisName ) )
		{
			return 0.0f ;
		}

		return OuyaInputWrapper.GetAxis ( axisName );
	}

	/// <summary>
	/// Ignores empty names and keeps the first registration of a name, so later calls cannot change
	/// its thresholds.
	/// </summary>
	private void CreateAxis(string name, float lowerValue, float upperValue)
	{
		if (string.IsNullOrEmpty(name))
		{
			return;
		}

		if (axes.ContainsKey(name))
		{
			return;
		}

		AxisValues axisValues = new AxisValues()
									{
										AxisName = name, 
										UpperValue = upperValue, 
										LowerValue = lowerValue
									};

		axes.Add(name, axisValues);
	}
	
    // Use this for initialization
    void Awake()
    {
        // These keys are offsets from FireKey in the KeyCode enum. Dictionary.Add throws on a
        // repeated key, so none of them may equal another or any of the keyboard keys added below.
        KeyCommands.Add(FireKey, Utility.METHOD_PLAYERACTIONS_FIREWEAPON);
        KeyCommands.Add(FireKey + 2, Utility.METHOD_PLAYERACTIONS_ACTIVATEMISSILE);
        KeyCommands.Add(FireKey + 3, Utility.METHOD_PLAYERACTIONS_MANUALREPAIR);
        KeyCommands.Add(FireKey + 7, Utility.METHOD_PLAYERACTIONS_ACTIVATESHIELD);
        KeyCommands.Add(FireKey + 1, Utility.METHOD_PLAYERACTIONS_TOGGLEAUTOAIM);

		// Weapon change fires past ±0.5 and camera rotation past ±0.25, the same magnitude as the
		// RightStickDeadZone that Update subtracts.
		CreateAxis ( ChangeWeaponAxisName, -LeftStickDeadZone, LeftStickDeadZone );
		CreateAxis ( RightStickX, -LeftStickMoveEpsilon, LeftStickMoveEpsilon );

		OuyaInputWrapper.SetAxisMap(RightStickX, OuyaAxis.AXIS_RS_X, OuyaSDK.OuyaPlayer.player1);
		OuyaInputWrapper.SetAxisMap(LeftStickX, OuyaAxis.AXIS_LS_X, OuyaSDK.OuyaPlayer.player1);
		OuyaInputWrapper.SetAxisMap(LeftStickY, OuyaAxis.AXIS_LS_Y, OuyaSDK.OuyaPlayer.player1);
		OuyaInputWrapper.SetAxisMap(ChangeWeaponAxisName, OuyaAxis.AXIS_RS_Y, OuyaSDK.OuyaPlayer.player1);

		KeyCommands.Add ( KeyCode.Return, Utility.METHOD_PLAYERACTIONS_FIREWEAPON ) ;
		KeyCommands.Add ( KeyCode.Alpha1, Utility.METHOD_PLAYERACTIONS_ACTIVATEMISSILE ) ;
		KeyCommands.Add ( KeyCode.Alpha2, Utility.METHOD_PLAYERACTIONS_MANUALREPAIR ) ;
		KeyCommands.Add ( KeyCode.P, Utility.METHOD_PLAYERACTIONS_ACTIVATESHIELD ) ;
		KeyCommands.Add ( KeyCode.O, Utility.METHOD_PLAYERACTIONS_TOGGLEAUTOAIM ) ;

		// set the rotation keys:
		UICamera.keyRight = RightKey;
		UICamera.keyLeft = LeftKey;
		UICamera.keyUp = UpKey;
		UICamera.keyDown = DownKey;
		UICamera.horizontalAxisName = HorizontalAxisName;
		UICamera.verticalAxisName = VerticalAxisName;
    }

	private void Start()
	{
		CreateUIKeyBindings();
	}
    
	/// <summary>
	/// Creates the UI key bindings for all objects in the UIRelated array.
	/// </summary>
	private void CreateUIKeyBindings()
	{
		// Each action is bound on the first UIRelated object that has a child named after it, and
		// the break stops the search there. An existing binding with keyCode 0 is reused before a
		// new component is added, so the fire action, reached by two keys, ends up with two
		// bindings.
		foreach (KeyValuePair<KeyCode, string> entry in KeyCommands)
		{
			foreach (GameObject uiObject in UIRelated)
			{
				GameObject foundChild = Utility.FindChildByName(uiObject, entry.Value, false);
				if (foundChild == null) continue;

				bool keyFound = false;
				UIButtonKeyBinding[] keyBindings = foundChild.GetComponents<UIButtonKeyBinding>();
				foreach (UIButtonKeyBinding keyBinding in keyBindings)
				{
					if (keyBinding.keyCode != 0) continue;

					keyBinding.keyCode = entry.Key;
					keyFound = true;
					break;
				}

				if (!keyFound)
				{
					UIButtonKeyBinding newBinding = foundChild.gameObject.AddComponent<UIButtonKeyBinding>();
					newBinding.keyCode = entry.Key;
				}

				break;
			}
		}
	}

    // Update is called once per frame
    void Update()
    {
		float RotateDelta = 0.0f;
		// The index before any change; comparing against it decides both the sound and the GUI
		// refresh.
		int prevWeaponID = WeaponSystemScript.Instance.GetDefaultWeaponIndex();
		int nextWeaponID = prevWeaponID;
		if ( GameStateScript.Instance.PauseGame )
		{
			// While paused the camera stops, weapon change is skipped, and the left stick below is
			// still read.
			GamePlayCamera.Instance.SetRotationSpeed ( 0.0f ) ;
		}
		else
		{
			// While a touch rotation is in progress, the camera speed is left as the touch code
			// set it.
			if ( !InputRotateScript.successfulTouch )
			{
				if ( IsGamepadAxisDown ( RightStickX, false ) || IsGamepadAxisUp ( RightStickX, false ) )
				{
					float stickX = OuyaInputWrapper.GetAxis ( RightStickX ) ;

					// Shifts the reading toward zero by the dead zone and scales it by 4/3, so
					// full deflection maps back to 1. Speed then grows exponentially: 1.0 gives
					// magnitude 0.5, a reading just past 0.25 gives about 0.05, and 0.625 becomes
					// 0.5 and then roughly 0.16, negated by the sign.
					stickX += ( ( stickX < 0.0f ) ? RightStickDeadZone : -RightStickDeadZone ) ;
					stickX *= 4.0f / 3.0f ;
					float sign = Mathf.Sign ( stickX ) ;
					float fabs = Mathf.Abs ( stickX ) ;

					RotateDelta = -sign * 0.5f * Mathf.Pow ( 10.0f, fabs ) / 10.0f ;
				}

				// Set on every unpaused, untouched frame, so a centred stick resets the speed to
				// zero.
				GamePlayCamera.Instance.SetRotationSpeed ( RotateDelta ) ;
			}

			// One-shot checks: holding the stick changes the weapon once, and it must return
			// inside ±0.5 before it can fire again.
			if ( IsGamepadAxisDown ( ChangeWeaponAxisName, true ) )
			{
				nextWeaponID++ ;
			}

			if ( IsGamepadAxisUp ( ChangeWeaponAxisName, true ) )
			{
				nextWeaponID-- ;
			}

			if ( nextWeaponID != prevWeaponID )
			{
				SoundManagerScript.PlaySound ( gameObject, SoundManagerScript.SoundType.MenuPop ) ;
			}

			// SetActivePrimaryWeapon may reject the new id, so the id is read back before deciding
			// whether to enable the weapon.
			WeaponSystemScript.Instance.SetActivePrimaryWeapon ( nextWeaponID ) ;
			int weaponID = WeaponSystemScript.Instance.GetDefaultWeaponIndex();
			if ( weaponID != prevWeaponID )
			{
				playerActions.UpdateGUIDataForWeapons ( ) ;
			}
		}

		if ( OuyaInputWrapper.UseGamepad )
		{
			// get the left stick positions, and apply to the position of the player
			// we need a magnitude greater than the dead zone, and add the dead zone for a full range of movement
			float leftStickX = OuyaInputWrapper.GetAxis ( LeftStickX ) ;
			float leftStickY = OuyaInputWrapper.GetAxis ( LeftStickY ) ;
			const float LeftStickThreshold = RightStickDeadZone ;
			// The threshold is tested on each axis alone, so (0.6, 0.1) passes. The shift then
			// gives (0.35, 0), and normalizing yields (1, 0).
			if ( Mathf.Abs ( leftStickX ) > LeftStickThreshold || Mathf.Abs ( leftStickY ) > LeftStickThreshold )
			{
				// Same dead-zone shift as the camera, but only the direction matters because the
				// vector is normalized before use; an axis within the dead zone goes to zero.
				leftStickX += ( ( leftStickX < 0.0f ) ? Mathf.Min ( LeftStickThreshold, -leftStickX ) : -Mathf.Min ( LeftStickThreshold, leftStickX ) ) ;
				leftStickX *= LeftStickMoveLowerMax ;
				leftStickY += ( ( leftStickY < 0.0f ) ? Mathf.Min ( LeftStickThreshold, -leftStickY ) : -Mathf.Min ( LeftStickThreshold, leftStickY ) ) ;
				leftStickY *= LeftStickMoveLowerMax ;
				Vector2 leftStickPos = new Vector2 ( leftStickX, leftStickY ) ;
				leftStickPos.Normalize ( ) ;
				RadarControlScript.Instance.TriggerDeployment ( leftStickPos.x, leftStickPos.y ) ;
			}
			else
			{
				// Runs on every gamepad frame in which both axes rest inside the threshold.
				RadarControlScript.Instance.ClearLeftPos ( ) ;
			}
		}
    }
}
