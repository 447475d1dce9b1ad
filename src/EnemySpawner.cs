/*
 * Spawns enemies on a circle and sends them toward the home planet. Three independent timers run
 * on GameStateScript game time: one spawns an enemy, one shortens the spawn interval, and one
 * raises enemy speed. Each timer is re-armed from the current time when it fires, so a late frame
 * delays the next event instead of causing catch-up. Spawned enemies stay in EnemyList until their
 * Died event removes them.
 */
using UnityEngine;
using System.Collections.Generic;

public class EnemySpawner : MonoBehaviour
{
    public bool m_enableSpawning;
    public bool m_enableFacterSpawning;
    public float m_time;
    public float m_spawnMinini;
    public float m_timerConst;
    public float m_mintimer;
    public bool m_enableEnemyIncreaseSpeed;
    public float m_enemyTimeIncrease;
    public float m_enemyIncreaseSpeed;
    public float m_enemyMaxSpeed;
    public float m_enemyMinSpeed;
    [HideInInspector]
    public List<DamageTakerScript> EnemyList = new List<DamageTakerScript>();
    public EnemyBaseScript m_enemyPrefab;

    private static EnemySpawner m_instance;

    static EnemySpawner()
    {
    }

    float _nextSpawnTime;
    float _nextSpawnReductionTime;
    float _enemySpeed;
    float _enemyMaxSpeed;
    float _nextSpeedIncreaseTime;
    [HideInInspector]
    public static EnemySpawner Instance
    {
        get { return m_instance; }
    }

    void Start()
    {
        // Instance stays null until this Start runs, so other scripts must not rely on it earlier.
        m_instance = this;
        // The first spawn waits m_spawnMinini, and later spawns are spaced by m_mintimer.
        _nextSpawnTime = GameStateScript.Instance.GameTime() + m_spawnMinini;
        _nextSpawnReductionTime = GameStateScript.Instance.GameTime() + m_time;
        _enemySpeed = m_enemyMinSpeed;
        // Speed starts at m_enemyMinSpeed and grows up to m_enemyMaxSpeed, then stops. With min 1,
        // max 5 and factor 2, speed goes 1, 2, 4, 5, then stops.
        _enemyMaxSpeed = m_enemyMaxSpeed;
        _nextSpeedIncreaseTime = GameStateScript.Instance.GameTime() + m_enemyTimeIncrease;
    }

    void Update()
    {
        // While either is missing, no timer is checked or re-armed.
        if (PlayerHomePlanetScript.Instance == null || GamePlayCamera.Instance == null)
        {
            return ;
        }
        if(m_enableSpawning && GameStateScript.Instance.GameTime() > _nextSpawnTime)
        {
            DoSpawnEnemy();
            _nextSpawnTime = GameStateScript.Instance.GameTime() + m_mintimer;
        }

        if(m_enableFacterSpawning && GameStateScript.Instance.GameTime() > _nextSpawnReductionTime)
        {
            DoReduceSpawnTime();
            _nextSpawnReductionTime = GameStateScript.Instance.GameTime() + m_time;
        }

        if(m_enableEnemyIncreaseSpeed && GameStateScript.Instance.GameTime() > _nextSpeedIncreaseTime)
        {
            DoIncreaseEnemySpeed();
            _nextSpeedIncreaseTime = GameStateScript.Instance.GameTime() + m_enemyTimeIncrease;
        }
    }

    public void DamageTakerDied (DamageTakerScript enemy)
    {
        EnemyList.Remove(enemy);
    }

    private void DoIncreaseEnemySpeed()
    {
        if (_enemySpeed > _enemyMaxSpeed)
        {
            m_enableEnemyIncreaseSpeed = false;
            return ;
        }
        _enemySpeed = Mathf.Min(_enemySpeed * m_enemyIncreaseSpeed, _enemyMaxSpeed);
    }

    private void DoSpawnEnemy()
    {
        Vector3 playerPosition = Vector3.zero;

        if (PlayerHomePlanetScript.Instance.gameObject != null)
        {
            playerPosition = PlayerHomePlanetScript.Instance.transform.position;
        }
        
        Vector3 positionMe;
        
        positionMe.z = playerPosition.z;
        
        // Random.Range(0, 2) times pi covers the full circle in radians.
        float angle = (Mathf.PI * Random.Range(0f, 2f));
        float spawnRadius = GamePlayCamera.Instance.maxExtent;
        // x and y sit at maxExtent from the world origin, not from the planet; only z is copied
        // from the planet.
        positionMe.x = spawnRadius * Mathf.Cos(angle);
        positionMe.y = spawnRadius * Mathf.Sin(angle);
        
        Vector3 normalizedVelocity = (playerPosition - positionMe);
        normalizedVelocity.Normalize();
        
        EnemyBaseScript clone = (EnemyBaseScript)Instantiate(m_enemyPrefab, positionMe, Quaternion.identity);
        DamageTakerScript damageTaker = clone.GetComponentInChildren<DamageTakerScript>();
        // Died removes the enemy from EnemyList through DamageTakerDied.
        damageTaker.Died += DamageTakerDied;
        
        // Velocity points from the spawn point to the planet at the current _enemySpeed, and z is
        // zeroed.
        clone.gameObject.rigidbody.velocity = new Vector3((_enemySpeed * normalizedVelocity.x), (_enemySpeed * normalizedVelocity.y), 0);
        
        EnemyList.Add(damageTaker);
    }

    private void DoReduceSpawnTime()
    {
        // The check runs before the multiply, so the interval can drop below 1.5 once: with 4 and
        // factor 0.5 it goes 4, 2, 1, and the next call stops reduction.
        if (m_mintimer < 1.5f)
        {
            m_enableFacterSpawning = false;
            return ;
        }
        m_mintimer *= m_timerConst;
    }
}
