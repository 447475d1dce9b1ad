using System.Linq;
using UnityEngine;

/// <summary>
/// The menu scenes: the main menu with its buttons, status box and helpers, the level selection
/// with one button per level, and the scenes the menu loads that hold nothing the code needs.
/// </summary>
public static partial class Scenes
{
	public const string LevelSelectionScene = "LevelSelectionScene";
	public const string StoryScene = "StoryScene";
	public const string SettingsScene = "SettingsScene";
	public const string AboutScene = "AboutScene";
	public const string ScoreScene = "ScoreScene";
	public static readonly string[] MenuButtons = { "Play", "Store", "Settings", "About", "Score", "Quit", "Facebook", "Twitter" };

	static void MainMenu()
	{
		MenuSelectorScript menu = new GameObject("MenuSelector").AddComponent<MenuSelectorScript>();
		menu.m_Buttons = new GameObject("Buttons");
		// The buttons: a column on the left, the two sharing buttons in a row at the bottom right.
		for (int i = 0; i < MenuButtons.Length; i++)
		{
			Vector3 at = i < 6 ? new Vector3(0f, 250f - 100f * i, 0f) : new Vector3(300f + 150f * (i - 6), -250f, 0f);
			MenuButton(MenuButtons[i], menu.m_Buttons, at, menu.gameObject, "OnMessage" + MenuButtons[i]);
		}
		// The status box that reports sharing; while it shows, the other colliders are off.
		GameObject statusBox = new GameObject("StatusBox");
		GameObject root = Object("StatusRoot", statusBox, Vector3.zero);
		menu.m_StatusBox = StatusBox(statusBox, root);
		root.AddComponent<DisableCollidersScript>().gameObjectsToIgnore = new Collider[0];
		Camera camera = MenuHelpers();
		// The frame rate watch and the overscan safe zone, both kept across scenes.
		new GameObject("FPSCounter").AddComponent<FPSCounterScript>().m_warningInfoBoxPrefab = Engine.Prefab(new GameObject("LowFrameRateWarning")).transform;
		SafeZoneManagerScript zone = new GameObject("SafeZone").AddComponent<SafeZoneManagerScript>();
		zone.m_addRelativeOffsetX = zone.m_addRelativeOffsetY = 0.05f;
		zone.m_scaleManualHeight = 0.9f;
		UIAnchor anchor = menu.m_Buttons.AddComponent<UIAnchor>();
		anchor.side = UIAnchor.Side.Left;
		anchor.uiCamera = camera;
	}

	static void LevelSelectionScreen()
	{
		LevelSelectionScript screen = new GameObject("LevelSelection").AddComponent<LevelSelectionScript>();
		GameObject target = screen.gameObject;
		screen.m_WorldLeft = MenuButton("WorldLeft", null, new Vector3(-400f, 0f, 0f), target, "OnMessageWorldLeft").GetComponent<UIButton>();
		screen.m_WorldRight = MenuButton("WorldRight", null, new Vector3(400f, 0f, 0f), target, "OnMessageWorldRight").GetComponent<UIButton>();
		screen.m_Worldname = Object("WorldName", null, new Vector3(0f, 250f, 0f)).AddComponent<UILabel>();
		MenuButton("Back", null, new Vector3(-400f, -250f, 0f), target, "OnMessageBack");
		MenuButton("Story", null, new Vector3(0f, -250f, 0f), target, "OnMessageStory");
		MenuButton("Store", null, new Vector3(400f, -250f, 0f), target, "OnMessageStore");
		// One button per level of the world, named and built as StarRatingScript looks them up.
		for (int i = 1; i <= Levels.Length; i++)
		{
			string name = string.Format(Strings.LevelButtonPrefixFormatStrings, "Level", i);
			GameObject button = MenuButton(name, null, new Vector3(-300f + 150f * (i - 1), 0f, 0f), target, string.Format("OnMessageLevel_{0:00}", i));
			Object("Rating", button, Vector3.zero).AddComponent<UILabel>();
			Object("Background", button, Vector3.zero).AddComponent<UISprite>().spriteName = "level_open";
			Object("BackgroundSliced", button, Vector3.zero).AddComponent<UISlicedSprite>();
			GameObject stars = Object("Stars", button, Vector3.zero);
			foreach (string star in StarNames)
				Object(star, stars, Vector3.zero).AddComponent<UISlicedSprite>();
		}
		screen.m_StarRating = new GameObject("StarRating").AddComponent<StarRatingScript>();
		screen.m_StarRating.LevelButtonPrefix = "Level";
		screen.m_StarRating.StarCount = Levels.Length;
		screen.m_StarRating.AddLevelNumberToPrefix = true;
		screen.m_StarRating.LabelCustomValue = "level_locked";
		MenuHelpers();
	}

	/// <summary>The settings scene: its music and its fixed resolution.</summary>
	static void SettingsScreen()
	{
		MusicScript music = new GameObject("Music").AddComponent<MusicScript>();
		music.name = "Main_Menu_Music";
		music.switchMode = MusicManagerScript.SwitchMode.Immediate;
		music.isLooping = true;
		ResolutionChangerScript resolution = new GameObject("Resolution").AddComponent<ResolutionChangerScript>();
		resolution.Enabled = true;
	}

	/// <summary>The helpers the menu scenes hold: button sounds, selection colours, text effects,
	/// gamepad neighbours (only with a gamepad) and the dialogs' collider switching.</summary>
	static Camera MenuHelpers()
	{
		GameObject camera = new GameObject("UICamera");
		camera.AddComponent<UIRoot>();
		UICamera ui = camera.AddComponent<UICamera>();
		ui.nextKey = KeyCode.DownArrow;
		ui.previousKey = KeyCode.UpArrow;
		GameObject helpers = new GameObject("MenuHelpers");
		AddButtonSoundsScript sounds = helpers.AddComponent<AddButtonSoundsScript>();
		sounds.kDefaultButtonPressSound = Clip("button_press");
		sounds.kDefaultButtonRollOverSound = Clip("button_release");
		sounds.kBlackListedGameObjects = new GameObject[0];
		AddSelectionColorToButtonsScript colours = helpers.AddComponent<AddSelectionColorToButtonsScript>();
		colours.kAddLabels = colours.kAddSprites = true;
		colours.kBlackListedGameObjects = new GameObject[0];
		colours.enabledLabelColor = colours.enabledSpriteColor = Color.white;
		colours.disabledLabelColor = colours.disabledSpriteColor = Color.grey;
		colours.pressedLabelColor = colours.pressedSpriteColor = Color.yellow;
		AddTextEffectScript text = helpers.AddComponent<AddTextEffectScript>();
		text.kBlackListedUiLabels = new UILabel[0];
		text.uiLabelEffectStyle = UILabel.Effect.Shadow;
		text.uiLabelEffectDistance = new Vector2(2f, 2f);
		text.uiLabelEffectColor = Color.black;
		helpers.AddComponent<DisableCollidersManagerScript>();
		GamepadButtons();
		return camera.AddComponent<Camera>();
	}

	/// <summary>Gamepad neighbours for the scene's buttons; without a gamepad it removes its own object.</summary>
	static void GamepadButtons()
	{
		AssignGamepadButtonsScript gamepad = new GameObject("GamepadButtons").AddComponent<AssignGamepadButtonsScript>();
		gamepad.kButtons = new UIButtonKeys[0];
		gamepad.kAutomaticallySelectAButton = true;
	}

	/// <summary>A button as NGUI makes it: collider, colour, key navigation, a label and a sprite,
	/// and the message its click sends to the screen's script.</summary>
	static GameObject MenuButton(string name, GameObject parent, Vector3 position, GameObject target, string function)
	{
		GameObject button = Object(name, parent, position);
		button.AddComponent<BoxCollider>().size = new Vector3(120f, 60f, 1f);
		button.AddComponent<UIButton>();
		button.AddComponent<UIButtonKeys>();
		UIButtonMessage message = button.AddComponent<UIButtonMessage>();
		message.target = target;
		message.functionName = function;
		Object("Label", button, position).AddComponent<UILabel>().text = name;
		Object("Sprite", button, position).AddComponent<UISlicedSprite>();
		return button;
	}

	/// <summary>What the named object shows: its active state, collider, label, the button sounds,
	/// colours and gamepad neighbours the helpers gave it.</summary>
	public static string DescribeButton(string name)
	{
		Engine.StartPending();
		GameObject go = GameObject.Find(name);
		if (go == null)
			return "no active object named " + name;
		string text = name + ":";
		if (go.collider != null)
			text += " collider " + (go.collider.enabled ? "on" : "off") + ";";
		UILabel label = go.GetComponent<UILabel>();
		if (label != null)
			text += " text \"" + label.text.Replace("\n", " / ") + "\", effect " + label.effectStyle + ";";
		UIButtonSound[] sounds = go.GetComponents<UIButtonSound>();
		if (sounds.Length > 0)
			text += " sounds " + string.Join(", ", sounds.Select(s => s.trigger + " " + (s.audioClip != null ? s.audioClip.name : "-"))) + ";";
		UIButtonColor[] colours = go.GetComponents<UIButtonColor>().Where(c => c.overrideTextColorObject != null).ToArray();
		if (colours.Length > 0)
			text += " selection colours on " + string.Join(", ", colours.Select(c => c.overrideTextColorObject.name)) + ";";
		UIButtonKeys keys = go.GetComponent<UIButtonKeys>();
		if (keys != null)
			text += " gamepad up " + NeighbourName(keys.selectOnUp) + ", down " + NeighbourName(keys.selectOnDown) + ", left " + NeighbourName(keys.selectOnLeft) + ", right " + NeighbourName(keys.selectOnRight) + ";";
		return text;
	}

	static string NeighbourName(Component c)
	{
		return c != null ? c.name : "-";
	}
}
