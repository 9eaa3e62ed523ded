// Stand-in for the Android AdMob plug-in (an ad service, not rebuilt): no network and no ads; it keeps
// the unit ids, the live banners and whether an interstitial is loaded or was shown, for the example
// to print.
using System.Collections.Generic;
using UnityEngine;

public enum GADBannerSize { SMART_BANNER }

public class GoogleMobileAdBanner {
	public int id;
	public bool ShowOnLoad;
}

public class AndroidAdMobController {
	public static AndroidAdMobController instance = new AndroidAdMobController();

	public string bannerUnitId;
	public string interstitialUnitId;
	public readonly Dictionary<int, GoogleMobileAdBanner> banners = new Dictionary<int, GoogleMobileAdBanner>();
	public bool interstitialLoaded;
	public bool interstitialShown;
	int lastId;

	public void Init(string bannerUnitId) { this.bannerUnitId = bannerUnitId; }
	public void SetInterstisialsUnitID(string interstitialUnitId) { this.interstitialUnitId = interstitialUnitId; }

	public GoogleMobileAdBanner CreateAdBanner(TextAnchor anchor, GADBannerSize size) {
		var banner = new GoogleMobileAdBanner();
		banner.id = ++lastId;
		banners[banner.id] = banner;
		return banner;
	}

	public void DestroyBanner(int id) { banners.Remove(id); }
	public void LoadInterstitialAd() { interstitialLoaded = true; }

	// Shows one only when one was loaded.
	public void ShowInterstitialAd() {
		interstitialShown = interstitialLoaded;
		interstitialLoaded = false;
	}
}
