/*
 * Fills in a defeat screen when the level reports a loss. Awake finds the Planet1 grid labels and
 * progress bar, hides the medal panel and subscribes to the level's Ended event. LevelEnded writes
 * the results and schedules the medal reveal, and Update shows the panel once game time passes
 * that moment.
 */
using UnityEngine;

public class DefeatScreenScript : MonoBehaviour
{
    public GameObject MedalPanel;
    public UILabel   JamsText;
    public UILabel   TimeText;
    public float     MedalShowDelay;

    private UILabel   m_JamsText;
    private UILabel   m_TimeText;
    private UISprite  m_ProgressBar;
    private LevelScript m_LevelScript;
    private float     m_MedalsShow;
    
    void Awake()
    {
        // Each path is built with the planet number fixed at 1, so these lookups always target the
        // Levels.Planet1.Grid hierarchy.
        var jamsText = Utility.FindGameObject (string.Format ("Levels.Planet{0}.Grid/PhrasesLayout/JamCount", 1));
        m_JamsText = jamsText.GetComponent<UILabel> ();

        var timeText = Utility.FindGameObject (string.Format ("Levels.Planet{0}.Grid/PhrasesLayout/TimerText", 1));
        m_TimeText = timeText.GetComponent<UILabel> ();
        
        m_ProgressBar = GameObject.Find (string.Format ("Levels.Planet{0}.Grid/PhrasesLayout/MissionProgressBar", 1)).GetComponent<UISprite> ();
        
        m_LevelScript = FindObjectOfType (typeof (LevelScript)) as LevelScript;
        // With no LevelScript in the scene nothing subscribes, so LevelEnded is never called and
        // the medal panel stays hidden.
        if (m_LevelScript != null) {
            m_LevelScript.Ended += LevelEnded;
        }
        
        Utility.SetVisible (MedalPanel, false, false);
        // A negative value means no reveal is pending; Update only acts on positive times.
        m_MedalsShow = -1f;
    }

    void Update () 
    {
        if (m_MedalsShow > 0f && GameStateScript.Instance.GameTime () > m_MedalsShow) {
            // Cleared first so the reveal, sound and neighbor rebuild run once per scheduled time.
            m_MedalsShow = -1f;
            Utility.SetVisible (MedalPanel, true);
            SoundManagerScript.PlaySound (gameObject, SoundManagerScript.SoundType.MedalReveal, 0f);
            
            if (AssignGamepadButtonsScript.Instance != null) {
                AssignGamepadButtonsScript.Instance.ReinitializeNeighbors (true);
            }
        }
    }

    public void LevelEnded (LevelScript sender)
    {
        // Only a Lost result fills the screen; any other result leaves the labels, bar and timer
        // untouched.
        if (sender.levelResult == LevelScript.Result.Lost) {
            m_JamsText.text = string.Format ("{0}", sender.NumberOfEnemiesDestroyed);
            m_TimeText.text = string.Format ("{0}", GameStateScript.Instance.initialTime);
            var barScale = m_ProgressBar.transform.localScale;
            // The current x scale is multiplied by the percentage, plus a small floor. At x 200
            // and 0.5 the bar becomes 100.001, and at 0 it stays at 0.001 instead of zero.
            m_ProgressBar.transform.localScale = new Vector3 (0.001f + sender.GetCurrentPercentage () * barScale.x, barScale.y, barScale.z);

            m_MedalsShow = GameStateScript.Instance.GameTime () + MedalShowDelay;
            
            var time = (int)PlayerHomePlanetScript.Instance.LevelTime;           
            // LevelTime is truncated to whole seconds and shown as minutes and seconds, so 125
            // seconds reads 02:05.
            JamsText.text = string.Format ("{0:00}:{1:00}", time / 60, time % 60);
            
            // Shown one higher than CurrentWaveIndex, so wave 0 reads as 1.
            TimeText.text = string.Format ("{0}", sender.CurrentWaveIndex + 1);
            GameStateScript.Instance.stopTooltipDisplay = true;
            MusicManagerScript.Instance.PlayClip ("MusicDefeat", MusicManagerScript.SwitchMode.Immediate, false);
        }
    }

    public void OnMessageRetry()
    {
        Application.LoadLevel (SaveData.Instance.GetSelectedSceneName());
    }

    public void OnMessageBack()
    {
        Application.LoadLevel ("MenuScene");
    }
}
