/*
 * Shows a popup with a title and text, then hides it after a countdown. The two static helpers
 * turn social request states into localized messages and unsubscribe the given handler once a
 * final state arrives. Update runs the countdown, and IsShowing reports whether it is still
 * running.
 */
using UnityEngine;

public class StatusBoxScript : MonoBehaviour
{
	public GameObject m_statusRootGameObject = null;
	public UILabel m_statusTitleLabel = null;
	public UILabel m_statusTextLabel = null;
	public float m_hideTimeDefault = 0f;

	private float m_hideTimeLeft;

	public static void ShowFacebookStatus(StatusBoxScript box, SocialLayerManagerScript.RequestState state, SocialLayerManagerScript.StateChanged handler)
	{
		// Failed, done and not-logged-in end the request. Any other state leaves the handler
		// subscribed and shows nothing.
		if (state == SocialLayerManagerScript.RequestState.RS_FAILED
		    || state == SocialLayerManagerScript.RequestState.RS_DONE
		    || state == SocialLayerManagerScript.RequestState.RS_NOT_LOGGED_IN)
		{
			if (SocialLayerManagerScript.GetInstance() != null)
			{
				SocialLayerManagerScript.GetInstance().Changed -= handler;
			}
			
			// The failed message is the fallback, replaced for done and not-logged-in.
			string messageToDisplay = GameConstants.STRING_FB_FAILED;
			if (state == SocialLayerManagerScript.RequestState.RS_DONE)
			{
				messageToDisplay = GameConstants.STRING_FB_SUCCESSFUL;
			}
			else if (state == SocialLayerManagerScript.RequestState.RS_NOT_LOGGED_IN)
			{
				messageToDisplay = GameConstants.STRING_FB_LOGIN;
			}
			
			box.Show(Localization.Localize(GameConstants.STRING_FB_TITLE), Localization.Localize(messageToDisplay));
		}
	}

	public static void ShowTwitterStatus(StatusBoxScript box, TwitterManagerScript.RequestState state, TwitterManagerScript.StateChanged handler)
	{
		// Only done and not-logged-in are acted on here. Every other state leaves the handler
		// subscribed and shows nothing.
		if (state == TwitterManagerScript.RequestState.RS_DONE
		    || state == TwitterManagerScript.RequestState.RS_NOT_LOGGED_IN)
		{
			if (TwitterManagerScript.GetInstance() != null)
			{
				TwitterManagerScript.GetInstance().Changed -= handler;
			}
			
			string messageToDisplay = GameConstants.STRING_TWIT_FAILED;
			if (state == TwitterManagerScript.RequestState.RS_DONE)
			{
				messageToDisplay = GameConstants.STRING_TWIT_SUCCESSFUL;
			}
			else if (state == TwitterManagerScript.RequestState.RS_FAILED)
			{
				messageToDisplay = GameConstants.STRING_TWIT_TWEETING;
			}
			else
			{
				messageToDisplay = GameConstants.STRING_TWIT_LOGIN;
			}
			
			box.Show(Localization.Localize(GameConstants.STRING_TWIT_TITLE), Localization.Localize(messageToDisplay));
		}
	}

    void Start()
    {
        Utility.SetVisible(m_statusRootGameObject, false);
    }

    void Update()
    {
        // Counts down with Time.deltaTime rather than the game clock. Tweeners are reset before
        // the box is hidden.
        if (m_hideTimeLeft > 0)
        {
            m_hideTimeLeft -= Time.deltaTime;

            if (m_hideTimeLeft <= 0)
            {
                Utility.ResetTweeners(m_statusRootGameObject);
                Utility.SetVisible(m_statusRootGameObject, false);
            }
        }
    }

    public void Show(float time = -1f)
    {
        Utility.SetVisible(m_statusRootGameObject, true);
        // A time of zero or less uses m_hideTimeDefault. If that is also 0, the countdown never
        // runs, so the box stays visible and IsShowing returns false.
        m_hideTimeLeft = (time <= 0f ? m_hideTimeDefault : time);
		
		float duration = 0.0f;
		TweenScale tween = m_statusRootGameObject.GetComponentInChildren<TweenScale>();
		if(tween != null)
		{
			duration = tween.duration;
		}
		
		// The popup sound is given the scale tween's duration, or 0 when there is no TweenScale.
		SoundManagerScript.PlaySound(base.gameObject, SoundManagerScript.SoundType.ST_WindowPopup, duration);
    }

    public void Show(string title, string text, float time = -1f)
    {
        m_statusTitleLabel.text = title;
        m_statusTextLabel.text = text;

        Show(time);
    }

    public bool IsShowing()
    {
        return (m_hideTimeLeft > 0);
    }
}
