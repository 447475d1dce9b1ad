using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// A new game, its save, and a level played from start to end as the example builds them.
/// </summary>
public class LevelTests : GameTest
{
	static xsd_ct_WorldInfo World { get { return SaveData.Instance.GetWorld(Scenes.World); } }

	static LevelScript StartLevel()
	{
		Engine.LoadScene(Scenes.First);
		Engine.LoadScene(SaveData.Instance.GetSelectedSceneName());
		return LevelScript.Instance;
	}


	/// <summary>Fires at the first wave, then turns the guns round to the second.</summary>
	static void PlayToWin()
	{
		Input.SetKey(KeyCode.Return, true);
		Engine.RunSeconds(3.5f);
		Input.SetAxis("Rotate", 1f);
		Engine.RunSeconds(1f);
		Input.SetAxis("Rotate", 0f);
		Engine.RunSeconds(10f);
	}

	/// <summary>A wave's path standing at the given place; its control points, at the given local
	/// places under it or loose in the scene, take their path index from the place's order, but
	/// the path's array holds them the other way round.</summary>
	static AttackWavePathScript Path(Vector3 at, bool underThePath, params Vector3[] points)
	{
		AttackWavePathScript path = null;
		Engine.Build(() =>
		{
			path = new GameObject("Path").AddComponent<AttackWavePathScript>();
			path.transform.position = at;
			path.m_controlPoints = points.Select((place, index) =>
			{
				MovementPathPointProxyScript point = new GameObject("Point" + index).AddComponent<MovementPathPointProxyScript>();
				if (underThePath)
					point.transform.parent = path.transform;
				point.transform.localPosition = place;
				point.m_pathIndex = index;
				return point;
			}).Reverse().ToArray();
		});
		return path;
	}

	[Fact]
	public void APathRunsThroughItsPointsInIndexOrderWhereItStandsAndEndsAStepBeforeItsEnd()
	{
		// 40 units long, from (-30, 20) to (10, 20).
		AttackWavePathScript path = Path(new Vector3(10f, 20f, 0f), true, new Vector3(-40f, 0f, 0f), Vector3.zero);
		Assert.Equal(new Vector3(-30f, 20f, 0f), path.StartingPoint);

		// A unit 35 units along whose step of 10 carries it past the end has completed the path;
		// one 20 units along has not.
		bool completed;
		Assert.Equal(new Vector3(10f, 20f, 0f), path.CalculatePosition(false, 1f, new Vector3(5f, 20f, 0f), Vector3.zero, 1, 10f, out completed));
		Assert.True(completed);
		path.CalculatePosition(false, 1f, new Vector3(-10f, 20f, 0f), Vector3.zero, 1, 10f, out completed);
		Assert.False(completed);
	}

	[Fact]
	public void AUnitAtAControlPointOfAPathAwayFromTheOriginHeadsForTheNext()
	{
		// Loose points at (0, 0) and (0, 30) placed by the path at (50, 0).
		AttackWavePathScript path = Path(new Vector3(50f, 0f, 0f), false, Vector3.zero, new Vector3(0f, 30f, 0f));
		Assert.Equal(new Vector3(50f, 30f, 0f), path.CalculateXPosition(new Vector3(50f, 0f, 0f), Vector3.zero));
	}

	[Fact]
	public void FirstRunSavesANewGameAndTheNextRunLoadsIt()
	{
		Engine.LoadScene(Scenes.First);
		Assert.Single(Directory.GetFiles(Engine.PersistentDataPath));
		// The world list of the scene sets up the progress: five levels, the first one open.
		Assert.Equal(new[] { true, false, false, false, false }, World.LevelInfo.Select(l => l.Open));
		Assert.Equal("Level01", SaveData.Instance.GetSelectedSceneName());
		SaveData.Instance.PlayerData.Credits = 1234;
		SaveData.Instance.Save();

		Engine.Reset();
		Engine.LoadScene(Scenes.First);
		Assert.Equal(1234, SaveData.Instance.PlayerData.Credits);
		Assert.Equal("Cannon", SaveData.Instance.PlayerData.WeaponPrimarySlot_1);
	}

	[Fact]
	public void ALevelIsWonByShootingEveryWaveAndItsProgressSaved()
	{
		LevelScript level = StartLevel();
		float shieldAtEnd = -1f, planetAtEnd = -1f;
		level.Ended += l => shieldAtEnd = PlayerShieldGeneratorScript.Instance.GetHealthFrac();
		level.Ended += l => planetAtEnd = PlayerHomePlanetScript.Instance.mDamageTaker.currentHealth;
		PlayToWin();

		PlayerHomePlanetScript planet = PlayerHomePlanetScript.Instance;
		Assert.Equal(LevelScript.Result.Won, level.levelResult);
		Assert.True(level.NumberOfEnemiesDestroyed > 0);
		Assert.Equal(level.NumberOfEnemiesDestroyed / 6f, level.GetCurrentPercentage());
		// The bonuses: the level's base credits, the shield's and the planet's remaining strength.
		Assert.Equal(level.achievementRequirement, planet.creditsForPlanet);
		Assert.Equal((int)(level.bonusPerShield * shieldAtEnd), planet.creditsForShields);
		Assert.Equal((int)(level.bonusPerPlanet * planetAtEnd / 100f), planet.creditsForPlanetStrength);
		Assert.Equal(GameData.Instance.GetStarCount(Scenes.World, 0, planet.CreditsEarned), planet.starCount);

		// Saved: the credits, the high score and the next level opened.
		Engine.Reset();
		Engine.LoadScene(Scenes.First);
		Assert.Equal(1000 + planet.CreditsEarned, SaveData.Instance.PlayerData.Credits);
		Assert.Equal(planet.CreditsEarned, World.LevelInfo[0].Highscore);
		Assert.True(World.LevelInfo[1].Open);
		Assert.Equal(1, World.LastOpenLevel);
	}

	[Fact]
	public void AWonLevelEndsOncePaysOnceAndStaysWon()
	{
		LevelScript level = StartLevel();
		int ended = 0;
		level.Ended += l => ended++;
		PlayToWin();
		int credits = SaveData.Instance.PlayerData.Credits;
		// The endless spawner's drones go on after the win and may reach the planet.
		Engine.RunSeconds(30f);
		Assert.Equal(1, ended);
		Assert.Equal(LevelScript.Result.Won, level.levelResult);
		Assert.Equal(credits, SaveData.Instance.PlayerData.Credits);
	}

	[Fact]
	public void AnEnemyHitTwiceInOneFrameDiesOnceAndCountsOnce()
	{
		LevelScript level = StartLevel();
		DamageTakerScript enemy = null;
		for (int i = 0; i < 200 && enemy == null; i++, Engine.RunFrame())
			enemy = Object.FindObjectsOfType(typeof(EnemyBaseScript)).Cast<EnemyBaseScript>().Select(e => e.m_myDamageTaker).FirstOrDefault();
		int died = 0;
		enemy.Died += d => died++;
		enemy.DoDamage(enemy.maxHealth, DamageTakerScript.DamageType.DestroyedByPlayerWeapons, enemy.transform.position);
		enemy.DoDamage(enemy.maxHealth, DamageTakerScript.DamageType.DestroyedByPlayerWeapons, enemy.transform.position);
		Assert.Equal(1, died);
		Assert.Equal(1, level.NumberOfEnemiesDestroyed);
	}

	[Fact]
	public void ALevelIsLostWhenEnoughEnemiesGetThroughAndTheAlarmRepeatsAsTheyCome()
	{
		LevelScript level = StartLevel();
		int alarms = 0;
		AudioSource.Heard = (source, clip, on) => alarms += on && clip.name == "alarm" ? 1 : 0;
		Engine.RunSeconds(20f);

		Assert.True(alarms > 1);
		Assert.Equal(LevelScript.Result.Lost, level.levelResult);
		Assert.Equal(0f, level.GetCurrentPercentage());
		Assert.Equal(GameStateScript.GameState.Dead, GameStateScript.Instance.CurrentState);
		Engine.Reset();
		Engine.LoadScene(Scenes.First);
		Assert.False(World.LevelInfo[1].Open);
		Assert.Equal(0, World.LevelInfo[0].Highscore);
	}

	[Fact]
	public void IndexedWavesLaunchInOrderAndContinuousOnesRestart()
	{
		LevelScript level = StartLevel();
		AttackWaveScript first = GameObject.Find("Wave1").GetComponent<AttackWaveScript>();
		AttackWaveScript second = GameObject.Find("Wave2").GetComponent<AttackWaveScript>();
		second.AttackWaveIndex = 5;
		AttackWaveScript continuous = Object.Instantiate(first);
		continuous.m_repeat = true;
		PlayerHomePlanetScript.Instance.mDamageTaker.externalDamage = false;
		Engine.RunFrame();

		Assert.Equal(0, level.CurrentWaveIndex);
		Assert.True(first.m_launched && continuous.m_launched);
		Assert.False(second.m_launched);
		Assert.Equal(6, level.TotalNumberOfEnemies);

		// The enemies of the first wave reach the planet; the next index follows, and the
		// continuous wave is launched again.
		Engine.RunSeconds(12f);
		Assert.Equal(5, level.CurrentWaveIndex);
		Assert.True(second.m_launched);
		Assert.True(continuous.m_launched);
	}

	[Fact]
	public void PlayerInputSwitchesWeaponsAndUsesItems()
	{
		StartLevel();
		Engine.RunFrame();
		Assert.Equal(0, WeaponSystemScript.Instance.GetDefaultWeaponIndex());
		Host.Click("OUYA_UI_Weapon2_");
		Assert.Equal(1, WeaponSystemScript.Instance.GetDefaultWeaponIndex());
		Assert.Equal("Laser", SaveData.Instance.PlayerData.WeaponPrimarySelected);

		Input.TapKey(KeyCode.Alpha1);
		Engine.RunFrames(2);
		Assert.Equal(2, ItemSystemScript.Instance.equipmentSlots[0].Number);
	}

	[Fact]
	public void AnEmptySlotOnAHardpointWithoutAnEnergyBarLeavesTheOtherWeaponsMounted()
	{
		StartLevel();
		// The primary hardpoint has no energy bar; the new game's third primary slot is empty.
		Object.DestroyImmediate(GameObject.Find(CodeRes.Palette_Name_Weapon).GetComponent<HealthBarScript>());
		Engine.RunFrame();
		Assert.Contains(Object.FindObjectsOfType(typeof(WeaponBaseScript)), w => w.name == "GuardCannon(Clone)");
	}

	[Fact]
	public void ThePlanetGetsBackWhatItLostAndHoldsTheItemCapacitySet()
	{
		StartLevel();
		Engine.RunFrame();
		PlayerHomePlanetScript planet = PlayerHomePlanetScript.Instance;
		planet.mDamageTaker.DoDamage(90f, DamageTakerScript.DamageType.DestroyedByEnemy, Vector3.zero);
		planet.RestorePlanetEnergy(1f);
		Assert.Equal(100f, planet.mDamageTaker.currentHealth);
		// Nothing collected yet.
		planet.ItemCapacity = 2;
		Assert.Equal(2, planet.ItemCapacity);
	}

	[Fact]
	public void APrimaryWeaponOrItemFillsOneSlotAtMost()
	{
		Engine.LoadScene(Scenes.First);
		SaveData save = SaveData.Instance;
		Assert.True(save.CanAssignEquipment("Cannon"));
		save.PlayerData.WeaponPrimarySlot_3 = "Cannon";
		Assert.False(save.CanAssignEquipment("Cannon"));
		save.PlayerData.ItemSlot_2 = "ShockWave";
		Assert.False(save.CanAssignEquipment("ShockWave"));
		// Guards and shields may be mounted anywhere; unknown ids never.
		save.PlayerData.WeaponSecondarySlotRight_1 = "GuardCannon";
		Assert.True(save.CanAssignEquipment("GuardCannon"));
		Assert.False(save.CanAssignEquipment("NoSuchThing"));
	}
}
