/*
 * Shows an AdMob banner on Android after a configurable delay and removes it once in-app purchases
 * disable ads. Start initialises AdMob and schedules the request. Update re-evaluates the disable
 * state every frame and creates or destroys the banner through RequestBanner and DestroyBanner,
 * while hasRequestedBanner keeps to one banner at a time.
 */
using UnityEngine;

public class AdSceneManagerScript : MonoBehaviour
{

	public enum BannerLocation
	{
		Top,
		Bottom
	}
	
	public string AppKey;
    public string BannerAppKey;
    public bool BannerEnabled;
    public string[] DisableForProducts;
    public BannerLocation Location;
    public float BannerDelay;

    private float myStart;
    private bool hasRequestedBanner;
    private bool hasBeenDisabled;
    public bool iapCanDisableThis;

    /// <summary>
    /// When iapCanDisableThis is set, the flag is recomputed each call from the no-argument
    /// CheckConsumed and is true whenever no IAPManagerScript exists; otherwise it is never reset
    /// here, so once true it stays true.
    /// </summary>
    private void CheckIfDisabled()
    {
        if (iapCanDisableThis) {
            hasBeenDisabled = (IAPManagerScript.Instance == null) || IAPManagerScript.Instance.CheckConsumed ();
        }
        if (hasBeenDisabled) {
            return;
        }

        // The first listed product found consumed disables ads and ends the scan.
        foreach (var s in DisableForProducts) {
            hasBeenDisabled = IAPManagerScript.Instance != null && IAPManagerScript.Instance.CheckConsumed(s);
            if (hasBeenDisabled) {
                break;
            }
        }
    }
	// Use this for initialization
	void Awake ()
    {
        if (OuyaInputWrapper.OuyaEnabled || Application.isEditor) {
            Destroy(this.gameObject);
        }
	}
	
    void Start()
    {
        CheckIfDisabled ();
        if (!hasBeenDisabled && BannerEnabled) {
            hasRequestedBanner = false;
            AdMobAndroid.init(BannerAppKey);

            // For example, with BannerDelay 3 and Start running at Time.time 1.5, Update requests
            // the banner on the first frame after 4.5 seconds.
            this.myStart = Time.time + BannerDelay;
        }
    }

	// Update is called once per frame
	void Update ()
    {
        CheckIfDisabled();

        if (!this.hasBeenDisabled && this.BannerEnabled && !this.hasRequestedBanner && Time.time > this.myStart)
        {
            this.RequestBanner();
            this.hasRequestedBanner = true;
        }

        if (!this.BannerEnabled || this.hasBeenDisabled) {
            if (this.hasRequestedBanner) {
                this.DestroyBanner ();
                this.hasRequestedBanner = false;
            }
        }
	}

    void OnDestroy() {
        this.DestroyBanner ();
    }

    public void RequestBanner() {
        AdMobAndroid.createBanner(AdMobAndroidAd.tablet728x90, Location == BannerLocation.Top ? AdMobAdPlacement.TopCenter : AdMobAdPlacement.BottomCenter);
    }

    public void DestroyBanner() {
        AdMobAndroid.destroyBanner();
    }
}
