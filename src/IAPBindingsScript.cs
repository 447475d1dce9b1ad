/*
 * Maps each platform product id to a listener and message name and relays purchase notifications
 * through Unity's SendMessage. Awake builds the handler table from ProductIds and the parallel
 * inspector arrays. The notify methods look entries up by product id and skip those without a
 * listener or message name.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Per-product binding; TimesBound counts the notifications accepted for that product.
/// </summary>
public class IAPHandler
{
    public string Key;
    public GameObject Listener;
    public string Messageh;
    public bool ReceiptCanStore;
    public int TimesBound;
}
public class IAPBindingsScript : MonoBehaviour {

    public string[] IOSProductIds;
    public string[] OUYAProductIds;
    public string[] AndroidProductIds;
    public string[] IgnoredProductIds;

    public GameObject[] MessageTargets;
    public string[] MessageHandlers;
    public bool[] ReceiptCanStore;
    public string[] ProductData;
    public string[] ProductTags;

    private Dictionary<string, IAPHandler> myHandlers = new Dictionary<string, IAPHandler>();

    /// <summary>
    /// OUYA ids are used when OuyaInputWrapper reports OUYA, otherwise the iOS ids.
    /// </summary>
    public string[] ProductIds {
        get {
            if (OuyaInputWrapper.OuyaEnabled) {
                return this.OUYAProductIds;
            } else {
                return this.IOSProductIds;
            }
        }
    }

    void Awake() {
        var ii = 0;
        foreach (var productId in this.ProductIds) {
            var ih = new IAPHandler();

            ih.Key = productId;
            // The target arrays may be shorter than the product list, and missing entries become
            // null or false. A product id listed twice makes Dictionary.Add throw.
            ih.Listener = ii < MessageTargets.Length ? MessageTargets[ii] : null;
            ih.Messageh = ii < MessageHandlers.Length ? MessageHandlers[ii] : null;
            ih.ReceiptCanStore = ii < ReceiptCanStore.Length ? ReceiptCanStore[ii] : false;
            ih.TimesBound = 0;

            myHandlers.Add(productId, ih);
            ii++;
        }
    }

    public IAPHandler GetIAPHandler(string a) {
        if (myHandlers.ContainsKey(a)) {
            return myHandlers[a];
        }

        return null;
    }

    public bool IsOnIgnoredList(string a) {
        if (myHandlers.ContainsKey(a)) {
            // Returns the handler's ReceiptCanStore flag, and false for an unknown id.
            return myHandlers[a].ReceiptCanStore;
        }
        return false;
    }

    public void NotifyReceivedProduct(string a, bool b) {
        if (myHandlers.ContainsKey(a)) {
            var h = myHandlers[a];
            // A handler with ReceiptCanStore set ignores notifications where b is true, and these
            // are not counted in TimesBound.
            if (h.ReceiptCanStore && b) {
                return;
            }
            h.TimesBound++;
            if (h.Listener == null || string.IsNullOrEmpty(h.Messageh)) {
                return;
            }

            h.Listener.SendMessage(h.Messageh, a, SendMessageOptions.DontRequireReceiver);
        }
    }

    /// <summary>
    /// Sends each product id to its listener, skipping ReceiptCanStore handlers, and leaves
    /// TimesBound unchanged.
    /// </summary>
    public void NotifyReceivedAllProducts() {
        foreach (var h in myHandlers.Values)
        {
            if (h.Listener == null || string.IsNullOrEmpty(h.Messageh)) {
                continue;
            }

            if (h.ReceiptCanStore) {
                continue;
            }
                
            h.Listener.SendMessage(h.Messageh, h.Key, SendMessageOptions.DontRequireReceiver);
        }
    }
}
