/*
 * Plays the first level to victory or defeat, opens the pause menu and drives the help, status,
 * question and text-fader boxes. Each test checks labels, visibility and the scene loaded next.
 * StartLevel loads the first scene and then the level selected in the save. Win holds fire, turns
 * the guns for one second and steps frames until the level reports a result. Shown and Text look
 * objects up with GameObject.Find, which finds only active objects, so Shown doubles as a
 * visibility check. Child, Label and Button assemble by hand the dialogs that no scene contains.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The victory, defeat and pause screens and the dialogs, in the level scene the example builds.
/// </summary>
public class ScreenTests : GameTest
{
	/// <summary>Records the messages a dialog sends it.</summary>
	class Receiver : MonoBehaviour
	{
		/// <summary>
		/// Each handler appends a fixed word, so the order of got is the order the messages arrived
		/// in.
		/// </summary>
		public List<string> got = new List<string>();
		void OnOk() { got.Add("ok"); }
		void OnCancel() { got.Add("cancel"); }
		void OnFaded() { got.Add("faded"); }
	}

	static GameObject Child(string name, GameObject parent)
	{
		GameObject go = new GameObject(name);
		go.transform.parent = parent.transform;
		return go;
	}

	/// <summary>
	/// Returns the UILocalize, not the label, because the question box's title and text fields take
	/// that type.
	/// </summary>
	static UILocalize Label(string name, GameObject parent)
	{
		GameObject go = Child(name, parent);
		go.AddComponent<UILabel>();
		return go.AddComponent<UILocalize>();
	}

	/// <summary>
	/// The collider gives the UI camera something to hit when the button is clicked.
	/// </summary>
	static GameObject Button(string name, GameObject parent, GameObject target, string function)
	{
		GameObject go = Child(name, parent);
		go.AddComponent<BoxCollider>();
		UIButtonMessage message = go.AddComponent<UIButtonMessage>();
		message.target = target;
		message.functionName = function;
		return go;
	}

	static LevelScript StartLevel()
	{
		Engine.LoadScene(Scenes.First);
		// The selected scene name is read from the save data only after the first scene has
		// loaded.
		Engine.LoadScene(SaveData.Instance.GetSelectedSceneName());
		Engine.RunFrame();
		return LevelScript.Instance;
	}

	static void RunUntilEnded(LevelScript level)
	{
		// The loop stops after at most 2000 frames, so a level that never ends fails the caller's
		// result assertion instead of hanging the run.
		for (int i = 0; i < 2000 && level.levelResult == LevelScript.Result.None; i++)
			Engine.RunFrame();
	}

	/// <summary>Fires at the first wave, turns the guns round to the second and plays to the end.</summary>
	static LevelScript Win()
	{
		LevelScript level = StartLevel();
		// Return stays held from here until the level ends, and the one second of rotation starts
		// 3.5 s into the level.
		Input.SetKey(KeyCode.Return, true);
		Engine.RunSeconds(3.5f);
		Input.SetAxis("Rotate", 1f);
		Engine.RunSeconds(1f);
		Input.SetAxis("Rotate", 0f);
		RunUntilEnded(level);
		Input.SetKey(KeyCode.Return, false);
		Assert.Equal(LevelScript.Result.Won, level.levelResult);
		return level;
	}

	static bool Shown(string name)
	{
		// Returns false for a missing object and for an inactive one alike.
		return GameObject.Find(name) != null;
	}

	static string Text(string name)
	{
		return GameObject.Find(name).GetComponent<UILabel>().text;
	}

	[Theory]
	[InlineData("VictoryNext", "Level02", 1)]
	[InlineData("VictoryBack", "MenuScene", 2)]
	public void VictoryScreenShowsTheResultsAfterItsDelayPostsAndMovesOn(string button, string scene, int stars)
	{
		LevelScript level = Win();
		PlayerHomePlanetScript planet = PlayerHomePlanetScript.Instance;
		// starCount is set after the win but before the delay runs out, so the screen reads the
		// test's value when it appears.
		planet.starCount = stars;
		Assert.False(Shown("VictoryScreen"));
		Engine.RunSeconds(Scenes.VictoryDelay);
		Assert.True(Shown("VictoryScreen"));
		Assert.Equal(planet.CreditsEarned.ToString(), Text("CurrentScoreLabel"));
		Assert.Equal(SaveData.Instance.GetCurrentLevel().Highscore.ToString(), Text("GoalScoreLabel"));
		// Whole minutes and seconds, two digits each: a LevelTime of 125.7 s gives "02:05".
		Assert.Equal(string.Format("{0:00}:{1:00}", (int)planet.LevelTime / 60, (int)planet.LevelTime % 60), Text("TimeLabel"));
		Assert.Equal(level.NumberOfEnemiesDestroyed.ToString(), Text("MosGotLabel"));
		Assert.True(Shown("OutlineLeft") && Shown("OutlineMiddle") && Shown("OutlineRight"));
		// Gold stars fill the middle first, then left, then right: with 1 star only GoldMiddle
		// shows, with 2 GoldMiddle and GoldLeft.
		Assert.Equal(new[] { planet.starCount > 0, planet.starCount > 1, planet.starCount > 2 }, new[] { "GoldMiddle", "GoldLeft", "GoldRight" }.Select(Shown));

		// No one is logged in to the social networks: the status box says so.
		Host.Click("VictoryFacebook");
		Assert.Equal(GameConstants.STRING_FB_LOGIN, Text("StatusText"));
		Host.Click("VictoryTwitter");
		Assert.Equal(GameConstants.STRING_TWIT_LOGIN, Text("StatusText"));

		Host.Click(button);
		Assert.Equal(scene, Application.loadedLevelName);
		// Next moves the world's selected level on to index 1; Back leaves it at 0.
		Assert.Equal(button == "VictoryNext" ? 1 : 0, SaveData.Instance.GetWorld(Scenes.World).SelectedLevel);
	}

	[Fact]
	public void WithAGamepadTheVictoryScreenHidesOnlyTheSharingButtonsAndSelectsNext()
	{
		// A gamepad is reported connected before the level starts.
		Input.SetJoystickNames("Gamepad");
		Win();
		Engine.RunSeconds(Scenes.VictoryDelay);
		Assert.False(Shown("VictoryFacebook"));
		Assert.Equal("VictoryNext", UICamera.selectedObject.name);
		Assert.True(Shown("VictoryBack"));
		// Return acts on the selected Next button and loads the second level.
		Press(KeyCode.Return);
		Assert.Equal("Level02", Application.loadedLevelName);
	}

	[Theory]
	[InlineData("DefeatRetry", "Level01")]
	[InlineData("DefeatBack", "MenuScene")]
	public void DefeatScreenFillsItsLabelsRevealsTheMedalPanelAfterItsDelayAndMovesOn(string button, string scene)
	{
		LevelScript level = StartLevel();
		RunUntilEnded(level);
		Assert.Equal(LevelScript.Result.Lost, level.levelResult);
		Assert.Equal(level.NumberOfEnemiesDestroyed.ToString(), Text("JamCount"));
		// The bar width is 0.001 plus 200 times the completed fraction: at 0.5 complete it is
		// 100.001.
		Assert.Equal(0.001f + level.GetCurrentPercentage() * 200f, GameObject.Find("MissionProgressBar").transform.localScale.x);
		Assert.False(Shown("MedalPanel"));

		Engine.RunSeconds(Scenes.MedalDelay);
		int time = (int)PlayerHomePlanetScript.Instance.LevelTime;
		// JamsText receives the mm:ss time and TimeText the wave number, which is CurrentWaveIndex
		// plus one.
		Assert.Equal(string.Format("{0:00}:{1:00}", time / 60, time % 60), Text("JamsText"));
		Assert.Equal((level.CurrentWaveIndex + 1).ToString(), Text("TimeText"));
		Host.Click(button);
		Assert.Equal(scene, Application.loadedLevelName);
		Assert.False(Shown("MedalPanel"));
	}

	[Fact]
	public void WithAGamepadThePauseMenuLinksItsButtonsSelectsTheFirstAndTheKeysWorkIt()
	{
		Input.SetJoystickNames("Gamepad");
		StartLevel();
		Host.Click("Pause");
		UIButtonKeys resume = GameObject.Find("PauseResume").GetComponent<UIButtonKeys>();
		// Resume links down to Restart and Restart down to Back, the chain the DownArrow press
		// follows.
		Assert.Equal("PauseRestart", resume.selectOnDown.name);
		Assert.Equal("PauseBack", resume.selectOnDown.selectOnDown.name);
		Assert.Same(resume.gameObject, UICamera.selectedObject);
		LevelScript level = LevelScript.Instance;
		Press(KeyCode.DownArrow);
		Assert.Equal("PauseRestart", UICamera.selectedObject.name);
		Press(KeyCode.Return);
		// Restarting reloads the level, so a new LevelScript instance replaces the old one.
		Assert.NotSame(level, LevelScript.Instance);
	}

	[Fact]
	public void PauseStopsTimeAndWeaponsShowsTheControlSetInUseAndResumes()
	{
		StartLevel();
		Input.SetKey(KeyCode.Return, true);
		Engine.RunFrames(2);
		WeaponBaseScript weapon = Object.FindObjectOfType<WeaponBaseScript>();
		Assert.True(weapon.IsFiring);

		Host.Click("Pause");
		// Time.time read after pausing must be unchanged a full second later.
		float time = Time.time;
		Engine.RunSeconds(1f);
		Assert.Equal(time, Time.time);
		Assert.Equal(0f, Time.timeScale);
		// Return is still held, so IsFiring turning false shows that the pause stops the weapon,
		// not that the input ended.
		Assert.False(weapon.IsFiring);
		// The saved setting is right-handed: only the right-hand gamepad set is shown.
		Assert.True(Shown("RightHandGamepadControls"));
		Assert.False(Shown("LeftHandGamepadControls") || Shown("LeftHandControls") || Shown("CubeControls"));

		Host.Click("PauseResume");
		Assert.Equal(1f, Time.timeScale);
		Assert.False(Shown("PauseRoot"));

		// Changing the saved control setting between pauses changes the set the next pause shows,
		// so the menu reads the setting each time it opens.
		SaveData.Instance.PlayerData.Controls = "menu_settings_controls_analog_left";
		Host.Click("Pause");
		Assert.True(Shown("LeftHandGamepadControls"));
		Assert.False(Shown("RightHandGamepadControls"));
		LevelScript level = LevelScript.Instance;
		Host.Click("PauseRestart");
		Assert.NotSame(level, LevelScript.Instance);
		Assert.Equal("Level01", Application.loadedLevelName);

		Host.Click("Pause");
		Host.Click("PauseBack");
		// Leaving through Back restores a time scale of 1 before level selection loads.
		Assert.Equal(1f, Time.timeScale);
		Assert.Equal("LevelSelectionScene", Application.loadedLevelName);
	}

	[Fact]
	public void PausePlaysTheClipOfItsSoundTypeFromTheManagerTheSplashKeeps()
	{
		StartLevel();
		Host.Click("Pause");
		AudioSource[] sources = Object.FindObjectOfType<PauseMenuScript>().GetComponents<AudioSource>();
		// The clip name is compared with the enum member's name, so one source must be playing a
		// clip named after FIRE_SIZE.
		Assert.Contains(sources, s => s.isPlaying && s.clip.name == SoundManagerScript.SoundType.FIRE_SIZE.ToString());
	}

	[Fact]
	public void DialogsAnswerPageHideAndFade()
	{
		StartLevel();
		Engine.RunFrames(2);

		// The first level opens the help box: its pages, then next turns into close.
		Assert.Equal(Scenes.HelpTextIds[0], Text("HelpText"));
		Assert.False(Shown("HelpPrevious"));
		Host.Click("HelpNext");
		Host.Click("HelpNext");
		Assert.Equal(Scenes.HelpTextIds[2], Text("HelpText"));
		// On the last page the Next button's child sprite, found through the path
		// LanguageSupport.ewd gives, reads close.
		Assert.Equal("close", GameObject.Find("HelpNext/" + LanguageSupport.ewd()).GetComponent<UISprite>().spriteName);
		Host.Click("HelpPrevious");
		Assert.Equal(Scenes.HelpTextIds[1], Text("HelpText"));
		Host.Click("HelpClose");
		Assert.False(Shown("HelpRoot"));

		// The status box hides itself after its time.
		StatusBoxScript status = Object.FindObjectOfType<StatusBoxScript>();
		status.Show("title", "text");
		// The box must still show 0.1 s before StatusTime and be gone 0.1 s after it.
		Engine.RunSeconds(Scenes.StatusTime - 0.1f);
		Assert.True(status.IsShowing() && Shown("StatusRoot"));
		Engine.RunSeconds(0.2f);
		Assert.False(status.IsShowing() || Shown("StatusRoot"));

		// The question box calls the handler of the button pressed, and hides Cancel when asked.
		// Nothing in the game opens one or a text fader: each is built here as a scene would hold it.
		Receiver receiver = new GameObject("Receiver").AddComponent<Receiver>();
		QuestionBoxScript question = null;
		Engine.Build(() =>
		{
			question = new GameObject("QuestionBox").AddComponent<QuestionBoxScript>();
			GameObject window = question.m_Window = Child("QuestionWindow", question.gameObject);
			question.m_Title = Label("QuestionTitle", window);
			question.m_Text = Label("QuestionText", window);
			// Both buttons send their clicks to the question box itself, which forwards them to
			// the receiver's OnOk and OnCancel set below.
			question.m_OkButton = Button("QuestionOk", window, question.gameObject, "OnButtonMessageOk");
			question.m_CancelButton = Button("QuestionCancel", window, question.gameObject, "OnButtonMessageCancel");
			question.m_OkButtonMessageHandler = question.m_CancelButtonMessageHandler = receiver.gameObject;
			question.m_OkButtonFunction = "OnOk";
			question.m_CancelButtonFunction = "OnCancel";
		});
		// Passing false hides Cancel; the later two-argument call shows it again.
		question.Show("quitTitle", "quitText", false);
		Assert.Equal("quitText", Text("QuestionText"));
		Assert.False(Shown("QuestionCancel"));
		// The gamepad's focus is on Ok, so Return answers.
		Press(KeyCode.Return);
		question.Show("quitTitle", "quitText");
		Host.Click("QuestionCancel");
		Assert.False(Shown("QuestionWindow"));
		// Return answered Ok first and the click answered Cancel second.
		Assert.Equal(new[] { "ok", "cancel" }, receiver.got);

		// The text fader fades its labels in turn, then notifies its target.
		Engine.Build(() =>
		{
			TextFaderScript fader = new GameObject("TextFader").AddComponent<TextFaderScript>();
			// The two labels fade one after the other: half-second fades, one second shown and 0.2
			// s between texts.
			fader.TextLabelsToFade = new[] { Label("First", fader.gameObject).gameObject, Label("Second", fader.gameObject).gameObject };
			fader.FadeInTime = fader.FadeOutTime = 0.5f;
			fader.TimeShown = 1f;
			fader.TimeBetweenTexts = 0.2f;
			fader.PauseBeforeLooping = 1f;
			fader.ObjectToNotifyOnCompleted = receiver.gameObject;
			fader.MessageToSend = "OnFaded";
		});
		UILabel first = GameObject.Find("First").GetComponent<UILabel>(), second = GameObject.Find("Second").GetComponent<UILabel>();
		Engine.RunSeconds(0.3f);
		// At 0.3 s into a 0.5 s fade-in the first label's alpha is near 0.6, inside the asserted
		// band, and the second label has not started.
		Assert.InRange(first.color.a, 0.4f, 0.7f);
		Assert.Equal(0f, second.color.a);
		// At 2.6 s the first label's cycle (0.5 in, 1 shown, 0.5 out) ended at 2 s; the second
		// started after the 0.2 s gap and is now fading in.
		Engine.RunSeconds(2.3f);
		Assert.Equal(0f, first.color.a);
		Assert.True(second.color.a > 0f);
		Engine.RunSeconds(3f);
		// At 5.6 s both cycles are done, the second ending at 4.2 s and the one-second pause
		// before looping at 5.2 s, so the completion message has been sent.
		Assert.Equal(new[] { "ok", "cancel", "faded" }, receiver.got);
	}

	[Fact]
	public void StatusMessagesForEachSocialAnswer()
	{
		StartLevel();
		StatusBoxScript box = Object.FindObjectOfType<StatusBoxScript>();
		UILabel text = box.m_statusTextLabel;
		var facebook = new Dictionary<SocialLayerManagerScript.RequestState, string>
		{
			{ SocialLayerManagerScript.RequestState.RS_DONE, GameConstants.STRING_FB_SUCCESSFUL },
			{ SocialLayerManagerScript.RequestState.RS_FAILED, GameConstants.STRING_FB_FAILED },
			{ SocialLayerManagerScript.RequestState.RS_NOT_LOGGED_IN, GameConstants.STRING_FB_LOGIN },
		};
		// Each social answer must put its own message into the status label.
		foreach (var answer in facebook)
		{
			StatusBoxScript.ShowFacebookStatus(box, answer.Key, null);
			Assert.Equal(answer.Value, text.text);
		}
		StatusBoxScript.ShowTwitterStatus(box, TwitterManagerScript.RequestState.RS_DONE, null);
		Assert.Equal(GameConstants.STRING_TWIT_SUCCESSFUL, text.text);
		StatusBoxScript.ShowTwitterStatus(box, TwitterManagerScript.RequestState.RS_NOT_LOGGED_IN, null);
		Assert.Equal(GameConstants.STRING_TWIT_LOGIN, text.text);
		// Twitter's failure is not a final answer: nothing is shown.
		text.text = "";
		StatusBoxScript.ShowTwitterStatus(box, TwitterManagerScript.RequestState.RS_FAILED, null);
		Assert.Equal("", text.text);
	}
}
