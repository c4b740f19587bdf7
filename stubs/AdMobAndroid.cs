// Stand-in for the AdMob for Android plug-in: an ad service, so nothing is served; it keeps and says what would load and show.
using UnityEngine;

public enum AdMobAndroidAd { phone_320x50 }

public enum AdMobAdPlacement { TopCenter, BottomCenter }

public static class AdMobAndroid {
	static bool loaded;
	static AdMobAdPlacement? banner;

	public static void init (string publisherId) {
	}
	public static void requestInterstital (string adUnitId) {
		loaded = true;
		Debug.Log("AdMob: interstitial loaded");
	}
	public static void displayInterstital () {
		Debug.Log(loaded ? "AdMob: interstitial shown" : "AdMob: no interstitial loaded");
		loaded = false;
	}
	public static void createBanner (AdMobAndroidAd type, AdMobAdPlacement placement) {
		banner = placement;
		Debug.Log("AdMob: banner " + placement);
	}
	public static void destroyBanner () {
		if(banner != null) {
			Debug.Log("AdMob: banner removed");
		}
		banner = null;
	}
}
