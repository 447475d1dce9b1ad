using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>
/// The parts around the level's core, in the level as the example builds it: enemy fire, the beam
/// weapons, seeking, the items, the spawners, bonus pickups and the score labels.
/// </summary>
public class GameplayTests : GameTest
{
	/// <summary>Loads the first level after the given change to the save.</summary>
	static LevelScript Play(Action<xsd_EDF_Config> equip = null)
	{
		Engine.LoadScene(Scenes.First);
		if (equip != null)
		{
			equip(SaveData.Instance.PlayerData);
			SaveData.Instance.Save();
		}
		Engine.LoadScene(Scenes.Levels[0]);
		return LevelScript.Instance;
	}

	/// <summary>Puts an item in the second slot, as bought in the garage.</summary>
	static void Item2(xsd_EDF_Config save, string id)
	{
		save.ItemSlot_2 = id;
		SaveData.Instance.FindItemSlot(id).Number = 1;
	}

	/// <summary>Mounts a primary weapon alone, at its first level, and selects it.</summary>
	static void Primary(xsd_EDF_Config save, string id)
	{
		xsd_ct_Equipment weapon = SaveData.Instance.FindWeaponPrimarySlot(id);
		weapon.Property1 = weapon.Property2 = 0;
		save.WeaponPrimarySlot_1 = save.WeaponPrimarySelected = id;
		save.WeaponSecondarySlotLeft_1 = "";
	}

	/// <summary>Lets the enemies fly into the planet's middle and stay there: no planet to crash
	/// into, no shield to touch.</summary>
	static void OpenThePlanet()
	{
		Engine.RunFrame();
		PlayerHomePlanetScript.Instance.collider.enabled = false;
		PlayerShieldGeneratorScript.Instance.SetShieldActive(false);
	}

	static bool Near(Vector3 a, Vector3 b)
	{
		return (a - b).magnitude < 0.001f;
	}

	static T[] All<T>() where T : Component
	{
		return Object.FindObjectsOfType(typeof(T)).Cast<T>().ToArray();
	}

	static DamageTakerScript[] Enemies()
	{
		return All<EnemyBaseScript>().Select(e => e.m_myDamageTaker).ToArray();
	}

	static float Planet()
	{
		return PlayerHomePlanetScript.Instance.mDamageTaker.currentHealth;
	}

	/// <summary>Runs frames until the condition holds, for at most the given game time.</summary>
	static bool RunUntil(Func<bool> done, float seconds)
	{
		for (float end = Time.time + seconds; Time.time < end; Engine.RunFrame())
			if (done())
				return true;
		return done();
	}

	[Fact]
	public void EnemiesFireBurstsThatTheShieldAndPlanetTake()
	{
		Play();
		Assert.True(RunUntil(() => All<ProjectileScript>().Any(p => p.OwningType == ProjectileScript.OwnerType.Enemy), 5f));
		PlayerShieldScript shield = All<PlayerShieldScript>().Single();
		Assert.Equal(PlayerShieldScript.ShieldState.Active, shield.CurShieldState);

		// The shield catches the leading shot and drops: that shot does the planet no harm, the
		// ones after it pass and do.
		Assert.True(RunUntil(() => shield.CurShieldState != PlayerShieldScript.ShieldState.Active, 3f));
		ProjectileScript caught = All<ProjectileScript>().Where(p => p.OwningType == ProjectileScript.OwnerType.Enemy).OrderBy(p => p.transform.position.magnitude).First();
		Assert.True(RunUntil(() => caught == null, 1f));
		Assert.Equal(100f, Planet());
		Assert.True(RunUntil(() => Planet() < 100f, 3f));
		Assert.Equal(3, Enemies().Length);
	}

	[Fact]
	public void ABurstWhoseFirstShotIsOutOfTheCannonsReachAimsTheNextAtThePlanet()
	{
		Play();
		Engine.RunFrame();
		PlayerHomePlanetScript.Instance.transform.position = new Vector3(0f, 10f, 0f);
		// A gunner beside the planet, its cannon pointing away from it: the burst's first shot is out of reach.
		EnemyShootingScript guns = null;
		Engine.Build(() =>
		{
			guns = new GameObject("Gunner", typeof(EnemyShootingScript)).GetComponent<EnemyShootingScript>();
			guns.transform.position = new Vector3(20f, 0f, 0f);
			guns.m_doesShoot = guns.m_aimingTargetPlayerShot = true;
			guns.m_ammoType = GameObject.Find("Wave1").GetComponent<AttackWaveScript>().m_enemies[0].GetComponent<EnemyShootingScript>().m_ammoType;
			guns.m_shootProjectileTryMaxNum = 2;
			guns.m_subsequentShootTimeDelay = 0.25f;
			guns.m_aimingPrecision = 1f;
			guns.m_shootRangeAngle = 45f;
		});
		Engine.RunFrames(2);
		Assert.DoesNotContain(All<ProjectileScript>(), p => p.OwningType == ProjectileScript.OwnerType.Enemy);
		// Turned towards the planet, the gunner fires the next one at it.
		guns.transform.rotation = Quaternion.AngleAxis(-90f, Vector3.forward);
		ProjectileScript shot = null;
		Assert.True(RunUntil(() => (shot = All<ProjectileScript>().SingleOrDefault(p => p.OwningType == ProjectileScript.OwnerType.Enemy)) != null, 0.5f));
		Assert.InRange(Vector3.Angle(new Vector3(-20f, 10f, 0f), shot.rigidbody.velocity), 0f, 0.1f);
	}

	[Fact]
	public void WhenTheLeadingEnemyDiesTheFormationStillHoldsASlotForEverySurvivor()
	{
		Play();
		Assert.True(RunUntil(() => Enemies().Length == 3, 3f));
		Engine.RunFrame();
		EnemyFormationBaseScript formation = GameObject.Find("Wave1").GetComponent<EnemyFormationBaseScript>();
		// The first slot leads, nearest the planet.
		EnemyBaseScript[] enemies = All<EnemyBaseScript>().OrderBy(e => e.transform.position.magnitude).ToArray();
		enemies[0].m_myDamageTaker.DoDamage(100f, DamageTakerScript.DamageType.DestroyedByPlayer, enemies[0].transform.position);
		// A survivor knocked out of its slot makes the formation hand the slots out again.
		enemies[1].transform.position += new Vector3(0f, 20f, 0f);
		Engine.RunSeconds(1f);
		Assert.All(enemies.Skip(1), e => Assert.NotEqual(Vector3.zero, formation.GetRelativeOffset(e)));
	}

	[Theory]
	[InlineData("Laser")]
	[InlineData("Beam")]
	[InlineData("Electrifier")]
	public void AnEquippedBeamWeaponFiresAndDestroysAnEnemy(string id)
	{
		LevelScript level = Play(save => Primary(save, id));
		// The shots in flight are the equipped weapon's own (its update script on them), never the Cannon's.
		Func<int> beams = id == "Laser" ? () => All<LaserUpdateScript>().Length : id == "Beam" ? () => All<BeamUpdateScript>().Length : (Func<int>)(() => All<ElectrifierUpdateScript>().Length);
		bool fired = false, cannon = false;
		Input.SetKey(KeyCode.Return, true);
		Assert.True(RunUntil(() =>
		{
			fired |= beams() > 0;
			cannon |= All<ProjectileScript>().Any(p => p.name.StartsWith("CannonShot"));
			return level.NumberOfEnemiesDestroyed > 0;
		}, 8f));
		Assert.True(fired);
		Assert.False(cannon);
	}

	[Fact]
	public void ALaserTurnedByItsWeaponsAngleLiesAlongItsShootingDirection()
	{
		Play(save => Primary(save, "Laser"));
		Input.SetKey(KeyCode.Return, true);
		LaserUpdateScript beam = null;
		Assert.True(RunUntil(() => (beam = All<LaserUpdateScript>().FirstOrDefault()) != null, 1f));
		WeaponBaseScript laser = beam.GetComponent<ProjectileScript>().OriginalWeapon;
		laser.yawAdjustment = 20f;
		Engine.RunFrame();
		Vector3 along = beam.transform.position - laser.transform.position;
		Assert.InRange(Vector3.Angle(laser.transform.forward, along), 19.9f, 20.1f);
		Assert.InRange(Vector3.Angle(beam.transform.forward, along), 0f, 0.1f);
	}

	[Fact]
	public void EachEnemyHasARadarDotTowardsItThatGoesWithIt()
	{
		Play();
		Assert.True(RunUntil(() => Enemies().Length == 3, 3f));
		Engine.RunFrame();
		Assert.All(Enemies(), e => Assert.InRange(Vector3.Angle(e.MapDot.transform.position, e.transform.position), 0f, 1f));
		DamageTakerScript enemy = Enemies()[0];
		RadarDotScript dot = enemy.MapDot;
		enemy.DoDamage(100f, DamageTakerScript.DamageType.DestroyedByPlayer, enemy.transform.position);
		Assert.True(RunUntil(() => dot == null, 0.1f));
		Assert.Equal(2, All<RadarDotScript>().Length);
	}

	[Fact]
	public void DraggingRoundTheRingTurnsTheGunsAndWithNoTouchTheStickDoes()
	{
		Play();
		Engine.RunFrame();
		Transform guns = WeaponSystemScript.Instance.transform;
		Vector3 aim = guns.forward;
		// A quarter of the way round the ring at the screen's middle: eight frames turning at full speed.
		for (int a = 0; a <= 90; a += 10)
		{
			Input.SetTouches(new Touch { position = new Vector2(640f + 150f * Mathf.Cos(a * Mathf.Deg2Rad), 360f + 150f * Mathf.Sin(a * Mathf.Deg2Rad)) });
			Engine.RunFrame();
		}
		Assert.InRange(Vector3.Angle(aim, guns.forward), 28f, 30f);

		Input.SetTouches();
		Input.SetAxis("Rotate", 1f);
		Engine.RunFrames(2);
		aim = guns.forward;
		Engine.RunSeconds(0.5f);
		Assert.InRange(Vector3.Angle(aim, guns.forward), 40f, 50f);
	}

	[Fact]
	public void TheLeftStickPushedOneWayMovesTheShieldThatWay()
	{
		Input.SetJoystickNames("Gamepad");
		Play();
		Engine.RunFrame();
		Input.SetAxis("LeftStickX", 1f);
		Engine.RunSeconds(2f);
		// Straight along the stick's axis, turned as the radar turns it (the camera has not moved).
		Vector3 along = Quaternion.AngleAxis(Mathf.Rad2Deg * GamePlayCamera.Instance.TotalRotationAngle + 90f, Vector3.forward) * Vector3.right;
		Vector3 shield = All<PlayerShieldScript>().Single().transform.position - PlayerHomePlanetScript.Instance.transform.position;
		Assert.InRange(Vector3.Angle(along, shield), 0f, 1f);
	}

	[Fact]
	public void AVisualizerTakingItsParentsScaleGivesItsCompanionThatScaleOnce()
	{
		Play();
		VisualizerScript visualizer = new GameObject("Visualized").AddComponent<VisualizerScript>();
		visualizer.transform.localScale = new Vector3(2f, 2f, 2f);
		visualizer.m_prefab = Engine.Prefab(new GameObject("Glow"));
		visualizer.m_enableScaling = visualizer.m_takeParentScale = true;
		Engine.RunFrames(5);
		Assert.Equal(new Vector3(2f, 2f, 2f), visualizer.VisualizerGameObject.transform.localScale);
	}

	[Fact]
	public void TheShockWaveHitsEachTargetOnceButNeverThePlanet()
	{
		Play();
		Assert.True(RunUntil(() => Enemies().Length == 3, 3f));
		foreach (EnemyShootingScript guns in All<EnemyShootingScript>())
			guns.m_doesShoot = false;
		DamageTakerScript[] enemies = Enemies();
		Assert.True(RunUntil(() => enemies.Min(e => e.transform.position.magnitude) < 20f, 10f));

		Input.TapKey(KeyCode.Alpha1);
		Engine.RunSeconds(1.5f);
		Assert.All(enemies, e => Assert.Equal(5f, e.currentHealth));
		// Out of the ring and back in: no second hit.
		Vector3 at = enemies[0].transform.position;
		enemies[0].transform.position = new Vector3(0f, 80f, 0f);
		Engine.RunFrames(2);
		enemies[0].transform.position = at;
		Engine.RunFrames(2);
		Assert.Equal(5f, enemies[0].currentHealth);
		Assert.Equal(100f, Planet());
	}

	[Fact]
	public void TheFreezeWaveSlowsWhatIsInsideAndGivesItsSpeedBackOnExitAndAtTheEnd()
	{
		Play(save => Item2(save, "FreezeWave"));
		OpenThePlanet();
		Assert.True(RunUntil(() => Enemies().Count(e => e.transform.position.magnitude < 10f) == 3, 15f));
		DamageTakerScript[] enemies = Enemies();

		Input.TapKey(KeyCode.Alpha2);
		ItemBaseScript field = null;
		Assert.True(RunUntil(() => (field = All<ItemBaseScript>().SingleOrDefault()) != null, 0.1f));
		Engine.RunSeconds(3f);
		Assert.All(enemies, e => Assert.Equal(2.5f, e.maxSpeed));
		// The field has grown to four times its size and hums at full volume.
		Assert.Equal(32f, field.transform.localScale.x, 3);
		Assert.Equal(1f, field.audio.volume, 3);

		enemies[0].transform.parent.position = new Vector3(0f, 80f, 0f);
		Engine.RunFrames(2);
		Assert.Equal(5f, enemies[0].maxSpeed);
		Assert.True(RunUntil(() => field == null, 4f));
		Assert.All(enemies, e => Assert.Equal(5f, e.maxSpeed));
	}

	[Fact]
	public void AMineWaitsForATargetInItsRangeThenSeeksTheClosest()
	{
		LevelScript level = Play(save => Item2(save, "MineLauncher"));
		Assert.True(RunUntil(() => Enemies().Length == 3, 3f));
		Input.TapKey(KeyCode.Alpha2);
		MovementSeekScript mine = null;
		Assert.True(RunUntil(() => (mine = All<MovementSeekScript>().SingleOrDefault()) != null, 0.1f));
		// All enemies are beyond the 20 units of its range: it waits at the planet.
		Assert.Equal(20f, mine.maxTargetSearchDistance);
		Assert.Null(mine.target);
		Assert.Equal(Vector3.zero, mine.rigidbody.velocity);

		Assert.True(RunUntil(() => mine.target != null, 5f));
		DamageTakerScript target = mine.target;
		Assert.Same(Enemies().OrderBy(e => (e.transform.position - mine.transform.position).sqrMagnitude).First(), target);
		Assert.InRange((target.transform.position - mine.transform.position).magnitude, 15f, 20f);
		Assert.True(RunUntil(() => target == null, 5f));
		Assert.Equal(1, level.NumberOfEnemiesDestroyed);
	}

	[Fact]
	public void InvulnerabilitySwitchesTheShieldOffAndSweepsAwayWhatTouchesItWhileItLasts()
	{
		LevelScript level = Play(save => Item2(save, "Invulnerability"));
		Assert.True(RunUntil(() => Enemies().Length == 3, 3f));
		DamageTakerScript[] enemies = Enemies();
		PlayerShieldScript shield = All<PlayerShieldScript>().Single();
		// Used from its slot once the enemies come near: it lasts its 4 s.
		Assert.True(RunUntil(() => enemies.Min(e => e.transform.position.magnitude) < 20f, 10f));
		Input.TapKey(KeyCode.Alpha2);
		ItemBaseScript bubble = null;
		Assert.True(RunUntil(() => (bubble = All<ItemBaseScript>().SingleOrDefault()) != null, 0.1f));
		Engine.RunFrames(2);
		Assert.Equal(PlayerShieldScript.ShieldState.Destroyed, shield.CurShieldState);

		// The enemies' shots are deflected and the enemies swept away, not counted as kills.
		Assert.True(RunUntil(() => enemies.All(e => e == null), 10f));
		Assert.Equal(100f, Planet());
		Assert.Equal(0, level.NumberOfEnemiesDestroyed);
		Assert.True(RunUntil(() => bubble == null, 10f));
		Assert.Equal(PlayerShieldScript.ShieldState.Recharging, shield.CurShieldState);
	}

	[Fact]
	public void KillsDropBonusesThatPayWhenShotAndScoreLabelsFollowTheirWorldPoint()
	{
		// The pop-ups' localized texts take the amount.
		Localization.instance.texts["NOTIFICATION_CASH"] = "+{0}";
		Localization.instance.texts["NOTIFICATION_ENERGY"] = "+{0}%";
		Play();
		Input.SetKey(KeyCode.Return, true);
		DamageTakerScript bonus = null;
		Assert.True(RunUntil(() => (bonus = All<DamageTakerScript>().FirstOrDefault(d => d.name.Contains("Bonus"))) != null, 6f));
		Vector3 spot = bonus.transform.position;
		int credits = PlayerHomePlanetScript.Instance.CreditsEarned;
		Assert.True(RunUntil(() => bonus == null, 3f));
		Assert.Equal(DamageTakerScript.DamageType.DestroyedByPlayerWeapons, bonus.DamageTaken);
		Assert.Equal(credits + bonus.Credits, PlayerHomePlanetScript.Instance.CreditsEarned);

		Engine.RunFrame();
		UpdateGUIToWorldPositionScript label = All<UpdateGUIToWorldPositionScript>().Last(l => Near(l.WorldPosition, spot));
		Assert.Equal(bonus.EnergyBonus > 0f ? "+" + (int)(bonus.EnergyBonus * 100) + "%" : "+" + bonus.Credits, label.GetComponentInChildren<UILabel>().text);
		// It goes after a second.
		Assert.True(RunUntil(() => label == null, 1.1f));
	}

	[Fact]
	public void AnEndlessSpawnerSendsItsEnemiesFromItsMinimumSpeedUpToItsMaximum()
	{
		Play();
		EnemySpawner spawner = null;
		Engine.Build(() =>
		{
			spawner = new GameObject("FasterSpawner", typeof(EnemySpawner)).GetComponent<EnemySpawner>();
			spawner.m_enemyPrefab = GameObject.Find("EnemySpawner").GetComponent<EnemySpawner>().m_enemyPrefab;
			spawner.m_enableSpawning = spawner.m_enableEnemyIncreaseSpeed = true;
			spawner.m_mintimer = spawner.m_enemyTimeIncrease = 1f;
			spawner.m_enemyMinSpeed = 1f;
			spawner.m_enemyMaxSpeed = 4f;
			spawner.m_enemyIncreaseSpeed = 3f;
		});
		// One a second: at 1, then 3, then 4 from then on.
		var speeds = new List<float>();
		for (float end = Time.time + 5f; Time.time < end; Engine.RunFrame())
			speeds.AddRange(spawner.EnemyList.Skip(speeds.Count).Select(e => e.transform.parent.rigidbody.velocity.magnitude));
		Assert.Equal(new[] { 1f, 3f, 4f, 4f }, speeds.Take(4).Select(v => (float)Math.Round(v, 3)));
	}

	[Fact]
	public void SpawnersStayUnderTheirCapsAndWhatTheySpawnGoesAgain()
	{
		Play();
		PlayerHomePlanetScript.Instance.mDamageTaker.externalDamage = false;
		var asteroids = new HashSet<AsteroidScript>();
		var satellites = new HashSet<SpawnedObjectScript>();
		var drones = new HashSet<WanderToTargetScript>();
		var seeking = new HashSet<MovementSeekScript>();
		var asteroidTimes = new List<float>();
		var satelliteTimes = new List<float>();
		for (int frame = 0; frame < 2000; frame++)
		{
			Engine.RunFrame();
			// The caps count what the spawners spawn, not an asteroid's pieces.
			Assert.InRange(All<AsteroidScript>().Count(a => a.name == "Asteroid(Clone)"), 0, 3);
			Assert.InRange(All<SpawnedObjectScript>().Length, 0, 3);
			if (All<AsteroidScript>().Count(a => a.name == "Asteroid(Clone)" && asteroids.Add(a)) > 0)
				asteroidTimes.Add(Time.time);
			if (All<SpawnedObjectScript>().Count(s => satellites.Add(s)) > 0)
				satelliteTimes.Add(Time.time);
			asteroids.UnionWith(All<AsteroidScript>());
			drones.UnionWith(All<WanderToTargetScript>());
			// A drone wanders 15 to 25 units off the planet and fires seeking shots at it.
			// (once it has taken its first step)
			foreach (EnemyBaseScript drone in drones.Where(d => d != null).Select(d => d.GetComponent<EnemyBaseScript>()).Where(d => d.m_targetPosition != Vector3.zero))
				Assert.InRange(drone.m_targetPosition.magnitude, 15f - 0.001f, 25f + 0.001f);
			seeking.UnionWith(All<MovementSeekScript>());
			foreach (MovementSeekScript shot in All<MovementSeekScript>())
				Assert.Same(PlayerHomePlanetScript.Instance.mDamageTaker, shot.target);
		}
		// In 40 seconds: asteroids and satellites came and went, never sooner than the example's
		// minimums (7 s between asteroid groups, 5 s between satellite spawns); drones came at 15 and 30 s.
		Assert.True(asteroidTimes.Count > 3 && asteroids.Any(a => a == null));
		Assert.True(satelliteTimes.Count > 3 && satellites.Any(s => s == null));
		Assert.All(asteroidTimes.Zip(asteroidTimes.Skip(1), (a, b) => b - a), gap => Assert.True(gap >= 7f - 0.03f, "asteroids after " + gap));
		Assert.All(satelliteTimes.Zip(satelliteTimes.Skip(1), (a, b) => b - a), gap => Assert.True(gap >= 5f - 0.03f, "satellites after " + gap));
		Assert.Equal(2, drones.Count);
		Assert.NotEmpty(seeking);
	}
}
