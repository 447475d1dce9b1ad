namespace p31
{
	/// <summary>
	/// Shield stat ids: the upgrade property names of the game data file. No property of that file
	/// is named by STAT_SHIELDDELAY, so its upgrade level reads as 0.
	/// </summary>
	public static class Constant
	{
		public const string STAT_SHIELDMAXHEALTH = "ShieldMaxHealth";
		public const string STAT_SHIELDDAMAGE = "ShieldDamage";
		public const string STAT_SHIELDDELAY = "ShieldDelay";
	}
}
