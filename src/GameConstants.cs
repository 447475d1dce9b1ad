/// <summary>
/// Shader property names of the radar dots and localization keys of the social status messages.
/// </summary>
public static class GameConstants
{
	public const string STRING_SHADER_KEY_FLASH = "_Flash";
	public const string STRING_SHADER_KEY_TIME = "_FlashTime";

	// Localization keys of the status box's answers to a Facebook or Twitter post.
	public const string STRING_FB_TITLE = "studsFacebookTitle";
	public const string STRING_FB_FAILED = "studsFacebookFailed";
	public const string STRING_FB_SUCCESSFUL = "studsFacebookSuccessful";
	public const string STRING_FB_LOGIN = "studsFacebookLogin";
	public const string STRING_TWIT_TITLE = "studsTwitterTitle";
	public const string STRING_TWIT_FAILED = "studsTwitterFailed";
	public const string STRING_TWIT_SUCCESSFUL = "studsTwitterSuccessful";
	public const string STRING_TWIT_TWEETING = "studsTwitterTweeting";
	public const string STRING_TWIT_LOGIN = "studsTwitterLogin";

	// The list selector's (SlotSelectorScript) child objects and the localization keys of its
	// continue button.
	public const string NAME_COUNTUNIT = "CountUnit";
	public const string NAME_COUNT_LABEL = "CountLabel";
	public const string NAME_COUNT_SPRITE = "CountSprite";
	public const string NAME_EFFECT_INFO_NAME_LABEL = "EffectInfoName";
	public const string NAME_EFFECT_INFO_TEXT_LABEL = "EffectInfoText";
	public const string NAME_EFFECT_CONTINUE_INFO_TEXT_LABEL = "EffectContinueInfoText";
	public const string STRING_NOT_AVAILABLE = "studsNotAvailable";
	public const string STRING_CONTINUE = "studsContinue";
}
