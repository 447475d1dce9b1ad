/*
 * Translates store callbacks into calls on IAPManagerScript and IAPBindingsScript, for both the
 * OUYA SDK and Google in-app billing. OUYA listeners are registered for the object's whole life in
 * Awake and OnDestroy. The Google events are attached in OnEnable and removed in OnDisable, and
 * only outside the editor when OUYA is off. Product results become IAPData entries through
 * IAPMgr.SetData, purchases and receipts are granted through the id-based SetData overload, and
 * each outcome is reported by writing IAPMgr.requestState. On OUYA, receipts are requested only
 * after the product list has been stored.
 */
using UnityEngine;
using System.Collections.Generic;

public class IAPEventListenerScript : MonoBehaviour,
    OuyaSDK.IGetProductsListener,
    OuyaSDK.IPurchaseListener,
    OuyaSDK.IGetReceiptsListener
{
    public IAPManagerScript IAPMgr;
    public IAPBindingsScript IAPBindings;

    void Awake()
    {
        // Registration is skipped entirely when OUYA is off, so the OUYA callbacks below can only
        // fire on OUYA.
        if (OuyaInputWrapper.OuyaEnabled)
        {
            OuyaSDK.registerGetProductsListener(this);
            OuyaSDK.registerPurchaseListener(this);
            OuyaSDK.registerGetReceiptsListener(this);
        }
    }

    void OnDestroy()
    {
        if (OuyaInputWrapper.OuyaEnabled)
        {
            OuyaSDK.unregisterGetProductsListener(this);
            OuyaSDK.unregisterPurchaseListener(this);
            OuyaSDK.unregisterGetReceiptsListener(this);
        }
    }

    void OnEnable()
    {
        BindListeners();
    }

    void OnDisable()
    {
        UnBindListeners();
    }

    /* IGetProductsListener */

    public void OuyaGetProductsOnSuccess(List<OuyaSDK.Product> products)
    {
        foreach (OuyaSDK.Product p in products)
        {
            IAPData data = new IAPData();

            data.Description = string.Empty;
            data.Title = p.getName();
            data.ProductId = p.getIdentifier();
            // The price in cents is scaled to the main unit before formatting, e.g. 199 cents
            // becomes 1.99f for IAP_Price; PriceLoc then wraps that already formatted Price in
            // IAP_PriceTag.
            data.Price = string.Format(IAPLocalizedTexts.IAP_Price, p.getPriceInCents() * 0.01f);
            data.PriceLoc = string.Format(IAPLocalizedTexts.IAP_PriceTag, data.Price);                
            data.ProductNameLoc = IAPLocalizedTexts.IAP_ProductName;                
            data.DescriptionLoc = IAPLocalizedTexts.IAP_Description;

            // Linear search for the product's slot in the bindings; if no id matches, pIndex ends
            // equal to ProductIds.Length.
            int pIndex = 0;
            for(pIndex = 0; pIndex < IAPBindings.ProductIds.Length; ++pIndex)
            {
                if(IAPBindings.ProductIds[pIndex] == data.ProductId)
                {
                    break;
                }
            }

            // The second bound covers ProductTags being shorter than ProductIds; an unmatched or
            // untagged product keeps a null Texture.
            if(pIndex < IAPBindings.ProductIds.Length && pIndex < IAPBindings.ProductTags.Length)
            {
                data.Texture = IAPBindings.ProductTags[pIndex];
            }
            IAPMgr.SetData(data);
        }

        // Receipts are requested only after every product is stored, because the receipt handler
        // can only flag entries that GetData finds.
        OuyaSDK.requestReceiptList();
    }

    public void OuyaGetProductsOnFailure(int errorCode, string errorMessage)
    {
        IAPMgr.requestState = IAPManagerScript.RequestState.error_generic;
    }

    /* IPurchaseListener */

    public void OuyaPurchaseOnSuccess(OuyaSDK.Product product)
    {
        // OUYA purchases pass no order id, so SetData skips its repeated-order check and always
        // grants the product.
        IAPMgr.SetData(product.getIdentifier(), 1, string.Empty);
        IAPMgr.requestState = IAPManagerScript.RequestState.fetch_data;
    }

    public void OuyaPurchaseOnFailure(int errorCode, string errorMessage)
    {
        IAPMgr.requestState = IAPManagerScript.RequestState.error_purchase;
    }

    /* IGetReceiptsListener */

    public void OuyaGetReceiptsOnSuccess(List<OuyaSDK.Receipt> receipts)
    {
        // Each receipt grants one unit with isReceipt set; the empty order id again bypasses the
        // repeated-order check.
        foreach (OuyaSDK.Receipt r in receipts)
        {
            IAPMgr.SetData(r.getIdentifier(), 1, string.Empty, true);
        }

        IAPMgr.requestState = IAPManagerScript.RequestState.done;
    }

    public void OuyaGetReceiptsOnFailure(int errorCode, string errorMessage)
    {
        IAPMgr.requestState = IAPManagerScript.RequestState.error_generic;
    }

    private void BindListeners()
    {        
        // In the editor or on OUYA no Google events are attached; UnBindListeners uses the same
        // test so every += has a matching -=.
        if(OuyaInputWrapper.OuyaEnabled || Application.isEditor)
        {
            return;
        } 

        GoogleIABManager.queryInventoryFailedEvent += IAPQueryInventoryFailed;
        GoogleIABManager.purchaseFailedEvent += IAPPurchaseFailed;

        GoogleIABManager.billingSupportedEvent += IAPBillingSupported;
        GoogleIABManager.billingNotSupportedEvent += IAPBillingNotSupported;
        GoogleIABManager.queryInventorySucceededEvent += IAPQueryInventorySucceeded;

        GoogleIABManager.purchaseCompleteAwaitingVerificationEvent += IAPVerification;
        GoogleIABManager.purchaseSucceededEvent += IAPPurchasingCompleted;
        GoogleIABManager.consumePurchaseSucceededEvent += IAPConsumePurchasingSucceeded;
        GoogleIABManager.consumePurchaseFailedEvent += IAPConsumePurchasingFailed;
    }
    private void UnBindListeners()
    {        
        if(OuyaInputWrapper.OuyaEnabled || Application.isEditor)
        {
            return;
        }

        GoogleIABManager.queryInventoryFailedEvent -= IAPQueryInventoryFailed;
        GoogleIABManager.purchaseFailedEvent -= IAPPurchaseFailed;

        GoogleIABManager.billingSupportedEvent -= IAPBillingSupported;
        GoogleIABManager.billingNotSupportedEvent -= IAPBillingNotSupported;
        GoogleIABManager.queryInventorySucceededEvent -= IAPQueryInventorySucceeded;

        GoogleIABManager.purchaseCompleteAwaitingVerificationEvent -= IAPVerification;
        GoogleIABManager.purchaseSucceededEvent -= IAPPurchasingCompleted;
        GoogleIABManager.consumePurchaseSucceededEvent -= IAPConsumePurchasingSucceeded;
        GoogleIABManager.consumePurchaseFailedEvent -= IAPConsumePurchasingFailed;
    }

    private void IAPQueryInventoryFailed(string error)
    { 
        IAPMgr.requestState = IAPManagerScript.RequestState.error_generic;
    }
    private void IAPPurchaseFailed(string error) 
    { 
        IAPMgr.requestState = IAPManagerScript.RequestState.error_purchase;
    }

    private void IAPBillingSupported() 
    { 
        // Raised once Google billing is ready after GoogleIAB.init; the inventory is queried only
        // from here.
        IAPMgr.billingSupport = true;
        IAPMgr.QueryInventory();
    }
    private void IAPBillingNotSupported(string error)
    { 
        // No request state is written here, so the state set by Init remains.
        IAPMgr.billingSupport = false;
    }
    private void IAPQueryInventorySucceeded(List<GooglePurchase> purchases, List<GoogleSkuInfo> skus)
    {  
        foreach(GoogleSkuInfo s in skus)
        {
            IAPData data = new IAPData();

            data.Description = s.description;
            data.Title = s.title;
            data.ProductId = s.productId;
            data.Price = s.price;
            // PriceLoc reuses the store's price string unchanged, unlike the OUYA path, which
            // formats cents.
            data.PriceLoc = s.price;
            data.Type = s.type;

            IAPMgr.SetData(data);        
        }

        // Purchases are applied after all SKUs are added so GetData can find and flag each bought
        // product; order ids already granted are dropped inside SetData.
        IAPMgr.GetPurchasedData(purchases);
        IAPBindings.NotifyReceivedAllProducts();
        IAPMgr.requestState = IAPManagerScript.RequestState.done;
    }

    private void IAPVerification(string signedData, string signature){}
    private void IAPPurchasingCompleted(GooglePurchase purchase)
    {  
        // Passing the order id lets SetData ignore a purchase it has already granted.
        IAPMgr.SetData(purchase.productId, 1, purchase.orderId);

        // Products on the ignored list are consumed immediately so they can be bought again; the
        // consume callbacks below take no action.
        if(IAPBindings.IsOnIgnoredList(purchase.productId))
        {
            GoogleIAB.consumeProduct(purchase.productId);
        }

        IAPMgr.requestState = IAPManagerScript.RequestState.fetch_data;
    }
    private void IAPConsumePurchasingSucceeded(GooglePurchase purchase){}
    private void IAPConsumePurchasingFailed(string error){}
}
