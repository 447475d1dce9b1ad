/*
 * Builds the level's scene in code. Each script is added to a named object and wired up by
 * assigning its fields directly. The helpers below make the templates that the systems hold.
 * Weapon, Shield, Item and Enemy each build an object, fill its per-level arrays through Levels5
 * and pass it to Engine.Prefab, which takes it out of the scene so that it only serves to be
 * instantiated. Path and Point lay out a straight path that ends at the origin, and Wave ties one
 * enemy prefab and one path into a wave object. Level calls Gameplay and Screens last, after the
 * home planet it passes to Gameplay has been built.
 */
using UnityEngine;

/// <summary>
/// What a level scene holds: the gameplay camera, the home planet, the weapon, shield and item
/// systems, the game state, the level, two indexed attack waves with their path and enemy prefab,
/// the radar and the HUD objects the scripts find by name. Prefabs are assets, not scene objects.
/// </summary>
public static partial class Scenes
{
	/// <summary>
	/// Each wave's m_enemyAmounts holds only this value, next to its one enemy prefab, so the two
	/// waves list 3 enemies each, 6 in the whole level.
	/// </summary>
	public const int EnemiesPerWave = 3;

	/// <summary>
	/// The order matters where one object refers to another: the camera is made before the planet
	/// and the radar take it, and the actions object is made before the buttons name it as their
	/// target and before its own scripts are added.
	/// </summary>
	static void Level()
	{
		Camera camera = Object("GamePlayCamera", null).AddComponent<Camera>();
		// Camera.main returns the first enabled camera with this tag, so any script that calls
		// Camera.main gets this gameplay camera.
		camera.gameObject.tag = "MainCamera";
		// The camera circles the planet in its plane; the weapons fire from the camera through the planet.
		camera.transform.position = new Vector3(0f, -30f, 0f);
		GamePlayCamera view = camera.gameObject.AddComponent<GamePlayCamera>();
		view.setParametersRuntime = true;
		view.rotationalSpeed = 0.5f;
		view.maxExtent = 40f;

		new GameObject("GameState").AddComponent<GameStateScript>();
		LevelScript level = new GameObject("Level").AddComponent<LevelScript>();
		level.bonusPerShield = 1000;
		level.bonusPerPlanet = 2000;
		level.achievementRequirement = 1000;
		// The subscription is made here in code, so Host.ReportLevel runs each time this level
		// raises Ended.
		level.Ended += Host.ReportLevel;

		// The HUD: the canvases, the weapon and item buttons and the labels the scripts look up.
		GameObject canvas = Object("uiCanvasForOuya", null);
		Object("VIEW_OUYA_UI", canvas);
		UILabel item1 = Object("Item1Count", canvas).AddComponent<UILabel>();
		UILabel item2 = Object("Item2Count", canvas).AddComponent<UILabel>();
		GameObject desktop = Object("uiCanvasForDesktop", null);
		GameObject actionsObject = Object("PlayerActions", null);
		// FireWeapon is bound twice, once on press to OnMessageFire and once on release to
		// OnMessageFireRelease, so holding fire means a start message followed by a stop message
		// on the actions object.
		Button("FireWeapon", canvas, actionsObject, "OnMessageFire", UIButtonMessage.Trigger.OnPress);
		Button("FireWeapon", canvas, actionsObject, "OnMessageFireRelease", UIButtonMessage.Trigger.OnRelease);
		Button("ActivateMissile", canvas, actionsObject, "OnMessageItem1", UIButtonMessage.Trigger.OnClick);
		Button("ManualRepair", canvas, actionsObject, "OnMessageItem2", UIButtonMessage.Trigger.OnClick);
		// For example, i = 2 gives "OUYA_UI_Weapon2_" with "OnMessageWeapon2", and i = 5 gives
		// "OUYA_UI_Weapon5_" with a null message name. Only the first three weapon buttons name a
		// message.
		for (int i = 1; i <= 6; i++)
			Button("OUYA_UI_Weapon" + i + "_", canvas, actionsObject, i <= 3 ? "OnMessageWeapon" + i : null, UIButtonMessage.Trigger.OnClick);
		// Weapon5 and Weapon6 appear here a second time, without the trailing underscore, as
		// objects that are only created and not bound to any message.
		foreach (string name in new[] { "OUYA_UI_Weapon5", "OUYA_UI_Weapon6", "OUYA_UI_Boost", "OuyaHUDQuadrantA", "OuyaHUDQuadrantB", "OuyaHUDQuadrantC", "OuyaHUDQuadrantD" })
			Object(name, canvas);

		// The PlayerActionsScript sits on the object the buttons above target. A message sent to
		// that object therefore reaches this script, and also the PlayerInputScript that is added
		// to the same object below.
		PlayerActionsScript actions = actionsObject.AddComponent<PlayerActionsScript>();
		actions.uiCanvasForOuya = canvas;
		actions.uiCanvasForDesktop = desktop;
		actions.EnergyBar = Object("EnergyBar", canvas).AddComponent<UISlider>();
		actions.TimeTrialTimer = Object("TimeTrialTimer", canvas).AddComponent<UILabel>();
		actions.WavesGui = Object("WavesGui", canvas).AddComponent<UILocalize>();
		// The wave heading object carries a UILabel beside its UILocalize.
		actions.WavesGui.gameObject.AddComponent<UILabel>();
		actions.WavesGuiCount = Object("WavesGuiCount", canvas).AddComponent<UILabel>();
		PlayerInputScript input = actionsObject.AddComponent<PlayerInputScript>();
		input.UIRelated = new[] { canvas };
		input.playerActions = actions;
		input.FireKey = KeyCode.JoystickButton0;
		input.RightKey = KeyCode.RightArrow;
		input.LeftKey = KeyCode.LeftArrow;
		input.UpKey = KeyCode.UpArrow;
		input.DownKey = KeyCode.DownArrow;
		input.RightStickX = "Rotate";
		input.ChangeWeaponAxisName = "ChangeWeapon";
		input.LeftStickX = "LeftStickX";
		input.LeftStickY = "LeftStickY";
		// The keys and stick that move the UI camera's selection on the screens (the level hands these to UICamera).
		input.HorizontalAxisName = "Horizontal";
		input.VerticalAxisName = "Vertical";
		new GameObject("UICamera").AddComponent<UICamera>();

		// The home planet.
		GameObject planet = Object("HomePlanet", null);
		// The kinematic Rigidbody keeps the planet from being moved by forces or gravity. As in
		// Unity, it still lets the planet's collider report contacts with moving shots and
		// enemies.
		planet.AddComponent<SphereCollider>().radius = 5f;
		Rigidbody body = planet.AddComponent<Rigidbody>();
		body.isKinematic = true;
		body.useGravity = false;
		DamageTakerScript planetHealth = planet.AddComponent<DamageTakerScript>();
		// The initial and maximum health are equal, so the planet starts the level at full health.
		planetHealth.initialHealth = 100f;
		planetHealth.maxHealth = 100f;
		PlayerHomePlanetScript home = planet.AddComponent<PlayerHomePlanetScript>();
		// The planet script is given the DamageTakerScript on its own object directly, rather than
		// looking it up.
		home.mDamageTaker = planetHealth;
		home.CameraToAlign = camera;
		home.ScoreText = Object("ScoreText", canvas).AddComponent<UILabel>();
		home.CreditsText = Object("CreditsText", canvas).AddComponent<UILabel>();
		home.AlarmAudio = Clip("alarm");
		home.AlarmInterval = 2f;
		home.uiController = actions;

		// The weapon system mounts the equipped weapons on its hardpoints.
		WeaponSystemScript weapons = new GameObject("WeaponSystem").AddComponent<WeaponSystemScript>();
		// The hardpoints below are children of this Palette object, which is itself a child of the
		// weapon system.
		weapons._objectCreator = Object("Palette", weapons.gameObject);
		foreach (string hardpoint in new[] { CodeRes.Palette_Name_Weapon, CodeRes.Palette_Name_Guard, CodeRes.Palette_Name_Guard_TransformLeftWing, CodeRes.Palette_Name_Guard_TransformRightWing, CodeRes.Palette_Name_Guard_TransformTop })
			Bar(Object(hardpoint, weapons._objectCreator));
		// The names and the prefabs line up entry by entry, Cannon first. Adding a weapon means
		// adding it to both arrays at the same position.
		weapons.PrimaryWeaponNames = new[] { "Cannon", "Laser", "Beam", "Electrifier" };
		weapons.PrimaryWeapons = new[] { Weapon("Cannon", 10f, 0.25f), Laser(), Beam(), Electrifier() };
		weapons.SecondaryWeaponNames = new[] { "GuardCannon" };
		weapons.SecondaryWeapons = new[] { Weapon("GuardCannon", 4f, 0.5f) };

		// The shield generator makes the equipped shield.
		PlayerShieldGeneratorScript shields = new GameObject("ShieldGenerator").AddComponent<PlayerShieldGeneratorScript>();
		// The shield ids line up with the prefab list in the same order.
		shields.WeaponShieldIds = new[] { "BasicShield", "HeavyShield" };
		shields.ShieldPrefabList = new[] { Shield("BasicShield"), Shield("HeavyShield") };
		shields.RechargeTime = 5f;

		// The item system.
		ItemSystemScript items = new GameObject("ItemSystem").AddComponent<ItemSystemScript>();
		// The entity container named by Schema.entityContainerForGame is placed under the item
		// spot.
		items.spotForItem = Object("ItemSpot", items.gameObject);
		Object(Schema.entityContainerForGame, items.spotForItem);
		// The item ids line up entry by entry with the item prefabs created next.
		items.itemIdSequence = new[] { "ShockWave", "FreezeWave", "MineLauncher", "Invulnerability" };
		items.itemSequence = new[] { ShockWave(), FreezeWave(), MineLauncher(), Invulnerability() };

		// The radar.
		RadarControlScript radar = Object("Radar", canvas).AddComponent<RadarControlScript>();
		radar.sensitiveCamera = camera;
		// The collider is added to the radar's own object and handed to the radar script as its
		// buttonsCollider.
		radar.buttonsCollider = radar.gameObject.AddComponent<BoxCollider>();

		// Two indexed attack waves along one path, launched in order.
		EnemyBaseScript enemy = Shooting(Enemy());
		// Wave 1 enters at x = -50 and wave 2 at x = +50. Their indices are 0 and 1.
		Wave("Wave1", 0, enemy, Path("Path1", new Vector3(-50f, 0f, 0f)));
		Wave("Wave2", 1, enemy, Path("Path2", new Vector3(50f, 0f, 0f)));

		// Around the core: spawners, bonus pickups, score labels (GameplayScenes.cs).
		Gameplay(home);

		// The victory, defeat and pause screens and the dialogs (example/ScreenScenes.cs).
		Screens();
	}

	/// <summary>
	/// Works on an existing object, which it fills with the slider, the Fill child and the health
	/// bar script, then returns the health bar script.
	/// </summary>
	static HealthBarScript Bar(GameObject go)
	{
		go.AddComponent<UISlider>();
		Object("Fill", go).AddComponent<UISlicedSprite>();
		return go.AddComponent<HealthBarScript>();
	}

	/// <summary>
	/// Makes two prefabs, the shot first and then the weapon that points at it. For example,
	/// Weapon("Cannon", 10f, 0.25f) gives "CannonShot", with damage 10, speed 40, lifetime 2 and
	/// size 1 at every level, and then "Cannon", with rate 0.25 at every level and projectilePrefab
	/// set to that shot.
	/// </summary>
	static WeaponBaseScript Weapon(string name, float damage, float rate)
	{
		GameObject shot = Object(name + "Shot", null);
		shot.AddComponent<SphereCollider>().isTrigger = true;
		shot.AddComponent<Rigidbody>().useGravity = false;
		ProjectileScript projectile = shot.AddComponent<ProjectileScript>();
		projectile.DestroyOnCollision = true;
		projectile.WeaponDamages = Levels5(damage);
		projectile.WeaponSpeeds = Levels5(40f);
		projectile.WeaponLifetimes = Levels5(2f);
		projectile.WeaponSizes = Levels5(1f);
		// Turning the shot into a prefab takes it and its children out of the scene. A component
		// still waiting for its Awake is dropped from that queue, so the shot never runs on its
		// own.
		Engine.Prefab(shot);

		WeaponBaseScript weapon = Object(name, null).AddComponent<WeaponBaseScript>();
		weapon.rates = Levels5(rate);
		weapon.projectilePrefab = projectile;
		weapon.isCapital = true;
		weapon.energyCost = 1f;
		weapon.energyRegen = 5f;
		// Engine.Prefab hands back the component it was given, so the caller receives the weapon
		// script of the prefab.
		return Engine.Prefab(weapon);
	}

	/// <summary>
	/// Every call returns a new five-entry array, so no two fields share one. For example,
	/// Levels5(40f) gives {40, 40, 40, 40, 40}.
	/// </summary>
	static float[] Levels5(float value)
	{
		return new[] { value, value, value, value, value };
	}

	/// <summary>
	/// Builds the shield element prefab first, with DestroyProjectileDamageMult set to 0, and then
	/// the shield prefab, whose ShieldElementProtoType points to that element's script.
	/// </summary>
	static PlayerShieldScript Shield(string name)
	{
		GameObject element = Object(name + "Element", null);
		element.AddComponent<BoxCollider>().isTrigger = true;
		PlayerShieldElementScript elementScript = element.AddComponent<PlayerShieldElementScript>();
		elementScript.DestroyProjectileDamageMult = 0f;
		Engine.Prefab(element);

		PlayerShieldScript shield = Object(name, null).AddComponent<PlayerShieldScript>();
		shield.ShieldElementProtoType = elementScript;
		shield.BarrierScales = Levels5(1f);
		shield.TransitionSpeedChanges = Levels5(1f);
		shield.RotationSpeedChanges = Levels5(100f);
		// This is the only per-level array here whose values rise from level to level, from 3 to
		// 7. The other arrays are flat.
		shield.ShieldItemCounts = new[] { 3, 4, 5, 6, 7 };
		shield.BarrierDamage = 10f;
		shield.TransitionSpeed = 20f;
		shield.MaxDistance = 30f;
		return Engine.Prefab(shield);
	}

	/// <summary>
	/// Gives every factor the value 1 at all five levels and returns the item script of the
	/// resulting prefab.
	/// </summary>
	static ItemBaseScript Item(string name)
	{
		ItemBaseScript item = Object(name, null).AddComponent<ItemBaseScript>();
		item.templateCostFactor = Levels5(1f);
		item.templateHealthFactor = Levels5(1f);
		item.templateTimeFactor = Levels5(1f);
		return Engine.Prefab(item);
	}

	/// <summary>
	/// The root object holds the enemy script and a Rigidbody without gravity. The Hull child holds
	/// the collider and a DamageTakerScript that carries health, movement, the credits and kill
	/// count it is worth, and the damage it deals.
	/// </summary>
	static EnemyBaseScript Enemy()
	{
		EnemyBaseScript enemy = Object("Enemy", null).AddComponent<EnemyBaseScript>();
		enemy.gameObject.AddComponent<Rigidbody>().useGravity = false;
		GameObject hull = Object("Hull", enemy.gameObject);
		hull.AddComponent<SphereCollider>().radius = 1f;
		DamageTakerScript health = hull.AddComponent<DamageTakerScript>();
		health.initialHealth = 20f;
		health.maxHealth = 20f;
		health.maxSpeed = 5f;
		health.m_acceleration = 10f;
		health.m_rotationSpeed = 180f;
		health.Credits = 100;
		health.Kills = 1;
		health.Damage = 20f;
		health.radarDotModel = RadarDot("enemy");
		return Engine.Prefab(enemy);
	}

	/// <summary>
	/// Lays out three points on a straight line. For an entrance at (-50, 0, 0), the points are the
	/// entrance at (-50, 0, 0), Point1 at (-25, 0, 0) and Point2 at the origin.
	/// </summary>
	static AttackWavePathScript Path(string name, Vector3 entrance)
	{
		AttackWavePathScript path = Object(name, null).AddComponent<AttackWavePathScript>();
		path.m_waveEntrance = Point(name + "Entrance", path.gameObject, entrance);
		path.m_controlPoints = new[] { Point(name + "Point1", path.gameObject, entrance * 0.5f), Point(name + "Point2", path.gameObject, Vector3.zero) };
		return path;
	}

	static MovementPathPointProxyScript Point(string name, GameObject parent, Vector3 position)
	{
		// The position is set after the object is parented, so it is a world position and does not
		// depend on the parent path object.
		MovementPathPointProxyScript point = Object(name, parent).AddComponent<MovementPathPointProxyScript>();
		point.transform.position = position;
		return point;
	}

	/// <summary>
	/// Adds the formation component to the wave's own object, with a formation distance of 3. The
	/// enemy, amount and path arrays each hold one entry, which line up at index 0.
	/// </summary>
	static void Wave(string name, int index, EnemyBaseScript enemy, AttackWavePathScript path)
	{
		GameObject go = Object(name, null);
		AttackWaveScript wave = go.AddComponent<AttackWaveScript>();
		go.AddComponent<EnemyFormationBaseScript>().m_formation1Distance = 3f;
		wave.AttackWaveIndex = index;
		wave.m_enemies = new[] { enemy };
		wave.m_enemyAmounts = new[] { EnemiesPerWave };
		wave.m_launchDelay = 1f;
		wave.m_paths = new[] { path };
	}
}
