/// <summary>
/// Sprite names of the gamepad buttons shown beside the weapon buttons.
/// </summary>
public static class OuyaImageResourceNames
{
	public const string ButtonO = "ButtonO";
	public const string ButtonU = "ButtonU";
	public const string ButtonY = "ButtonY";
	public const string ButtonBlack = "ButtonBlack";
}
