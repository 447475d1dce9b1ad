/*
 * Shows an averaged frame rate in the attached GUIText, refreshed every m_nUpdateTime seconds and
 * colored by speed; Start turns the component off when no GUIText exists.
 */
using UnityEngine;

public class NcDrawFpsText : MonoBehaviour
{
	public float m_nUpdateTime = 0.5f;
    float m_fpsSum = 0;
	int m_nFrameCount = 0;
    float m_nNextUpdateTime = 0;
    // Use this for initialization
    void Start()
    {
        if (!guiText)
        {
            Debug.Log(NcCoUtil.GetByteCode());
			enabled = false;
            return;
        }
        m_nNextUpdateTime = m_nUpdateTime;
    }

    // Update is called once per frame
    void Update()
    {
        m_nNextUpdateTime -= Time.deltaTime;
        // Adds this frame's rate scaled by timeScale, e.g. a 0.02 s frame at timeScale 1 adds 50.
        m_fpsSum += Time.timeScale/Time.deltaTime;
        ++m_nFrameCount;

        if (m_nNextUpdateTime <= 0)
        {
            float fps = m_fpsSum / m_nFrameCount;
            string str = string.Format(NcCoUtil.GetStringCode(),fps);
            guiText.text = str;
			if(fps < 10)
                guiText.material.color = Color.red;
            else if (fps < 30)
                guiText.material.color = Color.yellow;
            else
                guiText.material.color = Color.green;
            // Restarts the window so each average covers only its own frames.
            m_nNextUpdateTime = m_nUpdateTime;
            m_fpsSum = 0.0f;
            m_nFrameCount = 0;
        }
    }
}
