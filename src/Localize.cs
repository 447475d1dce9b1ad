/// <summary>
/// Names the garage screen uses: Keys holds scene names, the names and path formats of the slot
/// objects and the music clip; Text holds localization ids and the credits format.
/// </summary>
public static class Localize
{
	public static class Keys
	{
		public const string StartScreen_Scene = "MenuScene";
		public const string Garage_Scene = "PreLevel";
		public const string OnlineStore_Scene = "OnlineStoreSelectorScene";
		public const string JakePlaneFast_Land_Music = "JakePlaneFast_Land";

		public const string Garage_Credits = "GarageCredits";
		public const string Garage_Slots_Camera = "GarageSlotsCamera";
		public const string Garage_Slots = "GarageSlots";
		/// <summary>{0} = Garage_Slots, {1} = the slot.</summary>
		public const string Garage_Slots_Format_Base = "{0}/{1}";
		/// <summary>{0} = Garage_Slots, {1} = the slot, {2} = the slot's part.</summary>
		public const string Garage_Slots_Format_Path = "{0}/{1}/{2}";
		public const string Garage_Slots_Primary_1 = "Primary1";
		public const string Garage_Slots_Primary_2 = "Primary2";
		public const string Garage_Slots_Primary_3 = "Primary3";
		public const string Garage_Slots_Secondary_1 = "SecondaryLeft1";
		public const string Garage_Slots_Secondary_2 = "SecondaryLeft2";
		public const string Garage_Slots_Secondary_3 = "SecondaryRight1";
		public const string Garage_Slots_Secondary_4 = "SecondaryRight2";
		public const string Garage_Slots_Item_1 = "Item1";
		public const string Garage_Slots_Item_2 = "Item2";
		public const string Garage_Slots_Armor = "Armor";
		public const string Garage_Slots_Empty = "Empty";
		public const string Garage_Slots_Icon = "Icon";
		public const string Garage_Slots_Lock = "Lock";
		public const string Garage_Slots_Property_Properties_GradientFrontUp = "PropertiesGradientFrontUp";
		public const string Garage_Slots_Property_Number_GradientFrontUp = "NumberGradientFrontUp";
	}

	public static class Text
	{
		public const string Garage_Base_Tip_Message = "Garage_Base_Tip_Message";
		public const string Garage_Base_Help_Title = "Garage_Base_Help_Title";
		/// <summary>{0} = the credits.</summary>
		public const string Exchange_Credits_Format = "{0}";
	}
}
