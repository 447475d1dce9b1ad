/*
 * An expanding ring that damages each entity once. Start spawns rainbowCount visualizers spread
 * evenly around a circle, scaled by the ring's own scale and moving at half the base item's
 * customHealthMultiplier. Update widens X and Z by that multiplier per second, keeps Y, and passes
 * the time to the material. Any damage taker other than the home planet takes customCostMultiplier
 * damage on first contact, and OnDestroy removes the visualizers still present.
 */
using UnityEngine;
using System.Collections.Generic;

public class ItemShockWaveScript : MonoBehaviour
{
    public GameObject rainbowPrefab;
    public int rainbowCount;

    private Vector3 _oldScale;
    private ItemBaseScript _baseScript;
    private List<GameObject> _damagedEntities = new List<GameObject>();
    private List<VisualizerScript> _rainbows = new List<VisualizerScript>(); 

	void Awake()
	{
	    _baseScript = GetComponent<ItemBaseScript>();
	}

	void Start ()
	{
	    _oldScale = transform.localScale;
        if (rainbowPrefab)
	    {
	        // With 4 rainbows the step is pi/2, giving launch directions along +X, +Y, -X and -Y;
	        // a count of zero or less spawns none.
	        float step = rainbowCount > 0 ? 2*Mathf.PI/rainbowCount : 0;
	        float rot = 0;
            for (int i = 0; i < rainbowCount; ++i)
	        {
                GameObject rainbowGO = (GameObject)Instantiate(rainbowPrefab, transform.position, transform.rotation);
	            VisualizerScript rainbow = rainbowGO.GetComponent<VisualizerScript>();
                // Each axis of the prefab's scale is multiplied by the ring's, so a ring at scale
                // 2 doubles the visualizer's size.
                rainbow.transform.localScale = new Vector3(rainbow.transform.localScale.x*transform.localScale.x, rainbow.transform.localScale.y*transform.localScale.y, rainbow.transform.localScale.z*transform.localScale.z);
	            rainbow.m_launchDirection = new Vector3(Mathf.Cos(rot), Mathf.Sin(rot), 0);
	            rainbow.m_projectileSpeed = 0.5f*_baseScript.customHealthMultiplier;
                rot += step;

                _rainbows.Add(rainbow);
	        }
	    }
	}

    void OnDestroy()
    {
        for (int i = 0; i < _rainbows.Count; ++i)
        {
            // A visualizer may already be destroyed; Unity objects then compare equal to null.
            if (_rainbows[i] != null && _rainbows[i].gameObject != null)
            {
                Destroy(_rainbows[i].gameObject);
            }
        }
    }

    void Update()
    {
        // The shader receives the absolute game time each frame under _ActiveTime.
        renderer.material.SetFloat("_ActiveTime", Time.time);

        float deltaSpeed = _baseScript.customHealthMultiplier*GameStateScript.Instance.DeltaTime();
        transform.localScale = new Vector3(transform.localScale.x + deltaSpeed, _oldScale.y, transform.localScale.z + deltaSpeed);
    }

    void OnTriggerEnter(Collider hit)
    {
        DamageTakerScript damageTaker = Utility.FindDamageTaker(hit.gameObject);
        if (damageTaker && damageTaker.gameObject.GetComponent<PlayerHomePlanetScript>() == null)
        {
            // Don't hit a target twice:
            if (_damagedEntities.Contains(hit.gameObject))
                return;

            _damagedEntities.Add(hit.gameObject);

            damageTaker.DoDamage(_baseScript.customCostMultiplier, DamageTakerScript.DamageType.DestroyedByPlayerWeapons, hit.transform.position);
        }
    }

}
