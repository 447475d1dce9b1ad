/*
 * Measures a smoothed frame rate from one persistent instance and sets two low-frame-rate flags
 * once the rate stays under a limit for long enough. Each Update passes the frame time to
 * AddSample, which averages the last 32 frames, and stores the result in m_fps. Update then counts
 * down and removes any warning box, and advances the two threshold timers. Only the first warning
 * spawns the prefab; the second only sets its flag. HasWarningBeenGiven reads these flags through
 * the static instance set in Awake.
 */
using UnityEngine;


public sealed class FPSCounterScript : MonoBehaviour
{
    private const int MAX_SAMPLES = 32;
    
    /// <summary>
    /// Ring buffer of frame times in fixed point (1/8192 s units); m_tickSum always equals the sum
    /// of all 32 slots, so the average costs no loop.
    /// </summary>
    private int[] m_tickList = new int[MAX_SAMPLES];
    private int m_tickIndex;
    private int m_tickSum;

    static private FPSCounterScript sm_instance = null;

    public float m_fps;

    public float m_warningLimitFPS1 = 30;
    public float m_warningLimitFPS2 = 20;

    public float m_warningLimitS1 = 3;
    public float m_warningLimitS2 = 5;

    private float m_warningLimitCounterS1;
    private float m_warningLimitCounterS2;

    public bool m_warningGiven1;
    public bool m_warningGiven2;

    public Transform m_warningInfoBoxPrefab;
    private Transform m_warningInfoBox;

    public float m_warningInfoBoxTimerS = 10.0f;
    
    
   
    // ========================================================================
 
    // Unity methods.

    private void Awake()
    {
        // A later copy destroys its whole GameObject at once, so the first instance survives scene
        // loads and stays the one the static members read.
        if (sm_instance != null)
        {
            DestroyImmediate(gameObject);
        }
        else
        {
            DontDestroyOnLoad(gameObject);
            sm_instance = this;
        }
    }
    
    private void Start()
    {
        for( int i = 0; i < MAX_SAMPLES; ++i )
        {  
            m_tickList[i] = 0;
        }
    }

    private void Update ()
    {
        float deltaTime = Time.deltaTime;

        m_fps = AddSample(deltaTime);
        
        if (m_warningInfoBox != null)
        {
            // The box's timer only runs while a box exists.
            m_warningInfoBoxTimerS -= deltaTime;
            
            if (m_warningInfoBoxTimerS <= 0.0f)
            {
                Destroy(m_warningInfoBox.gameObject);        
                m_warningInfoBox = null;
            }
        }
        
        if ( m_fps < m_warningLimitFPS1 )
        {
            // The counter grows only on consecutive slow frames; any frame at or above the limit
            // resets it. With the defaults, a steady 25 FPS sets warning 1 once 3 s have passed.
            m_warningLimitCounterS1 += deltaTime;

            if (m_warningLimitCounterS1 > m_warningLimitS1)
            {
                if (!m_warningGiven1)
                {
                    if (m_warningInfoBoxPrefab != null)
                    {
                        m_warningInfoBox = (Transform)Instantiate(m_warningInfoBoxPrefab, new Vector3(0, 0, 0), Quaternion.identity);
                    }
                    
                    m_warningGiven1 = true;
                }
            }
        }
        else
        {
            m_warningLimitCounterS1 = 0.0f;
        }
        
        if ( m_fps < m_warningLimitFPS2 )
        {           
            m_warningLimitCounterS2 += deltaTime;

            if (m_warningLimitCounterS2 > m_warningLimitS2)
            {
                if (!m_warningGiven2)
                {
                    m_warningGiven2 = true;
                }
            }
        }
        else
        {           
            m_warningLimitCounterS2 = 0.0f;
        }
    }

    [Obfuscar.Obfuscate]
    public static bool HasWarningBeenGiven(int warningID)
    {
        // ID 0 selects the first warning and any other value the second; an instance must have run
        // Awake, or sm_instance is null here.
        if (warningID == 0)
        {
            return sm_instance.m_warningGiven1;
        }

        return sm_instance.m_warningGiven2;
    }


    // ========================================================================
    // 
    // Public methods

    // Instance getter
    public static FPSCounterScript Instance
    {
        get
        {
            return sm_instance;
        }
    }

   
    // ========================================================================
    
    // Internal methods.
    
    [Obfuscar.Obfuscate]
    private float AddSample( float deltaTime )
    {
        // Example: a frame of 1/60 s gives 0.016667 * 8192 = 136.5, truncated to 136 ticks.
        int deltaTick = (int)( deltaTime*8192.0f );
        
        // Remove the slot about to be overwritten before adding the new sample, keeping the sum in
        // step with the buffer.
        m_tickSum -= m_tickList[ m_tickIndex ];  
        m_tickSum += deltaTick;

        m_tickList[ m_tickIndex++ ] = deltaTick;
        if ( m_tickIndex >= MAX_SAMPLES ) 
        {
            m_tickIndex = 0;
        }

        // Example: 32 slots of 136 sum to 4352; 4352 / 8192 / 32 = 0.0166 s, so about 60.2 FPS.
        // Slots start at zero, so early averages run low; the clamp caps the result at 10000 FPS
        // and avoids dividing by zero.
        float deltaTimeAvg = m_tickSum/8192.0f/MAX_SAMPLES;
        if( deltaTimeAvg < 0.0001f )
        {
            deltaTimeAvg = 0.0001f;
        }

        return ( 1.0f/deltaTimeAvg );
    }
}
