using System;
using System.IO;
using UnityEngine;

/// <summary>
/// What each scene would hold in the Unity editor: its objects, their components and the values
/// the scene assigns. The engine stand-in asks for a scene here whenever the game loads one.
/// </summary>
public static partial class Scenes
{
	public const string First = "SplashScene";
	public const string Menu = "MenuScene";
	public const float SplashPause = 2f;
	public const string World = "Earth";
	public static readonly string[] Levels = { "Level01", "Level02", "Level03", "Level04", "Level05" };
	public static readonly string[] MoonLevels = { "Moon01", "Moon02" };

	public static void Register()
	{
		Engine.SceneBuilder = Build;
		Engine.BuildScenes.Clear();
		Engine.BuildScenes.AddRange(new[] { First, Menu });
		Engine.BuildScenes.AddRange(new[] { LevelSelectionScene, StoryScene, SettingsScene, AboutScene, ScoreScene });
		Engine.BuildScenes.AddRange(Levels);
		Engine.BuildScenes.AddRange(MoonLevels);
		Engine.BuildScenes.AddRange(Samples);
		Engine.BuildScenes.AddRange(new[] { Store, Garage });
	}

	static void Build(string name)
	{
		Console.WriteLine("[host] scene " + name + " built");
		switch (name)
		{
			case First: Splash(); break;
			case Menu: MainMenu(); break;
			case LevelSelectionScene: LevelSelectionScreen(); break;
			case SettingsScene: SettingsScreen(); break;
			case StoryScene: case AboutScene: case ScoreScene: break;
			case Store: StoreScene(); break;
			case Garage: GarageScene(); break;
			case "Level01": case "Level02": case "Level03": case "Level04": case "Level05": case "Moon01": case "Moon02": Level(); break;
			case ShatterSample: ShatterScene(); break;
			case SplitSample: SplitScene(); break;
			case ForceSample: ForceScene(); break;
			case CollisionSample: CollisionScene(); break;
			case FxSample: FxScene(); break;
			default: Console.WriteLine("[host] " + name + ": its objects are not in the build yet"); break;
		}
	}

	public static AudioClip Clip(string name)
	{
		return new AudioClip { name = name, length = 1f };
	}

	public static TextAsset Data(string name)
	{
		return new TextAsset(System.IO.Path.Combine(Engine.ResourcesPath, name));
	}

	static void Splash()
	{
		new GameObject("ApplicationStart").AddComponent<ApplicationStartScript>();
		new GameObject("GameData").AddComponent<GameData>().cbt = Data("GameData.xml");
		SaveData save = new GameObject("SaveData").AddComponent<SaveData>();
		save.ccg = Data("NewGame.xml");
		save.cci = new[] { World, "Moon" };
		save.ccj = new[] { 0, 0 };
		save.cck = new[] { 5, 2 };
		GameObject music = new GameObject("MusicManager");
		music.AddComponent<AudioSource>();
		music.AddComponent<AudioSource>();
		MusicManagerScript manager = music.AddComponent<MusicManagerScript>();
		manager.musics = new[] { Clip("Main_Menu_Music"), Clip("Jungle_Level_Select_Music"), Clip(Localize.Keys.JakePlaneFast_Land_Music), Clip("baseline"), Clip(Strings.MainMusicName), Clip("MusicDefeat") };
		manager.volumes = new[] { 1f, 1f, 1f, 1f, 1f, 1f };
		manager.crossfadeTime = 1f;
		StoreServices();
		ChangeSceneScript change = new GameObject("ChangeScene").AddComponent<ChangeSceneScript>();
		change.kUseExplicitPauseLength = true;
		change.kExplicitPauseLength = SplashPause;
		change.kTheSceneName = Menu;
	}
}
