/*
 * Runs the in-game pause overlay. Awake collects every UITweener present at that moment and hides
 * the overlay. Enter shows the overlay, hides control sets according to the input mode, and pauses
 * through GameStateScript. Resume unpauses, hides the overlay, and restarts every collected
 * tweener. Restart reloads the selected scene, and Back returns to level selection.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class PauseMenuScript : MonoBehaviour 
{
	public GameObject m_PauseRoot;
	public GameObject[] m_LeftHandControls;
	public GameObject[] m_LeftHandGamepadControls;
	public GameObject[] m_RightHandGamepadControls;

	List<UITweener> m_AllTweeners = new List<UITweener>();

	void Awake()
	{
		// FindObjectsOfType returns only active objects, so tweeners activated or created after
		// Awake are not in the list.
		UnityEngine.Object[] tweeners = UnityEngine.Object.FindObjectsOfType( typeof(UITweener) );
		
		foreach(UnityEngine.Object tweener in tweeners)
		{
			m_AllTweeners.Add( (UITweener)tweener );
		}

		Utility.SetVisible(m_PauseRoot, false, false);
	}

	public void OnMessageEnter()
	{
		Utility.SetVisible(m_PauseRoot, true, true);
		SetVisibility();
		GameStateScript.Instance.PrepareToShow();
		GameStateScript.Instance.PauseGame = true; 
		if (AssignGamepadButtonsScript.Instance != null) {
				AssignGamepadButtonsScript.Instance.ReinitializeNeighbors (true);
		}
		SoundManagerScript.PlaySound(base.gameObject, SoundManagerScript.SoundType.FIRE_SIZE, 0);
	}

	public void OnMessageResume()
	{
		// The weapon-pause delay is set before unpausing the game.
		GameStateScript.Instance.SetPauseWeaponSystem(0.2f);
		GameStateScript.Instance.PauseGame = false; 

		Utility.SetVisible(m_PauseRoot, false, false);
		GameStateScript.Instance.PrepareToHide();

		// Re-enabling and resetting each tweener restarts its animation from the beginning.
		foreach(UITweener tweenObject in m_AllTweeners)
		{
			tweenObject.enabled = true;
			tweenObject.Reset();
		}
	}

	public void OnMessageRestart()
	{
		GameStateScript.Instance.SetPauseWeaponSystem(0.2f);
		Application.LoadLevel( SaveData.Instance.GetSelectedSceneName() );
	}

	public void OnMessageBack()
	{
		GameStateScript.Instance.PrepareToHide();
		Application.LoadLevel("LevelSelectionScene");
	}

	private void SetVisibility()
	{
		// In gamepad mode, both gamepad control sets are hidden.
		if(OuyaInputWrapper.UseGamepad)
		{
			foreach(GameObject gameObject in m_LeftHandGamepadControls)
			{
				Utility.SetVisible(gameObject, false);
			}

			foreach(GameObject gameObject in m_RightHandGamepadControls)
			{
				Utility.SetVisible(gameObject, false);
			}
		}
		else
		{
			foreach(GameObject gameObject in m_LeftHandControls)
			{
				Utility.SetVisible(gameObject, false);
			}

			// The lowercased Controls setting picks which gamepad set to hide. If it contains
			// Utility.m_LeftHandControls, the right-hand set is hidden; otherwise the left-hand
			// set is hidden.
			GameObject[] hiddenControls = SaveData.Instance.PlayerData.Controls.ToLowerInvariant().Contains(Utility.m_LeftHandControls) ? m_RightHandGamepadControls : m_LeftHandGamepadControls;
			foreach(GameObject gameObject in hiddenControls)
			{
				Utility.SetVisible(gameObject, false);
			}

			GameObject cubeControlsObject = Utility.FindGameObject("CubeControls");
			if(cubeControlsObject != null)
			{
				// CubeControls is shown only when the setting contains Utility.m_cubeControlCheck.
				// If the object is not found, this step is skipped.
				Utility.SetVisible(cubeControlsObject, SaveData.Instance.PlayerData.Controls.ToLowerInvariant().Contains(Utility.m_cubeControlCheck));
			}
		}		
	}
}
