/*
 * Exercises the in-app store and the ad banner in the scenes the splash prepares: the product
 * list, status messages, granting and taking back rewards, and when the banner shows. Start runs
 * the first scene past the splash pause so the store services exist. OpenStore records the scene
 * to return to and loads the store. GoogleIAB.MarkBought marks a product owned; QueryInventory
 * followed by a couple of frames then delivers that ownership before credits, save data and the
 * banner are checked.
 */
using UnityEngine;
using Xunit;

public class StoreTests : GameTest
{
	/// <summary>Starts the game: the splash's store services query the inventory before the menu.</summary>
	static void Start()
	{
		Engine.LoadScene(Scenes.First);
		Engine.RunSeconds(Scenes.SplashPause + 0.1f);
	}

	static void OpenStore(string from)
	{
		// m_ReturnScene is set before the store loads; its Back button returns there.
		OnlineStoreSelectorScript.m_ReturnScene = from;
		Application.LoadLevel(Scenes.Store);
		Engine.RunFrames(2);
	}

	static string Text(string path)
	{
		GameObject go = GameObject.Find(path);
		// Returns null when the object is missing or inactive, so a test can assert on absence
		// through the text.
		return go == null ? null : go.GetComponent<UILabel>().text;
	}

	static int Credits { get { return SaveData.Instance.PlayerData.Credits; } }

	[Fact]
	public void TheStoreListsItsProductsAndABuyIsAnsweredNotPaid()
	{
		Start();
		int credits = Credits;
		OpenStore(Scenes.Menu);

		Assert.Equal("5000 credits", Text("SlotButton_00/Name"));
		Assert.Equal("No ads", Text("SlotButton_01/Name"));
		// Exactly two slots are built; no third slot object exists.
		Assert.Null(GameObject.Find("SlotButton_02"));
		Assert.True(Host.Click("SlotButton_01"));
		// Clicking the second slot puts its price in the info label.
		Assert.Equal("$1.99", Text(GameConstants.NAME_EFFECT_CONTINUE_INFO_TEXT_LABEL));

		// The buy is answered as cancelled: nothing purchased, nothing consumed, credits
		// unchanged.
		Assert.True(Host.Click(GameConstants.NAME_COUNTUNIT));
		Assert.Equal("studsCancelled", Text("StatusText"));
		Assert.False(IAPManagerScript.Instance.GetData(Scenes.NoAdsProduct).Purchased);
		Assert.False(IAPManagerScript.Instance.CheckConsumed());
		Assert.Equal(credits, Credits);

		Host.Click("Back");
		Assert.Equal(Scenes.Menu, Application.loadedLevelName);
	}

	[Fact]
	public void AFilledAgainListShowsOnlyItsOwnSlotsFromTheFirstWithTheirTopics()
	{
		Start();
		OpenStore(Scenes.Menu);
		SlotSelectorScript slots = Object.FindObjectOfType<SlotSelectorScript>();
		Assert.True(Host.Click("SlotButton_01"));

		// Filled again with one bonus that has a description only.
		slots.UpdateSelectorItem(0, "bonus", "Bonus", "", "", "A bonus.", "icon_bonus", false, true);
		slots.FinalizeSlots();
		Assert.Null(GameObject.Find("SlotButton_01"));
		Assert.Equal("SlotButton_00", UICamera.selectedObject.name);
		Assert.Equal("A bonus.", Text(GameConstants.NAME_EFFECT_CONTINUE_INFO_TEXT_LABEL));
		// With empty topic arguments the slot shows no Selected1 child; the update below fills it
		// with studsPurchase.
		Assert.Null(GameObject.Find("SlotButton_00/Selected1"));

		// Then the slot is updated to a product that has topics (as a store answer updates it) and clicked.
		slots.UpdateSelectorItem(0, Scenes.CreditsProduct, "5000 credits", "studsPurchase", "Adds 5000 credits.", "$0.99", "icon_credits", false, true);
		Assert.True(Host.Click("SlotButton_00"));
		Assert.Equal("studsPurchase", Text("SlotButton_00/Selected1"));
	}

	[Fact]
	public void StateChangesShowTheirMessagesAndWaitingStatesHoldForASecond()
	{
		Start();
		OpenStore(Scenes.Menu);
		IAPManagerScript iap = IAPManagerScript.Instance;

		// Each assignment to requestState updates StatusText at once, without running a frame.
		iap.requestState = IAPManagerScript.RequestState.requested;
		Assert.Equal("studsConnecting", Text("StatusText"));
		iap.requestState = IAPManagerScript.RequestState.error_generic;
		Assert.Equal("studsNotFoundInAppStore", Text("StatusText"));
		Assert.False(iap.ConnectionOk);
		iap.requestState = IAPManagerScript.RequestState.requested_data;
		Assert.Equal("studsPleaseWait", Text("StatusText"));
		// While data is awaited, another state within a second is dropped.
		iap.requestState = IAPManagerScript.RequestState.error_purchase;
		Assert.Equal("studsPleaseWait", Text("StatusText"));
		// After 1.1 s the hold from requested_data has passed, so later states show again.
		Engine.RunSeconds(1.1f);
		iap.requestState = IAPManagerScript.RequestState.done;
		// done restores the ConnectionOk that error_generic cleared.
		Assert.True(iap.ConnectionOk);
		iap.requestState = IAPManagerScript.RequestState.error_purchase;
		Assert.Equal("studsCancelled", Text("StatusText"));
	}

	[Fact]
	public void AnOwnedProductsRewardIsGrantedOnceAndSaved()
	{
		// The product is owned before the first scene loads, so the splash's inventory query finds
		// it.
		GoogleIAB.MarkBought(Scenes.CreditsProduct);
		Engine.LoadScene(Scenes.First);
		// Credits are read before the frames run, so the grant is measured from here.
		int credits = Credits;
		Engine.RunFrames(3);

		// The product's 5000 credits are added exactly once.
		Assert.Equal(credits + 5000, Credits);
		Assert.True(IAPManagerScript.Instance.CheckConsumed(Scenes.CreditsProduct));
		// The same order reported again is not granted again.
		IAPManagerScript.Instance.QueryInventory();
		Engine.RunFrames(2);
		Assert.Equal(credits + 5000, Credits);
		// Reloading the save shows the grant was written to it, not only held in memory.
		SaveData.Instance.Load();
		Assert.Equal(credits + 5000, Credits);
	}

	[Fact]
	public void RewardsAreAddedOnceWhenOwnedAndTakenBackWhenNot()
	{
		Start();
		AdderScript adder = null;
		Engine.Build(() =>
		{
			adder = new GameObject("Reward").AddComponent<AdderScript>();
			// The reward is tied to the no-ads product and adds the weapon Beam.
			adder.DisableForProducts = new[] { Scenes.NoAdsProduct };
			adder.AddIds = new[] { "Beam" };
			adder.EquipType = new[] { AdderScript.EqType.Weapon };
			adder.Property1 = adder.Property2 = new[] { 0 };
		});
		int credits = Credits;

		// Not owned: the equipment is taken back, and no credits are given.
		adder.SendMessage("DoCheck", Scenes.NoAdsProduct);
		adder.SendMessage("DoThirdCheck", Scenes.NoAdsProduct);
		Assert.Null(SaveData.Instance.FindWeaponPrimarySlot("Beam"));
		Assert.Equal(credits, Credits);

		GoogleIAB.MarkBought(Scenes.NoAdsProduct);
		IAPManagerScript.Instance.QueryInventory();
		Engine.RunFrames(2);
		// Checking twice after the purchase still leaves a single Beam entry.
		adder.SendMessage("DoCheck", Scenes.NoAdsProduct);
		adder.SendMessage("DoCheck", Scenes.NoAdsProduct);
		Assert.Single(SaveData.Instance.PlayerData.WeaponPrimary, e => e.Id == "Beam");
		SaveData.Instance.Load();
		Assert.NotNull(SaveData.Instance.FindWeaponPrimarySlot("Beam"));
	}

	[Fact]
	public void TheInventoryAnswerTakesBackARewardWhoseProductIsNotOwned()
	{
		Start();
		// A reward for the no-ads product, bound as a scene binds one; Beam is in the new game's list.
		IAPHandler handler = IAPManagerScript.Instance.IAPBindings.GetIAPHandler(Scenes.NoAdsProduct);
		Engine.Build(() =>
		{
			AdderScript adder = new GameObject("Reward").AddComponent<AdderScript>();
			adder.DisableForProducts = new[] { Scenes.NoAdsProduct };
			adder.AddIds = new[] { "Beam" };
			adder.EquipType = new[] { AdderScript.EqType.Weapon };
			handler.Listener = adder.gameObject;
		});
		handler.Messageh = "DoCheck";

		IAPManagerScript.Instance.QueryInventory();
		Engine.RunFrames(2);
		// Beam must be gone from the primary weapons.
		Assert.Null(SaveData.Instance.FindWeaponPrimarySlot("Beam"));
	}

	[Fact]
	public void TheBannerShowsAfterItsDelayAndGoesWhenDisabledOrWhenNoAdsIsOwned()
	{
		Start();
		OpenStore(Scenes.Menu);
		AdSceneManagerScript ads = Object.FindObjectOfType<AdSceneManagerScript>();

		// The banner is absent 0.2 s before BannerDelay and placed at bottom centre 0.1 s after
		// it.
		Engine.RunSeconds(ads.BannerDelay - 0.2f);
		Assert.Null(AdMobAndroid.Banner);
		Engine.RunSeconds(0.3f);
		Assert.Equal(AdMobAdPlacement.BottomCenter, AdMobAndroid.Banner);

		// Turning BannerEnabled off hides the banner within one frame, and turning it on shows it
		// again.
		ads.BannerEnabled = false;
		Engine.RunFrame();
		Assert.Null(AdMobAndroid.Banner);
		ads.BannerEnabled = true;
		Engine.RunFrame();
		Assert.NotNull(AdMobAndroid.Banner);

		// Credits do not disable the banner; the no-ads product does.
		GoogleIAB.MarkBought(Scenes.CreditsProduct);
		IAPManagerScript.Instance.QueryInventory();
		Engine.RunFrames(2);
		Assert.NotNull(AdMobAndroid.Banner);
		GoogleIAB.MarkBought(Scenes.NoAdsProduct);
		IAPManagerScript.Instance.QueryInventory();
		Engine.RunFrames(2);
		Assert.Null(AdMobAndroid.Banner);
	}

	[Fact]
	public void WithoutAStoreTheBannerStillShowsAfterItsDelay()
	{
		// The store scene's banner, in a scene without the splash's store services.
		Engine.Build(() =>
		{
			AdSceneManagerScript ads = new GameObject("AdSceneManager").AddComponent<AdSceneManagerScript>();
			ads.BannerAppKey = "stand-in-banner-key";
			ads.BannerEnabled = true;
			ads.DisableForProducts = new[] { Scenes.NoAdsProduct };
			ads.BannerDelay = 2f;
		});

		// With no store services present, the banner still appears once its 2 s delay has passed,
		// here at top centre.
		Engine.RunSeconds(2.1f);
		Assert.Equal(AdMobAdPlacement.TopCenter, AdMobAndroid.Banner);
	}
}
