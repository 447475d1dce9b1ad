/// <summary>
/// The garage's equipment slots: three primary weapons, four secondary weapons (left 1 and 2,
/// right 1 and 2), two items and the shield.
/// </summary>
public enum GarageButtonType
{
	None,
	Weapon_Primary_01,
	Weapon_Primary_02,
	Weapon_Primary_03,
	Weapon_Secondary_01,
	Weapon_Secondary_02,
	Weapon_Secondary_03,
	Weapon_Secondary_04,
	Item_01,
	Item_02,
	Shield,
}
