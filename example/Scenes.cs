using System;
using System.IO;
using UnityEngine;

/// <summary>
/// What each scene would hold in the Unity editor: its objects, their components and the values
/// the scene assigns. The engine stand-in asks for a scene here whenever the game loads one.
/// </summary>
public static class Scenes
{
	public const string First = "SplashScene";
	public const string Menu = "MenuScene";
	public const float SplashPause = 2f;

	public static void Register()
	{
		Engine.SceneBuilder = Build;
		Engine.BuildScenes.Clear();
		Engine.BuildScenes.AddRange(new[] { First, Menu });
	}

	static void Build(string name)
	{
		Console.WriteLine("[host] scene " + name + " built");
		switch (name)
		{
			case First: Splash(); break;
			default: Console.WriteLine("[host] " + name + ": its objects are not in the build yet"); break;
		}
	}

	public static TextAsset Data(string name)
	{
		return new TextAsset(Path.Combine(Engine.ResourcesPath, name));
	}

	static void Splash()
	{
		new GameObject("ApplicationStart").AddComponent<ApplicationStartScript>();
		new GameObject("GameData").AddComponent<GameData>().cbt = Data("GameData.xml");
		ChangeSceneScript change = new GameObject("ChangeScene").AddComponent<ChangeSceneScript>();
		change.kUseExplicitPauseLength = true;
		change.kExplicitPauseLength = SplashPause;
		change.kTheSceneName = Menu;
	}
}
