using System.Linq;
using UnityEngine;

/// <summary>
/// The level scene's screens and dialogs, with the labels and buttons the scripts look up: the
/// victory and defeat screens, the pause menu and its button, the status box the victory screen
/// posts through and the help box the game state opens on the first level.
/// </summary>
public static partial class Scenes
{
	public const float VictoryDelay = 2f;
	public const float MedalDelay = 2f;
	public const float StatusTime = 3f;
	public static readonly string[] HelpTextIds = { "helpRotate", "helpFire", "helpShield" };

	static void Screens()
	{
		GameObject ui = Object("Screens", null);
		GameObject statusBox = Object("StatusBox", ui);
		StatusBoxScript status = StatusBox(statusBox, Object("StatusRoot", statusBox));

		// Victory: each label field gets a label of its name; the stars and buttons are found by name.
		VictoryScreenScript victory = Object("Victory", ui).AddComponent<VictoryScreenScript>();
		GameObject screen = victory.VictoryScreen = Object("VictoryScreen", victory.gameObject);
		foreach (System.Reflection.FieldInfo f in typeof(VictoryScreenScript).GetFields().Where(f => f.FieldType == typeof(UILabel)))
			f.SetValue(victory, Label(f.Name, screen));
		GameObject stars = Object("Stars", Object(Strings.VictoryStarsPrefix, screen));
		foreach (string star in StarNames)
			Object(star, stars).AddComponent<UISlicedSprite>();
		victory.StatusBox = status;
		victory.DelayBeforeShown = VictoryDelay;
		// The group a gamepad hides holds only the sharing buttons; Next and Back stay outside it.
		victory.Buttons = Object("VictoryButtons", screen);
		victory.FirstButton = Keys(Button("VictoryNext", screen, victory.gameObject, "OnMessageNext"), -3f, 0f);
		Keys(Button("VictoryBack", screen, victory.gameObject, "OnMessageBack"), -1f, 0f);
		Keys(Button("VictoryFacebook", victory.Buttons, victory.gameObject, "OnMessageFacebook"), 1f, 0f);
		Keys(Button("VictoryTwitter", victory.Buttons, victory.gameObject, "OnMessageTwitter"), 3f, 0f);

		// Defeat: the labels and progress bar at the paths it looks up, and the medal panel with
		// its buttons.
		GameObject phrases = Object("PhrasesLayout", Object("Levels.Planet1.Grid", ui));
		Label("JamCount", phrases);
		Label("TimerText", phrases);
		Object("MissionProgressBar", phrases).AddComponent<UISprite>().transform.localScale = new Vector3(200f, 20f, 1f);
		DefeatScreenScript defeat = Object("Defeat", ui).AddComponent<DefeatScreenScript>();
		defeat.MedalPanel = Object("MedalPanel", defeat.gameObject);
		defeat.JamsText = Label("JamsText", defeat.MedalPanel);
		defeat.TimeText = Label("TimeText", defeat.MedalPanel);
		defeat.MedalShowDelay = MedalDelay;
		Keys(Button("DefeatRetry", defeat.MedalPanel, defeat.gameObject, "OnMessageRetry"), -1f, 0f);
		Keys(Button("DefeatBack", defeat.MedalPanel, defeat.gameObject, "OnMessageBack"), 1f, 0f);

		// Pause: the HUD's button opens the menu, which shows the control set in use.
		PauseMenuScript pause = Object("PauseMenu", ui).AddComponent<PauseMenuScript>();
		Button("Pause", ui, pause.gameObject, "OnMessageEnter");
		GameObject root = pause.m_PauseRoot = Object("PauseRoot", pause.gameObject);
		Keys(Button("PauseResume", root, pause.gameObject, "OnMessageResume"), 0f, 2f);
		Keys(Button("PauseRestart", root, pause.gameObject, "OnMessageRestart"), 0f, 0f);
		Keys(Button("PauseBack", root, pause.gameObject, "OnMessageBack"), 0f, -2f);
		pause.m_LeftHandControls = new[] { Object("LeftHandControls", root) };
		pause.m_LeftHandGamepadControls = new[] { Object("LeftHandGamepadControls", root) };
		pause.m_RightHandGamepadControls = new[] { Object("RightHandGamepadControls", root) };
		Object("CubeControls", root);

		// The help box: pages of texts with previous, next (its sprite turns into close) and close.
		GameObject helpBox = Object("HelpBox", ui);
		InfoBoxScript help = HelpBox(helpBox, Object("HelpRoot", helpBox));
		GameStateScript state = UnityEngine.Object.FindObjectOfType<GameStateScript>();
		state.helpInfo = help;
		state.helpTitleIds = new[] { "helpTitle" };
		state.helpTextIds = HelpTextIds;
		// The screens' buttons get gamepad neighbours when they show, as in the menus.
		GamepadButtons();
	}

	/// <summary>Gamepad keys on a screen's button, at its place on the screen.</summary>
	static GameObject Keys(GameObject button, float x, float y)
	{
		button.AddComponent<UIButtonKeys>();
		button.transform.localPosition = new Vector3(x, y, 0f);
		return button;
	}
}
