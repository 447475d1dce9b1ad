/*
 * Runs the level-selection screen. The arrow handlers step the saved selected world left or right
 * through SaveData.GetNextWorld, then UpdateWorld refreshes the arrows, star rating, gamepad focus
 * and heading. Each level button maps to a zero-based index, which SetLevel stores on the selected
 * world's save record before loading "PreLevel". The store button records this scene as the return
 * target before leaving.
 */
using UnityEngine;
using System;

public class LevelSelectionScript : MonoBehaviour 
{
	public UIButton m_WorldLeft;	
	public UIButton m_WorldRight;
	public UILabel m_Worldname;
	public StarRatingScript m_StarRating;

	void Awake()
	{
		// Music starts in Awake, which runs before Start's first UpdateWorld.
		MusicManagerScript.Instance.PlayClip("Jungle_Level_Select_Music", MusicManagerScript.SwitchMode.Immediate, true);
	}
		
	void Start()
	{
		UpdateWorld();
	}

	public void OnMessageStory()
	{
		Application.LoadLevel("StoryScene");
	}

	public void OnMessageStore()
	{
		OnlineStoreSelectorScript.m_ReturnScene = "LevelSelectionScene";
		Application.LoadLevel("OnlineStoreSelectorScene");
	}

	public void OnMessageWorldLeft()
	{
		// An empty or null result means no world lies in that direction. The selection then stays
		// unchanged, but UpdateWorld still runs.
		string leftWorld = SaveData.Instance.GetNextWorld(-1);

		if(!String.IsNullOrEmpty(leftWorld))
		{
			SaveData.Instance.PlayerData.SelectedWorld = leftWorld;
		}

		UpdateWorld();
	}	

	public void OnMessageWorldRight()
	{
		string rightWorld = SaveData.Instance.GetNextWorld(1);

		if(!String.IsNullOrEmpty(rightWorld))
		{			
			SaveData.Instance.PlayerData.SelectedWorld = rightWorld;
		}

		UpdateWorld();
	}	

	/// <summary>
	/// Button names count from 01, while level indices count from 0.
	/// </summary>
	public void OnMessageLevel_01()
	{
		SetLevel(0);
	}

	public void OnMessageLevel_02()
	{
		SetLevel(1);
	}

	public void OnMessageLevel_03()
	{
		SetLevel(2);
	}

	public void OnMessageLevel_04()
	{
		SetLevel(3);
	}

	public void OnMessageLevel_05()
	{
		SetLevel(4);
	}

	public void OnMessageLevel_06()
	{
		SetLevel(5);
	}

	public void OnMessageLevel_07()
	{
		SetLevel(6);
	}

	public void OnMessageLevel_08()
	{
		SetLevel(7);
	}

	public void OnMessageLevel_09()
	{
		SetLevel(8);
	}

	public void OnMessageLevel_10()
	{
		SetLevel(9);
	}	

	public void OnMessageBack()
	{
		Application.LoadLevel("MenuScene");
	}

	private void UpdateWorld()
	{
		string previousWorld = SaveData.Instance.GetNextWorld(-1);
		string nextWorld = SaveData.Instance.GetNextWorld(1);

		// An arrow is hidden when there is no world in its direction.
		Utility.SetVisible(m_WorldLeft.gameObject, !String.IsNullOrEmpty(previousWorld));
		Utility.SetVisible(m_WorldRight.gameObject, !String.IsNullOrEmpty(nextWorld));
		m_StarRating.UpdateStars();

		// Gamepad neighbors are rebuilt after the arrow visibility changes, so navigation matches
		// the arrows that are shown.
		if (AssignGamepadButtonsScript.Instance != null) {
				AssignGamepadButtonsScript.Instance.ReinitializeNeighbors (false);
		}
		// If focus rests on an arrow that was just hidden, it moves to the opposite arrow.
		if (UICamera.selectedObject == m_WorldLeft.gameObject && String.IsNullOrEmpty (previousWorld)) {
				UICamera.selectedObject = m_WorldRight.gameObject;
		}
		if (UICamera.selectedObject == m_WorldRight.gameObject && String.IsNullOrEmpty (nextWorld)) {
				UICamera.selectedObject = m_WorldLeft.gameObject;
		}

		System.String worldHeading = Localization.Localize("studsWorldName"); 
		String selectedWorld = SaveData.Instance.PlayerData.SelectedWorld;
		// The localized heading sits on the first line and the world name on the second.
		m_Worldname.text = worldHeading + "\n" + selectedWorld ;

	}

	private void SetLevel(int levelIndex)
	{
		SaveData localSaveData = SaveData.Instance;

		String selectedWorld = localSaveData.PlayerData.SelectedWorld;
		xsd_ct_WorldInfo worldSave = localSaveData.GetWorld(selectedWorld);

		// Without a save record for the selected world, the click does nothing and the scene stays
		// loaded.
		if(worldSave == null)
		{
			return;
		}
			
		worldSave.SelectedLevel = levelIndex;
		Application.LoadLevel("PreLevel");
	}
}
