using System;
using System.Linq;
using UnityEngine;

/// <summary>
/// The garage (the scene level selection loads before a level): the slot buttons with their
/// labels, icons and upgrade stars (named as GarageScreenScript names them), the slot selector
/// (named by its hidden names), the help box, the info panel and the Back, Play, Store, Help and
/// Info buttons.
/// </summary>
public static partial class Scenes
{
	public const string Garage = "PreLevel";

	/// <summary>The slot buttons and the handler each one calls.</summary>
	public static readonly string[][] GarageSlots =
	{
		new[] { Localize.Keys.Garage_Slots_Primary_1, "OnMessageGarageSelectWeapon1" },
		new[] { Localize.Keys.Garage_Slots_Primary_2, "OnMessageGarageSelectWeapon2" },
		new[] { Localize.Keys.Garage_Slots_Primary_3, "OnMessageGarageSelectWeapon3" },
		new[] { Localize.Keys.Garage_Slots_Secondary_1, "OnMessageGarageSelectLeftAuxWeapon1" },
		new[] { Localize.Keys.Garage_Slots_Secondary_2, "OnMessageGarageSelectLeftAuxWeapon2" },
		new[] { Localize.Keys.Garage_Slots_Secondary_3, "OnMessageGarageSelectRightAuxWeapon1" },
		new[] { Localize.Keys.Garage_Slots_Secondary_4, "OnMessageGarageSelectRightAuxWeapon2" },
		new[] { Localize.Keys.Garage_Slots_Item_1, "OnMessageGarageSelectItem1" },
		new[] { Localize.Keys.Garage_Slots_Item_2, "OnMessageGarageSelectItem2" },
		new[] { Localize.Keys.Garage_Slots_Armor, "OnMessageGarageSelectShield" },
	};

	static void GarageScene()
	{
		GameObject go = new GameObject("Garage");
		GarageScreenScript garage = go.AddComponent<GarageScreenScript>();
		// The shield slot and one secondary weapon on each side are open; the second ones are locked.
		garage.m_HasShieldSlot = true;
		garage.m_HasSecondarySlot2Each = true;
		garage.m_HasPrimarySlot3 = false;
		UIAtlas atlas = IconAtlas();
		Label(Localize.Keys.Garage_Credits, null, null);
		GameObject slots = Object(Localize.Keys.Garage_Slots, null);
		foreach (string[] slot in GarageSlots)
		{
			GameObject button = Button(slot[0], slots, go, slot[1]);
			Label(Localize.Keys.Garage_Slots_Empty, button, null);
			Object(Localize.Keys.Garage_Slots_Icon, button).AddComponent<UISprite>().atlas = atlas;
			Object(Localize.Keys.Garage_Slots_Lock, button).AddComponent<UISprite>();
			Object(slot[0] + "label", slots).AddComponent<UILabel>();
			ItemLevelStars(slots, slot[0] + Localize.Keys.Garage_Slots_Property_Properties_GradientFrontUp);
			ItemLevelStars(slots, slot[0] + Localize.Keys.Garage_Slots_Property_Number_GradientFrontUp);
		}
		garage.m_ButtonGarageSelectWeapon1 = slots.transform.Find(Localize.Keys.Garage_Slots_Primary_1).gameObject;
		garage.m_ButtonGarageSelectWeapon2 = slots.transform.Find(Localize.Keys.Garage_Slots_Primary_2).gameObject;
		garage.m_ButtonGarageSelectRightAuxWeapon1 = slots.transform.Find(Localize.Keys.Garage_Slots_Secondary_3).gameObject;
		garage.m_ButtonGarageSelectRightAuxWeapon2 = slots.transform.Find(Localize.Keys.Garage_Slots_Secondary_4).gameObject;
		garage.m_WindowsToHideWhenInfoShown = new[] { slots };
		Object(Localize.Keys.Garage_Slots_Camera, null);
		Button("Back", null, go, "OnMessageBack");
		// The UI camera reads the keys: Play is selected first, and closing the help returns to it.
		new GameObject("UICamera").AddComponent<UICamera>();
		Button("Play", null, go, "OnMessagePlay").AddComponent<UIButtonKeys>().startsSelected = true;
		garage.m_ButtonGarageSelectStore = Button("Store", null, go, "OnMessageStore");
		Button("Help", null, go, "OnMessageInfo");
		Button("Info", null, go, "OnMessageBackFromInfo");
		garage.m_Info = Object("InfoPanel", null);
		Label("InfoText", garage.m_Info, "Garage_Info");
		Button("InfoBack", garage.m_Info, go, "OnMessageBackFromHelp");
		garage.m_InfoBox = HelpBox(new GameObject("HelpBoxScript"), Object("HelpBox", null));
		garage.m_InfoBox.callbackTarget = go;
		garage.m_InfoBox.callbackMessage = "OnMessageBackFromHelp";
		garage.m_GarageSlotSelector = SlotSelector(garage, atlas);
	}

	/// <summary>The list of equipment for a slot, its buy and select buttons, the rows of the two
	/// upgradable properties, Cancel and one button per list entry (Slot0 to Slot9). The selector
	/// finds its parts by hidden names, so each holds one object whatever the entry.</summary>
	static GarageSlotSelectorScript SlotSelector(GarageScreenScript garage, UIAtlas atlas)
	{
		GameObject go = new GameObject("GarageSlotSelector");
		GarageSlotSelectorScript selector = go.AddComponent<GarageSlotSelectorScript>();
		selector.garageScreen = garage;
		selector.selectedIconColor = selector.selectedNameColor = Color.yellow;
		selector.unselectedIconColor = selector.unselectedNameColor = Color.white;
		selector.disabledLabelColor = selector.disabledSpriteColor = Color.grey;
		selector.buySound = Clip("buy");
		selector.upgradeSound = Clip("upgrade");
		GameObject list = Object("SlotList", null);
		selector.slotSelectorRoot = list;
		selector.creditsLabel = Label("SlotListCredits", list, null);
		Button(LanguageSupport.eun(), list, go, "OnMessageSlotSelectorSelect");
		Button(LanguageSupport.eux(), list, go, "OnMessageSlotSelectorBuy").AddComponent<UIButtonSound>();
		Label(LanguageSupport.euy(), list, null);
		Label(LanguageSupport.euz(), list, "studsSelect");
		Object(LanguageSupport.eva(), list).AddComponent<UISlicedSprite>();
		Object(LanguageSupport.evb(), list).AddComponent<UISlicedSprite>();
		foreach (string label in new[] { LanguageSupport.evc(), LanguageSupport.evd(), LanguageSupport.eve(), LanguageSupport.evf(), LanguageSupport.evg() })
			Label(label, list, null);
		PropertyRow(list, LanguageSupport.evh(), go, "OnMessageProperty1");
		PropertyRow(list, LanguageSupport.evj(), go, "OnMessageProperty2");
		GameObject entry = Object(LanguageSupport.evl(), list);
		entry.AddComponent<UIButtonKeys>();
		foreach (string label in new[] { LanguageSupport.evm(), LanguageSupport.evn(), LanguageSupport.evo(), LanguageSupport.evp() })
			Label(label, entry, null);
		Object(LanguageSupport.evq(), entry).AddComponent<UISprite>().atlas = atlas;
		Object(LanguageSupport.evr(), entry).AddComponent<UISlicedSprite>();
		for (int i = 0; i < 10; i++)
			Button("Slot" + i, list, go, string.Format("OnMessageSlotSelectorItem_{0:00}", i));
		Button("Cancel", list, go, "OnMessageSlotSelectorCancel");
		// While the list shows, the colliders behind it (Play, Back, the slots...) are off.
		DisableCollidersScript disabler = list.AddComponent<DisableCollidersScript>();
		disabler.gameObjectsToIgnore = list.GetComponentsInChildren<Collider>(true);
		disabler.kUseHelperScript = true;
		return selector;
	}

	/// <summary>A property's row: its select button (outlineRoot/icon), its label and its stars.</summary>
	static void PropertyRow(GameObject parent, string name, GameObject target, string function)
	{
		GameObject row = Object(name, parent);
		GameObject button = Button("icon", Object("outlineRoot", row), target, function);
		button.AddComponent<UIButton>();
		button.AddComponent<UISlicedSprite>();
		Label(name + "label", row, null);
		ItemLevelStars(row, name + LanguageSupport.evi());
	}

	/// <summary>Five stars, each an outline and a value sprite, as ItemLevels finds them.</summary>
	static void ItemLevelStars(GameObject parent, string prefix)
	{
		for (int i = 0; i < 5; i++)
		{
			Object("icon", Object(prefix + i + "outlineRoot", parent)).AddComponent<UISlicedSprite>();
			Object("icon", Object(prefix + i + "valueRoot", parent)).AddComponent<UISlicedSprite>();
		}
	}

	/// <summary>The atlas holding the equipment icons that the game data names.</summary>
	static UIAtlas IconAtlas()
	{
		UIAtlas atlas = new GameObject("IconAtlas").AddComponent<UIAtlas>();
		atlas.texture = new Texture2D(512, 512);
		if (GameData.Instance != null && GameData.Instance.Data != null)
			foreach (xsd_ct_GarageSlot slot in GameData.Instance.Data.Equipment.Where(e => !string.IsNullOrEmpty(e.IconId)))
				atlas.spriteList.Add(new UIAtlas.Sprite { name = slot.IconId, inner = new Rect(0f, 0f, 0.125f, 0.125f) });
		return atlas;
	}

	/// <summary>The lit upgrade stars of each open garage slot (both rows), for the screen report.</summary>
	static string GarageStars()
	{
		GameObject slots = GameObject.Find(Localize.Keys.Garage_Slots);
		if (slots == null)
			return "";
		string[] rows = { Localize.Keys.Garage_Slots_Property_Properties_GradientFrontUp, Localize.Keys.Garage_Slots_Property_Number_GradientFrontUp };
		return " | stars " + string.Join(", ", GarageSlots.Select(s => s[0]).Where(s => GameObject.Find(s) != null).Select(s => s + " "
			+ string.Join("/", rows.Select(row => Enumerable.Range(0, 5).Count(i => GameObject.Find(s + row + i + "valueRoot/icon") != null)))));
	}
}
