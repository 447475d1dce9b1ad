using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// After each wait (minimum plus random range), one roll against m_spawnProbability decides whether
/// a group spawns. A group is aimed near the home planet, and at most m_maxTotalAsteroids from this
/// spawner are alive at once.
/// </summary>
public class AsteroidSpawnerScript : MonoBehaviour
{
    public int m_maxTotalAsteroids;

    public float m_randomScaleFromOriginalScale;
    
    public float m_nextSpawnTimeMinimum;
    public float m_nextSpawnTimeRange;
    
    public float m_spawnProbability;
    
    public int m_asteroidCountMinimum;
    public int m_asteroidCountMaximum;
    
    public float m_velocityMinimum;
    public float m_velocityMaximum;
    public float m_velocityRandomOffsetRange;
    
    public float m_radiusFromPlayerMinimum;
    public float m_radiusFromPlayerRange;
    public float m_radiusGroupOffsetRange;
    
    public float m_strafeDistanceFromCollisionRange;
    
    public AsteroidScript[] m_asteroidPrefabs;

    private float m_nextSpawnTime;
    
    private int m_asteroidCountRange;
    private float m_velocityRange;
    
    private List<DamageTakerScript> m_asteroidList = new List<DamageTakerScript>(); // only contains asteroids from this spawner
    
    private BonusSpawnerScript m_bonusSpawner = null;

    void Start()
    {
        // Ranges are computed once here. Changing the minimum or maximum afterwards has no effect.
        m_asteroidCountRange = m_asteroidCountMaximum - m_asteroidCountMinimum;
        m_velocityRange = m_velocityMaximum - m_velocityMinimum;

        m_bonusSpawner = (BonusSpawnerScript)GameObject.FindObjectOfType(typeof(BonusSpawnerScript));
        
        ResetNextSpawnTime();
    }
	
    void Update()
    {
        if (GameStateScript.Instance.GameTime() > m_nextSpawnTime)
        {
            if (MathHelpers.Random(m_spawnProbability))
            {
                SpawnAsteroids();
            }
            
            // The timer restarts whether or not the roll succeeded.
            ResetNextSpawnTime();
        }
    }
    
    public void AsteroidDestroyed(DamageTakerScript sender)
    {
        m_asteroidList.Remove(sender);
    }

    private void ResetNextSpawnTime()
    {
        m_nextSpawnTime = (GameStateScript.Instance.GameTime() + m_nextSpawnTimeMinimum + (Random.Range(0f, 1f) * m_nextSpawnTimeRange));
    }

    private void SpawnAsteroids()
    {
        if ((PlayerHomePlanetScript.Instance) == null)
        {
            return;
        }
        
        // The integer Random.Range excludes its upper bound. For example, minimum 3 and maximum 6
        // gives 3, 4 or 5. Equal values give exactly the minimum.
        int newCount = (m_asteroidCountMinimum + Random.Range(0, m_asteroidCountRange));

        // gather and add asteroids to screen
        float randomAngle = (Mathf.Deg2Rad * Random.Range(0f, 360f));
        
        Vector3 playerPosition = PlayerHomePlanetScript.Instance.transform.position; // all asteroids aim towards the player, but they will not spawn at the same position, there is a small random offset
        
        // The group starts m_radiusFromPlayerMinimum from the planet at a random angle in the XY
        // plane.
        Vector3 relativeOrigin = (playerPosition + (m_radiusFromPlayerMinimum * new Vector3(Mathf.Cos(randomAngle), Mathf.Sin(randomAngle), 0.0f)));
        Vector3 relativeOriginNormalized = (playerPosition - relativeOrigin);
        relativeOriginNormalized.Normalize();
        
        // Gets the orthogonal direction to the direction of the group
        Vector3 orthoToGroup = Vector3.Cross(relativeOriginNormalized, Vector3.forward);
        orthoToGroup.Normalize();
        
        // The aim point is the planet shifted sideways along orthoToGroup. Each asteroid then adds
        // its own sideways strafe, so the group does not converge on one spot.
        Vector3 groupCenter = (playerPosition + (m_radiusGroupOffsetRange * (Random.Range(0f, 1f) * orthoToGroup)));
        
        float randomPlanetVelocity = (m_velocityMinimum + (Random.Range(0f, 1f) * m_velocityRange));
        
        for (int count = 0; count < newCount; ++count)
        {
            // The cap is checked per asteroid, so a group can be cut short partway.
            if (m_asteroidList.Count >= m_maxTotalAsteroids)
            {
                break;
            }

            Vector3 asteroidOffset = MathHelpers.GetRandomVectorAtDistance(m_radiusFromPlayerRange, count);

            // not totally white noise as larger objects might be more centered since they orbit in same values while the smaller ones are distributed in a wider angle
            // but visual result is sufficient
            
            // reference position is used to define the group offset
            Vector3 asteroidGroupPosition = (relativeOrigin + asteroidOffset);
            
            Vector3 asteroidSpawnPosition = (groupCenter + (m_strafeDistanceFromCollisionRange * (Random.Range(0f, 1f) * orthoToGroup)));
            
            Vector3 unitDirection = (asteroidSpawnPosition - asteroidGroupPosition); // point from spawning at group to actual collision direction, used for computing a correct velocity towards the planet
            unitDirection.Normalize();

            float asteroidVelocity = (randomPlanetVelocity + (m_velocityRandomOffsetRange * Random.Range(0f, 1f)));

            SpawnAsteroid(asteroidGroupPosition, asteroidVelocity, unitDirection);
        }
    }
    
    private void SpawnAsteroid(Vector3 asteroidPosition, float asteroidVelocity, Vector3 asteroidDirection)
    {
        int randomAsteroidPrefab = Random.Range(0, m_asteroidPrefabs.Length);

        AsteroidScript asteroidClone = (AsteroidScript)GameObject.Instantiate(m_asteroidPrefabs[randomAsteroidPrefab], asteroidPosition, Quaternion.identity);

        float randomScale = (1.0f + (m_randomScaleFromOriginalScale * Random.Range(0f, 1f)));
        
        asteroidClone.transform.localScale *= randomScale;

        DamageTakerScript damageTaker = asteroidClone.GetComponent<DamageTakerScript>();
        if (m_bonusSpawner)
        {
            // up to bonus spawner to remove references when planet is destroyed
            damageTaker.Died += m_bonusSpawner.DamageTakerDied;
        }
        // Query radius and weapon score grow with the random scale. The score is truncated, for
        // example 10 * 1.25 = 12.
        damageTaker.m_querySphereColliderRadius *= randomScale;
        damageTaker.m_velocityForQuery = asteroidVelocity;
        damageTaker.m_storedAcceptingQueryVelocity = asteroidVelocity;
        damageTaker.m_buildsWeaponScore = (int)(damageTaker.m_buildsWeaponScore * randomScale);
        
        damageTaker.Died += AsteroidDestroyed;
        
        // Each asteroid travels straight from its group position towards its own strafed aim
        // point.
        asteroidClone.gameObject.rigidbody.velocity = (asteroidVelocity * asteroidDirection);
        
        m_asteroidList.Add(damageTaker);
    }
}
