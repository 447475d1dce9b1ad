/// <summary>
/// Object, scene and music names, format strings and localization keys of the level buttons and
/// the victory screen.
/// </summary>
public static class Strings
{
	/// <summary>A single value, as it is shown; also the name of a level button's root.</summary>
	public const string ScoreFormatStrings = "{0}";

	// A level button of the level selection is named prefix + two-digit level number ("Level01");
	// its parts are children of that root.
	public const string LevelButtonPrefixFormatStrings = "{0}{1:00}";
	public const string LevelButtonLabelFormatStrings = "{0}/Label";
	public const string LevelButtonRatingFormatStrings = "{0}/Rating";
	public const string LevelButtonLabelBackgroundFormatStrings = "{0}/Background";
	public const string LevelButtonLabelBackgroundSlicedFormatStrings = "{0}/BackgroundSliced";
	public const string LevelButtonStarContainerFormatStrings = "{0}/Stars";
	public const string LevelButtonStarContainerStarOutlineLeftFormatStrings = "{0}/Stars/OutlineLeft";
	public const string LevelButtonStarContainerStarOutlineMiddleFormatStrings = "{0}/Stars/OutlineMiddle";
	public const string LevelButtonStarContainerStarOutlineRightFormatStrings = "{0}/Stars/OutlineRight";
	public const string LevelButtonStarContainerStarGoldLeftFormatStrings = "{0}/Stars/GoldLeft";
	public const string LevelButtonStarContainerStarGoldMiddleFormatStrings = "{0}/Stars/GoldMiddle";
	public const string LevelButtonStarContainerStarGoldRightFormatStrings = "{0}/Stars/GoldRight";

	// The victory screen: its star container (prefix + "/Stars", with the same parts as a level
	// button's), music, time format, the scene Back loads, and the keys and formats of its posts
	// (world, world name, level, level number, result).
	public const string VictoryStarsPrefix = "VictoryStars";
	public const string LevelStarContainerFormatString = "{0}/Stars";
	public const string LevelStarContainerStarOutlineLeftFormatStrings = "{0}/Stars/OutlineLeft";
	public const string LevelStarContainerStarOutlineMiddleFormatStrings = "{0}/Stars/OutlineMiddle";
	public const string LevelStarContainerStarOutlineRightFormatStrings = "{0}/Stars/OutlineRight";
	public const string LevelStarContainerStarGoldLeftFormatStrings = "{0}/Stars/GoldLeft";
	public const string LevelStarContainerStarGoldMiddleFormatStrings = "{0}/Stars/GoldMiddle";
	public const string LevelStarContainerStarGoldRightFormatStrings = "{0}/Stars/GoldRight";
	public const string VictoryMusicName = "victory";
	public const string MinuteSecondFormatStrings = "{0:00}:{1:00}";
	public const string MainMenuSceneName = "MenuScene";
	public const string VictoryScreenPostingToFacebookStatus = "studsPostingToBook";
	public const string VictoryScreenPostingToTwitterStatus = "studsPostingToTwit";
	public const string OneMomentStringId = "studsPleaseWait";
	public const string FacebookVictoryStringsScored = "studsVictoryScored";
	public const string FacebookVictoryStringsParBeatsStar = "studsVictoryParBeatsStar";
	public const string FacebookVictorySubstitutionFormat = " {0} {1}, {2} {3}: {4}";
	public const string FacebookVictoryLinkCaption = "studsCaption";
	public const string FacebookVictoryLink = "studsShareLink";
	public const string FacebookVictoryLinkName = "studsShareName";
	public const string WorldFacebookComment = "studsWorld";
	public const string LevelString = "studsLevel";
	public const string TwitterVictoryStringsScored = "studsTweetVictoryScored";
	public const string TwitterVictoryStringsParBeatsStar = "studsTweetVictoryParBeatsStar";
	public const string TwitterVictoryLocalizationFormat = "{0} {1}, {2} {3}: {4}";
	public const string TwitterLinkDescription = "studsTwitterAt";
	public const string TwitterNewLine = "\n";
}
