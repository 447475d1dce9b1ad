using System;
using System.Linq;
using UnityEngine;

/// <summary>
/// The gameplay parts around the level's core, as a level scene and its prefabs would hold them:
/// enemy fire, the beam weapons, the items, the asteroid, enemy and generic spawners, bonus
/// pickups and the score labels that follow a world point.
/// </summary>
public static partial class Scenes
{
	/// <summary>The level's objects beyond the core: spawners, bonuses and the score labels.</summary>
	static void Gameplay(PlayerHomePlanetScript home)
	{
		// Score labels pop up over what the player destroyed, seen through the HUD's camera.
		Camera gui = Object("GUICamera", null).AddComponent<Camera>();
		gui.orthographic = true;
		gui.orthographicSize = 1f;
		home.CameraToAlignActive = gui;
		// The ring dragged round to turn the guns: on the HUD, round the screen's middle, 360 pixels
		// across, far beyond the play plane.
		InputRotateScript ring = Object("RotateRing", null, new Vector3(0f, 0f, 500f)).AddComponent<InputRotateScript>();
		ring.activeCamera = gui;
		ring.collidingObject = ring.gameObject.AddComponent<SphereCollider>();
		ring.masterSlice = Object("RingSlice", ring.gameObject);
		ring.slaveSlice = Object("RingSliceTurningBack", ring.gameObject);
		GameObject label = Object("ScoreNotification", null);
		label.AddComponent<UpdateGUIToWorldPositionScript>();
		Object("Label", label).AddComponent<UILabel>();
		label.AddComponent<LifeTimeScript>().amountOfSeconds = 1f;
		Shown(label, "score label", false);
		home.ScoreNotificationPrefab = Engine.Prefab(label);
		Shown(home.gameObject, "planet", false);

		// Items lie in the play plane: their x and z grow, their y is the plane's normal.
		GameObject.Find("ItemSpot").transform.rotation = Quaternion.Euler(90f, 0f, 0f);
		// The view reaches 100 units: the endless spawner sends its enemies in from its edge.
		GameObject.Find("GamePlayCamera").GetComponent<Camera>().farClipPlane = 100f;

		AsteroidSpawnerScript asteroids = new GameObject("AsteroidSpawner").AddComponent<AsteroidSpawnerScript>();
		asteroids.m_maxTotalAsteroids = 3;
		asteroids.m_randomScaleFromOriginalScale = 0.5f;
		asteroids.m_nextSpawnTimeMinimum = 7f;
		asteroids.m_nextSpawnTimeRange = 2f;
		asteroids.m_spawnProbability = 1f;
		asteroids.m_asteroidCountMinimum = 1;
		asteroids.m_asteroidCountMaximum = 3;
		asteroids.m_velocityMinimum = 2.5f;
		asteroids.m_velocityMaximum = 3.5f;
		asteroids.m_velocityRandomOffsetRange = 0.5f;
		asteroids.m_radiusFromPlayerMinimum = 45f;
		asteroids.m_radiusFromPlayerRange = 3f;
		asteroids.m_radiusGroupOffsetRange = 4f;
		asteroids.m_strafeDistanceFromCollisionRange = 2f;
		asteroids.m_asteroidPrefabs = new[] { Asteroid() };

		BonusSpawnerScript bonuses = new GameObject("BonusSpawner").AddComponent<BonusSpawnerScript>();
		bonuses.minEnemiesForEnemy = bonuses.minAsteroidsForAsteroid = bonuses.minExtraLives = bonuses.minLivesForLifeLimit = 1;
		bonuses.maxEnemiesForEnemy = bonuses.maxAsteroidsForAsteroid = bonuses.maxExtraLives = bonuses.maxLivesForLifeLimit = 2;
		bonuses.asteroidBonus = Bonus("CreditsBonus", 200, 0f);
		bonuses.enemyBonus = Bonus("EnergyBonus", 0, 0.25f);
		bonuses.spawnObjectOnBonus = Effect("BonusFlash", 0.5f);

		EnemySpawner drones = new GameObject("EnemySpawner").AddComponent<EnemySpawner>();
		drones.m_enableSpawning = true;
		drones.m_spawnMinini = 15f;
		drones.m_mintimer = 15f;
		drones.m_enemyMinSpeed = drones.m_enemyMaxSpeed = 4f;
		drones.m_enemyPrefab = Drone();

		// A spawner above the planet sets satellites in a row below it, now and then.
		SpawnerScript spawner = new GameObject("SatelliteSpawner").AddComponent<SpawnerScript>();
		spawner.transform.position = new Vector3(0f, 45f, 0f);
		spawner.maximumNumberOfObjects = 3;
		spawner.maximumScale = 0.5f;
		spawner.initialTimeBeforeSpawning = 5f;
		spawner.randomRangeForRegeneration = 1f;
		spawner.spawnProbability = 1f;
		spawner.minimumNumberToSpawn = 1;
		spawner.maximumNumberToSpawn = 2;
		spawner.distance = 10f;
		spawner.spacing = 4f;
		spawner.spawnedObject = Satellite();
		spawner.instantiatedObject = Effect("WarpFlash", 0.5f);
		spawner.AppearanceSound = Clip("warp");
	}

	/// <summary>A visual effect that goes away by itself.</summary>
	static GameObject Effect(string name, float seconds)
	{
		GameObject effect = Object(name, null);
		effect.AddComponent<LifeTimeScript>().amountOfSeconds = seconds;
		return Engine.Prefab(effect);
	}

	static GameObject Body(string name, float radius, bool trigger)
	{
		GameObject go = Object(name, null);
		SphereCollider sphere = go.AddComponent<SphereCollider>();
		sphere.radius = radius;
		sphere.isTrigger = trigger;
		go.AddComponent<Rigidbody>().useGravity = false;
		return go;
	}

	static ProjectileScript Shot(GameObject go, float damage, float speed)
	{
		ProjectileScript projectile = go.AddComponent<ProjectileScript>();
		projectile.WeaponDamages = Levels5(damage);
		projectile.WeaponSpeeds = Levels5(speed);
		projectile.WeaponLifetimes = Levels5(1f);
		projectile.WeaponSizes = Levels5(1f);
		return projectile;
	}

	static DamageTakerScript Taker(GameObject go, float health, int credits, float damage)
	{
		DamageTakerScript taker = go.AddComponent<DamageTakerScript>();
		taker.initialHealth = taker.maxHealth = health;
		taker.Credits = credits;
		taker.Damage = damage;
		return taker;
	}

	static OnScreen Shown(GameObject go, string what, bool appears)
	{
		OnScreen shown = go.AddComponent<OnScreen>();
		shown.what = what;
		shown.appears = appears;
		return shown;
	}

	/// <summary>The wave enemy fires bursts of two shots at the planet.</summary>
	static EnemyBaseScript Shooting(EnemyBaseScript enemy)
	{
		GameObject shot = Body("EnemyShot", 0.3f, true);
		ProjectileScript projectile = Shot(shot, 2f, 20f);
		projectile.DestroyOnCollision = true;
		Guns(enemy.gameObject, Engine.Prefab(projectile), 2, 3f);
		Shown(enemy.transform.Find("Hull").gameObject, "enemy", true);
		return enemy;
	}

	static void Guns(GameObject enemy, ProjectileScript ammo, int burst, float pause)
	{
		EnemyShootingScript guns = enemy.AddComponent<EnemyShootingScript>();
		guns.m_doesShoot = true;
		guns.m_ammoType = ammo;
		guns.m_shootProjectileTryMaxNum = burst;
		guns.m_firstShootTimeDeplay = pause;
		guns.m_subsequentShootTimeDelay = 0.25f;
		guns.m_aimingPrecision = 0.9f;
		guns.m_aimingError = 1f;
		guns.m_shootEffect = Effect("MuzzleFlash", 0.2f);
	}

	static AsteroidScript Asteroid()
	{
		GameObject go = Body("Asteroid", 1.5f, false);
		AsteroidScript asteroid = go.AddComponent<AsteroidScript>();
		DamageTakerScript taker = Taker(go, 15f, 50, 5f);
		taker.m_querySphereColliderRadius = 1.5f;
		taker.m_buildsWeaponScore = 10;
		// Shot down, it breaks in two; the pieces break no further.
		go.AddComponent<ShatterTool>().GenerationLimit = 2;
		Shown(go, "asteroid", true);
		return Engine.Prefab(asteroid);
	}

	/// <summary>A pickup the player shoots to collect; it vanishes after a while.</summary>
	static DamageTakerScript Bonus(string name, int credits, float energy)
	{
		GameObject go = Body(name, 1f, false);
		go.rigidbody.isKinematic = true;
		DamageTakerScript taker = Taker(go, 1f, credits, 0f);
		taker.EnergyBonus = energy;
		go.AddComponent<LifeTimeScript>().amountOfSeconds = 6f;
		Shown(go, name, true);
		return Engine.Prefab(taker);
	}

	/// <summary>The endless spawner's enemy: it wanders round the planet, fires seeking shots and
	/// leaves after a while.</summary>
	static EnemyBaseScript Drone()
	{
		GameObject shot = Body("SeekingShot", 0.3f, true);
		ProjectileScript projectile = Shot(shot, 3f, 8f);
		projectile.DestroyOnCollision = true;
		MovementSeekScript seek = shot.AddComponent<MovementSeekScript>();
		seek.movementForce = 20f;
		seek.pursueForce = 10f;
		seek.rotationForce = 180f;
		shot.AddComponent<LifeTimeScript>().amountOfSeconds = 6f;

		GameObject drone = Object("Drone", null);
		EnemyBaseScript enemy = drone.AddComponent<EnemyBaseScript>();
		drone.AddComponent<Rigidbody>().useGravity = false;
		WanderToTargetScript wander = drone.AddComponent<WanderToTargetScript>();
		wander.minTargetSearchDistance = 15f;
		wander.maxTargetSearchDistance = 25f;
		wander.closeRange = 20f;
		wander.wanderUpdateSpeed = 90f;
		wander.minUpdateSpeed = 0.5f;
		Guns(drone, Engine.Prefab(projectile), 1, 3f);
		GameObject hull = Object("DroneHull", drone);
		hull.AddComponent<SphereCollider>().radius = 1f;
		DamageTakerScript taker = Taker(hull, 10f, 150, 10f);
		taker.maxSpeed = 4f;
		taker.m_acceleration = 8f;
		taker.m_rotationSpeed = 180f;
		taker.Kills = 1;
		hull.AddComponent<LifeTimeScript>().amountOfSeconds = 20f;
		taker.radarDotModel = RadarDot("drone");
		Shown(hull, "drone", true);
		return Engine.Prefab(enemy);
	}

	/// <summary>The radar's dot for an enemy; the host says where it is each time it has moved 5 units.</summary>
	static RadarDotScript RadarDot(string what)
	{
		GameObject dot = Object("RadarDot", null);
		dot.AddComponent<MeshRenderer>();
		Shown(dot, what + "'s radar dot", true).moves = 5f;
		return Engine.Prefab(dot.AddComponent<RadarDotScript>());
	}

	static SpawnedObjectScript Satellite()
	{
		GameObject go = Object("Satellite", null);
		SpawnedObjectScript spawned = go.AddComponent<SpawnedObjectScript>();
		go.AddComponent<SphereCollider>().radius = 1f;
		Taker(go, 10f, 75, 0f);
		LifeTimeScript life = go.AddComponent<LifeTimeScript>();
		life.amountOfSeconds = 10f;
		life.ExpirationPrefab = Effect("SatelliteFlash", 0.5f);
		life.ExpirationSound = Clip("fizzle");
		Shown(go, "satellite", true);
		return Engine.Prefab(spawned);
	}

	/// <summary>A beam weapon: one shot at a time that lives as long as the fire button is held
	/// (the laser) or its arc lasts (the electrifier), costing its energy every frame it lives; or
	/// a capital weapon's widening beams.</summary>
	static WeaponBaseScript BeamWeapon(string name, ProjectileScript projectile, float rate, bool capital, float cost)
	{
		projectile.gameObject.AddComponent<BoxCollider>().isTrigger = true;
		projectile.gameObject.AddComponent<Rigidbody>().useGravity = false;
		Engine.Prefab(projectile);
		WeaponBaseScript weapon = Object(name, null).AddComponent<WeaponBaseScript>();
		weapon.rates = Levels5(rate);
		weapon.projectilePrefab = projectile;
		weapon.isCapital = capital;
		weapon.energyCost = cost;
		weapon.energyRegen = 0.5f;
		weapon.bfgThreshold = 0.3f;
		return Engine.Prefab(weapon);
	}

	static WeaponBaseScript Laser()
	{
		ProjectileScript beam = Shot(Object("LaserBeam", null), 40f, 0f);
		beam.FractionalDamage = true;
		beam.maxDistance = 45f;
		LaserUpdateScript update = beam.gameObject.AddComponent<LaserUpdateScript>();
		update.endVisualizer = Object("LaserEnd", beam.gameObject).AddComponent<VisualizerScript>();
		update.endVisualizer.m_prefab = Engine.Prefab(Object("LaserGlow", null));
		return BeamWeapon("Laser", beam, 0.1f, false, 0.005f);
	}

	static WeaponBaseScript Beam()
	{
		ProjectileScript beam = Shot(Object("BeamShot", null), 25f, 15f);
		beam.FractionalDamage = true;
		beam.gameObject.AddComponent<BeamUpdateScript>().scaleYPerSecond = 3f;
		beam.gameObject.AddComponent<VisualizerScript>().m_prefab = Engine.Prefab(Object("BeamGlow", null));
		beam.gameObject.AddComponent<LifeTimeScript>().amountOfSeconds = 3f;
		return BeamWeapon("Beam", beam, 0.6f, true, 0.3f);
	}

	static WeaponBaseScript Electrifier()
	{
		ProjectileScript arc = Shot(Object("ElectricArc", null), 15f, 60f);
		arc.maxDistance = 35f;
		ElectrifierUpdateScript update = arc.gameObject.AddComponent<ElectrifierUpdateScript>();
		update.sensitivityConstant = 1f;
		update.electrifyTimeAfterZero = 0.3f;
		update.sparkLayer1 = Effect("Spark", 0.2f);
		update.sparkTargetLayer = Effect("SparkAtTarget", 0.2f);
		update.sparkGunLayer = Effect("SparkAtGun", 0.2f);
		return BeamWeapon("Electrifier", arc, 0.5f, false, 0.008f);
	}

	/// <summary>An item that covers a disc of the play plane round the planet.</summary>
	static ItemBaseScript AreaItem(string name, float size, float seconds)
	{
		ItemBaseScript item = Item(name);
		item.templateTimeFactor = Levels5(seconds);
		item.transform.localScale = new Vector3(size, 1f, size);
		item.gameObject.AddComponent<SphereCollider>().isTrigger = true;
		return item;
	}

	/// <summary>A ring that grows 25 units a second for 2 seconds and does 15 damage to each target
	/// once, with 4 arcs flying out.</summary>
	static ItemBaseScript ShockWave()
	{
		ItemBaseScript item = AreaItem("ShockWave", 1f, 2f);
		item.templateHealthFactor = Levels5(25f);
		item.templateCostFactor = Levels5(15f);
		item.gameObject.AddComponent<MeshRenderer>();
		ItemShockWaveScript wave = item.gameObject.AddComponent<ItemShockWaveScript>();
		wave.rainbowCount = 4;
		GameObject arc = Object("ShockArc", null);
		arc.AddComponent<Rigidbody>().useGravity = false;
		VisualizerScript visualizer = arc.AddComponent<VisualizerScript>();
		visualizer.m_prefab = Engine.Prefab(Object("ShockArcGlow", null));
		visualizer.m_automaticLaunch = true;
		wave.rainbowPrefab = Engine.Prefab(arc);
		Shown(item.gameObject, "ShockWave", true);
		return item;
	}

	/// <summary>A field that grows to 32 units across, halves the speed of what enters it for 6
	/// seconds and hums louder as it grows.</summary>
	static ItemBaseScript FreezeWave()
	{
		ItemBaseScript item = AreaItem("FreezeWave", 8f, 6f);
		item.templateCostFactor = Levels5(0.5f);
		item.gameObject.AddComponent<ItemFreezeWaveScript>();
		Area(item, 4f, 8f);
		Shown(item.gameObject, "FreezeWave", true);
		return item;
	}

	static void Area(ItemBaseScript item, float factor, float growth)
	{
		ItemInfluenceAreaScript area = item.gameObject.AddComponent<ItemInfluenceAreaScript>();
		area.maximumScaleFactor = factor;
		area.percentageGrowthPerSecond = growth;
		area.rotationAngle = 90f;
		AudioSource hum = item.gameObject.AddComponent<AudioSource>();
		hum.clip = Clip("hum");
		hum.loop = true;
		item.gameObject.AddComponent<SoundScript>();
	}

	/// <summary>Launches one mine that seeks the closest enemy within 20 units.</summary>
	static ItemBaseScript MineLauncher()
	{
		GameObject mine = Body("Mine", 0.5f, true);
		ProjectileScript projectile = Shot(mine, 30f, 0f);
		projectile.OwningType = ProjectileScript.OwnerType.Player;
		projectile.DestroyOnCollision = true;
		MovementSeekScript seek = mine.AddComponent<MovementSeekScript>();
		seek.movementForce = 40f;
		seek.pursueForce = 15f;
		seek.rotationForce = 360f;
		seek.stopWhenNoTarget = true;
		mine.AddComponent<LifeTimeScript>().amountOfSeconds = 10f;
		Shown(mine, "mine", true);

		ItemBaseScript item = Item("MineLauncher");
		item.templateHealthFactor = Levels5(20f);
		ItemMineLauncherScript launcher = item.gameObject.AddComponent<ItemMineLauncherScript>();
		launcher.launchedPrefab = Engine.Prefab(projectile);
		launcher.beginParticlePrefab = Effect("MineFlash", 0.3f);
		launcher.velocity = 5f;
		return item;
	}

	/// <summary>A bubble round the planet for 4 seconds: the shield is off, what touches the bubble
	/// is swept away and enemy shots are deflected.</summary>
	static ItemBaseScript Invulnerability()
	{
		ItemBaseScript item = AreaItem("Invulnerability", 12f, 4f);
		item.gameObject.AddComponent<ItemInvulnearabilityScript>().
			_onDestroyAttachedObj = Effect("DeflectFlash", 0.3f);
		Area(item, 3f, 10f);
		Shown(item.gameObject, "Invulnerability", true);
		return item;
	}
}

/// <summary>
/// The host's, not the game's: prints a short line when the object it sits on appears, moves (each
/// time it has gone the distance in moves) or goes away and when its damage taker's health or speed
/// changes, as the game records them; nothing once the level has ended.
/// </summary>
public class OnScreen : MonoBehaviour
{
	public string what;
	public bool appears = true;
	public float moves;
	Vector3 said;
	bool shown;
	DamageTakerScript self;
	bool watching;
	float health;
	float speed;

	static string Name(DamageTakerScript taker)
	{
		return (taker.transform.parent != null ? taker.transform.parent.name : taker.name).Replace("(Clone)", "");
	}

	static string Where(Vector3 p)
	{
		return string.Format("({0:F0}, {1:F0})", p.x, p.y);
	}

	static void Say(string line)
	{
		if (LevelScript.Instance != null && LevelScript.Instance.levelResult != LevelScript.Result.None)
			return;
		Console.WriteLine("[host] " + line);
	}

	void Start()
	{
		self = GetComponent<DamageTakerScript>();
		said = transform.position;
		MovementSeekScript seek = GetComponent<MovementSeekScript>();
		if (appears && GetComponent<UpdateGUIToWorldPositionScript>() == null)
			Say(what + " appears at " + Where(transform.position) + (seek != null && seek.target != null ? ", seeking " + Name(seek.target) + " at " + Where(seek.target.transform.position) : ""));
	}

	void LateUpdate()
	{
		UpdateGUIToWorldPositionScript follow = GetComponent<UpdateGUIToWorldPositionScript>();
		if (!shown && follow != null)
		{
			shown = true;
			Say(what + " \"" + GetComponentInChildren<UILabel>().text + "\" over " + Where(follow.WorldPosition));
		}
		if (moves > 0f && (transform.position - said).magnitude >= moves)
			Say(what + " moves to " + Where(said = transform.position));
		if (self == null)
			return;
		// The first look takes the values the damage taker started with.
		if (watching && (self.currentHealth != health || self.maxSpeed != speed))
			Say(what + ": health " + self.currentHealth.ToString("F0") + (self.maxSpeed != speed ? ", speed " + self.maxSpeed + " of " + self.originalMaxSpeed : ""));
		watching = true;
		health = self.currentHealth;
		speed = self.maxSpeed;
	}

	void OnDestroy()
	{
		// Nothing is said while the scene is going away.
		if (LevelScript.Instance == null || !appears)
			return;
		// The damage taker beside this one has already gone: read what it recorded.
		string how = "goes";
		if ((object)self != null && (self.DamageTaken == DamageTakerScript.DamageType.DestroyedByPlayer || self.DamageTaken == DamageTakerScript.DamageType.DestroyedByPlayerWeapons))
			how = "is destroyed by the player";
		else if ((object)self != null && self.DamageTaken != DamageTakerScript.DamageType.None)
			how = "is destroyed by " + (self.DamageTaken == DamageTakerScript.DamageType.DespawnedByWorld ? "a crash" : "the enemy");
		Say(what + " " + how);
	}
}

/// <summary>
/// The host's, not the game's: on the music manager's object, says by clip name which music starts,
/// stops or is muted, and each sound effect played.
/// </summary>
public class Heard : MonoBehaviour
{
	bool muted;

	void Awake()
	{
		GameObject music = gameObject;
		AudioSource.Heard = (source, clip, on) =>
		{
			if (source.gameObject == music)
				Console.WriteLine("[host] music " + (on ? "starts: " : "stops: ") + clip.name);
			else if (on)
				Console.WriteLine("[host] sound: " + clip.name);
		};
	}

	void LateUpdate()
	{
		if (GetComponent<MusicManagerScript>().Muted != muted)
			Console.WriteLine("[host] music " + ((muted = !muted) ? "muted: " : "unmuted: ") + string.Join(", ", GetComponents<AudioSource>().Where(s => s.isPlaying).Select(s => s.clip.name)));
	}
}
