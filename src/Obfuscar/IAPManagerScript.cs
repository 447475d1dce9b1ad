/*
 * Keeps the catalogue of in-app products and their purchase state, and drives store requests on
 * either OUYA or Google billing. IAPManagerScript is a scene singleton that survives scene loads.
 * Its Init starts either an OUYA product query or Google billing setup, after which
 * IAPEventListenerScript feeds results back through SetData and requestState. SetData(IAPData)
 * stores catalogue entries, the id-based SetData grants purchases to IAPBindings while filtering
 * repeated order ids, and requestState throttles changes and notifies Changed subscribers. The
 * file also holds a music starter, a one-flag marker attribute and a startup resolution setter.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

/// <summary>
/// Record for one product; Data and IsConsumable are overwritten, and Purchased is set, by
/// IAPManagerScript.SetData rather than by the store callbacks.
/// </summary>
[System.Serializable]
public class IAPData
{
    public string Description;
    public string Texture;
    public string Price;
    public string ProductId;
    public string Title;
    public string PriceLoc;
    public string ProductNameLoc;
    public string DescriptionLoc;
    public string Type; // "subs" to get subscriptions, "inapp" to get one-time purchase.

    public bool IsConsumable = false;
    public bool Purchased = false;
    public string Data;
    public bool LockedByFamily = false;
    public bool IsFamilyUnlocked = false;

    // Returns a string representation for debugging.
    public override string ToString()
    {            
        return string.Format(
            "\n> productId:\t{0}"
            + "\n> title:\t{1}"
            + "\n> description:\t{2}"
            + "\n> price:\t{3}"
            + "\n> pricetag:\t{4}"
            + "\n> pName:\t{5}"
            + "\n> pDesc:\t{6}"
            + "\n> isConsmbl:\t{7}"
            + "\n> bought:\t{8}",
            ProductId, Title, Description, Price, DescriptionLoc, PriceLoc, ProductNameLoc, 
            IsConsumable, Purchased);
    }
}
public class IAPManagerScript : MonoBehaviour
{
    /// <summary>
    /// Request lifecycle as seen by Changed subscribers; the listener writes done, fetch_data,
    /// error_generic and error_purchase, and this class writes requested.
    /// </summary>
    public enum RequestState
    {
        idle,
        requested,
        fetch_data,
        requested_data,
        done,
        error_purchase,
        requested_generic,
        error_generic,
        requested_abort,
        AlreadyPurchased,
        Restored,
        IAPNotEnabled,
        Validating,
    }

    public delegate void StateChanged(RequestState state);

    public IAPBindingsScript IAPBindings;
    /// <summary>
    /// Encoded Google Play in-app billing public key.
    /// </summary>
    public string googlePlayPublicKey;

	[HideInInspector]
    public static bool Exists
    {
        get { return Instance != null; }
    }

	[HideInInspector]
    public static IAPManagerScript Instance
    {
        get 
        {
            // Looked up lazily with FindObjectOfType when no instance has registered yet, so it
            // returns null when none is in the scene, which is what Exists reports.
            if(mInstance == null)
            {
                mInstance = FindObjectOfType(typeof(IAPManagerScript)) as IAPManagerScript;
            }

            return mInstance;
        }
    }

    /// <summary>
    /// Do we have IAB support on the target platform?
    /// </summary>
	[HideInInspector]
    public bool billingSupport
    {
        get
        {
            // On OUYA billing is reported as supported regardless of the stored flag.
            if (OuyaInputWrapper.OuyaEnabled)
            {
                return true;
            }

            return mBillingSupport;
        }
        set
        {
            mBillingSupport = value;
        }
    }

	[HideInInspector]
    public RequestState requestState
    {
        // There is no getter, so the current state reaches other code only through Changed.
        set
        {
            // ConnectionOk is updated before the throttle below, so it changes even when the new
            // state itself is dropped.
            if(value == RequestState.done)
            {
                mConnectionOK = true;
            }
            else if(value == RequestState.error_generic)
            {
                mConnectionOK = false;
            }

            float currTime = Time.time;
        
            // For one second after entering requested_data or requested_generic, further changes
            // are ignored: entering requested_data at 5.0s, done at 5.4s is dropped, done at 6.2s
            // is applied. The starting value of -1 lets the first change through.
            if(mLastStateChange + STATE_CHANGE_LIMIT > currTime)
            {
                if(mRequestState == RequestState.requested_data || mRequestState == RequestState.requested_generic)
                {
                    return;
                }
            }
            mLastStateChange = currTime;
            mRequestState = value;
            if(Changed != null)
            {
                Changed(mRequestState);
            }
        }
    }

    public bool ConnectionOk
    {
        get { return mConnectionOK; }
    }

    /// <summary>
    /// Catalogue in insertion order; QueryInventory clears it, and SetData appends without checking
    /// for an existing entry, so GetData(string) returns the first match.
    /// </summary>
    private List<IAPData> data = new List<IAPData>();
    public event StateChanged Changed;

    /// <summary>
    /// The handlers queued on Changed before the menu; the menu removes them all.
    /// </summary>
    public IAPManagerScript IAPEventQueue { get { return this; } }
    /// <summary>
    /// Removes every Changed subscriber at once, including ones added by other objects.
    /// </summary>
    public void RemoveEventHandlers()
    {
        Changed = null;
    }

    public IAPData GetData(int index)
    {
        // Out-of-range indices return null instead of throwing.
        if(index < 0 || index >= data.Count)
        {
            return null;
        }
        return data[index];
    }
    public IAPData GetData(string productId)
    {
        for(int i = 0; i < data.Count; ++i)
        {
            if(data[i].ProductId == productId)
            {
                return data[i];
            }
        }
        return null;
    }

    public bool CheckConsumed(string id)
    {
        // A product counts as consumed once its handler in IAPBindings has been bound at least
        // once; the overload without an id asks this of every configured product.
        IAPHandler ihandler = IAPBindings.GetIAPHandler(id);
        if(ihandler != null && ihandler.TimesBound > 0)
        {
            return true;
        }
        return false;
    }
    public bool CheckConsumed()
    {
        for(int i = 0; i < IAPBindings.ProductIds.Length; ++i)
        {
            IAPHandler ihandler = IAPBindings.GetIAPHandler(IAPBindings.ProductIds[i]);
            if(ihandler != null && ihandler.TimesBound > 0)
            {
                return true;
            }
        }
        return false;
    }
    public bool Buy(string id, int count)
    {
        // Counts below one are rejected before any state change. Otherwise the state becomes
        // requested even if billing is unsupported, and false is returned in that case. On OUYA
        // one purchase request is sent whatever the count; on Google purchaseProduct is called
        // count times.
        if(count < 1) 
        { 
            return false; 
        }
        requestState = RequestState.requested;
        if(billingSupport)
        {
            if(OuyaInputWrapper.OuyaEnabled)
            {
                OuyaSDK.requestPurchase(new OuyaSDK.Purchasable(id));
            }
            else
            {
                for(int i = 0; i < count; ++i)
                {
                    GoogleIAB.purchaseProduct(id);
                }
            }
            return true;
        }
        return false;
    }

    public void AddConsumedId(string s)
    {
        mConsumedIds.Add(s);
    }

    public void SetData(IAPData data)
    {
        // Title must be non-null; the demo-mode marker text is removed and the result trimmed.
        data.Title = data.Title.Replace(IAPLocalizedTexts.IAP_DemoMode, string.Empty);
        data.Title = data.Title.Trim();

        int index = -1;

        index = 0;
        // If ProductId is not in ProductIds, index ends at ProductIds.Length. With ids {a,b} and
        // data {x,y}, id c gives index 2 and an empty Data.
        for(; index < IAPBindings.ProductIds.Length; ++index)
        {
            if(IAPBindings.ProductIds[index] == data.ProductId)
            {
                break;
            }
        }

        data.Data = index < IAPBindings.ProductData.Length ? IAPBindings.ProductData[index] : string.Empty;
        // Consumability always comes from the ignored list, replacing any value the caller set.
        data.IsConsumable = IAPBindings.IsOnIgnoredList(data.ProductId);
        this.data.Add(data);
    }

    /// <summary>
    /// Adds a handler for the product the given number of times, unless orderId
    /// is already among the consumed ids.
    /// </summary>
    public void SetData(string id, int times, string orderId, bool isReceipt = false)
    {
        // An order id seen before makes the call a no-op, so a repeated purchase is not granted
        // twice; an empty order id, as on OUYA, skips this check.
        if(!string.IsNullOrEmpty(orderId))
        {
            if(mConsumedIds.Contains(orderId))
            {
                return;
            }
        }

        for(int i = 0; i < times; ++i)
        {
            // Each unit is reported to IAPBindings separately, so times = 3 gives three
            // notifications.
            IAPBindings.NotifyReceivedProduct(id, isReceipt);
        }

        IAPData dData = GetData(id);

        if(dData == null)
        {
            Debug.LogWarning("<b>[P31][IAPManagerScript]</b> product with id: " + id + ", have failed to get set.");
        }
        // The product is flagged Purchased only if it is already in the catalogue, which is why
        // products must be stored before receipts or purchases are applied.
        if(dData != null)
        {
            dData.Purchased = true;
        }

        // Recorded after granting so a later call with the same order id returns early.
        mConsumedIds.Add(orderId);
    }

    public void QueryInventory()
    {
        // Clearing first keeps entries from accumulating, since SetData only appends.
        data.Clear();
        requestState = RequestState.requested;
        if(OuyaInputWrapper.OuyaEnabled)
        {
            GetOuyaProductData();
        }
        else
        {
            GoogleIAB.queryInventory(IAPBindings.ProductIds);
        }
    }

    private void GetOuyaProductData()
    {
        // If the OUYA IAP service has not finished initialising, no request is sent and the state
        // stays requested.
        if (!OuyaSDK.isIAPInitComplete())
        {
            return;
        }
        List<OuyaSDK.Purchasable> purchasable = new List<OuyaSDK.Purchasable>();
        foreach (string id in IAPBindings.ProductIds)
        {
            purchasable.Add(new OuyaSDK.Purchasable(id));
        }
        OuyaSDK.requestProductList(purchasable);
    }

    public void ClearConsumedIds()
    {
    }

    public void GetPurchasedData(List<GooglePurchase> input)
    {
        // Each purchase goes through the id-based SetData with its order id, so orders already
        // granted in this session are skipped.
        mPurchasedItems = input;

        foreach(GooglePurchase p in mPurchasedItems)
        {
            SetData(p.productId, 1, p.orderId);
        }
    }

    private void DemoProducts()
    {
        // The IsConsumable set on the third product is replaced inside SetData by the ignored-list
        // check.
        SetData(new IAPData()
        {

            Description = "Noy Fab al al sfal als al",
            DescriptionLoc = "Product description of the coin bag three",
            ProductNameLoc = "Product name of the coin bag three",
            PriceLoc = "$0,99",
            Price = "1.5.",
            ProductId = OuyaInputWrapper.OuyaEnabled ? "ouya-iap-coin_bag_1" : "market_coin_bag_1",
            Title = "Title of the coin bag three"
        });

        SetData(new IAPData()
        {

            Description = "Noy Fab al al sfal als al",
            DescriptionLoc = "Product description of the coin bag three",
            ProductNameLoc = "Product name of the coin bag three",
            PriceLoc = "$0,99",
            Price = "1.5.",
            ProductId = OuyaInputWrapper.OuyaEnabled ? "ouya-iap-coin_bag_2" : "market_coin_bag_2",
            Title = "Title of the coin bag three"
        });

        IAPData tempData = new IAPData()
        {
            Description = "Noy Fab al al sfal als al",
            DescriptionLoc = "Product description of the coin bag three",
            ProductNameLoc = "Product name of the coin bag three",
            PriceLoc = "$0,99",
            Price = "1.5.",
            ProductId = OuyaInputWrapper.OuyaEnabled ? "ouya-iap-coin_bag_3" : "market_coin_bag_3",
            Title = "Title of the coin bag three",

            IsConsumable = true
        };

        SetData(tempData);
    }

    private void Awake()
    {
        // The first instance becomes the singleton, survives scene loads and starts billing; any
        // later copy destroys its whole GameObject.
        if(mInstance == null)
        {
            mInstance = this;
            DontDestroyOnLoad(gameObject);
            
            mInstance.Init();
        }
        else 
        {
            Destroy(gameObject);
        }
    }
    private void OnEnable()
    {
        // Claims the singleton slot if it is empty when this component is enabled.
        if(mInstance == null)
        {
            mInstance = this;
        }
    }
    private void OnDestroy()
    {
        // Only the registered instance unbinds the Google billing service and frees the slot, so
        // destroying a duplicate leaves it running.
        if(mInstance == this)
        {
            Dispose();
            mInstance = null;
        }
    }

    private void Init()
    {
        mBillingSupport = false;
        // requested is set before any store call so subscribers see a pending state until a
        // callback writes done or an error.
        requestState = RequestState.requested;

        if(OuyaInputWrapper.OuyaEnabled)
        {
            QueryInventory();
        }
        else
        {
            // On Google the inventory query waits for billingSupportedEvent, which the listener
            // handles by calling QueryInventory.
            GoogleIAB.init(googlePlayPublicKey);
        }
    }
    private void Dispose()
    {       
        GoogleIAB.unbindService();
    }

    private const float STATE_CHANGE_LIMIT = 1f;

    private static IAPManagerScript mInstance;
    private List<string> mConsumedIds = new List<string>();
    private float mLastStateChange = -1f;
    private bool mConnectionOK = false;
    private List<GooglePurchase> mPurchasedItems = null;

    private RequestState mRequestState = RequestState.idle;
    private bool mBillingSupport = false;
}

public class MusicScript : MonoBehaviour
{
    public string name;
    public MusicManagerScript.SwitchMode switchMode;
    public bool isLooping;

    void Start()
    {
        // At Start the clip named by this component's name field is passed to
        // MusicManagerScript.Instance with the chosen switch mode and looping flag.
        MusicManagerScript.Instance.PlayClip(name, switchMode, isLooping);
    }
}

namespace Obfuscar
{
    /// <summary>
    /// When applied to an element in your code, this attribute can be used to prevent 
    /// elements from being renamed by Obfuscation.
    /// </summary>
    /// <example>
    /// Here is an example marking a type to not be renamed by:
    /// <code>
    /// [Obfuscate(false)]
    /// public class Program
    /// {
    ///     public static void Main(string[] args)
    ///     {
    ///     }
    /// }
    /// </code>
    /// </example>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct | AttributeTargets.Enum 
        | AttributeTargets.Method | AttributeTargets.Interface)]
    public class ObfuscateAttribute : Attribute
    {
        /// <summary>
        /// Backing field for the property below; the parameterless constructor chains with true,
        /// and the setter can still change it afterwards.
        /// </summary>
        private bool shouldObfuscate;

        /// <summary>
        /// ObfuscateAttribute Constructor, defaults to ShouldObfuscate = true.
        /// </summary>
        public ObfuscateAttribute()
            : this(true)
        { }

        /// <summary>
        /// ObfuscateAttribute Constructor, sets ShouldObfuscate.
        /// </summary>
        /// <param name="shouldObfuscate">Whether the targetted element should be obfuscated.</param>
        public ObfuscateAttribute(bool shouldObfuscate)
        {
            this.shouldObfuscate = shouldObfuscate;
        }

        /// <summary>
        /// Whether the targetted element should be obfuscated.
        /// </summary>
        public bool ShouldObfuscate
        {
            get { return shouldObfuscate; }
            set { shouldObfuscate = value; }
        }
    }
}

public sealed class ResolutionChangerScript : MonoBehaviour
{
    public bool Enabled = false;
    public bool FullScreen = false;
    public int Width = 1280;
    public int Height = 720;

    void Awake()
    {
        // The resolution is applied once, in Awake, and only when Enabled is set; with the
        // defaults that is 1280x720 windowed.
        if(Enabled)
        {
            Screen.SetResolution(Width, Height, FullScreen);
        }
    }
}
