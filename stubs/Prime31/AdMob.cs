// Stand-in for Prime31's AdMob plug-in for Android (AdMobAndroid, AdMobAndroidAd, AdMobAdPlacement):
// only the banner calls the game's scripts make. No ad is fetched or drawn; the stand-in keeps the
// banner's state and logs each call.
using UnityEngine;

public enum AdMobAndroidAd { tablet728x90 }

public enum AdMobAdPlacement { TopCenter, BottomCenter }

public static class AdMobAndroid
{
	/// <summary>Stand-in only: the shown banner's placement, or null when no banner is shown.</summary>
	public static AdMobAdPlacement? Banner { get; private set; }

	public static void init(string publisherId) { Debug.Log("AdMob: init " + publisherId); }

	public static void createBanner(AdMobAndroidAd type, AdMobAdPlacement placement)
	{
		Banner = placement;
		Debug.Log("AdMob: banner " + type + " shown at " + placement);
	}

	public static void destroyBanner()
	{
		if (Banner != null) Debug.Log("AdMob: banner removed");
		Banner = null;
	}
}
