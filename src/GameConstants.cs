/// <summary>
/// Shader property names of the radar dots.
/// </summary>
public static class GameConstants
{
	public const string SYTRING_SHADER_KEY_FLASH = "_Flash";
	public const string SYTRING_SHADER_KEY_TIME = "_FlashTime";
}
