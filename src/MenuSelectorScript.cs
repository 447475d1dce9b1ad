/*
 * Runs the main menu. Button messages log Lumos events and load scenes. Quit runs a coroutine that
 * silences audio and then quits. The Facebook and Twitter buttons show a status box, subscribe a
 * cached handler to the service's Changed event, and start a post. Every state change, including
 * an immediate failure when the service is missing, is then passed to StatusBoxScript together
 * with that same handler.
 */
using UnityEngine;
using System;
using System.Collections;

public class MenuSelectorScript : MonoBehaviour 
{
	public StatusBoxScript m_StatusBox;
	public GameObject m_Buttons;

	/// <summary>
	/// Each delegate is created once, so the same instance is subscribed and passed to
	/// StatusBoxScript on every use.
	/// </summary>
	SocialLayerManagerScript.StateChanged m_FacebookHandler;
	TwitterManagerScript.StateChanged m_TwitterHandler;

	void Awake()
	{
		// Once we've made it this far, we can remove the queue from earlier. 
		IAPManagerScript manager = IAPManagerScript.Instance;
		if (manager != null) 
		{
			manager.IAPEventQueue.RemoveEventHandlers();
		}
		SaveData localSaveData = SaveData.Instance;
		MusicManagerScript.Instance.PlayClip("Main_Menu_Music", MusicManagerScript.SwitchMode.Immediate, true);
	}

	public void OnMessagePlay()
	{
		Lumos.Event ("play");
		// ShowStory is cleared and saved before loading, so the story scene follows Play only the
		// first time.
		if(SaveData.Instance.PlayerData.ShowStory)
		{
			SaveData.Instance.PlayerData.ShowStory = false;
			SaveData.Instance.Save();
			Application.LoadLevel("StoryScene");
		}
		else
		{
			Application.LoadLevel("LevelSelectionScene");
		}
	}

	public void OnMessageStore()
	{
		OnlineStoreSelectorScript.m_ReturnScene = "MenuScene";
		Application.LoadLevel("OnlineStoreSelectorScene");
	}

	public void OnMessageSettings()
	{
		Lumos.Event ("settings");
		Application.LoadLevel("SettingsScene");
	}

	public void OnMessageAbout()
	{
		Lumos.Event ("aboutUs");
		Application.LoadLevel("AboutScene");
	}

	public void OnMessageScore()
	{
		Lumos.Event ("score");
		Application.LoadLevel("ScoreScene");
	}

	public void OnMessageQuit()
	{
		StartCoroutine("CleanupAndQuit");
	}

	public void OnMessageFacebook()
	{
		if(SocialLayerManagerScript.GetInstance() != null)
		{
			m_StatusBox.Show(Localization.Localize("studsPostingToBook"), Localization.Localize("studsPleaseWait"), 20f);

			if(m_FacebookHandler == null)
			{
				m_FacebookHandler = FacebookChanged;
			}

			// A new subscription is added on each press, using the cached delegate.
			SocialLayerManagerScript.GetInstance().Changed += m_FacebookHandler;

			SocialLayerManagerScript.OpenDialog(Localization.Localize("studsCaption"), 
			                                    Localization.Localize("studsShareDescription"), 
			                                    Localization.Localize("studsShareLink"),
			                                    Localization.Localize("studsShareName"),
			                                    null);

		}
		else
		{
			// A missing service is reported through the same status path as a failed request.
			FacebookChanged(SocialLayerManagerScript.RequestState.RS_FAILED);				
		}
	}

	public void OnMessageTwitter()
	{
		if(TwitterManagerScript.GetInstance() != null)
		{
			m_StatusBox.Show(Localization.Localize("studsPostingToTwit"), Localization.Localize("studsPleaseWait"), 20f);

			if(m_TwitterHandler == null)
			{
				m_TwitterHandler = TwitterChanged;
			}

			TwitterManagerScript.GetInstance().Changed += m_TwitterHandler;

			string message = Localization.Localize("studsTweetMessage");
			// DateTime.Now is appended in its default string format.
			message += "\n" + System.DateTime.Now + " ";
			message += Localization.Localize ("studsTwitterAt");

			TwitterManagerScript.Post(message, null);
		}
		else
		{
			TwitterChanged(TwitterManagerScript.RequestState.RS_FAILED);				
		}
	}

	IEnumerator CleanupAndQuit()
	{
		float timeLimit;

		// Music is muted and the audio listener paused at zero volume before quitting.
		MusicManagerScript.Instance.Muted = true;
		AudioListener.pause = true;
		AudioListener.volume = 0.0f;

		// The loop waits roughly half a second, checking in steps of 0.2 seconds.
		timeLimit = Time.time + 0.5f;
		while(timeLimit > Time.time)
		{
			yield return new WaitForSeconds(0.2f);			
		}

		// Kill the coroutines first so we don't need any async callbacks sent to a destroyed object
		StopCoroutine("CleanupAndQuit");

		Application.Quit();
	}

	#region Facebook / Twitter

	private void FacebookChanged(SocialLayerManagerScript.RequestState state)
	{
		// Forwards the state, along with the handler instance, to StatusBoxScript.
		StatusBoxScript.ShowFacebookStatus(m_StatusBox,state, m_FacebookHandler);
	}

	private void TwitterChanged(TwitterManagerScript.RequestState state)
	{
		StatusBoxScript.ShowTwitterStatus(m_StatusBox, state, m_TwitterHandler);
	}

	#endregion
}
