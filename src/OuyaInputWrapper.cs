using UnityEngine;

/// <summary>
/// The game's gamepad wrapper. The game does not run on an Ouya here: the Ouya store is off, and a
/// gamepad is in use only when the input device reports a joystick. Axes and keys are read from
/// Input by name.
/// </summary>
public static class OuyaInputWrapper
{
	public static bool OuyaEnabled
	{
		get { return false; }
	}

	public static bool UseGamepad
	{
		get { return Input.GetJoystickNames().Length > 0; }
	}

	/// <summary>
	/// Without an Ouya controller there is nothing to map: the axis is read by its name.
	/// </summary>
	public static void SetAxisMap(string axisName, OuyaAxis axis, OuyaSDK.OuyaPlayer player)
	{
	}

	public static float GetAxis(string axisName)
	{
		return Input.GetAxis(axisName);
	}

	public static bool GetKeyDown(KeyCode key)
	{
		return Input.GetKeyDown(key);
	}
}
