using System;
using System.Linq;
using UnityEngine;

/// <summary>
/// The in-app store: its services, kept from the first scene on (the IAP manager with its product
/// bindings, the billing events' listener and the product rewards), and the store scene.
/// </summary>
public static partial class Scenes
{
	public const string Store = "OnlineStoreSelectorScene";
	public const string CreditsProduct = "credits_5000";
	public const string NoAdsProduct = "remove_ads";
	public const int StoreSlots = 4;

	/// <summary>The first scene's store services: the store (stand-in) sells 5000 credits, granted
	/// by an AdderScript, and the removal of the ad banner.</summary>
	static void StoreServices()
	{
		GoogleIAB.AddProduct(CreditsProduct, "5000 credits", "Adds 5000 credits.", "$0.99");
		GoogleIAB.AddProduct(NoAdsProduct, "No ads", "Removes the ad banner.", "$1.99");
		GameObject iap = new GameObject("IAPManager");
		AdderScript credits = Object("CreditsReward", iap).AddComponent<AdderScript>();
		credits.DisableForProducts = new[] { CreditsProduct };
		credits.AddIds = new string[0];
		credits.Property1 = new int[0];
		credits.Property2 = new int[0];
		credits.EquipType = new AdderScript.EqType[0];
		IAPBindingsScript bindings = iap.AddComponent<IAPBindingsScript>();
		bindings.IOSProductIds = bindings.AndroidProductIds = bindings.OUYAProductIds = new[] { CreditsProduct, NoAdsProduct };
		bindings.IgnoredProductIds = new string[0];
		bindings.MessageTargets = new[] { credits.gameObject, null };
		bindings.MessageHandlers = new[] { "DoThirdCheck", null };
		// Credits are consumed: their receipts are not stored.
		bindings.ReceiptCanStore = new[] { true, false };
		bindings.ProductData = new string[0];
		bindings.ProductTags = new string[0];
		IAPManagerScript manager = iap.AddComponent<IAPManagerScript>();
		manager.IAPBindings = bindings;
		manager.googlePlayPublicKey = "stand-in-key";
		IAPEventListenerScript listener = iap.AddComponent<IAPEventListenerScript>();
		listener.IAPMgr = manager;
		listener.IAPBindings = bindings;
	}

	/// <summary>The store: a list of product slots (SlotSelectorScript, named as GameData's template
	/// names them), its buy button (CountUnit), the status box and Back.</summary>
	static void StoreScene()
	{
		GameObject store = new GameObject("Store");
		OnlineStoreSelectorScript selector = store.AddComponent<OnlineStoreSelectorScript>();
		GameObject list = new GameObject("StoreList");
		SlotSelectorScript slots = list.AddComponent<SlotSelectorScript>();
		selector.m_SlotSelector = slots;
		selector.m_NoItemsLeft = Label("NoItemsLeft", null, "studsNoItemsLeft").gameObject;
		selector.m_StatusBox = StatusBox(new GameObject("StatusBoxScript"), Object("StatusBox", null));
		slots.m_messageReceiver = store;
		slots.m_sendMessage = "OnMessageBuy";
		slots.m_nameColorSelected = Color.yellow;
		slots.m_nameColorNormal = Color.white;
		GameObject template = Object("StoreSlots", null);
		slots.m_buttonTemplateGameObject = template;
		SlotTemplateDataSource names = new SlotTemplateDataSource();
		for (int i = 0; i < StoreSlots; i++)
		{
			GameObject slot = Button(string.Format(names.m_propertyIndexFormat, names.m_slotChangeButtonRootGameObject, i), template, list, string.Format("OnMessageSlotSelectorItem_{0:00}", i));
			slot.AddComponent<UIButtonKeys>();
			foreach (string part in new[] { names.m_nameLabel, names.m_countLabel, names.m_selected1Label, names.m_selected2Label })
				Label(TemplatePart(part), slot, null);
			Object(TemplatePart(names.m_unitSprite), slot).AddComponent<UISprite>();
			Object(TemplatePart(names.m_infoIconSprite), slot).AddComponent<UISlicedSprite>();
		}
		GameObject buy = Button(GameConstants.NAME_COUNTUNIT, template, list, "OnMessageSelect");
		Label(GameConstants.NAME_COUNT_LABEL, buy, GameConstants.STRING_CONTINUE);
		Object(GameConstants.NAME_COUNT_SPRITE, buy).AddComponent<UISlicedSprite>();
		Label(GameConstants.NAME_EFFECT_INFO_NAME_LABEL, template, null);
		Label(GameConstants.NAME_EFFECT_INFO_TEXT_LABEL, template, null);
		Label(GameConstants.NAME_EFFECT_CONTINUE_INFO_TEXT_LABEL, template, null);
		Button("Back", null, store, "OnMessageBack");
		AdBanner();
	}

	/// <summary>The ad banner of a menu scene: shown two seconds after the scene starts, unless the
	/// no-ads product is owned.</summary>
	static void AdBanner()
	{
		AdSceneManagerScript ads = new GameObject("AdSceneManager").AddComponent<AdSceneManagerScript>();
		ads.BannerAppKey = "stand-in-banner-key";
		ads.BannerEnabled = true;
		ads.DisableForProducts = new[] { NoAdsProduct };
		ads.Location = AdSceneManagerScript.BannerLocation.Bottom;
		ads.BannerDelay = 2f;
	}

	/// <summary>The child's name in a "{0}/Child" format.</summary>
	static string TemplatePart(string format)
	{
		return format.Substring(format.LastIndexOf('/') + 1);
	}

	/// <summary>What a person sees of a menu screen: its active labels with text, named sprites (as
	/// parent/name: text), the garage's upgrade stars and the ad banner.</summary>
	public static string ScreenText()
	{
		string widgets = string.Join(" | ", UnityEngine.Object.FindObjectsOfType<UIWidget>()
			.Select(w => new { w, text = w is UILabel ? ((UILabel)w).text : w is UISprite ? ((UISprite)w).spriteName : null })
			.Where(x => !string.IsNullOrEmpty(x.text))
			.Select(x => (x.w.transform.parent != null ? x.w.transform.parent.name + "/" : "") + x.w.name + ": " + x.text));
		return widgets + GarageStars() + (AdMobAndroid.Banner != null ? " | ad banner shown" : "");
	}
}
