// Plain stand-in for the Ouya SDK (the Ouya console's controller and store plug-in): only the types
// and members the game's scripts call. No Ouya hardware is present here.
using System.Collections.Generic;

/// <summary>The Ouya controller's analog axes.</summary>
public enum OuyaAxis
{
	AXIS_LS_X,
	AXIS_LS_Y,
	AXIS_RS_X,
	AXIS_RS_Y,
}

public class OuyaSDK
{
	/// <summary>The controller's player slot.</summary>
	public enum OuyaPlayer
	{
		player1,
	}

	// The store. Not running on an Ouya: its store never finishes starting, and every request is
	// answered with a failure to the registered listeners.
	public class Purchasable
	{
		public string productId;
		public Purchasable(string productId) { this.productId = productId; }
	}

	public class Product
	{
		public string getIdentifier() { return null; }
		public string getName() { return null; }
		public int getPriceInCents() { return 0; }
	}

	public class Receipt
	{
		public string getIdentifier() { return null; }
	}

	public interface IGetProductsListener
	{
		void OuyaGetProductsOnFailure(int errorCode, string errorMessage);
	}

	public interface IPurchaseListener
	{
		void OuyaPurchaseOnFailure(int errorCode, string errorMessage);
	}

	public interface IGetReceiptsListener
	{
		void OuyaGetReceiptsOnFailure(int errorCode, string errorMessage);
	}

	const string NotOnOuya = "not running on an Ouya";
	static readonly List<IGetProductsListener> productsListeners = new List<IGetProductsListener>();
	static readonly List<IPurchaseListener> purchaseListeners = new List<IPurchaseListener>();
	static readonly List<IGetReceiptsListener> receiptsListeners = new List<IGetReceiptsListener>();

	public static void registerGetProductsListener(IGetProductsListener l) { productsListeners.Add(l); }
	public static void unregisterGetProductsListener(IGetProductsListener l) { productsListeners.Remove(l); }
	public static void registerPurchaseListener(IPurchaseListener l) { purchaseListeners.Add(l); }
	public static void unregisterPurchaseListener(IPurchaseListener l) { purchaseListeners.Remove(l); }
	public static void registerGetReceiptsListener(IGetReceiptsListener l) { receiptsListeners.Add(l); }
	public static void unregisterGetReceiptsListener(IGetReceiptsListener l) { receiptsListeners.Remove(l); }

	public static bool isIAPInitComplete() { return false; }
	public static void requestProductList(List<Purchasable> purchasables) { foreach (var l in productsListeners.ToArray()) l.OuyaGetProductsOnFailure(-1, NotOnOuya); }
	public static void requestPurchase(Purchasable purchasable) { foreach (var l in purchaseListeners.ToArray()) l.OuyaPurchaseOnFailure(-1, NotOnOuya); }
	public static void requestReceiptList() { foreach (var l in receiptsListeners.ToArray()) l.OuyaGetReceiptsOnFailure(-1, NotOnOuya); }
}
