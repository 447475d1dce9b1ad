/*
 * Applies or reverts overscan compensation on the scene's UI. Applying shifts each UIAnchor inward
 * by configured relative offsets and scales each UIRoot's manual height. The original values go
 * into two dictionaries so Reset can restore them. ApplySafeZone is the entry point, run from
 * Start and open to other code; it reads the saved player setting and either applies or resets. An
 * object already recorded is skipped, so repeated applies do not compound. OnEnable drops the
 * records without restoring.
 */
using UnityEngine;
using System.Collections.Generic;


public sealed class SafeZoneManagerScript : MonoBehaviour
{
    // Safe zone values
    public float m_addRelativeOffsetX = 0.0f;	//Overscan Compensation (horizontal)
    public float m_addRelativeOffsetY = 0.0f;	//Overscan Compensation (vertical)
    public float m_scaleManualHeight = 1.0f;	//UI Scaler

    // Singleton instance holder
    static SafeZoneManagerScript sm_instance = null;
    
    /// <summary>
    /// Each key maps to its value before its first change; a key being present marks the object as
    /// already adjusted.
    /// </summary>
    Dictionary<UIRoot, int> m_handledRoots = new Dictionary<UIRoot, int>();
    Dictionary<UIAnchor, Vector2> m_handledAnchors = new Dictionary<UIAnchor, Vector2>();

    
	/// <summary>
	/// Does nothing until an instance has run Awake. A repeat call changes only objects not yet
	/// recorded, such as those from a newly loaded scene.
	/// </summary>
	public static void ApplySafeZone()
    {
        if (null == sm_instance)
        {
            return;
        }

        // Turning the setting off restores every recorded value and forgets it.
        if (SaveData.Instance.PlayerData.OverscanCompensation)
        {
	        sm_instance.AddAnchorOffsets( sm_instance.m_addRelativeOffsetX, sm_instance.m_addRelativeOffsetY );
	        sm_instance.ScaleRootManualHeight( sm_instance.m_scaleManualHeight );
        }
        else
        {
            sm_instance.Reset();
        }
	}
    
    
    // ========================================================================
    //
    // Public methods

    // Instance getter
    public static SafeZoneManagerScript Instance
    {
        get
        {
            return sm_instance;
        }
    }

    private void Awake()
    {
        // Destroy old instance in case of scene change.
        if (sm_instance != null)
        {
            // Only the old component is destroyed, not its GameObject, and its recorded originals
            // go with it.
            DestroyImmediate(sm_instance);
        }

        // Keep this object on scene change.
        // This prevents repeated setting and resetting of safe zone values.
        DontDestroyOnLoad(this.gameObject);
        sm_instance = this;
    }
    
    private void OnEnable()
    {
        // Records are dropped without restoring values, so objects changed earlier count as
        // unhandled again.
        m_handledRoots.Clear();
        m_handledAnchors.Clear();
    }

    // The screen that holds this manager applies the saved choice when it opens.
    private void Start()
    {
        ApplySafeZone();
    }
    
    // Reset safe zone values to their defaults
    [Obfuscar.Obfuscate]
    private void Reset()
    {
        // Restore first, then clear, so a later apply starts from unmodified values.
        foreach (System.Collections.Generic.KeyValuePair<UIRoot, int> current in m_handledRoots)
        {           
            current.Key.manualHeight = current.Value;
        }
        m_handledRoots.Clear();
        
        foreach (System.Collections.Generic.KeyValuePair<UIAnchor, Vector2> current in m_handledAnchors)
        {
            current.Key.relativeOffset = current.Value;
        }
        m_handledAnchors.Clear();
    }
    
    [Obfuscar.Obfuscate]
    private void ScaleRootManualHeight( float scale )
    {       
        UIRoot[] roots = (UIRoot[]) UIRoot.FindSceneObjectsOfType(typeof(UIRoot));
        foreach (UIRoot root in roots)
        {
            if( m_handledRoots.ContainsKey( root ) ) {
                continue;
            }
            
            int originalHeight = root.manualHeight;           
            // Example: manualHeight 720 with scale 0.93 gives 669.6, truncated to 669.
            root.manualHeight = (int)(root.manualHeight * scale);
            m_handledRoots.Add( root, originalHeight );
        }
    }   

    [Obfuscar.Obfuscate]
    private void AddAnchorOffsets( float inputOffsetX, float inputOffsetY )
    {
        UIAnchor[] anchors = (UIAnchor[]) UIAnchor.FindSceneObjectsOfType( typeof( UIAnchor ) );
        foreach( UIAnchor anchor in anchors )
        {
            if( m_handledAnchors.ContainsKey( anchor ) ) {
                continue;
            }
            
            Vector2 originalOffset = anchor.relativeOffset;
            // Each anchor must have a uiCamera set; its viewport rect scales the offsets below.
            Rect camRect = anchor.uiCamera.rect;

            // The Y (vertical) input is divided by the viewport height and the X (horizontal) input
            // by the width. With a full-screen rect (1 x 1) the inputs pass through unchanged.
            float verticalOffset = inputOffsetY / camRect.height;
            float horizontalOffset = inputOffsetX / camRect.width;

            // Each side moves toward the screen centre: Bottom and Left add, Top and Right
            // subtract, and corners shift both axes. Example: input Y 0.05 with a rect height of
            // 0.5 adds 0.1 to a Bottom anchor's y.
            switch(anchor.side)
            {
                case UIAnchor.Side.Bottom:
                    anchor.relativeOffset.y += verticalOffset;
                    break;
                case UIAnchor.Side.Top:
                    anchor.relativeOffset.y -= verticalOffset;
                    break;
                case UIAnchor.Side.Left:
                    anchor.relativeOffset.x += horizontalOffset;
                    break;
                case UIAnchor.Side.Right:
                    anchor.relativeOffset.x -= horizontalOffset;
                    break;
                case UIAnchor.Side.BottomLeft:
                    anchor.relativeOffset.x += horizontalOffset;
                    anchor.relativeOffset.y += verticalOffset;
                    break;
                case UIAnchor.Side.TopLeft:
                    anchor.relativeOffset.y -= verticalOffset;
                    anchor.relativeOffset.x += horizontalOffset;
                    break;
                case UIAnchor.Side.TopRight:
                    anchor.relativeOffset.x -= horizontalOffset;
                    anchor.relativeOffset.y -= verticalOffset;
                    break;
                case UIAnchor.Side.BottomRight:
                    anchor.relativeOffset.x -= horizontalOffset;
                    anchor.relativeOffset.y += verticalOffset;
                
                    break;
            }
            
            // originalOffset is a Vector2 copied before the switch, so it holds the value from
            // before the change.
            m_handledAnchors.Add( anchor, originalOffset );
        }
    }
}
