/*
 * Spawns a companion object from m_prefab. Each physics step, it keeps the companion at an offset
 * along a normalized local direction, copies this object's rotation to it and rebuilds its scale
 * as configured. The same FixedUpdate can give this object's rigidbody one launch velocity after a
 * delay and turn it to face the gameplay camera. The companion is destroyed with this object, and
 * every per-step action is skipped while no companion exists.
 */
using UnityEngine;

public class VisualizerScript : MonoBehaviour
{
    public float m_directionLocalX;
    public float m_directionLocalY;
    public GameObject m_prefab;
    [HideInInspector] public Vector3 m_launchDirection;
    [HideInInspector] public float m_projectileSpeed;

    public float m_directionLocalZ = 1f;
    public bool m_reparentToMe = true;
    public bool m_enableScaling;
    public bool m_updatePosition = true;
    public bool m_updateAngle = true;
    public bool m_takeParentScale;
    public bool m_applyParentScaleOnStart;
    public float m_visualizerBaseScale;
    public float m_scalingRate;
    public float m_launchDelay;
    public float m_distanceFromVisualizer;
    public bool m_fixedSizeVisualizer;
    public bool m_automaticLaunch;

    private GameObject m_prefabInstance;
    
    private bool m_launchNow;
    private float m_launchTime;
    private Vector3 m_scaledBaseScale;
    private ParticleSystem m_particleSystem;
    private Vector3 m_directionLocalNormalized;
    
    [HideInInspector]
    public GameObject VisualizerGameObject
    {
        get { return m_prefabInstance; }
    }

    void Awake()
    {
        // The offset direction is normalized. For example, x 1, y 0 and z 1 gives
        // about (0.707, 0, 0.707). All zeros leaves a zero vector, and the companion sits on this
        // object.
        m_directionLocalNormalized = new Vector3(m_directionLocalX, m_directionLocalY, m_directionLocalZ);
        m_directionLocalNormalized.Normalize();
    }

    // Use this for initialization
    void Start()
    {
        if (m_prefab)
        {
            m_prefabInstance = (GameObject)Instantiate(m_prefab, transform.position, transform.rotation);

            if (m_applyParentScaleOnStart)
            {
                m_prefabInstance.transform.localScale = new Vector3(m_prefabInstance.transform.localScale.x * transform.localScale.x, m_prefabInstance.transform.localScale.y * transform.localScale.y, m_prefabInstance.transform.localScale.z * transform.localScale.z);
            }
            
            if (m_reparentToMe)
            {
                m_prefabInstance.transform.parent = transform;
            }

            // This is computed after the optional parent scale, so the per-step growth term
            // includes that scale too.
            m_scaledBaseScale = (m_visualizerBaseScale * m_prefabInstance.transform.localScale);
        }

        m_launchTime = GameStateScript.Instance.GameTime() + m_launchDelay;
        m_launchNow = true;
        // Looked up after reparenting, so a particle system on the companion can be found as well
        // as one on this object.
        m_particleSystem = GetComponentInChildren<ParticleSystem>();
    }

    void FixedUpdate()
    {
        // With no m_prefab, or a destroyed companion, the launch and camera facing below never run
        // either.
        if (m_prefabInstance == null)
        {
            return;
        }
        
        if (m_updateAngle)
        {
            m_prefabInstance.transform.rotation = transform.rotation;
        }
        
        if (m_updatePosition)
        {
            // The offset is rotated into world space. With distance 2, direction (0.707, 0, 0.707)
            // and no rotation, the companion sits about (1.41, 0, 1.41) from this object.
            m_prefabInstance.transform.position = (transform.position + (transform.rotation * (m_distanceFromVisualizer * m_directionLocalNormalized)));
        }
        
        if (m_enableScaling)
        {
            if (m_takeParentScale)
            {
                // Taken from the prefab's scale every step, so the parent scale is applied once.
                m_prefabInstance.transform.localScale = new Vector3(m_prefab.transform.localScale.x * transform.localScale.x, m_prefab.transform.localScale.y * transform.localScale.y, m_prefab.transform.localScale.z * transform.localScale.z);
            }
            else
            {
                m_prefabInstance.transform.localScale = new Vector3(transform.localScale.x, transform.localScale.y, transform.localScale.z);
            }
            
            // Because the scale is rebuilt above each step, this adds one step's growth, not a
            // running total. A step of 0.02 with a scaled base of (1, 1, 1) adds 0.02 to each
            // axis.
            m_prefabInstance.transform.localScale += (GameStateScript.Instance.DeltaTime() * m_scaledBaseScale);
            
            if (m_particleSystem != null)
            {
                // Particle start size is never reset, so m_scalingRate times each step's DeltaTime
                // keeps accumulating.
                m_particleSystem.startSize += m_scalingRate * GameStateScript.Instance.DeltaTime();
            }
        }
        
        // Fires once, m_launchDelay after Start. m_launchDirection and m_projectileSpeed must be
        // set before then.
        if (m_automaticLaunch && m_launchNow && (m_launchTime < GameStateScript.Instance.GameTime()))
        {
            gameObject.rigidbody.velocity = (m_projectileSpeed * m_launchDirection);
            m_launchNow = false;
        }
        
        if (m_fixedSizeVisualizer)
        {
            // Turns this object toward the camera, with the negated top vector as up. The
            // companion picks up the new rotation on the next step when m_updateAngle is set.
            transform.LookAt (GamePlayCamera.Instance.cameraInstance.transform.position, -GamePlayCamera.Instance.topVectorPersist);
        }
    }

    void OnDestroy()
    {
        if (m_prefabInstance)
        {
            // This matters when the companion is not reparented, since it would otherwise outlive
            // this object.
            DestroyObject(m_prefabInstance);
        }
    }
}
