// Stand-in for Prime31's Google Play in-app billing plug-in (GoogleIAB, GoogleIABManager,
// GooglePurchase, GoogleSkuInfo): only the members the game's scripts call. There is no Google Play
// here. The store answers on the next frame, as the plug-in's manager would: billing is supported,
// the inventory lists the products the host registered and holds nothing bought, and every purchase
// fails as not paid. Only a test's own call (MarkBought, stand-in only) may mark a product as bought.
using System;
using System.Collections.Generic;
using UnityEngine;

public class GooglePurchase
{
	public string productId;
	public string orderId;
}

public class GoogleSkuInfo
{
	public string title;
	public string price;
	public string type;
	public string description;
	public string productId;
}

public static class GoogleIAB
{
	public static void init(string publicKey) { GoogleIABManager.AnswerBillingSupported(); }

	public static void unbindService() { }

	public static void queryInventory(string[] skus)
	{
		GoogleIABManager store = GoogleIABManager.Store;
		var purchases = new List<GooglePurchase>();
		var infos = new List<GoogleSkuInfo>();
		foreach (string sku in skus ?? new string[0])
		{
			if (store.products.ContainsKey(sku)) infos.Add(store.products[sku]);
			if (store.bought.ContainsKey(sku)) purchases.Add(store.bought[sku]);
		}
		GoogleIABManager.AnswerInventory(purchases, infos);
	}

	public static void purchaseProduct(string sku)
	{
		GoogleIABManager.AnswerPurchaseFailed(GoogleIABManager.Store.bought.ContainsKey(sku) ? "item already owned" : "not paid");
	}

	public static void consumeProduct(string sku)
	{
		GoogleIABManager store = GoogleIABManager.Store;
		GooglePurchase p;
		if (store.bought.TryGetValue(sku, out p)) store.bought.Remove(sku);
		GoogleIABManager.AnswerConsume(p, "not owned");
	}

	/// <summary>Stand-in only: a product the store sells (what the store's console would hold).</summary>
	public static void AddProduct(string productId, string title, string description, string price)
	{
		GoogleIABManager.Store.products[productId] = new GoogleSkuInfo { productId = productId, title = title, description = description, price = price, type = "inapp" };
	}

	/// <summary>Stand-in only, for tests: marks the product as bought, with a new order id, so that
	/// the inventory reports it.</summary>
	public static GooglePurchase MarkBought(string productId)
	{
		GoogleIABManager store = GoogleIABManager.Store;
		GooglePurchase p = new GooglePurchase { productId = productId, orderId = "order." + (++store.orders) };
		store.bought[productId] = p;
		return p;
	}
}

/// <summary>Raises the store's answers as events, one frame after the request. It lives on its own
/// object kept across scene loads, which also holds the store's products and purchases.</summary>
public class GoogleIABManager : MonoBehaviour
{
	// Some events are never raised here: the stand-in's billing is always supported, its queries
	// always succeed and its purchases always fail.
#pragma warning disable 0067
	public static event Action billingSupportedEvent;
	public static event Action<string> billingNotSupportedEvent;
	public static event Action<List<GooglePurchase>, List<GoogleSkuInfo>> queryInventorySucceededEvent;
	public static event Action<string> queryInventoryFailedEvent;
	public static event Action<string, string> purchaseCompleteAwaitingVerificationEvent;
	public static event Action<GooglePurchase> purchaseSucceededEvent;
	public static event Action<string> purchaseFailedEvent;
	public static event Action<GooglePurchase> consumePurchaseSucceededEvent;
	public static event Action<string> consumePurchaseFailedEvent;
#pragma warning restore 0067

	static GoogleIABManager _store;
	internal readonly Dictionary<string, GoogleSkuInfo> products = new Dictionary<string, GoogleSkuInfo>();
	internal readonly Dictionary<string, GooglePurchase> bought = new Dictionary<string, GooglePurchase>();
	internal int orders;
	readonly List<Action> answers = new List<Action>();

	internal static GoogleIABManager Store
	{
		get
		{
			if (_store == null)
			{
				GameObject go = new GameObject("GoogleIABManager");
				DontDestroyOnLoad(go);
				_store = go.AddComponent<GoogleIABManager>();
			}
			return _store;
		}
	}

	internal static void AnswerBillingSupported() { Store.answers.Add(() => billingSupportedEvent?.Invoke()); }
	internal static void AnswerInventory(List<GooglePurchase> purchases, List<GoogleSkuInfo> skus) { Store.answers.Add(() => queryInventorySucceededEvent?.Invoke(purchases, skus)); }
	internal static void AnswerPurchaseFailed(string error) { Store.answers.Add(() => purchaseFailedEvent?.Invoke(error)); }
	internal static void AnswerConsume(GooglePurchase p, string error)
	{
		if (p != null) Store.answers.Add(() => consumePurchaseSucceededEvent?.Invoke(p));
		else Store.answers.Add(() => consumePurchaseFailedEvent?.Invoke(error));
	}

	void Update()
	{
		List<Action> due = new List<Action>(answers);
		answers.Clear();
		foreach (Action a in due) a();
	}
}
