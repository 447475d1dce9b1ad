/*
 * Spawns bonus pickups either on a timer or as rewards for kills, and tracks them until they die.
 * Four countdowns, each rerolled from its own min/max pair, tick down on asteroid and enemy kills
 * that DamageTakerDied counts as caused by the player. When one reaches zero, a bonus appears
 * where the kill happened. Update adds a timed bonus at a random spot only while no bonus is alive
 * and the timer has passed. Each shown bonus is watched through its Died event, and the loss of
 * the last one restarts the timer.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class BonusSpawnerScript : MonoBehaviour 
{
	public int minExtraLives;
	public int maxExtraLives;
	public int minLivesForLifeLimit;
	public int maxLivesForLifeLimit;
	
	public int minAsteroidsForAsteroid;
	public int maxAsteroidsForAsteroid;
	public int minEnemiesForEnemy;
	public int maxEnemiesForEnemy;
	
	public DamageTakerScript asteroidBonus;
	public DamageTakerScript enemyBonus;
	
	public GameObject spawnObjectOnBonus;
	public SoundManagerScript.SoundType soundOnBonus;
	public bool doSpawning;
	public float timeBetweenSpawns;
	
	private int asteroidCount;
	private int enemyCount;
	private int lifeCount;
	private int lifeLimitCount;
	private int destroyedAsteroids;
	private int destroyedEnemies;
	/// <summary>
	/// Bonuses currently alive from either source; while the list is not empty, the timed spawn in
	/// Update waits.
	/// </summary>
	private List<DamageTakerScript> activeBonuses = new List<DamageTakerScript>();
	private float nextSpawnTime;
	
	void Start()
	{
		destroyedAsteroids = 0;
		destroyedEnemies = 0;
		GenerateNewRandomValue(ref asteroidCount, minAsteroidsForAsteroid, maxAsteroidsForAsteroid);
		GenerateNewRandomValue(ref enemyCount, minEnemiesForEnemy, maxEnemiesForEnemy);
		GenerateNewRandomValue(ref lifeCount, minExtraLives, maxExtraLives);
		GenerateNewRandomValue(ref lifeLimitCount, minLivesForLifeLimit, maxLivesForLifeLimit);
		nextSpawnTime = GameStateScript.Instance.GameTime() + timeBetweenSpawns;
	}
	
	void Update()
	{
		if (doSpawning && activeBonuses.Count == 0 && GameStateScript.Instance.GameTime() > nextSpawnTime) {
			// Picks a spot on a ring around the world origin, at radius 150 to 350 in the XY
			// plane, then gives each bonus kind an even chance.
			float xValue = UnityEngine.Random.Range(150f, 350f);
			float angle = UnityEngine.Random.Range(0, 2 * Mathf.PI);
			Vector3 spot = xValue * new Vector3(Mathf.Cos(angle), Mathf.Sin(angle), 0);
			if (UnityEngine.Random.Range(0f, 1f) < 0.5f) {
				ShowAsteroidBonus(spot);
			} else {
				ShowEnemyBonus(spot);
			}
		}
	}

	public void DamageTakerDied(DamageTakerScript source)
	{
		// Only deaths the player caused count. World despawns, enemy kills and MakeDisappear,
		// which leaves None, change no countdown.
		if (source.DamageTaken != DamageTakerScript.DamageType.DestroyedByPlayer
		    && source.DamageTaken != DamageTakerScript.DamageType.DestroyedByPlayerWeapons)
		{
			return;
		}

		if (source.GetComponent<AsteroidScript>() != null)
		{
			destroyedAsteroids++;
			asteroidCount--;
			if (asteroidCount <= 0) {
				ShowAsteroidBonus(source.transform.position);
				GenerateNewRandomValue(ref asteroidCount, minAsteroidsForAsteroid, maxAsteroidsForAsteroid);
				return;
			} else {
				lifeCount--;
				if (lifeCount <= 0) {
					ShowEnemyBonus(source.transform.position);
					GenerateNewRandomValue(ref lifeCount, minExtraLives, maxExtraLives);
					return;
				}
			}
		} else if (source.transform.parent && source.transform.parent.GetComponent<EnemyBaseScript>()) {
			destroyedEnemies++;
			enemyCount--;
			if (enemyCount <= 0) {
				ShowAsteroidBonus(source.transform.position);
				GenerateNewRandomValue(ref enemyCount, minEnemiesForEnemy, maxEnemiesForEnemy);
				return;
			} else {
				lifeLimitCount--;
				if (lifeLimitCount <= 0) {
					ShowEnemyBonus(source.transform.position);
					GenerateNewRandomValue(ref lifeLimitCount, minLivesForLifeLimit, maxLivesForLifeLimit);
					return;
				}
			}
		}
	}
	
	private void GenerateNewRandomValue(ref int targetValue, int min, int max)
	{
		// Example: min 3, max 5 gives 3 plus 0 to 4, so 3 to 7, since the int overload of
		// Random.Range excludes its upper bound.
		targetValue = min + UnityEngine.Random.Range(0, max);
	}
	
	private void ShowAsteroidBonus(Vector3 spot)
	{
		ShowBonus(asteroidBonus, spot);
	}
	
	private void ShowEnemyBonus(Vector3 spot)
	{
		ShowBonus(enemyBonus, spot);
	}
	
	private void ShowBonus(DamageTakerScript bonus, Vector3 spot)
	{
		// With no planet, or outside the Regular state, nothing is created or tracked, though the
		// caller has already rerolled its countdown.
		if (PlayerHomePlanetScript.Instance == null || GameStateScript.Instance.CurrentState != GameStateScript.GameState.Regular) {
			return;
		}
		DamageTakerScript newBonus = (DamageTakerScript)Instantiate(bonus, spot, Quaternion.identity);
		if (spawnObjectOnBonus) {
			var spawn = (GameObject)Instantiate(spawnObjectOnBonus, spot, newBonus.transform.rotation);
			spawn.active = true;
		}
		if (soundOnBonus != SoundManagerScript.SoundType.None) {
			SoundManagerScript.PlaySound(newBonus.gameObject, soundOnBonus, 0f);
		}
		activeBonuses.Add(newBonus);
		newBonus.Died += new DamageTakerScript.DamageTakerDied(BonusDespawned);
	}
	
	private void BonusDespawned(DamageTakerScript bonus)
	{
		// Checked before the removal: a count of one means this is the last live bonus, so the
		// timer restarts from its death.
		if (activeBonuses.Count == 1) {
			nextSpawnTime = GameStateScript.Instance.GameTime() + timeBetweenSpawns;
		}
		activeBonuses.Remove(bonus);
	}
}
