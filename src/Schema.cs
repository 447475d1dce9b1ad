/// <summary>
/// The item mount's child name and the item upgrade properties of the game data file.
/// </summary>
public static class Schema
{
	public const string entityContainerForGame = "ItemContainer";
	public const string progressIdLifeTime = "LifeTime";
	public const string progressIdEffectiveness = "Effectiveness";
	public const string progressIdDamage = "Damage";
}
