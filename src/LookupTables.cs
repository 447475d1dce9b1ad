namespace Tactile
{
	/// <summary>
	/// Stat ids of the upgradeable properties, as GameData.GetUpgradeLevel takes them: each is the
	/// property name an equipment entry of src/Resources/GameData.xml carries (Property1/Property2).
	/// </summary>
	public static class LookupTables
	{
		public static class Attribute
		{
			// The firing rate and the projectile speed both follow the weapon's speed upgrade.
			public const string RequiresWeaponSpeedLevel_Index = "WeaponSpeed";
			public const string ProjectileSpeed_Index = "WeaponSpeed";
			public const string ProjectileSize_Index = "ProjectileSize";
			// Indexes the projectile lifetimes.
			public const string ProjectileLifeTime_Index = "LifeTime";
		}
	}
}
