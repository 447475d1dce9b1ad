/*
 * Shows the victory screen after a won level, with its results and star rating, and answers the
 * next, back and sharing messages. Awake finds the star sprites by formatted names, subscribes to
 * the level's Ended event and hides the screen. LevelEnded fills the labels, pauses the game and
 * sets a reveal time. Update waits for that game time, then plays the victory music, shows the
 * screen and stars, and sets up gamepad focus. The sharing handlers post to Facebook or Twitter
 * and report progress through the status box.
 */
using UnityEngine;
using System;

public class VictoryScreenScript : MonoBehaviour {
    public GameObject VictoryScreen;
    public StatusBoxScript StatusBox;
    public float DelayBeforeShown;
    public GameObject FirstButton;
    public GameObject Buttons;
    public UILabel TimeLabel;
    public UILabel MosGotLabel;
    public UILabel TotalScoreLabel;
    public UILabel GoalScoreLabel;
    public UILabel GoalTimeLabel;
    public UILabel GoalDamageLabel;
    public UILabel FriendlyLossesLabel;
    public UILabel CurrentScoreLabel;
    public UILabel CurrentLevelLabel;
    public UILabel DamageTakenLabel;
    public UILabel RatingLabel;
    public UILabel BestScoreLabel;
    public UILabel GoalHeaderLabel;

    /// <summary>
    /// Each delegate is created once and reused for every post, and the same instance goes to the
    /// status box with each state change.
    /// </summary>
    SocialLayerManagerScript.StateChanged _onSocialStateChanged;
    TwitterManagerScript.StateChanged _onTwitterStateChanged;
    LevelScript _levelScript;
    LevelStars _levelStars;
    /// <summary>
    /// Game time at which Update reveals the screen; a negative value means no reveal is pending.
    /// </summary>
    float _onTimeToShow;
    
    /// <summary>
    /// Sprites 1 to 3 are the left, middle and right outlines, and 4 to 6 are the left, middle and
    /// right gold stars, as Awake looks them up.
    /// </summary>
    public class LevelStars {
        public GameObject starsGameObject;
        public UISlicedSprite sprite1;
        public UISlicedSprite sprite2;
        public UISlicedSprite sprite3;
        public UISlicedSprite sprite4;
        public UISlicedSprite sprite5;
        public UISlicedSprite sprite6;
    }

    void Awake() {
        _levelStars = new LevelStars();
        _levelStars.starsGameObject = Utility.FindGameObject(string.Format(Strings.LevelStarContainerFormatString, Strings.VictoryStarsPrefix));
        _levelStars.sprite1 = Utility.FindGameObject(string.Format(Strings.LevelStarContainerStarOutlineLeftFormatStrings, Strings.VictoryStarsPrefix)).GetComponent<UISlicedSprite>();
        _levelStars.sprite2 = Utility.FindGameObject(string.Format(Strings.LevelStarContainerStarOutlineMiddleFormatStrings, Strings.VictoryStarsPrefix)).GetComponent<UISlicedSprite>();
        _levelStars.sprite3 = Utility.FindGameObject(string.Format(Strings.LevelStarContainerStarOutlineRightFormatStrings, Strings.VictoryStarsPrefix)).GetComponent<UISlicedSprite>();
        _levelStars.sprite4 = Utility.FindGameObject(string.Format(Strings.LevelStarContainerStarGoldLeftFormatStrings, Strings.VictoryStarsPrefix)).GetComponent<UISlicedSprite>();
        _levelStars.sprite5 = Utility.FindGameObject(string.Format(Strings.LevelStarContainerStarGoldMiddleFormatStrings, Strings.VictoryStarsPrefix)).GetComponent<UISlicedSprite>();
        _levelStars.sprite6 = Utility.FindGameObject(string.Format(Strings.LevelStarContainerStarGoldRightFormatStrings, Strings.VictoryStarsPrefix)).GetComponent<UISlicedSprite>();
        
        _levelScript = (LevelScript)FindObjectOfType(typeof(LevelScript));
        if (_levelScript != null) {
            // Only a LevelScript present at Awake is subscribed.
            _levelScript.Ended += LevelEnded;
        }
        Utility.SetVisible(VictoryScreen, false, false);
        _onTimeToShow = -1.0F;
    }

    void Update() {
        // Uses the game state's clock, so the delay counts in the game's own time.
        if (_onTimeToShow > 0.0F && GameStateScript.Instance.GameTime() > _onTimeToShow) {
            MusicManagerScript.Instance.PlayClip(Strings.VictoryMusicName, MusicManagerScript.SwitchMode.Immediate, false);
            // Cleared first so the reveal runs once per won level.
            _onTimeToShow = -1.0f;
            Utility.SetVisible(VictoryScreen, true, false);
            // Levels with a total score show the total label; the others show the goal header and
            // goal score instead.
            Utility.SetVisible(TotalScoreLabel.gameObject, PlayerHomePlanetScript.Instance.levelHasTotalScore, false);
            Utility.SetVisible(GoalHeaderLabel.gameObject, !PlayerHomePlanetScript.Instance.levelHasTotalScore, false);
            Utility.SetVisible(GoalScoreLabel.gameObject, !PlayerHomePlanetScript.Instance.levelHasTotalScore, false);
            
            SetLevelStars(true);
            SoundManagerScript.PlaySound(gameObject, SoundManagerScript.SoundType.UIVictoryFlyIn, 0f);
            // With a gamepad, the button group gets its own visibility call, and focus moves to
            // FirstButton after the gamepad neighbors are rebuilt.
            bool controller = OuyaInputWrapper.UseGamepad;
            if (controller) {
                Utility.SetVisible(Buttons, false, true);
            }
            if (AssignGamepadButtonsScript.Instance != null) {
                AssignGamepadButtonsScript.Instance.ReinitializeNeighbors(true);
            }
            if (controller) {
                UICamera.selectedObject = FirstButton;
            }
        }
    }

    /// <summary>
    /// Ignores any result other than Won. Otherwise it fills the labels from the home planet's
    /// stats and the save data, schedules the reveal DelayBeforeShown seconds of game time ahead
    /// and pauses the game.
    /// </summary>
    public void LevelEnded(LevelScript sender) {
        if (sender.levelResult == LevelScript.Result.Won) {
            CurrentLevelLabel.text = string.Format(Strings.ScoreFormatStrings, PlayerHomePlanetScript.Instance.creditsForPlanet);
            MosGotLabel.text = string.Format(Strings.ScoreFormatStrings, sender.NumberOfEnemiesDestroyed);
            CurrentScoreLabel.text = string.Format(Strings.ScoreFormatStrings, PlayerHomePlanetScript.Instance.CreditsEarned);
            BestScoreLabel.text = string.Format(Strings.ScoreFormatStrings, SaveData.Instance.GetCurrentLevel().Highscore);
            DamageTakenLabel.text = string.Format(Strings.ScoreFormatStrings, PlayerHomePlanetScript.Instance.creditsForPlanetStrength);
            FriendlyLossesLabel.text = string.Format(Strings.ScoreFormatStrings, PlayerHomePlanetScript.Instance.creditsForShields);
            RatingLabel.text = string.Format(Strings.ScoreFormatStrings, PlayerHomePlanetScript.Instance.rank);
            // The level's completion is a fraction shown as a whole percentage, e.g. 0.35 gives 35; the
            // cast truncates.
            GoalDamageLabel.text =  string.Format(Strings.ScoreFormatStrings, (int)(100 * sender.GetCurrentPercentage()));
            GoalTimeLabel.text = string.Format(Strings.ScoreFormatStrings, PlayerHomePlanetScript.Instance.goalTime);
            // The goal score is the current level's stored highscore and is set only for levels
            // without a total score; a missing level entry leaves the label as it was.
            if (!PlayerHomePlanetScript.Instance.levelHasTotalScore) {
                xsd_ct_LevelInfo info = SaveData.Instance.GetCurrentLevel();
                if (info != null) {
                    GoalScoreLabel.text = string.Format(Strings.ScoreFormatStrings, info.Highscore);
                }
            }
            // Level time is truncated to whole seconds and split into minutes and seconds; e.g.
            // 125.7 gives 2 and 5.
            int periodLength = (int)PlayerHomePlanetScript.Instance.LevelTime;
            TimeLabel.text = string.Format(Strings.MinuteSecondFormatStrings, periodLength / 60, periodLength % 60);

            // Any positive time arms Update's reveal check.
            _onTimeToShow = GameStateScript.Instance.GameTime() + DelayBeforeShown;

            GameStateScript.Instance.PauseGame = true;
        }
    }

    /// <summary>
    /// The save is advanced and written before the scene name is read, so the name comes from the
    /// incremented selection.
    /// </summary>
    public void OnMessageNext() {
        SaveData.Instance.IncrementLevel();
        SaveData.Instance.Save();
        Application.LoadLevel(SaveData.Instance.GetSelectedSceneName());
    }
    
    public void OnMessageBack() {
        Application.LoadLevel(Strings.MainMenuSceneName);
    }
    
    /// <summary>
    /// Subscribes the cached delegate before posting, so state changes reach the status box; with
    /// no social manager, the failed state is reported at once.
    /// </summary>
    public void OnMessageFacebook() {
        if (SocialLayerManagerScript.GetInstance() != null) {
            StatusBox.Show(Localization.Localize(Strings.VictoryScreenPostingToFacebookStatus), Localization.Localize(Strings.OneMomentStringId), 20f);
            if (_onSocialStateChanged == null) {
                _onSocialStateChanged = new SocialLayerManagerScript.StateChanged(FacebookChanged);
            }
            SocialLayerManagerScript.GetInstance().Changed += _onSocialStateChanged;
            string worldName = SaveData.Instance.PlayerData.SelectedWorld;
            xsd_ct_WorldInfo world = SaveData.Instance.GetWorld(worldName);
            // The headline is chosen by levelHasTotalScore and serves both as the start of the
            // body and as the link description.
            string victoryMessage = PlayerHomePlanetScript.Instance.levelHasTotalScore ? Strings.FacebookVictoryStringsScored : Strings.FacebookVictoryStringsParBeatsStar;
            String body = Localization.Localize(victoryMessage);
            // Levels are posted from 1; e.g. selected level 0 appears as 1.
            body += string.Format(Strings.FacebookVictorySubstitutionFormat,
                Localization.Localize(Strings.WorldFacebookComment), worldName,
                Localization.Localize(Strings.LevelString), world.SelectedLevel + 1,
                PlayerHomePlanetScript.Instance.creditsForPlanet);
            SocialLayerManagerScript.PostToWall(body,
                Localization.Localize(Strings.FacebookVictoryLinkName),
                Localization.Localize(victoryMessage),
                Localization.Localize(Strings.FacebookVictoryLinkCaption), 
                Localization.Localize(Strings.FacebookVictoryLink));
        } else {
            FacebookChanged(SocialLayerManagerScript.RequestState.RS_FAILED);
        }
    }
    
    public void OnMessageTwitter() {
        if (TwitterManagerScript.GetInstance() != null) {
            StatusBox.Show(Localization.Localize(Strings.VictoryScreenPostingToTwitterStatus), Localization.Localize(Strings.OneMomentStringId), 20f);
            if (_onTwitterStateChanged == null) {
                _onTwitterStateChanged = new TwitterManagerScript.StateChanged(TwitterChanged);
            }
            TwitterManagerScript.GetInstance().Changed += _onTwitterStateChanged;
            string worldName = SaveData.Instance.PlayerData.SelectedWorld;
            xsd_ct_WorldInfo world = SaveData.Instance.GetWorld(worldName);
            string postInformation = string.Format(Strings.TwitterVictoryLocalizationFormat,
                Localization.Localize(Strings.WorldFacebookComment), worldName,
                Localization.Localize(Strings.LevelString), world.SelectedLevel + 1,
                PlayerHomePlanetScript.Instance.creditsForPlanet);
            string victoryMessage = PlayerHomePlanetScript.Instance.levelHasTotalScore ? Strings.TwitterVictoryStringsScored : Strings.TwitterVictoryStringsParBeatsStar;
            // The tweet joins the localized headline, the world and level line and the link text,
            // separated by the Twitter newline string.
            String body = Localization.Localize(victoryMessage) + Strings.TwitterNewLine + postInformation + Strings.TwitterNewLine + Localization.Localize(Strings.TwitterLinkDescription);
            TwitterManagerScript.Post(body, null);
        } else {
            // With no Twitter manager, the failed state goes straight to the status box.
            TwitterChanged(TwitterManagerScript.RequestState.RS_FAILED);
        }
    }

    /// <summary>
    /// Both handlers forward each state to the status box together with the delegate it arrived
    /// through.
    /// </summary>
    void FacebookChanged(SocialLayerManagerScript.RequestState state) {
        StatusBoxScript.ShowFacebookStatus(StatusBox, state, _onSocialStateChanged);
    }

    void TwitterChanged(TwitterManagerScript.RequestState state) {
        StatusBoxScript.ShowTwitterStatus(StatusBox, state, _onTwitterStateChanged);
    }

    /// <summary>
    /// Three stars follow the count: one, two or three lit for counts above 0, 1 and 2; as on the
    /// level buttons, one star is the middle one, two add the left, three add the right.
    /// </summary>
    void SetLevelStars(bool sparkleOn) {
        // With sparkleOn false, every star part is hidden whatever the count; Update passes true.
        int starCount = PlayerHomePlanetScript.Instance.starCount;
        NGUITools.SetActive(_levelStars.starsGameObject, sparkleOn);
        NGUITools.SetActive(_levelStars.sprite1.gameObject, sparkleOn);
        NGUITools.SetActive(_levelStars.sprite3.gameObject, sparkleOn);
        NGUITools.SetActive(_levelStars.sprite2.gameObject, sparkleOn);
        NGUITools.SetActive(_levelStars.sprite5.gameObject, sparkleOn && starCount > 0);
        NGUITools.SetActive(_levelStars.sprite4.gameObject, sparkleOn && starCount > 1);
        NGUITools.SetActive(_levelStars.sprite6.gameObject, sparkleOn && starCount > 2);
    }
}
