using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Normally, to add color changes to UIButtons you would need to drag in UILabels/Colors and UISlicedSprites/Colors.
/// Instead, you can use this to automatically add UIButtonColor and UIButtonSlicedSpriteColor components.
/// </summary>
public sealed class AddSelectionColorToButtonsScript : MonoBehaviour
{
	/* PUBLIC VARIABLES */

	public bool kAddLabels;
	public bool kAddSprites;
	
	public string kSpriteNameBlackList;
	public GameObject[] kBlackListedGameObjects;

	public float kDelayBeforeChange = 0.2f;
	
	public Color enabledLabelColor;
	public Color disabledLabelColor;
	public Color pressedLabelColor;
	public float tweenLabelSpeed;
	
	public Color enabledSpriteColor;
	public Color disabledSpriteColor;
	public Color pressedSpriteColor;
	public float tweenSpriteSpeed;

	/* PROTECTED VARIABLES */
	private GameObject _previouslySelectedObject;
	private UICamera _theCamera;

	/// <remarks>
	/// For Gamepad input.
	/// </remarks>
	private bool _deselectedAtStart;
	private float _delayStartTime;

	private List<UILabel> _labels = new List<UILabel>();
	private List<UISlicedSprite> _sprites = new List<UISlicedSprite>();

	/// <summary>
	/// List of keys that will select a new UI element;
	/// These are defined in the UICamera properties, so we need to read through 
	/// all UICameras in the scene.
	/// </summary>
	private List<KeyCode> _uiKeysToCheck = new List<KeyCode>();

	/// <remarks>
	/// We only add selection colors to objects programmatically once. If we are dynamically adding
	/// color components to dynamically spawned objects at a later time, we want to add and not replace
	/// however.
	/// </remarks>
	private HashSet<GameObject> _gameObjectBlackListHash = new HashSet<GameObject>();
	private HashSet<UIButton> _uiButtons = new HashSet<UIButton>();
	private HashSet<UIButtonColor> _uiButtonColors = new HashSet<UIButtonColor>();
	
	/// <summary>
	/// Singleton
	/// </summary>
	public static AddSelectionColorToButtonsScript Instance
	{
		get
		{
			return privateInstance;
		}
	}
	
	/* PRIVATE METHODS */
	
	private void Awake()
	{
		// Instance holds the last script to wake; it is never cleared here.
		privateInstance = this;

		_gameObjectBlackListHash.Clear();
		foreach (GameObject ourGameObject in kBlackListedGameObjects)
		{
			_gameObjectBlackListHash.Add(ourGameObject);
		}
		
		// Gamepad
		_deselectedAtStart = false;
		// Colours are added in the editor or when the gamepad is used; otherwise
		// _deselectedAtStart makes Start clear the selection.
		bool shouldAddColors = true;
		if (!OuyaInputWrapper.UseGamepad)
		{
			shouldAddColors = false;
			_deselectedAtStart = true;
		}
		
		// Test
		if (Application.isEditor)
		{
			shouldAddColors = true;
		}

		if (shouldAddColors)
		{
			AddSelectionColorsToButtons();
		}

		// Collects next and previous keys from every UICamera; KeyCode.None is skipped, and the
		// same key may be listed twice, which only repeats a check.
		UICamera[] uiCameras = (UICamera[])FindObjectsOfType(typeof(UICamera));
		foreach (UICamera ourCamera in uiCameras)
		{
			if(ourCamera.nextKey != KeyCode.None)
			{
				_uiKeysToCheck.Add(ourCamera.nextKey);
			}
			if(ourCamera.previousKey != KeyCode.None)
			{
				_uiKeysToCheck.Add(ourCamera.previousKey);
			}
		}
	}
	
	private void Start()
	{
		// Remembered as the fallback target when no earlier selection can be restored.
		_previouslySelectedObject = UICamera.selectedObject;
		_theCamera = UICamera.currentCamera;
		
		// Gamepad
		if (_deselectedAtStart)
		{
			UICamera.selectedObject = null;
		}
		// Navigation keys are ignored until this time, e.g. 0.2 seconds after Start with the
		// default kDelayBeforeChange.
		_delayStartTime = Time.time + kDelayBeforeChange;
	}
	
	private void Update()
	{
		// Mouse use drops the selection, except on UIInput or UIPopupList objects, so a focused
		// text field or open list keeps it.
		if (UICamera.MouseUsed)
		{
			// There is also a controller script that removes selection when the mouse is moved,
			// so this shouldn't normally be necessary.
			if (UICamera.selectedObject != null)
			{
				UIInput uInput = UICamera.selectedObject.GetComponent<UIInput>();
				UIPopupList uPopupList = UICamera.selectedObject.GetComponent<UIPopupList>();
				if (uInput == null && uPopupList == null)
				{
					UICamera.selectedObject = null;
				}
			}
		}

		// With nothing selected, a navigation key press restores the last selection.
		if (UICamera.selectedObject == null)
		{
			if (Time.time > _delayStartTime)
			{
				bool foundKeyPress = false;
				foreach (KeyCode uiKey in _uiKeysToCheck)
				{
					// Reassigned on every pass; the break keeps the first true result.
					foundKeyPress = uiKey != KeyCode.None && OuyaInputWrapper.GetKeyDown(uiKey);
					if (foundKeyPress)
					{
						break;
					}
				}
				if (foundKeyPress)
				{
					// Do NOT use "lastHoveredObject" here! It will select the wrong thing due to how
					// NGUI hit checks are actually being done!!
					GameObject recentlySelectedObject = UICamera.previousNonNullSelection;
					// A destroyed or inactive previous selection falls back to the object selected
					// at Start.
					if (recentlySelectedObject == null || !NGUITools.GetActive(recentlySelectedObject))
					{
						recentlySelectedObject = _previouslySelectedObject;
					}
					if (recentlySelectedObject != null)
					{
						UIInput uiInput = recentlySelectedObject.GetComponent<UIInput>();
						UISlider uiSlider = recentlySelectedObject.GetComponent<UISlider>();
						if (uiInput != null || uiSlider != null)
						{
							// For input fields and sliders, NGUI is told to ignore the mouse until
							// it next moves.
							UICamera.ignoreMouseUntilMovement = true;
						}
					}
					UICamera.selectedObject = recentlySelectedObject;
				}
			}
		}
	}

	/// <summary>
	/// Applies the disabled colors to all handled labels and sprites and restarts the selection delay.
	/// </summary>
	public void SetLabelPressState()
	{
		foreach (UILabel label in _labels)
		{
			// Only labels and sprites already registered by the Add methods are recoloured; before
			// those run, this only restarts the delay.
			label.color = disabledLabelColor;
		}

		foreach (UISlicedSprite sprite in _sprites)
		{
			sprite.color = disabledSpriteColor;
		}

		_delayStartTime = Time.time + kDelayBeforeChange;
	}

	/// <summary>
	/// This adds selection colours, not sounds; UIButtons are handled before UIButtonColors.
	/// </summary>
	public void AddSelectionColorsToButtons()
	{
		AddToUIButtons();
		AddToUIButtonColors();
	}
	
	/// <summary>
	/// Adds selection colors to the UIButtons in the scene that have not been handled yet.
	/// </summary>
	private void AddToUIButtons()
	{
		UIButton[] ourButtons = (UIButton[])FindSceneObjectsOfType(typeof(UIButton));
		foreach (UIButton ourButton in ourButtons)
		{
			if (_uiButtons.Contains(ourButton))
			{
				continue;
			}
			else
			{
				// One counter for labels and sprites, so each gets its own UIButton slot: with two
				// labels and one sprite, slot 0 reuses the existing UIButton and slots 1 and 2 are
				// added.
				int nextIndex = 0;

				UILabel[] uiLabels = ourButton.transform.GetComponentsInChildren<UILabel>(true);
				// Inactive children are included, since GetComponentsInChildren is called with
				// true.
				if (kAddLabels && uiLabels != null)
				{
					foreach (UILabel uiLabel in uiLabels)
					{
						if (_gameObjectBlackListHash.Contains(uiLabel.gameObject))
						{
							continue;
						}

						nextIndex = AddSelectionColorToButton(nextIndex, ourButton, uiLabel.gameObject, enabledLabelColor, disabledLabelColor, pressedLabelColor, tweenLabelSpeed);
						_labels.Add(uiLabel);
					}
				}

				UISlicedSprite[] uiSprites = ourButton.transform.GetComponentsInChildren<UISlicedSprite>(true);
				if (kAddSprites && uiSprites != null)
				{
					foreach (UISlicedSprite uiSprite in uiSprites)
					{
						if (_gameObjectBlackListHash.Contains(uiSprite.gameObject))
						{
							continue;
						}

						// Exclude background sprites.
						if (!string.IsNullOrEmpty(kSpriteNameBlackList) && uiSprite.gameObject.name.Contains(kSpriteNameBlackList))
						{
							continue;
						}

						nextIndex = AddSelectionColorToButton(nextIndex, ourButton, uiSprite.gameObject, enabledSpriteColor, disabledSpriteColor, pressedSpriteColor, tweenSpriteSpeed);
						_sprites.Add(uiSprite);
					}
				}
				
				// Marked even when no label or sprite was added, so later calls never revisit this
				// button.
				_uiButtons.Add(ourButton);
			}
		}
	}
	
	/// <summary>
	/// Return value is next available index
	/// </summary>
	private int AddSelectionColorToButton(int index, UIButton button, GameObject overrideTextColorObject, Color normalColor, Color disabledColor, Color pressedColor, float tweenSpeed)
	{	
		UIButton uiButton = null;
		UIButton[] uiButtons = button.GetComponents<UIButton>();
		
		int retVal = index + 1;
		// Past the last existing UIButton a new one is added; returning Length + 1 keeps the next
		// call adding as well.
		if (uiButtons == null || uiButtons.Length <= index)
		{
			uiButton = button.gameObject.AddComponent<UIButton>();
			if (uiButtons == null)
			{
				retVal = 1;
			}
			else
			{
				// This shouldn't happen, but just in case.
				retVal = uiButtons.Length + 1;
			}
		}
		else
		{
			uiButton = uiButtons[index];
		}
		
		uiButton.overrideTextColorObject = overrideTextColorObject;
		uiButton.enabledOverrideTextColor = normalColor;
		uiButton.disabledOverrideTextColor = disabledColor;
		// Every added component copies the scanned button's base colour, so all slots start from
		// the same colour.
		uiButton.defaultColor = button.defaultColor;
		uiButton.pressedOverrideTextColor = pressedColor;
		uiButton.tweenOverridePressedSpeed = tweenSpeed;
		// Reused components that were switched off are turned back on.
		uiButton.enabled = true;
		
		return retVal;
	}
	
	/// <summary>
	/// Adds selection colors to the UIButtonColors in the scene that have not been handled yet.
	/// </summary>
	private void AddToUIButtonColors()
	{
		UIButtonColor[] ourButtons = (UIButtonColor[])FindObjectsOfType(typeof(UIButtonColor));
		foreach (UIButtonColor ourButton in ourButtons)
		{
			if (_uiButtonColors.Contains(ourButton))
			{
				continue;
			}
			else
			{
				// Same slot scheme as AddToUIButtons, for UIButtonColor components, without a
				// pressed colour.
				int nextIndex = 0;

				UILabel[] uiLabels = ourButton.transform.GetComponentsInChildren<UILabel>(true);
				if (kAddLabels && uiLabels != null)
				{
					foreach (UILabel uiLabel in uiLabels)
					{
						if (_gameObjectBlackListHash.Contains(uiLabel.gameObject))
						{
							continue;
						}

						nextIndex = AddSelectionColorToButton(nextIndex, ourButton, uiLabel.gameObject, enabledLabelColor, disabledLabelColor, tweenLabelSpeed);
						_labels.Add(uiLabel);
					}
				}

				UISlicedSprite[] uiSprites = ourButton.transform.GetComponentsInChildren<UISlicedSprite>(true);
				if (kAddSprites && uiSprites != null)
				{
					foreach (UISlicedSprite uiSprite in uiSprites)
					{
						if (_gameObjectBlackListHash.Contains(uiSprite.gameObject))
						{
							continue;
						}

						// Exclude background sprites.
						if (!string.IsNullOrEmpty(kSpriteNameBlackList) && uiSprite.gameObject.name.Contains(kSpriteNameBlackList))
						{
							continue;
						}

						nextIndex = AddSelectionColorToButton(nextIndex, ourButton, uiSprite.gameObject, enabledSpriteColor, disabledSpriteColor, tweenSpriteSpeed);
						_sprites.Add(uiSprite);
					}
				}

				// Tracked apart from _uiButtons, so this pass skips only the objects it has
				// handled itself.
				_uiButtonColors.Add(ourButton);
			}
		}
	}
	
	/// <summary>
	/// Return value is next available index
	/// </summary>
	private int AddSelectionColorToButton(int index, UIButtonColor button, GameObject overrideTextColorObject, Color normalColor, Color disabledColor, float tweenSpeed)
	{	
		UIButtonColor uiButton = null;
		UIButtonColor[] uiButtons = button.GetComponents<UIButtonColor>();
		
		int retVal = index + 1;
		if (uiButtons == null || uiButtons.Length <= index)
		{
			uiButton = button.gameObject.AddComponent<UIButtonColor>();
			if (uiButtons == null)
			{
				retVal = 1;
			}
			else
			{
				// This shouldn't happen, but just in case.
				retVal = uiButtons.Length + 1;
			}
		}
		else
		{
			uiButton = uiButtons[index];
		}
		
		uiButton.overrideTextColorObject = overrideTextColorObject;
		uiButton.enabledOverrideTextColor = normalColor;
		uiButton.disabledOverrideTextColor = disabledColor;
		uiButton.defaultColor = button.defaultColor;
		uiButton.tweenOverridePressedSpeed = tweenSpeed;
		uiButton.enabled = true;
		
		return retVal;
	}

	/* STATIC VARIABLES */

	private static AddSelectionColorToButtonsScript privateInstance;
}
