/*
 * Exercises the menu, level selection and the scripts they share: the music manager, gamepad
 * navigation, dialogs that switch colliders off, the frame-rate warning, overscan and the saved
 * settings. Most tests go through the splash with Launch, reach other scenes with Load, then press
 * objects by name with Host.Click, reading a false result as a refused press. Gamepad tests set a
 * joystick name before Launch. Two tests build small scenes with Engine.Build to check navigation
 * and collider handling away from the menus.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class MenuTests : GameTest
{
	static void Launch()
	{
		Engine.LoadScene(Scenes.First);
		// 0.1 s past SplashPause, by which time LaunchTests shows the menu has loaded.
		Engine.RunSeconds(Scenes.SplashPause + 0.1f);
	}

	static void Load(string scene)
	{
		Application.LoadLevel(scene);
		// Two frames after the load, the same wait the garage tests use.
		Engine.RunFrames(2);
	}

	static GameObject Find(string name)
	{
		return GameObject.Find(name);
	}

	[Fact]
	public void PlayOpensTheStoryTheFirstTimeAndLevelSelectionAfter()
	{
		Launch();
		Assert.NotNull(Object.FindObjectOfType(typeof(MenuSelectorScript)));
		Assert.True(Host.Click("Play"));
		Assert.Equal(Scenes.StoryScene, Application.loadedLevelName);
		// Single requires exactly one file in the persistent folder; after the first Play it holds
		// ShowStory="false", so the second Play below goes to level selection.
		Assert.Contains("ShowStory=\"false\"", File.ReadAllText(Directory.GetFiles(Engine.PersistentDataPath).Single()));

		Load(Scenes.Menu);
		Host.Click("Play");
		Assert.Equal(Scenes.LevelSelectionScene, Application.loadedLevelName);
	}

	[Theory]
	// Store sets the scene it returns to; About, Settings and Score each log an event and load: About stands for them.
	[InlineData("Store", Scenes.Store)]
	[InlineData("About", Scenes.AboutScene)]
	public void MenuButtonsLoadTheirScenes(string button, string scene)
	{
		Launch();
		Host.Click(button);
		Assert.Equal(scene, Application.loadedLevelName);
	}

	[Fact]
	public void QuitMutesTheMusicAndEndsTheProgramAfterItsWait()
	{
		Launch();
		Host.Click("Quit");
		// Muting is immediate but the quit request waits; 0.7 s is past that wait.
		Assert.True(MusicManagerScript.Instance.Muted);
		Assert.False(Engine.QuitRequested);
		Engine.RunSeconds(0.7f);
		Assert.True(Engine.QuitRequested);
	}

	/// <summary>The clips the music manager's sources play, with their volumes.</summary>
	static string Playing()
	{
		// Each playing source gives "clip volume" with one decimal, joined by ", " in component
		// order, e.g. "Main_Menu_Music 0.5, Jungle_Level_Select_Music 0.5"; with nothing playing
		// the result is "".
		return string.Join(", ", MusicManagerScript.Instance.GetComponents<AudioSource>().Where(s => s.isPlaying).Select(s => s.clip.name + " " + s.volume.ToString("0.0")));
	}

	[Fact]
	public void ACrossFadeTakesItsTimeAndAskingForTheSameMusicAgainLetsItGoOn()
	{
		Launch();
		MusicManagerScript music = MusicManagerScript.Instance;
		// With a 4 s fade, 2 s in both tracks stand at half volume.
		music.crossfadeTime = 4f;
		music.PlayClip("Jungle_Level_Select_Music", MusicManagerScript.SwitchMode.CrossFade);
		Engine.RunSeconds(2f);
		Assert.Equal("Main_Menu_Music 0.5, Jungle_Level_Select_Music 0.5", Playing());

		// Asking again for the track being faded in lets the fade go on: 2.1 s more makes 4.1 s,
		// past the 4 s fade, and only the new track remains, at full volume.
		music.PlayClip("Jungle_Level_Select_Music", MusicManagerScript.SwitchMode.CrossFade);
		Engine.RunSeconds(2.1f);
		Assert.Equal("Jungle_Level_Select_Music 1.0", Playing());
	}

	[Fact]
	public void AFirstMusicAskedAtTheEndOfMusicStartsAtOnce()
	{
		Engine.LoadScene(Scenes.First);
		// No Launch here, so nothing is playing yet; EndOfMusic then starts the clip within one
		// frame, at full volume.
		MusicManagerScript.Instance.PlayClip("Main_Menu_Music", MusicManagerScript.SwitchMode.EndOfMusic);
		Engine.RunFrame();
		Assert.Equal("Main_Menu_Music 1.0", Playing());
	}

	[Fact]
	public void TheMasterVolumeScalesTheTracksOwnVolume()
	{
		Launch();
		// volumes[1] is the own volume of the track level selection plays, as the result shows:
		// 0.5 × master 0.6 = 0.3.
		MusicManagerScript.Instance.volumes[1] = 0.5f;
		Load(Scenes.LevelSelectionScene);
		MusicManagerScript.Instance.MasterVolume = 0.6f;
		Assert.Equal("Jungle_Level_Select_Music 0.3", Playing());
	}

	[Fact]
	public void AFocusLossResumesOnlyTheMusicThatWasPlaying()
	{
		Launch();
		MusicManagerScript music = MusicManagerScript.Instance;
		// Losing focus silences the music, and regaining it resumes the track at its earlier
		// volume.
		music.SendMessage("OnApplicationFocus", false);
		Assert.Equal("", Playing());
		music.SendMessage("OnApplicationFocus", true);
		Assert.Equal("Main_Menu_Music 1.0", Playing());

		// Stopped, as the garage stops it before a level: it stays stopped.
		music.StopMusic();
		music.SendMessage("OnApplicationFocus", false);
		music.SendMessage("OnApplicationFocus", true);
		Assert.Equal("", Playing());
	}

	[Fact]
	public void WithoutTheSplashsManagerOneIsMadeWithItsTwoSources()
	{
		Launch();
		// Destroy takes effect at the end of the frame, hence the frame before Instance is read
		// again; the manager made then has two sources.
		Object.Destroy(MusicManagerScript.Instance.gameObject);
		Engine.RunFrame();
		MusicManagerScript.Instance.StopMusic();
		Assert.Equal(2, MusicManagerScript.Instance.GetComponents<AudioSource>().Length);
	}

	[Fact]
	public void AnOpenLevelIsPickedAndALockedOneCannotBeAndBackReturnsToTheMenu()
	{
		Launch();
		// LevelInfo is zero-based, so index 2 opens Level03 while Level02 stays closed.
		SaveData.Instance.GetWorld(Scenes.World).LevelInfo[2].Open = true;
		Load(Scenes.LevelSelectionScene);
		Assert.False(Host.Click("Level02"));
		Assert.Equal(Scenes.LevelSelectionScene, Application.loadedLevelName);

		Assert.True(Host.Click("Level03"));
		Assert.Equal(Scenes.Garage, Application.loadedLevelName);
		Assert.Equal("Level03", SaveData.Instance.GetSelectedSceneName());

		Load(Scenes.LevelSelectionScene);
		Host.Click("Back");
		Assert.Equal(Scenes.Menu, Application.loadedLevelName);
	}

	[Fact]
	public void WorldArrowsChangeTheWorldAndHideAtTheEnds()
	{
		Launch();
		xsd_EDF_Config save = SaveData.Instance.PlayerData;
		Load(Scenes.LevelSelectionScene);
		// The starting world has no left arrow and the Moon, one step right, has no right arrow,
		// so these are the two ends.
		Assert.Null(Find("WorldLeft"));

		Assert.True(Host.Click("WorldRight"));
		Assert.Equal("Moon", save.SelectedWorld);
		Assert.Equal("studsWorldName\nMoon", Find("WorldName").GetComponent<UILabel>().text);
		Assert.Null(Find("WorldRight"));
		// Only the Moon's first level is open: the other buttons are closed.
		Assert.True(Find("Level01").collider.enabled);
		Assert.False(Find("Level02").collider.enabled);

		Assert.True(Host.Click("WorldLeft"));
		Assert.Equal(Scenes.World, save.SelectedWorld);
		Assert.Null(Find("WorldLeft"));
	}

	[Fact]
	public void LevelButtonsShowTheHighScoreAndStarsFromTheLimitsAndLockClosedLevels()
	{
		Launch();
		xsd_ct_LevelInfo[] levels = SaveData.Instance.GetWorld(Scenes.World).LevelInfo;
		xsd_ct_LevelData[] limits = GameData.Instance.GetLevelData(Scenes.World);
		// Just under the first limit of level 1, then on the first, second and third limit of levels 2-4.
		int[] scores = { limits[0].ScoreLimitStar_1 - 1, limits[1].ScoreLimitStar_1, limits[2].ScoreLimitStar_2, limits[3].ScoreLimitStar_3 };
		// Score i earns i stars: for the first level, with the 1500/2500/3500 limits that
		// LaunchTests checks, 1499 earns none, and each later score sits exactly on a limit, since
		// reaching a limit earns its star.
		for (int i = 0; i < scores.Length; i++)
		{
			levels[i].Open = true;
			levels[i].Highscore = scores[i];
		}
		Load(Scenes.LevelSelectionScene);
		for (int i = 0; i < scores.Length; i++)
		{
			string button = "Level0" + (i + 1);
			// The label shows the level's number and Rating its high score.
			Assert.Equal((i + 1).ToString(), Find(button + "/Label").GetComponent<UILabel>().text);
			Assert.Equal(scores[i].ToString(), Find(button + "/Rating").GetComponent<UILabel>().text);
			Assert.Equal(i, new[] { "GoldMiddle", "GoldLeft", "GoldRight" }.Count(star => Find(button + "/Stars/" + star) != null));
		}
		// Level05 stays closed: collider off, no label, rating or stars, and its backgrounds take
		// the locked sprite and a half-white colour.
		Assert.False(Find("Level05").collider.enabled);
		Assert.Null(Find("Level05/Label"));
		Assert.Null(Find("Level05/Rating"));
		Assert.Null(Find("Level05/Stars"));
		Assert.Equal("level_locked", Find("Level05/Background").GetComponent<UISprite>().spriteName);
		Assert.Equal(0.5f * Color.white, Find("Level05/BackgroundSliced").GetComponent<UISlicedSprite>().color);
	}

	[Fact]
	public void MenuHelpersGiveTheButtonsSoundsColoursTextEffectsAndGamepadNeighbours()
	{
		// The joystick name is set before Launch, so the menu starts with a gamepad present.
		Input.SetJoystickNames("Gamepad");
		Launch();
		GameObject play = Find("Play");
		// Two sounds per button, one on press and one on release, in that order.
		Assert.Equal(new[] { UIButtonSound.Trigger.OnPress, UIButtonSound.Trigger.OnRelease }, play.GetComponents<UIButtonSound>().Select(s => s.trigger));
		// Each of the two UIButton components recolours a different child, Label and Sprite.
		Assert.Equal(new[] { "Label", "Sprite" }, play.GetComponents<UIButton>().Select(b => b.overrideTextColorObject.name));
		Assert.Equal(UILabel.Effect.Shadow, Find("Play/Label").GetComponent<UILabel>().effectStyle);
		UIButtonKeys keys = play.GetComponent<UIButtonKeys>();
		// Play is the top button, so nothing is above it.
		Assert.Null(keys.selectOnUp);
		Assert.Equal("Store", keys.selectOnDown.name);
		Assert.Equal("Facebook", Find("Quit").GetComponent<UIButtonKeys>().selectOnRight.name);
		Assert.Equal("Quit", Find("Facebook").GetComponent<UIButtonKeys>().selectOnLeft.name);
	}

	[Fact]
	public void GamepadNeighboursFollowTheOpenLevelsOfTheWorldShown()
	{
		Input.SetJoystickNames("Gamepad");
		Launch();
		SaveData.Instance.GetWorld(Scenes.World).LevelInfo[1].Open = true;
		Load(Scenes.LevelSelectionScene);
		Host.Click("WorldRight");
		Host.Click("WorldLeft");
		// Level01's right neighbour is Level02, opened before the load, even after the view has
		// gone to the Moon and back.
		Assert.Equal("Level02", Find("Level01").GetComponent<UIButtonKeys>().selectOnRight.name);
	}

	[Fact]
	public void WithAGamepadTheArrowsAndStickMoveTheSelectionAndReturnPressesIt()
	{
		Input.SetJoystickNames("Gamepad");
		Launch();
		// With a gamepad, Play starts selected.
		Assert.Equal("Play", UICamera.selectedObject.name);
		Press(KeyCode.DownArrow);
		Assert.Equal("Store", UICamera.selectedObject.name);
		// Holding the stick up for two frames moves the selection back to Play; the axis is then
		// reset so it moves no further.
		Input.SetAxis("Vertical", 1f);
		Engine.RunFrames(2);
		Input.SetAxis("Vertical", 0f);
		Assert.Equal("Play", UICamera.selectedObject.name);
		Press(KeyCode.Return);
		// Return presses Play, and as this is the first Play it opens the story.
		Assert.Equal(Scenes.StoryScene, Application.loadedLevelName);
	}

	[Fact]
	public void WithoutAGamepadThereAreNoNeighboursOrSelectionColours()
	{
		Launch();
		// Without a joystick name there is no GamepadButtons object, no neighbour and no
		// selection-colour object.
		Assert.Null(Find("GamepadButtons"));
		Assert.Null(Find("Play").GetComponent<UIButtonKeys>().selectOnDown);
		Assert.Null(Find("Play").GetComponent<UIButton>().overrideTextColorObject);
	}

	[Fact]
	public void SharingShowsTheStatusBoxWithTheOtherButtonsOffUntilItHides()
	{
		Launch();
		Assert.True(Host.Click("Facebook"));
		Assert.Equal(Localization.Localize(GameConstants.STRING_FB_LOGIN), Find("StatusText").GetComponent<UILabel>().text);
		// While the status box shows, other buttons are off; after StatusTime the box is gone and
		// Play works again.
		Assert.False(Host.Click("Play"));

		Engine.RunSeconds(Scenes.StatusTime);
		Assert.Null(Find("StatusRoot"));
		Assert.True(Host.Click("Play"));
	}

	static GameObject Key(string name, float x, float y)
	{
		// Builds a test button at (x, y) with a 100 × 50 box collider and an empty UIButtonKeys
		// for navigation to fill.
		GameObject go = new GameObject(name);
		go.transform.position = new Vector3(x, y, 0f);
		go.AddComponent<BoxCollider>().size = new Vector3(100f, 50f, 1f);
		go.AddComponent<UIButtonKeys>();
		return go;
	}

	[Fact]
	public void GamepadNeighboursPreferAnAlignedButtonAndSkipOnesThatAreOff()
	{
		Input.SetJoystickNames("Gamepad");
		// Layout with A at the origin: NearButHigher at (200, 100), Off at (300, 0) with its
		// collider off, FarAligned at (600, 0), Below at (0, -500).
		GameObject a = null;
		Engine.Build(() =>
		{
			a = Key("A", 0f, 0f);
			Key("NearButHigher", 200f, 100f);
			Key("FarAligned", 600f, 0f);
			Key("Off", 300f, 0f).collider.enabled = false;
			Key("Below", 0f, -500f);
			// The assign script gets an empty button list; A's neighbours are still filled after
			// one frame, as the checks below show.
			new GameObject("Gamepad").AddComponent<AssignGamepadButtonsScript>().kButtons = new UIButtonKeys[0];
		});
		Engine.RunFrame();
		UIButtonKeys keys = a.GetComponent<UIButtonKeys>();
		// Right skips Off, the nearest aligned button, because its collider is off, and takes
		// FarAligned at 600 over NearButHigher at about 224 because FarAligned is aligned.
		Assert.Equal("FarAligned", keys.selectOnRight.name);
		Assert.Equal("Below", keys.selectOnDown.name);
		// Nothing is aligned above: the nearest button up and to the side is taken.
		Assert.Equal("NearButHigher", keys.selectOnUp.name);
		// Nothing lies left of A, so that neighbour stays null.
		Assert.Null(keys.selectOnLeft);
	}

	[Theory]
	[InlineData(true, false)]
	[InlineData(false, true)]
	public void ADialogSwitchesCollidersOffAndRestoresThem(bool keepOffOnes, bool offOneAfter)
	{
		// Runs with kDisableCollidersOnEnabled true and false: both times building the dialog
		// switches the On collider off while leaving the ignored one on, and deactivating the
		// dialog turns On back on.
		Collider on = null, off = null, ignored = null;
		GameObject dialog = null;
		Engine.Build(() =>
		{
			on = new GameObject("On").AddComponent<BoxCollider>();
			off = new GameObject("Off").AddComponent<BoxCollider>();
			off.enabled = false;
			ignored = new GameObject("Ignored").AddComponent<BoxCollider>();
			dialog = new GameObject("Dialog");
			DisableCollidersScript disabler = dialog.AddComponent<DisableCollidersScript>();
			disabler.gameObjectsToIgnore = new[] { ignored };
			disabler.kUseHelperScript = true;
			disabler.kDisableCollidersOnEnabled = keepOffOnes;
		});
		Assert.False(on.enabled);
		Assert.True(ignored.enabled);

		dialog.SetActive(false);
		Assert.True(on.enabled);
		// With kDisableCollidersOnEnabled true, the collider that was off before the dialog stays
		// off; with false it is turned on with the rest.
		Assert.Equal(offOneAfter, off.enabled);
	}

	[Fact]
	public void LowFrameRateGivesTheWarningOnceAndItsBoxGoesAway()
	{
		Launch();
		Engine.FrameDeltaTime = 0.05f; // 20 frames a second: under the first limit (30), not under the second (20).
		// The average falls under the limit within its first 32 frames; the warning comes 3 s (60 frames) later.
		Engine.RunFrames(60);
		// At 0.05 s a frame, 60 frames come too early, but by 100 the at most 32 frames plus 60 of
		// waiting (92) have passed.
		Assert.False(FPSCounterScript.HasWarningBeenGiven(0));
		Engine.RunFrames(40);
		Assert.True(FPSCounterScript.HasWarningBeenGiven(0));
		// Warning 1 belongs to the second limit, 20, which exactly 20 frames a second does not
		// fall under.
		Assert.False(FPSCounterScript.HasWarningBeenGiven(1));
		Assert.NotNull(Find("LowFrameRateWarning(Clone)"));
		// The box goes after 10 s (200 frames).
		Engine.RunFrames(200);
		Assert.Null(Find("LowFrameRateWarning(Clone)"));
	}

	[Fact]
	public void TheSavedOverscanMovesTheMenusAnchorsInwardAndShrinksItsRootAndTurningItOffRestoresThem()
	{
		Launch();
		SaveData.Instance.PlayerData.OverscanCompensation = true;
		Load(Scenes.Menu);
		UIAnchor anchor = Find("Buttons").GetComponent<UIAnchor>();
		UIRoot root = Find("UICamera").GetComponent<UIRoot>();
		// With compensation on, the Buttons anchor moves in by 0.05 and the root height is 648,
		// which is 90% of the 720 restored below.
		Assert.Equal(new Vector2(0.05f, 0f), anchor.relativeOffset);
		Assert.Equal(648, root.manualHeight);

		SaveData.Instance.PlayerData.OverscanCompensation = false;
		// Reapplies the saved setting in place, without reloading the scene.
		SafeZoneManagerScript.ApplySafeZone();
		Assert.Equal(Vector2.zero, anchor.relativeOffset);
		Assert.Equal(720, root.manualHeight);
	}

	[Fact]
	public void TheSavedLanguageAndResolutionAreAppliedAtLaunchAndTheSettingsSceneSetsItsOwn()
	{
		Launch();
		SaveData.Instance.PlayerData.Language = "German";
		SaveData.Instance.PlayerData.Resolution = "1024 x 768";
		// Written to disk so the settings outlive Engine.Reset, and the second Launch must pick
		// them up.
		SaveData.Instance.Save();
		Engine.Reset();
		Launch();
		Assert.Equal("German", Localization.instance.currentLanguage);
		Assert.Equal(1024, Screen.width);

		Host.Click("Settings");
		// The settings scene sets 1280 × 720 for itself, whatever resolution was saved.
		Assert.Equal(new[] { 1280, 720 }, new[] { Screen.width, Screen.height });
	}
}
