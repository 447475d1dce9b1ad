/*
 * Shows a modal dialog. Show sets the localized title and text, picks the focused button, rebuilds
 * gamepad neighbors, and plays a sound timed to the window's scale tween. Ok and Cancel close the
 * window and send the configured function name to the configured handler object.
 */
using UnityEngine;
using System;

public class QuestionBoxScript : MonoBehaviour 
{
	public GameObject m_Window;
	public UILocalize m_Title;
	public UILocalize m_Text;
	public GameObject m_OkButton;
	public GameObject m_CancelButton;
	public String m_OkButtonFunction;
	public GameObject m_OkButtonMessageHandler;
	public String m_CancelButtonFunction;
	public GameObject m_CancelButtonMessageHandler;
	void Awake()
	{
		Utility.SetVisible(m_Window, false, false);
	}

	public void Show(string titleLocalizationKey, string textLocalizationKey, bool showCancel = true)
	{
		// DisableCollidersScript is re-initialized both when the dialog opens and when it closes.
		DisableCollidersScript.ReInitialize();

		Utility.SetVisible(m_Window, true, true);
		
		m_Title.key = titleLocalizationKey;
		m_Text.key = textLocalizationKey;
		// Gamepad focus starts on Cancel, or on Ok when Cancel is hidden.
		UICamera.selectedObject = showCancel ? m_CancelButton : m_OkButton;

		// When Cancel is hidden, only Ok remains.
		Utility.SetVisible(m_CancelButton, showCancel);
		m_Text.Localize();
		m_Title.Localize();

		if (AssignGamepadButtonsScript.Instance != null) 
		{
	
			AssignGamepadButtonsScript.Instance.ReinitializeNeighbors (true);
		}

		// The sound delay equals the TweenScale duration if one exists, and 0 otherwise.
		float dialogWindowAnimationTime = 0f;
		TweenScale dialogScaleObject = m_Window.GetComponentInChildren<TweenScale>();
		if (dialogScaleObject != null) {
			dialogWindowAnimationTime = dialogScaleObject.duration;
		}
		SoundManagerScript.PlaySound(base.gameObject, SoundManagerScript.SoundType.SHOW_DIALOG, dialogWindowAnimationTime);
	}
	
	private void OnButtonMessageCancel()
	{
		Utility.ResetTweeners(m_Window);
		CloseMyself(m_CancelButtonMessageHandler, m_CancelButtonFunction);
	}
	
	private void OnButtonMessageOk()
	{
		Utility.ResetTweeners(m_Window);
		CloseMyself(m_OkButtonMessageHandler, m_OkButtonFunction);
	}

	private void CloseMyself(GameObject handler, String handlerFunction)
	{
		DisableCollidersScript.ReInitialize();
		
		Utility.SetVisible(m_Window, false, false);		
		// A missing handler is skipped. DontRequireReceiver means no error is raised when the
		// handler lacks that method.
		if(handler) handler.SendMessage(handlerFunction, SendMessageOptions.DontRequireReceiver);
		if(AssignGamepadButtonsScript.Instance != null)
		{
			// Gamepad neighbors are rebuilt after the window hides.
			AssignGamepadButtonsScript.Instance.ReinitializeNeighbors(true);
		}
	}
}
