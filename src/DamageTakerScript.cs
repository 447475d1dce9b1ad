/*
 * Holds an object's health and ends its life. DoDamage subtracts hits, plays the impact or death
 * sound and spawns hit and death effects. On death it records what killed it, raises Died, and
 * then either shatters the object or destroys it along with its parent. Start wires Spawned and
 * Died to the home planet singleton and raises Spawned once, so the planet learns of every other
 * damage taker. Listeners read DamageTaken inside Died, which is why it is set before the event
 * fires. PostSplit scatters the pieces of a shatter and can disable their collision.
 */
using UnityEngine;

public class DamageTakerScript : MonoBehaviour 
{
	public enum DamageType
	{
		None,
		DestroyedByPlayer,
		DestroyedByPlayerWeapons,
		DespawnedByWorld,
		DestroyedByEnemy,
		DestroyedByEnemyWeapons,
	}	
	
	// delegate declarations
    public delegate void DamageTakerDied(DamageTakerScript sender);
    public delegate void DamageTakerSpawned(DamageTakerScript sender);

    // instance events
    public event DamageTakerSpawned Spawned;
    public event DamageTakerDied Died;	
	
	public float initialHealth;
	public float currentHealth;
	public float maxHealth;
	public float startingHealth;
	public float minimumHealth;
	public bool externalDamage = true;
	public float healthBarOffset;
	public bool displayImpactExplosion;
	public float impactExplosionOffset;
	public bool scatterShatteredPieces = true;
	public int shatterProcesses;
	public float shatterProcessTime;
	public int shatterProcessCount;
	// Movement of an enemy ship (EnemyBaseScript): cruise speed, speed change per second and
	// turn in degrees per second.
	public float maxSpeed;
	public float m_acceleration;
	public float m_rotationSpeed;
	// The speed a slow-down (the freeze wave) gives back: maxSpeed as the object woke.
	[HideInInspector]
	public float originalMaxSpeed;
	// An asteroid's query radius and speed and the weapon score it builds, set by the asteroid
	// spawner from the asteroid's size and speed.
	public float m_querySphereColliderRadius;
	public float m_velocityForQuery;
	public float m_storedAcceptingQueryVelocity;
	public int m_buildsWeaponScore;
		
	public RadarDotScript radarDotModel;
	public GameObject spawnObjectOnHit;
	public GameObject spawnObjectOnDestroyed;
	public GameObject spawnObjectOnDestroyedAfterShatter;
	public AudioClip impactAudio;
	public AudioClip destroyedAudio;
	public bool deactivateCollisionAfterShatter;
	// What the planet collects when the player destroys this object, and the damage the object
	// deals when it crashes into the planet.
	public int Kills;
	public int Credits;
	public float EnergyBonus;
	public float Damage;
	[HideInInspector]
	public bool RestoreRateWithEnemiesPresent;
	[HideInInspector]
	public bool isBeingDeleted;
	[HideInInspector]
	public bool isInMaintenanceMode;
	// Set on enemies spawned by an attack wave.
	[HideInInspector]
	public bool m_persistent;
		
	private float lastHitEffectTime = -1.0f;
	/// <summary>
	/// Stays None while the object is alive. The first death writes the killing source, and from
	/// then on it blocks further damage.
	/// </summary>
	private DamageType damageTaken = DamageType.None;
	private RadarDotScript radarDotInstance;
	private ShatterTool shatterTool;
	private HealthBarScript healthBar;
	/// <summary>
	/// Separate from currentHealth: it is set from initialHealth in Awake and exposed through
	/// Health, while DoDamage and the health bar work on currentHealth only.
	/// </summary>
	private float health;
	private float shatterTimer;

	#region Properties
	[HideInInspector]
	public RadarDotScript MapDot {
		get { return radarDotInstance; }
	}
	
	[HideInInspector]
	public float Health {
		get { return health; }
		set { health = value; }
	}
	
	[HideInInspector]
	public DamageType DamageTaken {
		get { return damageTaken; }
	}
	
	[HideInInspector]
	public float CurrentHealthPercentage {
		// Capped at 1. Example: currentHealth 30 with maxHealth 40 gives 0.75; an overhealed 50
		// still reads 1.
		get { return Mathf.Min(1.0f, currentHealth/maxHealth); }
	}
	#endregion

	#region MonoBehaviour events
	void Awake()
	{
        isInMaintenanceMode = false;
		shatterTool = GetComponent<ShatterTool>();
		healthBar = GetComponent<HealthBarScript>();
		isBeingDeleted = false;
		health = initialHealth;
		originalMaxSpeed = maxSpeed;
	}
	
	// Use this for initialization
	void Start() 
	{
		// Any object other than the planet reports to PlayerHomePlanetScript.Instance, which must
		// exist by now. The planet itself only hooks DidDie to its own death.
		if(GetComponent<PlayerHomePlanetScript>() == null)
		{
			Spawned += PlayerHomePlanetScript.Instance.DamageTakerSpawned;
			Died += PlayerHomePlanetScript.Instance.DamageTakerDied;
		}
		else if(PlayerHomePlanetScript.Instance != null)
		{
			Died += PlayerHomePlanetScript.Instance.DidDie;
		}
		// Every object starts at full maxHealth here, regardless of initialHealth.
		currentHealth = maxHealth;
		// instantiate the radarDotModel if it exists
		if(radarDotModel && RadarControlScript.Instance != null)
		{
			radarDotInstance = (RadarDotScript)Instantiate(radarDotModel, transform.position, Quaternion.identity);
			radarDotInstance.m_enemy = gameObject;
		}
		
		// Raised after the subscriptions above, so the planet's handler receives this spawn.
		if (Spawned != null) {
			Spawned(this);
		}
	}
	
	void OnDestroy()
	{
		if (radarDotInstance) {
			Destroy(radarDotInstance.gameObject);
		}
	}
	#endregion

	#region DamageTakerScript methods
	public bool IsPlayer()
	{
		return gameObject.GetComponent<PlayerHomePlanetScript>() != null;
	}
	
	public bool IsEnemy()
	{
		return gameObject.transform.parent != null && gameObject.transform.parent.GetComponent<EnemyBaseScript>() != null;
	}
	
	public bool IsAsteroid()
	{
		return gameObject.GetComponent<AsteroidScript>() != null;
	}
	
	public void MakeDisappear()
	{
		// Leaves the source at None, so listeners such as the bonus spawner treat this removal as
		// caused by no one.
		damageTaken = DamageType.None;
		currentHealth = 0;

		if (Died != null) {
			Died(this);
		}
		
		// Read before Destroy. Enemy ships sit under a parent holding EnemyBaseScript, and that
		// parent is removed with them.
		GameObject parent = transform.parent ? transform.parent.gameObject : null;
		Destroy(gameObject);
		if (parent) {
			Destroy(parent);
		}
	}

	public void DoDamage(float amount, DamageType damageSource, Vector3 hitPoint)
	{
		
		if (gameObject == null) {
			return;
		}
		// It dies once: a hit after its death (before Destroy takes it at the frame's end) does nothing.
		if (damageTaken != DamageType.None) {
			return;
		}
		// With externalDamage off, hits leave health untouched but still play the impact sound and
		// may spawn the hit effect.
		if (externalDamage) {
			currentHealth -= amount;
			if(healthBar != null)
			{
				healthBar.Set(CurrentHealthPercentage);
			}
		}
		
		if (currentHealth <= 0 && destroyedAudio) {
			SoundManagerScript.PlaySound(transform.position, destroyedAudio, 0f);
		} else if(currentHealth > 0 && impactAudio) {
			SoundManagerScript.PlaySound(transform.position, impactAudio, 0f);
		}

		float time = GameStateScript.Instance.GameTime();
		if (currentHealth <= 0) {
			damageTaken = damageSource;
			if (Died != null) {
				Died(this);
			}
			if (spawnObjectOnDestroyed) {
				GameObject effectInstance = (GameObject)Instantiate(spawnObjectOnDestroyed, transform.position, transform.rotation);
				effectInstance.active = true;
				if (effectInstance.rigidbody && gameObject.rigidbody) {
					effectInstance.rigidbody.velocity = gameObject.rigidbody.velocity;
				}
			}
			// A shatter tool that is not on its last generation splits the object instead of
			// removing it; otherwise the object and its parent are destroyed.
			if (shatterTool && !shatterTool.IsLastGeneration) {
				shatterTool.Shatter(transform.position);
			} else {
				GameObject parent = transform.parent ? transform.parent.gameObject : null;
				Destroy(gameObject);
				if (parent) {
					Destroy(parent);
				}
			}
		} else if(spawnObjectOnHit && time > lastHitEffectTime + 0.5f) {
			// Without displayImpactExplosion, the effect appears impactExplosionOffset units along
			// the object's rotated down axis rather than at the hit point.
			Vector3 spot = displayImpactExplosion ? hitPoint : transform.position + impactExplosionOffset * (transform.rotation * Vector3.down);
			GameObject effectInstance = (GameObject)Instantiate(spawnObjectOnHit, spot, transform.rotation);
			effectInstance.active = true;
			if (effectInstance.rigidbody && gameObject.rigidbody) {
				effectInstance.rigidbody.velocity = gameObject.rigidbody.velocity;
			}
			lastHitEffectTime = time;
		}
	}
	
	public void PostSplit(GameObject[] objects)
	{
        if(scatterShatteredPieces)
        {
            foreach (GameObject o in objects)
            {
                // Each piece gets its own random direction in the XY plane and a random strength
                // of 100 to 500, applied in its local frame.
                float angle = UnityEngine.Random.Range(0, Mathf.PI * 2);
                if (o.rigidbody)
                {
                    o.rigidbody.AddRelativeForce(UnityEngine.Random.Range(100f, 500f) * new Vector3(Mathf.Cos(angle), Mathf.Sin(angle), 0));
                }
            }
        }

		// Turns off collision for the original and every piece, so the fragments pass through
		// other objects.
		if (deactivateCollisionAfterShatter) {
			collider.enabled = false;
			foreach (GameObject o in objects) {
				o.collider.enabled = false;
			}
		}
		
		if (spawnObjectOnDestroyedAfterShatter) {
			Instantiate(spawnObjectOnDestroyedAfterShatter, transform.position, Quaternion.identity);
		}
	}
	#endregion;
}
