/*
 * Drives the garage scene through the engine harness and checks both what it shows and what it
 * saves. Each test starts from the first scene, loads the garage and runs two frames, then presses
 * objects by name with Host.Click; a false result from Host.Click is read as a button that could
 * not be pressed. Results are checked in three places: objects found by path, the live player data
 * through Save, and the save file read back from disk through Saved, so a change kept in memory
 * but never written fails the file checks.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

public class GarageTests : GameTest
{
	/// <summary>
	/// Object names from LanguageSupport, fetched once when the class loads. Property1 is the path
	/// to the icon under outlineRoot of a property row; clicking it picks the property that the
	/// upgrade tests price as WeaponSpeed and read back from the equipment's Property1.
	/// </summary>
	static readonly string Select = LanguageSupport.eun(), Buy = LanguageSupport.eux(), Property1 = LanguageSupport.evh() + "/outlineRoot/icon";

	/// <summary>
	/// A getter, not a stored field, so every use reads SaveData's current PlayerData object.
	/// </summary>
	static xsd_EDF_Config Save { get { return SaveData.Instance.PlayerData; } }

	/// <summary>Starts the game and goes to the garage, closing the help it shows on a first visit.</summary>
	static void OpenGarage()
	{
		Engine.LoadScene(Scenes.First);
		Application.LoadLevel(Scenes.Garage);
		// Two frames, the same wait after which the help test finds HelpBox, so HelpClose exists
		// to be pressed.
		Engine.RunFrames(2);
		Host.Click("HelpClose");
	}

	/// <summary>Opens the slot's list and picks the entry with that id.</summary>
	static void Choose(string slot, xsd_ct_Equipment[] list, string id)
	{
		Host.Click(slot);
		// List buttons are named by the item's index in the array passed in: an id at index 2
		// gives "Slot2", and an id missing from the list gives index -1 and the name "Slot-1".
		Host.Click("Slot" + Array.FindIndex(list, e => e.Id == id));
	}

	static GameObject Part(string slot, string part)
	{
		// Null when the slot has no such child; the tests use Icon against Empty to tell a filled
		// slot from an empty one.
		return GameObject.Find(Localize.Keys.Garage_Slots + "/" + slot + "/" + part);
	}

	/// <summary>The lit stars of a row (named as ItemLevels finds them).</summary>
	static int LitStars(string row)
	{
		// Star i counts as lit when row + i + "valueRoot/icon" exists, with no separator added, so
		// row "X" and i = 2 look for "X2valueRoot/icon". Indices 0 to 4 are tried, so the count
		// lies between 0 and 5.
		return Enumerable.Range(0, 5).Count(i => GameObject.Find(row + i + "valueRoot/icon") != null);
	}

	static int LitStarsOfSlot(string slot)
	{
		return LitStars(slot + Localize.Keys.Garage_Slots_Property_Properties_GradientFrontUp);
	}

	/// <summary>The save file as written, read apart from the game's data.</summary>
	static xsd_EDF_Config Saved()
	{
		// The cast picks the overload whose schema argument is a string, passed here as null.
		var reader = XmlTools.LoadFromFile(System.IO.Path.Combine(Application.persistentDataPath, LanguageSupport.esz()), false, (string)null, typeof(xsd_EDF_Config));
		xsd_EDF_Config saved = (xsd_EDF_Config)XmlTools.Serializer.Deserialize(reader);
		// Every XmlTools read in these tests goes load, deserialize, release, in that order.
		XmlTools.ReleaseReader();
		return saved;
	}

	[Fact]
	public void TheGarageShowsCreditsAndEachSlot()
	{
		OpenGarage();

		Assert.Equal(Save.Credits.ToString(), GameObject.Find(Localize.Keys.Garage_Credits).GetComponent<UILabel>().text);
		Assert.Equal("icon_cannon", Part("Primary1", "Icon").GetComponent<UISprite>().spriteName);
		Assert.Null(Part("Primary1", "Empty"));
		// A weapon at level 0 lights one star, so the lit count is Property1 + 1.
		Assert.Equal(SaveData.Instance.FindWeaponPrimarySlot("Cannon").Property1 + 1, LitStarsOfSlot("Primary1"));
		Assert.Equal("Empty", Part("Primary3", "Empty").GetComponent<UILabel>().text);
		Assert.Null(Part("Primary3", "Icon"));
		Assert.Equal(0, LitStarsOfSlot("Primary3"));
		// The second secondary slot on each side is locked in this garage.
		Assert.Null(GameObject.Find("SecondaryLeft2"));
		Assert.NotNull(GameObject.Find("SecondaryLeft1"));
		// Closing the help on this first visit has already reached the file on disk, not only
		// memory.
		Assert.False(Saved().ShowGarageHelp);
	}

	[Fact]
	public void AnOwnedItemIsEquippedAPrimaryWeaponInOneSlotAtMostAndCancelKeepsTheSlot()
	{
		OpenGarage();
		// Kept so the Cancel below can be shown to leave slot 2 unchanged.
		string second = Save.WeaponPrimarySlot_2;

		// The first slot's weapon can't go in a second slot too; Cancel leaves the slot as it was.
		Choose("Primary2", Save.WeaponPrimary, Save.WeaponPrimarySlot_1);
		// Refused because this weapon is already equipped in Primary1.
		Assert.False(Host.Click(Select));
		Host.Click("Cancel");
		Assert.Equal(second, Save.WeaponPrimarySlot_2);
		Assert.Null(GameObject.Find("SlotList"));

		// A secondary weapon may fill several slots.
		Choose("SecondaryRight1", Save.WeaponSecondary, Save.WeaponSecondarySlotLeft_1);
		Assert.True(Host.Click(Select));
		Assert.Equal(Save.WeaponSecondarySlotLeft_1, Save.WeaponSecondarySlotRight_1);
		Assert.Equal("icon_guard_cannon", Part("SecondaryRight1", "Icon").GetComponent<UISprite>().spriteName);
	}

	[Fact]
	public void CancelOnAnEmptySlotLeavesItEmptyAndTheLevelMountsNothingThere()
	{
		OpenGarage();
		Host.Click("Item2");
		Host.Click("Cancel");
		Assert.Equal("Empty", Part("Item2", "Empty").GetComponent<UILabel>().text);
		Host.Click("Play");
		// Play writes the save, and the slot cancelled while empty stays null or empty there.
		Assert.True(string.IsNullOrEmpty(Saved().ItemSlot_2));
	}

	[Fact]
	public void WhileTheListIsOpenTheGarageBehindItCantBeClicked()
	{
		OpenGarage();
		Host.Click("Primary2");
		// The open list takes the click meant for Play; after Cancel the same click goes through.
		Assert.False(Host.Click("Play"));
		Assert.True(Host.Click("Cancel"));
		Assert.True(Host.Click("Play"));
	}

	[Fact]
	public void BuyingAndUpgradingCostTheirPriceAndAreSavedButNotBeyondTheCredits()
	{
		OpenGarage();
		GameData data = GameData.Instance;
		int credits = Save.Credits;
		xsd_ct_Equipment item = SaveData.Instance.FindItemSlot(Save.ItemSlot_1);
		int stock = item.Number;

		Choose("Item1", Save.Item, item.Id);
		Assert.True(Host.Click(Buy));
		// The item's price is its garage entry's Cost; credits keeps a running expected total for
		// the checks below.
		credits -= data.GetGarageEntry(item.Id).Cost;
		Assert.Equal(stock + 1, Saved().Item.First(e => e.Id == item.Id).Number);
		Assert.Equal(credits, Save.Credits);
		Host.Click(Select);

		xsd_ct_Equipment cannon = SaveData.Instance.FindWeaponPrimarySlot("Cannon");
		int level = cannon.Property1;
		Choose("Primary1", Save.WeaponPrimary, "Cannon");
		Host.Click(Property1);
		Assert.True(Host.Click(Buy));
		// The price charged is that of the level being bought, level + 1.
		credits -= data.GetUpgradeCost(cannon, "WeaponSpeed", level + 1);
		Assert.Equal(level + 1, Saved().WeaponPrimary.First(e => e.Id == "Cannon").Property1);
		Assert.Equal(credits, Save.Credits);
		// Stars show level + 1, so after one purchase there are level + 2: a weapon at level 1
		// rises to 2 and lights 3 stars.
		Assert.Equal(level + 2, LitStars(LanguageSupport.evh() + LanguageSupport.evi()));

		// The next level costs more than is left: the button is off and a buy changes nothing.
		Assert.True(data.GetUpgradeCost(cannon, "WeaponSpeed", level + 2) > credits);
		Assert.False(Host.Click(Buy));
		// Calls the buy handler directly, past the refused button, to show the script itself also
		// leaves level and credits as they were.
		UnityEngine.Object.FindObjectOfType<GarageSlotSelectorScript>().OnMessageSlotSelectorBuy();
		Assert.Equal(level + 1, SaveData.Instance.FindWeaponPrimarySlot("Cannon").Property1);
		Assert.Equal(credits, Save.Credits);
	}

	[Fact]
	public void TheLastUpgradeLevelCantBeBoughtAgain()
	{
		OpenGarage();
		// Credits high enough that price cannot be why a buy fails.
		Save.Credits = 100000;
		xsd_ct_Equipment cannon = SaveData.Instance.FindWeaponPrimarySlot("Cannon");
		// With the 5 WeaponSpeed levels that LaunchTests checks for the Cannon, last is 4 and the
		// weapon starts at 3; one buy reaches 4, and a second is refused, since no cost exists
		// past the last level.
		int last = GameData.Instance.GetUpgradeLevelCount(cannon, "WeaponSpeed") - 1;
		cannon.Property1 = last - 1;
		Choose("Primary1", Save.WeaponPrimary, "Cannon");
		Host.Click(Property1);

		Assert.True(Host.Click(Buy));
		Assert.Equal(last, cannon.Property1);
		Assert.False(Host.Click(Buy));
	}

	[Fact]
	public void HelpAndInfoOpenAndClosePlayLoadsTheLevelAndTheStoreReturnsHere()
	{
		// Not OpenGarage, because the help box is checked before it is closed.
		Engine.LoadScene(Scenes.First);
		Application.LoadLevel(Scenes.Garage);
		Engine.RunFrames(2);
		Assert.NotNull(GameObject.Find("HelpBox"));
		Assert.Equal(Localize.Text.Garage_Base_Help_Title, GameObject.Find("HelpTitle").GetComponent<UILabel>().text);
		Assert.Equal(Localize.Text.Garage_Base_Tip_Message, GameObject.Find("HelpText").GetComponent<UILabel>().text);
		Host.Click("HelpClose");
		Assert.Null(GameObject.Find("HelpBox"));
		Host.Click("Help");
		Assert.NotNull(GameObject.Find("HelpBox"));
		Host.Click("HelpClose");

		Host.Click("Info");
		Assert.NotNull(GameObject.Find("InfoPanel"));
		// The info panel replaces the slots while open; InfoBack brings them back.
		Assert.Null(GameObject.Find(Localize.Keys.Garage_Slots));
		Host.Click("InfoBack");
		Assert.Null(GameObject.Find("InfoPanel"));
		Assert.NotNull(GameObject.Find(Localize.Keys.Garage_Slots));

		Host.Click("Store");
		Assert.Equal(Scenes.Store, Application.loadedLevelName);
		Engine.RunFrame();
		Host.Click("Back");
		Assert.Equal(Scenes.Garage, Application.loadedLevelName);

		Engine.RunFrame();
		// Raising credits after the garage has loaded, then reading the file, shows that Play
		// writes the current player data to disk.
		Save.Credits += 1;
		Host.Click("Play");
		Assert.Equal(SaveData.Instance.GetSelectedSceneName(), Application.loadedLevelName);
		Assert.Equal(Save.Credits, Saved().Credits);
	}
}
