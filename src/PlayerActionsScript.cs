/*
 * Drives the player's in-game HUD. It wraps the named weapon and item buttons, keeps their
 * backdrops, icons and hit-test colliders in step with the saved loadout, and turns input messages
 * into weapon, item, fire and camera-turn actions. Awake must run first: it fills the pane lists,
 * builds the six button wrappers in a fixed order and grabs the item count labels, which Start and
 * the message handlers then index directly. Update runs gesture turning and the time-trial clock
 * only while the game state is Regular and the level has no result.
 */
using UnityEngine;
using System.Collections.Generic;

public class PlayerActionsScript : MonoBehaviour {
	public GameObject uiCanvasForOuya;
	public GameObject uiCanvasForDesktop;
	public UISlider EnergyBar;
	public bool     haveTimeTrial = false;
	public UILabel  TimeTrialTimer;
	public UILocalize WavesGui;
	public UILabel		  WavesGuiCount;
	// Private
	private UISlicedSprite  weapon1ButtonSprite;
	private UISlicedSprite  weapon2ButtonSprite;
	private UISlicedSprite  weapon3ButtonSprite;
	private UISlicedSprite  item1ButtonSprite;
	private UISlicedSprite  item2ButtonSprite;
	private PlayerInputScript playerInput;

	//----------------------------------
	public class GUIButtonWrapper {
		// Handles the UI for each button as well as all actions (if applicable)
		public delegate void ButtonActivated();
		public delegate void ButtonReleased();

		public GameObject 	   GUIButton;
		public UISlicedSprite  GUIButtonBackdrop;
		public UISprite	       GUIIconSprite;
		public Collider        ColliderForHitTests;
		public string	       ActiveSprite;
		public string	       InactiveSprite;

		private ButtonActivated ButtonActivatedDelegate;
		private ButtonReleased  ButtonReleasedDelegate;

		/// <summary>
		/// Looks up the button by name and takes its collider. The BACKDROP and WEAPONICON children
		/// are optional, so either sprite field stays null when its child is missing, and later
		/// code checks for that.
		/// </summary>
		public GUIButtonWrapper(string name, string _ActiveSprite, string _inactiveSprite) {
			this.GUIButton = Utility.FindGameObject(name);
			this.ActiveSprite = _ActiveSprite;
			this.InactiveSprite = _inactiveSprite;
			this.ColliderForHitTests = this.GUIButton.collider;

			Transform tmpTransform = this.GUIButton.transform.FindChild("BACKDROP");
			if (tmpTransform != null) {
				this.GUIButtonBackdrop = tmpTransform.gameObject.GetComponent<UISlicedSprite>();
			}

			tmpTransform = this.GUIButton.transform.FindChild("WEAPONICON");
			if (tmpTransform != null) {
				this.GUIIconSprite = tmpTransform.gameObject.GetComponent<UISprite>();
			}
		}

		/// <summary>
		/// These custom accessors put subscriptions into the private delegate fields that
		/// SetActiveState invokes.
		/// </summary>
		public event ButtonActivated Activated {
			add {
				this.ButtonActivatedDelegate += value;
			}
			remove {
				this.ButtonActivatedDelegate -= value;
			}
		}

		public event ButtonReleased Released {
			add {
				this.ButtonReleasedDelegate += value;
			}
			remove {
				this.ButtonReleasedDelegate -= value;
			}
		}

		/// <summary>
		/// True shows ActiveSprite at 0.66 alpha and raises Activated; false shows InactiveSprite
		/// at 0.1 alpha and raises Released. The event is raised whenever handlers are attached,
		/// even if there is no backdrop or the state did not change.
		/// </summary>
		public void SetActiveState(bool state) {
			if (this.GUIButtonBackdrop != null) {
				this.GUIButtonBackdrop.spriteName = state ? this.ActiveSprite : this.InactiveSprite;
				this.GUIButtonBackdrop.alpha = state ? 0.66f : 0.1f;
			}
			
			if (state && ButtonActivatedDelegate != null) {
				this.ButtonActivatedDelegate();
			} else if (!state && ButtonReleasedDelegate != null) {
				this.ButtonReleasedDelegate();
			}
		}

    }
	//----------------------------------

	private List<GUIButtonWrapper>			  FloatingGUIButtons		= new List<GUIButtonWrapper>();
	/// <summary>
	/// Maps each button's collider back to its wrapper. Dictionary.Add throws if two buttons share
	/// a collider or a collider is null, which would stop Awake partway.
	/// </summary>
	private Dictionary<Collider, GUIButtonWrapper> GUIButtonWrapperForCollider = new Dictionary<Collider, GUIButtonWrapper>();

	/// <summary>
	/// Quadrants A and B go in this list and C and D in the next; EnableDisableOuyaPanes switches
	/// the children of each list as a group.
	/// </summary>
	private List<GameObject>		OuyaPanesA		= new List<GameObject>();
	private List<GameObject>		OuyaPanesB		= new List<GameObject>();
	/// <summary>
	/// Objects tagged TIMETRIALHUD, shown or hidden together by EnableDisableUIElements.
	/// </summary>
	private List<GameObject>		UIElements		= new List<GameObject>();
	private List<GameObject>		UIComponents	= new List<GameObject>();
	
	// Used to track how many items are left to see which buttons need to be hidden or whatnot
	private UILabel[] mItemLabels;

	//----------------------------------

	private string 	Weapon1Spritename = OuyaImageResourceNames.ButtonO;
	private string	Weapon1SpritenameInactive = OuyaImageResourceNames.ButtonBlack;
	private string 	Weapon2Spritename = OuyaImageResourceNames.ButtonU;
	private string	Weapon2SpritenameInactive = OuyaImageResourceNames.ButtonBlack;
	private string 	Weapon3Spritename = OuyaImageResourceNames.ButtonY;
	private string	Weapon3SpritenameInactive = OuyaImageResourceNames.ButtonBlack;
	private string	Weapon4Spritename = OuyaImageResourceNames.ButtonBlack;
	private string	Weapon4SpritenameInactive = string.Empty;
	/// <summary>
	/// Set in Awake from the saved controls text. It enables camera turning in Update and shows the
	/// boost button in place of weapons 5 and 6.
	/// </summary>
	private bool	HaveGestures;
	/// <summary>
	/// Passed as the new state to EnableDisableUIElements; OnButtonHideOuya flips it.
	/// </summary>
	private bool	HideHUD = false;

	/// <summary>
	/// Held-direction flags. The turn messages set them, the release messages clear them, and
	/// Update turns them into a rotation speed.
	/// </summary>
	private bool left;
	private bool right;
	
	//----------------------------------
	
	private static PlayerActionsScript instance;
	
	/// <summary>
	/// Awake sets this with no duplicate check, so it refers to the last component to wake.
	/// </summary>
	public static PlayerActionsScript Instance {
		get {
			return instance;
		}
	}
	
	void Awake() {
		instance = this;
		
		// At start, always disable the gizmo GameObjects
		// NOTE, this is because I was forced to enable them just to see their effect
		// in the inspector
		Utility.SetVisible(uiCanvasForOuya, true, true);
		
		// Collects the time-trial HUD objects before EnableDisableUIElements uses them below. A
		// tag lookup does not find objects that are inactive at this point.
		UnityEngine.GameObject[] gameObjects = GameObject.FindGameObjectsWithTag("TIMETRIALHUD");
		UIElements.AddRange(gameObjects);

		OuyaPanesA.Add(Utility.FindGameObject("OuyaHUDQuadrantA"));
		OuyaPanesA.Add(Utility.FindGameObject("OuyaHUDQuadrantB"));
		OuyaPanesB.Add(Utility.FindGameObject("OuyaHUDQuadrantC"));
		OuyaPanesB.Add(Utility.FindGameObject("OuyaHUDQuadrantD"));

		// Hide the OUYA panes for both if not using OUYA
		if (OuyaInputWrapper.UseGamepad) {
			// With a gamepad, weapons 1 to 3 all use the same backdrop sprite with an empty
			// inactive name. All panes are switched off, as are the weapon 5, weapon 6 and boost
			// buttons.
			Weapon1Spritename = OuyaImageResourceNames.ButtonBlack;
			Weapon2Spritename = OuyaImageResourceNames.ButtonBlack;
			Weapon3Spritename = OuyaImageResourceNames.ButtonBlack;
			Weapon1SpritenameInactive = string.Empty;
			Weapon2SpritenameInactive = string.Empty;
			Weapon3SpritenameInactive = string.Empty;
			EnableDisableOuyaPanes(false, false, false, false);
		} else {
			// Setup the OUYA UI TOGGLE stuff
			HideHUD	= false;
			// Both flags come from substring matches on the lower-cased saved Controls text.
			// Quadrants A and B show on the first match and C and D otherwise; HaveGestures swaps
			// the weapon 5 and 6 buttons for the boost button.
			bool isOuya = (SaveData.Instance.PlayerData.Controls.ToLowerInvariant().Contains("ouya"));
			bool haveOuyaRay = !isOuya;
			HaveGestures = SaveData.Instance.PlayerData.Controls.ToLowerInvariant().Contains("ifms");
			EnableDisableOuyaPanes(isOuya, haveOuyaRay, !HaveGestures, HaveGestures);
			GameObject viewOuyaUI = Utility.FindChildByName(uiCanvasForOuya, "VIEW_OUYA_UI", true);
			if (viewOuyaUI != null) {
				Utility.SetVisible(viewOuyaUI, false, true);
			}
			Utility.SetVisible(uiCanvasForDesktop, false, true);
		}

		// HideHUD is false in both branches, so the tagged time-trial elements start with state
		// false.
		EnableDisableUIElements(HideHUD);

		// Setup elements here
		string tmprouletteNumber = string.Empty;
		// The suffix is empty, so each lookup asks for a name with a trailing underscore, such as
		// OUYA_UI_Weapon1_. Insertion order fixes the indices used everywhere else: 0 to 2 are
		// weapon slots, 3 and 4 are item slots, and 5 shows the selected weapon. The fourth and
		// fifth buttons share the Weapon4 sprite names, and the sixth has none.
		GUIButtonWrapper tmpButton = new GUIButtonWrapper(string.Format("OUYA_UI_Weapon1_{0}", tmprouletteNumber), Weapon1Spritename, Weapon1SpritenameInactive);
		FloatingGUIButtons.Add(tmpButton);
		tmpButton = new GUIButtonWrapper(string.Format("OUYA_UI_Weapon2_{0}", tmprouletteNumber), Weapon2Spritename, Weapon2SpritenameInactive);
		FloatingGUIButtons.Add(tmpButton);
		tmpButton = new GUIButtonWrapper(string.Format("OUYA_UI_Weapon3_{0}", tmprouletteNumber), Weapon3Spritename, Weapon3SpritenameInactive);
		FloatingGUIButtons.Add(tmpButton);
		tmpButton = new GUIButtonWrapper(string.Format("OUYA_UI_Weapon4_{0}", tmprouletteNumber), Weapon4Spritename, Weapon4SpritenameInactive);
		FloatingGUIButtons.Add(tmpButton);
		tmpButton = new GUIButtonWrapper(string.Format("OUYA_UI_Weapon5_{0}", tmprouletteNumber), Weapon4Spritename, Weapon4SpritenameInactive);
		FloatingGUIButtons.Add(tmpButton);
		tmpButton = new GUIButtonWrapper(string.Format("OUYA_UI_Weapon6_{0}", tmprouletteNumber), string.Empty, string.Empty);
		FloatingGUIButtons.Add(tmpButton);
		
		foreach (GUIButtonWrapper button in FloatingGUIButtons) {
			GUIButtonWrapperForCollider.Add(button.ColliderForHitTests, button);
		}
		
		// Grab the labels for item counter
		mItemLabels = new UILabel[2];
		// Indices 0 and 1 line up with ItemSystemScript's equipment slots. UpdateGUIDataForItems
		// indexes this array by slot, so it expects at most two slots.
		mItemLabels[0] = Utility.FindChildByName(uiCanvasForOuya, "Item1Count", false).GetComponent<UILabel>();
		mItemLabels[1] = Utility.FindChildByName(uiCanvasForOuya, "Item2Count", false).GetComponent<UILabel>();

		// Grab children of ui canvas for future use
		Utility.CollectWidgets(uiCanvasForOuya.transform, ref UIComponents);

		playerInput = GetComponent<PlayerInputScript>(); 
		
		/// ------------------------------------------------------------
		// Finalize GUI code
		/// ------------------------------------------------------------
		// Update the wrappers for the gui
		GUIEnableOuyaButtonOverlays();
		
		//If we have a time trial for this planet
		//show the timer
		Utility.SetVisible(TimeTrialTimer.gameObject, haveTimeTrial, true);
	}

	/// <summary>
	/// The planet's Update calls this every frame with its health fraction, and the value goes to
	/// the slider unclamped.
	/// </summary>
	public void EnergyChanged(float energyNormalized) {
		this.EnergyBar.sliderValue = energyNormalized;
	}

	private void EnableUIComponents(bool newState) {
		foreach (GameObject uiComponent in UIComponents) {
			NGUITools.SetActive(uiComponent, newState);
		}
	}

	/// <summary>
	/// Start runs after every Awake, so the wrappers and labels already exist. It refreshes the
	/// weapon highlights, resets item buttons 3 and 4 to inactive, then refreshes the item counts.
	/// </summary>
	void Start() {
		UpdateGUIDataForWeapons();
		UpdateGUIDataForBoosting();
		UpdateGUIDataForItems();
	}

	private void Update() {
		// Nothing below runs outside the Regular state or once the level has a result, so turning
		// and the timer freeze then.
		if (GameStateScript.Instance.CurrentState != GameStateScript.GameState.Regular) {
			return;
		}
		if (LevelScript.Instance.levelResult != LevelScript.Result.None) {
			return;
		}
	
		if (HaveGestures && PlayerHomePlanetScript.Instance != null && !GameStateScript.Instance.PauseGame) {
			// Check the cameras left/right
			float turn = 0f;
			// Each held direction adds 0.25 with opposite signs: left alone gives 0.25, right
			// alone -0.25, and both or neither give 0. The speed is sent every frame, so releasing
			// a direction stops the turn.
			if (left) {
				turn += 0.25f;
			}
			
			if (right) {
				turn -= 0.25f;
			}
			
			GamePlayCamera.Instance.SetRotationSpeed(turn);
		}

		if (haveTimeTrial) {
			// Shows elapsed level time to one decimal; for example, game time 75.36 with a start
			// of 12.0 shows 63.4.
			TimeTrialTimer.text = string.Format("{0:F1}", GameStateScript.Instance.GameTime() - LevelScript.Instance.LevelStartTime);
		}
	}

	// OUYA Joystick Button-Select callbacks TURN THIS OUYA UI THING OFF
	public void OnButtonHideOuya () {
		// Each press flips the state and reapplies it to every tagged element.
		HideHUD = !HideHUD;
		EnableDisableUIElements(HideHUD);
	}
	
	/// <summary>
	/// While paused, a press forces the fire flag off instead of setting it, so firing never starts
	/// during a pause.
	/// </summary>
	public void OnMessageFire () {
		// Check if we're pausing
		if (GameStateScript.Instance.PauseGame) {
			GameStateScript.Instance.FireWeapons = false;
			return;
		}
		GameStateScript.Instance.FireWeapons = true;
	}

	/// <summary>
	/// Both branches clear the flag, so a release always stops firing.
	/// </summary>
	public void OnMessageFireRelease() {
		// Check if we're pausing
		if (GameStateScript.Instance.PauseGame) {
			GameStateScript.Instance.FireWeapons = false;
			return;
		}
		GameStateScript.Instance.FireWeapons = false;
	}
	
	/// <summary>
	/// Ignored while paused. Active weapon index 0 pairs with saved slot 1. The saved selection is
	/// written before the refresh because UpdateGUIDataForWeapons reads WeaponPrimarySelected for
	/// button 5.
	/// </summary>
	public void OnMessageWeapon1 () {
		if (GameStateScript.Instance.PauseGame) {
			return;
		}
		
		WeaponSystemScript.Instance.SetActivePrimaryWeapon(0);
		SaveData.Instance.PlayerData.WeaponPrimarySelected = SaveData.Instance.PlayerData.WeaponPrimarySlot_1;
		UpdateGUIDataForWeapons();
	}
	
	public void OnMessageWeapon2 () {
		if (GameStateScript.Instance.PauseGame) {
			return;
		}
		
		WeaponSystemScript.Instance.SetActivePrimaryWeapon(1);
		SaveData.Instance.PlayerData.WeaponPrimarySelected = SaveData.Instance.PlayerData.WeaponPrimarySlot_2;
		UpdateGUIDataForWeapons();
	}
	
	public void OnMessageWeapon3 () {
		if (GameStateScript.Instance.PauseGame) {
			return;
		}
		
		WeaponSystemScript.Instance.SetActivePrimaryWeapon(2);
		SaveData.Instance.PlayerData.WeaponPrimarySelected = SaveData.Instance.PlayerData.WeaponPrimarySlot_3;
		UpdateGUIDataForWeapons();
	}
	
	/// <summary>
	/// Activates equipment slot 0, then refreshes the count labels, which hide any slot that is now
	/// null.
	/// </summary>
	public void OnMessageItem1() {
		if (GameStateScript.Instance.PauseGame) {
			return;
		}

		ItemSystemScript.Instance.ActivateItem(0);
		UpdateGUIDataForItems();
	}

	public void OnMessageItem2() {
		if (GameStateScript.Instance.PauseGame) {
			return;
		}

		ItemSystemScript.Instance.ActivateItem(1);
		UpdateGUIDataForItems();
	}

	//Used to update the LocalizedGUI item soPlayer knows what wave they starting on
	public void AttackWaveLaunched(AttackWaveScript sender) {
		// Right-aligns the wave label at x 20, keeping its y and z, and relocalizes it with the
		// UI_WAVES key. The count shows the wave one-based in three digits: index 4 gives 005.
		UILabel waveText = WavesGui.GetComponent<UILabel>();
		waveText.pivot = UIWidget.Pivot.Right;
		Vector3 tempPosition = waveText.transform.localPosition;
		waveText.transform.localPosition = new Vector3(20.0f, tempPosition.y, tempPosition.z);

		WavesGui.GetComponent<UILabel>().pivot = UIWidget.Pivot.Right;
		WavesGui.key = "UI_WAVES";
		WavesGui.Localize();
		WavesGuiCount.text = string.Format("{0:000}", sender.AttackWaveIndex + 1);
	}

	// Used to rotate the camera when playing in portrait mode
	// Left/Right/Release messages can be sent from either gamecamera/attackwavescript/planetscript WHEN player "lands" on a planet
	public void OnMessageTurnLeft () {
		if (GameStateScript.Instance.PauseGame) {
			return;
		}
		left = true;
	}
	
	public void OnMessageTurnRight () {
		if (GameStateScript.Instance.PauseGame) {
			return;
		}
		right = true;
	}
	
	/// <summary>
	/// The release handlers skip the pause check, so a direction held when a pause begins can still
	/// be cleared.
	/// </summary>
	public void OnMessageTurnLeftRelease () {
		left = false;
	}
	
	public void OnMessageTurnRightRelease() {
		right = false;
	}
	
	//----------------------------------
	
	private void UpdateGUIDataForItems() {
		// Go through the items and determine if we only have 1 1 1 or 0
		for (int i = 0; i < ItemSystemScript.Instance.equipmentSlots.Length; i++) {
			// Equipment slot i drives label i. An empty slot hides its label, and a filled one
			// shows Number in three digits: 7 gives 007.
			xsd_ct_Equipment equipment = ItemSystemScript.Instance.equipmentSlots[i];
			bool active = (equipment != null);
			Utility.SetVisible(mItemLabels[i].gameObject, active, true);
			if (active) {
				mItemLabels[i].text = string.Format("{0:000}", equipment.Number);
			}
		}
	}
	
	/// <summary>
	/// The A and B states apply to the children of each pane list. The weapon 5, weapon 6 and boost
	/// buttons are found by exact name through GameObject.Find, which only finds active objects.
	/// </summary>
	private void EnableDisableOuyaPanes(bool newStateA, bool newStateB, bool visibleWeapon5And6, bool visibleBoost) {
		foreach (GameObject pane in OuyaPanesA) {
			NGUITools.SetActiveChildren(pane, newStateA);
		}
		
		foreach (GameObject pane in OuyaPanesB) {
			NGUITools.SetActiveChildren(pane, newStateB);
		}

		GameObject weapon5Button = GameObject.Find("OUYA_UI_Weapon5");
		GameObject weapon6Button = GameObject.Find("OUYA_UI_Weapon6");
		GameObject boostButton = GameObject.Find("OUYA_UI_Boost");
		
		Utility.SetVisible(weapon5Button, visibleWeapon5And6, true);
		Utility.SetVisible(weapon6Button, visibleWeapon5And6, true);
		Utility.SetVisible(boostButton, visibleBoost, true);
	}
	
	public void UpdateGUIDataForWeapons() {
		// Only the three weapon buttons are highlighted. Exactly one of them is active, the one
		// matching GetDefaultWeaponIndex().
		for (int i=0; i < 3; i++) {
			FloatingGUIButtons[i].SetActiveState(i == WeaponSystemScript.Instance.GetDefaultWeaponIndex());
		}

		// Button 5 is refreshed with ignoreActiveCheck true, so its backdrop and collider stay
		// enabled even when the selected weapon has no icon.
		UpdateWeaponGUIForIndex(SaveData.Instance.FindWeaponPrimarySlot(SaveData.Instance.PlayerData.WeaponPrimarySelected), 5, true);
	}
	
	private void UpdateGUIDataForBoosting() {
		// Only 3..5 (4) need to be cycled if 4 is holding a boost or passive
		for (int i = 3; i < 5; i++) {
			// Passing false shows the inactive sprite at low alpha and raises Released on each of
			// the two item buttons.
			FloatingGUIButtons[i].SetActiveState(false);
		}
	}
	
	private void GUIEnableOuyaButtonOverlays() {
		// Filled weapon slots are packed to the front. With slots 1 and 3 set and slot 2 empty,
		// slot 1 goes to button 0, slot 3 to button 1, and the while loop clears button 2. Item
		// slots keep buttons 3 and 4.
		int slotId = 0;
		if (!string.IsNullOrEmpty(SaveData.Instance.PlayerData.WeaponPrimarySlot_1)) {
			UpdateWeaponGUIForIndex(SaveData.Instance.FindWeaponPrimarySlot(SaveData.Instance.PlayerData.WeaponPrimarySlot_1), slotId++, false);
		}

		if (!string.IsNullOrEmpty(SaveData.Instance.PlayerData.WeaponPrimarySlot_2)) {
			UpdateWeaponGUIForIndex(SaveData.Instance.FindWeaponPrimarySlot(SaveData.Instance.PlayerData.WeaponPrimarySlot_2), slotId++, false);
		}

		if (!string.IsNullOrEmpty(SaveData.Instance.PlayerData.WeaponPrimarySlot_3)) {
			UpdateWeaponGUIForIndex(SaveData.Instance.FindWeaponPrimarySlot(SaveData.Instance.PlayerData.WeaponPrimarySlot_3), slotId++, false);
		}

		while (slotId < 3) {
			UpdateWeaponGUIForIndex(null, slotId++, false);
		}

		UpdateWeaponGUIForIndex(SaveData.Instance.FindItemSlot(SaveData.Instance.PlayerData.ItemSlot_1), 3, false);
		UpdateWeaponGUIForIndex(SaveData.Instance.FindItemSlot(SaveData.Instance.PlayerData.ItemSlot_2), 4, false);
		UpdateWeaponGUIForIndex(SaveData.Instance.FindWeaponPrimarySlot(SaveData.Instance.PlayerData.WeaponPrimarySelected), 5, true);
	}
	
	private void UpdateWeaponGUIForIndex(xsd_ct_Equipment equipment, int weaponSlotIndex, bool ignoreActiveCheck = false) {
		// The icon is the garage entry's silhouette id. A null equipment, a missing entry or an
		// empty id leaves the name empty. That hides the icon and, unless ignoreActiveCheck is
		// true, disables the backdrop and the collider so the button cannot be hit.
		GUIButtonWrapper target = FloatingGUIButtons[weaponSlotIndex];
		
		// Make sure we have an active passive or boost on the first indexes
		// Note that we can still have an empty sprite and have an active... this will just disable the 'glowing' background
		string spritename = string.Empty;
		if (equipment != null) {
			xsd_ct_GarageSlot tmpEntry = GameData.Instance.GetGarageEntry(equipment.Id);
			if (tmpEntry != null) {
				spritename = tmpEntry.IconSilhouetteId;
			}
		}
		bool activeSprite = !string.IsNullOrEmpty(spritename);
		if (target.GUIIconSprite != null) {
			target.GUIIconSprite.enabled = activeSprite;
			target.GUIIconSprite.spriteName = spritename;
			if (activeSprite) {
				Utility.ScaleSprite(ref target.GUIIconSprite, false);
			}
		}
		
		if (target.GUIButtonBackdrop != null) {
			target.GUIButtonBackdrop.enabled = activeSprite || ignoreActiveCheck;
		}

		target.ColliderForHitTests.enabled = activeSprite || ignoreActiveCheck;
	}
	
	// toggle Ouya UI
	private void EnableDisableUIElements(bool newState) {
		foreach (GameObject element in UIElements) {
			Utility.SetVisible(element, newState, true);
		}
	}
}
