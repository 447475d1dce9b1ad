using System;
using System.Collections.Generic;
using UnityEngine;

// Spawns an attack wave of aliens.
public class AttackWaveScript : MonoBehaviour
{
	/// <summary>
	/// Indexed in parallel with m_enemyAmounts, so that array must be at least as long as this one
	/// or Start and Launch throw.
	/// </summary>
	public EnemyBaseScript[] m_enemies;
	public int[] m_enemyAmounts;
	public float m_launchDelay;
	public bool m_repeat = false;
	public bool m_repeated = false;
	public int m_startNode;
	public int m_repeatNode = -1;
	// Order in which LevelScript launches the indexed waves; waves sharing an index launch together.
	public int AttackWaveIndex;
	public AttackWavePathScript[] m_paths; // Paths the wave will travel along		
	public bool m_clampToSpawnPosition = false;
	[HideInInspector]
	public bool m_launched = false;		
	private float m_timeLeftForLaunch;	
	/// <summary>
	/// Filled by Launch and emptied through DamageTakerDied; when it is empty after launch the wave
	/// ends.
	/// </summary>
	private List<DamageTakerScript> m_enemiesAlive = new List<DamageTakerScript>();	
	private int m_currentSpawnNode;
	// Time left until the wave launches
	[HideInInspector]
	public float m_launchTimeLeft { get { return m_timeLeftForLaunch; } }
	private EnemyFormationBaseScript m_formationManager;	
	private BonusSpawnerScript m_bonusSpawner;
	private List<AttackWavePathScript> m_activePaths = new List<AttackWavePathScript>();
	private float m_currentFormationSpeedFactor;
	// Speed reduction factor currently in effect
	[HideInInspector]
	public float m_formationSpeedFactor { get { return m_currentFormationSpeedFactor; } }
	
	public delegate void AttackWaveLaunched(AttackWaveScript sender);
	private AttackWaveLaunched m_launchedHandler;
	public event AttackWaveLaunched Launched { add { m_launchedHandler += value; } remove { m_launchedHandler -= value; } }
	
	public delegate void AttackWaveEnded(AttackWaveScript sender);
	private AttackWaveEnded m_endedHandler;
	public event AttackWaveEnded Ended { add { m_endedHandler += value; } remove { m_endedHandler -= value; } }
	
	void Start()
	{		
		m_currentFormationSpeedFactor = 1.0f;		
		m_bonusSpawner = ((BonusSpawnerScript)FindObjectOfType(typeof(BonusSpawnerScript)));

		foreach(AttackWavePathScript path in m_paths)
		{
			AttackWavePathScript clone = (AttackWavePathScript)Instantiate(path);
			m_activePaths.Add(clone);			
		}
		
		m_formationManager = (EnemyFormationBaseScript) GetComponent(typeof(EnemyFormationBaseScript));
		int numOfEnemies = 0;
		for (int i=0;i<m_enemies.Length;i++)
		{
			numOfEnemies += m_enemyAmounts[i];
		}
		
		m_formationManager.m_numOfEnemies = numOfEnemies;
		m_currentSpawnNode = 0;
		m_formationManager.m_wayPointProxy = m_currentSpawnNode < m_activePaths.Count ? m_activePaths[m_currentSpawnNode] : null;
		
	}
	void Update() 
	{	
		if ( !m_launched )
		{
			return;
		}			
		// A non-negative timer means the wave is still counting down; Launch runs once, on the
		// frame it first goes negative.
		if (m_timeLeftForLaunch >= 0)
		{								
			m_timeLeftForLaunch -= GameStateScript.Instance.DeltaTime();
			if (m_timeLeftForLaunch < 0)
			{
				Launch();					 
			}
		}
		else if ( m_enemiesAlive.Count==0 ) //All enemies are gone
		{
			EndWave(); // Inform wave ended
		}
		else
		{
			// The slowest combo factor among live enemies wins, and it is never above 1.
			float speedFactor = 1.0f;
			foreach(DamageTakerScript dt in m_enemiesAlive)
			{
				if(dt != null && dt.MapDot != null)
				{
					speedFactor = Mathf.Min(dt.MapDot.FactorFromPlayer,speedFactor);
				}
			}
			m_currentFormationSpeedFactor = speedFactor;
		}
	}
	
	public void UpdateFormation()
	{
		// Skips while waiting to launch, after all enemies died, and before PrepStartingPositions
		// has set up the formation.
		if(!m_launched || m_enemiesAlive.Count == 0 || !m_formationManager.m_isInitialized)
			return;		
		
		m_formationManager.UpdateTarget();
	}
	
	// Arms the wave so that it launches once the launch delay has passed
	public void StartWave()
	{
		if (m_formationManager != null)
		{
			// Cleared here so that UpdateTarget does nothing until Launch rebuilds the slots.
			m_formationManager.m_isInitialized = false;
		}
		m_launched = true;
		m_timeLeftForLaunch = m_launchDelay;
	}
	
	private void EndWave()
	{	
		m_launched = false;
		if (m_endedHandler != null)
		{
			m_endedHandler(this);	
		}
	}
	
	// Launches the wave attack by spawning new enemies
	private void Launch()
	{
		// Leftover entries from an earlier launch would otherwise keep the wave from ending.
		m_enemiesAlive.Clear();
		
		m_currentFormationSpeedFactor = 1.0f;				
		// spawn enemies
		m_currentSpawnNode = 0;
		m_formationManager.m_wayPointProxy = m_currentSpawnNode < m_activePaths.Count ? m_activePaths[m_currentSpawnNode] : null;
		// Once the level has a result, the wave disarms itself without spawning or raising Launched
		// or Ended.
		if (LevelScript.Instance.levelResult != LevelScript.Result.None)
		{
			m_launched = false;
			return;
		}
			
		// With no paths the wave stays launched with no enemies, so the next Update ends it.
		if (m_currentSpawnNode >= m_activePaths.Count) 
		{
			return;		
		}
		m_formationManager.transform.position = m_activePaths[m_currentSpawnNode].StartingPoint;
		for (int j=0;j<m_enemies.Length;j++)
		{
			EnemyBaseScript thisEnemy = m_enemies[j];
			for (int i=0;i < m_enemyAmounts[j];i++)
			{
				SpawnEnemy(thisEnemy);				
			}
		}
		m_formationManager.PrepStartingPositions();
		if (m_launchedHandler != null)
		{
			m_launchedHandler(this);
		}
	}
	
	private EnemyBaseScript SpawnEnemy(EnemyBaseScript enemyPrefab)
	{		                              
		EnemyBaseScript enemy = (EnemyBaseScript)Instantiate(enemyPrefab,Vector3.zero,Quaternion.identity);
		
		DamageTakerScript dt = enemy.GetComponentInChildren<DamageTakerScript>();
		dt.Died += DamageTakerDied;
		dt.m_persistent = true;
		if(enemy.gameObject.rigidbody)
		{			
			float oldMass = enemy.gameObject.rigidbody.mass;
			// Mass is randomly raised or lowered by up to 20%, so ships in a group react a little
			// differently to forces.
			float newMass = oldMass * (1.0f + .2f * MathHelpers.Random());
			enemy.gameObject.rigidbody.mass = newMass;
		}
		
		
		if(m_bonusSpawner)
		{
			dt.Died += m_bonusSpawner.DamageTakerDied;
		}
			
		// This must come before PrepStartingPositions, which computes offsets from the order added
		// here.
		m_formationManager.AddEnemy(enemy, m_activePaths[m_currentSpawnNode].StartingPoint);
		
		m_enemiesAlive.Add(dt);
		return enemy;
	}		
	
	public void DamageTakerDied(DamageTakerScript enemy)
	{		
		m_enemiesAlive.Remove(enemy);
	}	
	// Returns the next path the wave has to follow
	public AttackWavePathScript GetNextPath()
	{
		m_currentSpawnNode = m_currentSpawnNode + 1;
		if (m_currentSpawnNode >= m_activePaths.Count)
		{
			// After the last path, it jumps back to m_repeatNode if one is set; otherwise it stays
			// on the last path.
			m_currentSpawnNode = m_repeatNode > -1 ? m_repeatNode : m_activePaths.Count - 1;
		}
		
		return m_activePaths[m_currentSpawnNode];		
	}
}
