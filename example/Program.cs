using System;
using System.IO;
using System.Linq;
using UnityEngine;

/// <summary>
/// The start: does the Unity host's part and no more. It builds the objects that each scene would
/// hold, with the values a scene would assign, runs the engine stand-in's frames and hands the
/// commands a person types to the stand-in's input.
/// </summary>
public static class Program
{
	public static void Main(string[] args)
	{
		Scenes.Register();
		Console.WriteLine("Starting; the first scene is " + Scenes.First + ".");
		bool firstRun = Directory.GetFiles(Application.persistentDataPath).Length == 0;
		Engine.LoadScene(Scenes.First);
		Host.ReportGameData(Console.Out);
		Console.WriteLine((firstRun ? "First run: new game saved under " : "Save loaded from ") + Application.persistentDataPath);
		Console.WriteLine(Host.SaveSummary());
		// The splash moves on by itself after its pause.
		for (int i = 0; i < 1000 && Application.loadedLevelName == Scenes.First && !Engine.QuitRequested; i++)
			Engine.RunFrame();
		Console.WriteLine(Host.Help);
		Host.Run(Console.In, Console.Out);
	}
}

/// <summary>
/// Reads the commands a person types and hands them to the engine stand-in.
/// </summary>
public static class Host
{
	public const string Help = "Commands: frames N | seconds S | key K (one frame) | hold K | release K | axis NAME V | mouse X Y | touch X Y|off | framerate N | load SCENE | click NAME | inspect NAME | gamepad on|off | scene | status | show NAME | quit";

	public static void Run(TextReader input, TextWriter output)
	{
		string line;
		while (!Engine.QuitRequested && (line = input.ReadLine()) != null)
		{
			string[] w = line.Trim().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
			if (w.Length == 0)
				continue;
			switch (w[0].ToLowerInvariant())
			{
				case "frames": Engine.RunFrames(w.Length > 1 ? int.Parse(w[1]) : 1); break;
				case "seconds": Engine.RunSeconds(w.Length > 1 ? float.Parse(w[1], System.Globalization.CultureInfo.InvariantCulture) : 1f); break;
				// A key still down from the last command comes up for a frame first, so each key is a new press.
				case "key": if (Input.GetKey(ParseKey(w[1]))) Engine.RunFrame(); Input.TapKey(ParseKey(w[1])); Engine.RunFrame(); break;
				case "hold": Input.SetKey(ParseKey(w[1]), true); break;
				case "release": Input.SetKey(ParseKey(w[1]), false); break;
				case "axis": Input.SetAxis(w[1], float.Parse(w[2], System.Globalization.CultureInfo.InvariantCulture)); break;
				case "framerate": Engine.FrameDeltaTime = 1f / float.Parse(w[1], System.Globalization.CultureInfo.InvariantCulture); break;
				case "load": Application.LoadLevel(w[1]); Engine.RunFrame(); break;
				case "touch": Input.SetTouches(w[1] == "off" ? new Touch[0] : new[] { new Touch { position = new Vector2(float.Parse(w[1]), float.Parse(w[2])) } }); Engine.RunFrame(); break;
				case "mouse": Input.mousePosition = new Vector3(float.Parse(w[1]), float.Parse(w[2]), 0f); break;
				case "click": output.WriteLine(Click(string.Join(" ", w.Skip(1))) ? "clicked " + w[1] : "nothing clickable named " + w[1]); break;
				case "inspect": output.WriteLine(Scenes.DescribeButton(string.Join(" ", w.Skip(1)))); break;
				case "gamepad": Input.SetJoystickNames(w.Length > 1 && w[1] == "off" ? new string[0] : new[] { "Gamepad" }); break;
				case "scene": output.WriteLine("scene: " + Application.loadedLevelName); break;
				case "status": output.WriteLine(Status()); break;
				case "show": Engine.StartPending(); output.WriteLine(Show(string.Join(" ", w.Skip(1)))); break;
				case "quit": case "exit": return;
				default: output.WriteLine(Help); break;
			}
			Engine.StartPending();
			if (UICamera.selectedObject != _selected)
				output.WriteLine("selected " + ((_selected = UICamera.selectedObject) != null ? _selected.name : "nothing"));
		}
	}

	static GameObject _selected;

	static KeyCode ParseKey(string name)
	{
		KeyCode k;
		if (name.Length == 1 && char.IsDigit(name[0]))
			return KeyCode.Alpha0 + (name[0] - '0');
		return Enum.TryParse(name, true, out k) ? k : KeyCode.None;
	}

	/// <summary>Clicks the named active object as a pointer would, after the new objects' Start: it gets
	/// OnClick, then one frame runs. An object whose collider is off can't be hit.</summary>
	public static bool Click(string name)
	{
		Engine.StartPending();
		GameObject go = GameObject.Find(name);
		if (go == null || (go.collider != null && !go.collider.enabled))
			return false;
		go.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
		Engine.RunFrame();
		return true;
	}

	/// <summary>What a person would see of the named object: its shown parts, with the labels' texts
	/// and the sprites' names.</summary>
	public static string Show(string name)
	{
		GameObject go = GameObject.Find(name);
		if (go == null)
			return name + " is not shown";
		return string.Join(Environment.NewLine, go.GetComponentsInChildren<Transform>().Select(t => t.gameObject).Select(g =>
			g.name + (g.GetComponent<UILabel>() != null ? ": " + g.GetComponent<UILabel>().text : g.GetComponent<UISprite>() != null ? " (" + g.GetComponent<UISprite>().spriteName + ")" : "")
			+ (g.GetComponent<UISlider>() != null ? ": fill " + (100f * g.GetComponent<UISlider>().sliderValue).ToString("F0") + "%" : "")));
	}

	/// <summary>What a person would see of a level on the screen.</summary>
	public static string Status()
	{
		LevelScript level = LevelScript.Instance;
		PlayerHomePlanetScript planet = PlayerHomePlanetScript.Instance;
		if (level == null || planet == null)
			return "scene: " + Application.loadedLevelName + "; " + Scenes.ScreenText();
		WeaponSystemScript weapons = WeaponSystemScript.Instance;
		ItemSystemScript items = ItemSystemScript.Instance;
		return string.Format("{0} at {1:F1}s: wave {2}, enemies destroyed {3} of {4}, in flight {5}, planet health {6:F0}, credits earned {7}, weapon {8}, items left {10}, result {9}",
			Application.loadedLevelName, Time.time, level.CurrentWaveIndex, level.NumberOfEnemiesDestroyed, level.TotalNumberOfEnemies,
			UnityEngine.Object.FindObjectsOfType(typeof(EnemyBaseScript)).Length, planet.mDamageTaker.currentHealth, planet.CreditsEarned,
			weapons != null ? weapons.GetDefaultWeaponIndex() : -1, level.levelResult,
			items != null && items.equipmentSlots != null ? string.Join("/", items.equipmentSlots.Select(e => e == null ? "-" : e.Id + " x" + e.Number)) : "-");
	}

	/// <summary>The saved progress: credits, selected world and level, equipped slots, high scores.</summary>
	public static string SaveSummary()
	{
		xsd_EDF_Config save = SaveData.Instance.PlayerData;
		xsd_ct_WorldInfo world = SaveData.Instance.GetWorld(save.SelectedWorld);
		return string.Format("Save: {0} credits, world {1}, level {2}, open levels {3}, high scores {4}; primary {5}/{6}/{7} (selected {8}), guards {9}/{10}, items {11}/{12}, shield {13}",
			save.Credits, save.SelectedWorld, world.SelectedLevel,
			string.Join(",", world.LevelInfo.Where(l => l.Open).Select(l => l.ReferencesTo)),
			string.Join(",", world.LevelInfo.Select(l => l.Highscore)),
			save.WeaponPrimarySlot_1, save.WeaponPrimarySlot_2, save.WeaponPrimarySlot_3, save.WeaponPrimarySelected,
			save.WeaponSecondarySlotLeft_1, save.WeaponSecondarySlotRight_1, save.ItemSlot_1, save.ItemSlot_2, save.ShieldSlot);
	}

	/// <summary>Prints the level's results when LevelScript ends it.</summary>
	public static void ReportLevel(LevelScript level)
	{
		PlayerHomePlanetScript planet = PlayerHomePlanetScript.Instance;
		Console.WriteLine("Level {0} {1} after {2:F1}s: {3} of {4} enemies destroyed ({5:P0})", Application.loadedLevelName,
			level.levelResult == LevelScript.Result.Won ? "won" : "lost", planet.LevelTime, level.NumberOfEnemiesDestroyed, level.TotalNumberOfEnemies, level.GetCurrentPercentage());
		Console.WriteLine("Credits earned {0}: level {1}, shield bonus {2}, planet bonus {3}, the rest for kills; rank {4}, stars {5}",
			planet.CreditsEarned, planet.creditsForPlanet, planet.creditsForShields, planet.creditsForPlanetStrength, planet.rank, planet.starCount);
		Console.WriteLine(SaveSummary());
	}

	public static void ReportGameData(TextWriter output)
	{
		GameData data = GameData.Instance;
		if (data == null || data.Data == null)
		{
			output.WriteLine("Game data: not loaded");
			return;
		}
		foreach (xsd_ct_WorldData world in data.Data.WorldData)
			output.WriteLine("Game data: world " + world.Id + ", " + data.GetLevelCount(world.Id) + " levels: "
				+ string.Join(", ", Enumerable.Range(0, data.GetLevelCount(world.Id)).Select(i => data.GetSceneName(world.Id, i))));
		output.WriteLine("Game data: " + data.Data.Equipment.Length + " pieces of equipment: " + string.Join(", ", data.Data.Equipment.Select(e => e.Id)));
	}
}
