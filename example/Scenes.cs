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
		if (Array.IndexOf(Levels, name) >= 0 || Array.IndexOf(MoonLevels, name) >= 0)
		{
			Level();
			return;
		}
		switch (name)
		{
			case First: Splash(); break;
			case Menu: MainMenu(); break;
			case LevelSelectionScene: LevelSelectionScreen(); break;
			case SettingsScene: SettingsScreen(); break;
			case StoryScene: case AboutScene: case ScoreScene: break;
			case Store: StoreScene(); break;
			case Garage: GarageScene(); break;
			case ShatterSample: ShatterScene(); break;
			case SplitSample: SplitScene(); break;
			case ForceSample: ForceScene(); break;
			case CollisionSample: CollisionScene(); break;
			case FxSample: FxScene(); break;
			default: Console.WriteLine("[host] " + name + ": holds nothing the game's code needs"); break;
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
		new GameObject("GameData").AddComponent<GameData>().dataFile = Data("GameData.xml");
		SaveData save = new GameObject("SaveData").AddComponent<SaveData>();
		save.newGameFile = Data("NewGame.xml");
		save.newGameWorlds = new[] { World, "Moon" };
		save.newGameFirstLevels = new[] { 0, 0 };
		save.newGameLevelCounts = new[] { 5, 2 };
		GameObject music = new GameObject("MusicManager");
		music.AddComponent<AudioSource>();
		music.AddComponent<AudioSource>();
		MusicManagerScript manager = music.AddComponent<MusicManagerScript>();
		manager.musics = new[] { Clip("Main_Menu_Music"), Clip("Jungle_Level_Select_Music"), Clip(Localize.Keys.JakePlaneFast_Land_Music), Clip("baseline"), Clip(Strings.VictoryMusicName), Clip("MusicDefeat") };
		manager.volumes = new[] { 1f, 1f, 1f, 1f, 1f, 1f };
		manager.crossfadeTime = 1f;
		music.AddComponent<Heard>();
		// A clip for each type of sound effect, named after it.
		SoundManagerScript sounds = new GameObject("SoundManager").AddComponent<SoundManagerScript>();
		sounds.soundClips = Array.ConvertAll(Enum.GetNames(typeof(SoundManagerScript.SoundType)), n => n == "None" ? null : Clip(n));
		StoreServices();
		ChangeSceneScript change = new GameObject("ChangeScene").AddComponent<ChangeSceneScript>();
		change.kUseExplicitPauseLength = true;
		change.kExplicitPauseLength = SplashPause;
		change.kTheSceneName = Menu;
	}

	public static readonly string[] StarNames = { "OutlineLeft", "OutlineMiddle", "OutlineRight", "GoldLeft", "GoldMiddle", "GoldRight" };

	/// <summary>An object under its parent (none: at the scene's root), placed when a position is given.</summary>
	static GameObject Object(string name, GameObject parent, Vector3? position = null)
	{
		GameObject go = new GameObject(name);
		if (parent != null)
			go.transform.parent = parent.transform;
		if (position != null)
			go.transform.position = position.Value;
		return go;
	}

	/// <summary>A button: a collider, and a message to the target's handler on the trigger. A second
	/// message for the same button goes on the object already there; without a function, only the collider.</summary>
	static GameObject Button(string name, GameObject parent, GameObject target, string function, UIButtonMessage.Trigger trigger = UIButtonMessage.Trigger.OnClick)
	{
		Transform found = parent != null ? parent.transform.Find(name) : null;
		GameObject button = found != null ? found.gameObject : Object(name, parent);
		if (button.collider == null)
			button.AddComponent<BoxCollider>();
		if (function == null)
			return button;
		UIButtonMessage message = button.AddComponent<UIButtonMessage>();
		message.target = target;
		message.functionName = function;
		message.trigger = trigger;
		return button;
	}

	/// <summary>A label, localized from its key when it has one.</summary>
	static UILabel Label(string name, GameObject parent, string key = null)
	{
		GameObject go = Object(name, parent);
		UILabel label = go.AddComponent<UILabel>();
		go.AddComponent<UILocalize>().key = key;
		return label;
	}

	/// <summary>The status box: its script on box, its title and text labels under root.</summary>
	static StatusBoxScript StatusBox(GameObject box, GameObject root)
	{
		StatusBoxScript status = box.AddComponent<StatusBoxScript>();
		status.m_statusRootGameObject = root;
		status.m_statusTitleLabel = Label("StatusTitle", root);
		status.m_statusTextLabel = Label("StatusText", root);
		status.m_hideTimeDefault = StatusTime;
		return status;
	}

	/// <summary>The help box: its script on box; under root pages of texts with previous, next (its
	/// sprite turns into close) and close. Previous is not among the page buttons: showing those
	/// shows their children too.</summary>
	static InfoBoxScript HelpBox(GameObject box, GameObject root)
	{
		InfoBoxScript help = box.AddComponent<InfoBoxScript>();
		help.boxRoot = root;
		help.titleLocalize = Label("HelpTitle", root).GetComponent<UILocalize>();
		help.textLocalize = Label("HelpText", root).GetComponent<UILocalize>();
		help.pageCountLabel = Label("HelpPageCount", root);
		help.pageSeparatorLabel = Label("HelpPageSeparator", root);
		help.currentPageLabel = Label("HelpCurrentPage", root);
		help.pageButtonsRoot = Object("HelpPageButtons", root);
		help.previousButton = Button("HelpPrevious", root, box, "OnButtonMessagePrevious");
		help.nextButton = Button("HelpNext", root, box, "OnButtonMessageNext");
		Object(LanguageSupport.ewd(), help.nextButton).AddComponent<UISprite>();
		help.nextSpriteName = "next";
		help.closeSpriteName = "close";
		Button("HelpClose", root, box, "OnButtonMessageClose");
		return help;
	}
}
