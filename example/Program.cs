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
		Engine.LoadScene(Scenes.First);
		Host.ReportGameData(Console.Out);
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
	public const string Help = "Commands: frames N | seconds S | key K (one frame) | hold K | release K | mouse X Y | click NAME | scene | quit";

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
				case "key": Input.TapKey(ParseKey(w[1])); Engine.RunFrame(); break;
				case "hold": Input.SetKey(ParseKey(w[1]), true); break;
				case "release": Input.SetKey(ParseKey(w[1]), false); break;
				case "mouse": Input.mousePosition = new Vector3(float.Parse(w[1]), float.Parse(w[2]), 0f); break;
				case "click": output.WriteLine(Click(string.Join(" ", w.Skip(1))) ? "clicked " + w[1] : "no button named " + w[1]); break;
				case "scene": output.WriteLine("scene: " + Application.loadedLevelName); break;
				case "quit": case "exit": return;
				default: output.WriteLine(Help); break;
			}
		}
	}

	static KeyCode ParseKey(string name)
	{
		KeyCode k;
		if (name.Length == 1 && char.IsDigit(name[0]))
			return KeyCode.Alpha0 + (name[0] - '0');
		return Enum.TryParse(name, true, out k) ? k : KeyCode.None;
	}

	/// <summary>Clicks the named active object as a pointer would: it gets OnClick, then one frame runs.</summary>
	public static bool Click(string name)
	{
		GameObject go = GameObject.Find(name);
		if (go == null)
			return false;
		go.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
		Engine.RunFrame();
		return true;
	}

	public static void ReportGameData(TextWriter output)
	{
		GameData data = GameData.Instance;
		if (data == null || data.ffr == null)
		{
			output.WriteLine("Game data: not loaded");
			return;
		}
		foreach (xsd_ct_WorldData world in data.ffr.WorldData)
			output.WriteLine("Game data: world " + world.Id + ", " + data.cbz(world.Id) + " levels: "
				+ string.Join(", ", Enumerable.Range(0, data.cbz(world.Id)).Select(i => data.cbz(world.Id, i))));
		output.WriteLine("Game data: " + data.ffr.Equipment.Length + " pieces of equipment: " + string.Join(", ", data.ffr.Equipment.Select(e => e.Id)));
	}
}
