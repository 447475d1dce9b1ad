using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Normally, to add standard UI sound hooks you would need to drag in a sound effect 
/// to every NGUI button in your scene. Instead, you can use this to automatically add UIButtonSound components,
/// which will play that sound on click and release. 
/// </summary>
public sealed class AddButtonSoundsScript : MonoBehaviour
{
	/* PUBLIC VARIABLES */
	public AudioClip kDefaultButtonPressSound;
	public AudioClip kDefaultButtonRollOverSound;
	public GameObject[] kBlackListedGameObjects;
	
	/* PROTECTED VARIABLES */
	/// <remarks>
	/// We only add sounds to objects programmatically once. If we are dynamically adding
	/// sound components to dynamically spawned objects at a later time, we want to add and not replace
	/// however.
	/// </remarks>
	private HashSet<UIButtonMessage> _buttonMessages = new HashSet<UIButtonMessage>();
	private List<UIButtonSound> _addedComponents = new List<UIButtonSound>();
	private HashSet<GameObject> _gameObjectBlackListHash = new HashSet<GameObject>();
	private static AddButtonSoundsScript privateInstance;
	
	/* PUBLIC METHODS */
	public static AddButtonSoundsScript Instance
	{
		get
		{
			return privateInstance;
		}
	}
	
	/* PRIVATE METHODS */
	
	private void Awake()
	{
		foreach (GameObject ourGameObject in kBlackListedGameObjects)
		{
			_gameObjectBlackListHash.Add(ourGameObject);
		}
		// Set after the blacklist is built; the last instance to wake wins, and OnDestroy clears
		// it, so Instance is null before Awake and after destruction.
		privateInstance = this;
	}

	private void OnEnable()
	{
		// Runs on every enable; buttons already in _buttonMessages are skipped, so only newly
		// found buttons get sounds.
		AddDefaultSoundsToButtons(true);
	}
	
	private void OnDestroy()
	{
		privateInstance = null;
	}
	
	/// <summary>
	/// Call this method after having dynamically added components or objects. This will add sound
	/// effects to only the objects since AddDefaultSoundsToButtons was called.
	/// 
	/// Make sure to set argument to false if you want to add a second sound at a later time for
	/// some reason.
	/// </summary>
	public void AddDefaultSoundsToButtons(bool initialCall = true)
	{
		UIButtonMessage[] ourButtons = (UIButtonMessage[])FindSceneObjectsOfType(typeof(UIButtonMessage));
		foreach (UIButtonMessage ourButton in ourButtons)
		{
			if (_buttonMessages.Contains(ourButton) || _gameObjectBlackListHash.Contains(ourButton.gameObject))
			{
				continue;
			}
			else
			{
				// We want to add, not replace, if not initial call.
				int nextIndex = 0;
				if (!initialCall)
				{
					// Starting past the existing sounds makes the two calls below add new
					// components instead of overwriting existing ones.
					UIButtonSound[] ourButtonSounds = ourButton.transform.GetComponentsInChildren<UIButtonSound>(true);
					nextIndex = ourButtonSounds.Length;
				}
				// Press uses slot nextIndex and release the next: on a button with no
				// UIButtonSound, index 0 adds one and returns 1, then index 1 adds a second and
				// returns 2.
				nextIndex = AddDefaultSoundToButton(nextIndex, ourButton, kDefaultButtonPressSound, UIButtonSound.Trigger.OnPress);
				nextIndex = AddDefaultSoundToButton(nextIndex, ourButton, kDefaultButtonRollOverSound, UIButtonSound.Trigger.OnRelease);
				
				_buttonMessages.Add(ourButton);
			}
		}
	}
	
	/// <summary>
	/// Return value is next available index
	/// </summary>
	private int AddDefaultSoundToButton(int index, UIButtonMessage button, AudioClip defaultSound, UIButtonSound.Trigger trigger)
	{	
		UIButtonSound buttonSound = null;
		UIButtonSound[] buttonSoundList = button.GetComponents<UIButtonSound>();
		
		// Reusing the component at index moves on to index + 1; adding one moves past every
		// component now on the button.
		int retVal = index + 1;
		if (buttonSoundList == null || buttonSoundList.Length <= index)
		{
			buttonSound = button.gameObject.AddComponent<UIButtonSound>();
			if (buttonSoundList == null)
			{
				retVal = 1;
			}
			else
			{
				// This shouldn't happen, but just in case.
				retVal = buttonSoundList.Length + 1;
			}
		}
		else
		{
			buttonSound = buttonSoundList[index];
		}
		
		buttonSound.audioClip = defaultSound;
		buttonSound.trigger = trigger;
		
		// A reused component would otherwise be listed twice.
		if (!_addedComponents.Contains(buttonSound))
		{
			_addedComponents.Add(buttonSound);
		}
		
		return retVal;
	}
}
