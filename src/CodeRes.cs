/// <summary>
/// Names of the weapon mount points, children of WeaponSystemScript._objectCreator.
/// </summary>
public static class CodeRes
{
	public const string Palette_Name_Weapon = "Weapon";
	public const string Palette_Name_Guard = "Guard";
	public const string Palette_Name_Guard_TransformLeftWing = "GuardLeftWing";
	public const string Palette_Name_Guard_TransformRightWing = "GuardRightWing";
	public const string Palette_Name_Guard_TransformTop = "GuardTop";
}
