/*
 * Starts the ad controller with banner and interstitial unit ids, then creates a top-centred
 * banner and saves its id under bannerid so any scene's destroyBN can remove it.
 */
using UnityEngine;

public class IntAd : MonoBehaviour {
	public static int bannerId;
	public bool ShowBannerOnLoad = true;
	GoogleMobileAdBanner _banner;
	void Start () {
		AndroidAdMobController.instance.Init("YOUR_ADMOB_BANNER_UNIT_ID");
		AndroidAdMobController.instance.SetInterstisialsUnitID("YOUR_ADMOB_INTERSTITIAL_UNIT_ID");
		LoadBaner();
	}
	
	public void LoadBaner(){
		_banner = AndroidAdMobController.instance.CreateAdBanner (TextAnchor.UpperCenter, GADBannerSize.SMART_BANNER);
		_banner.ShowOnLoad = ShowBannerOnLoad;
		bannerId = _banner.id;
		PlayerPrefs.SetInt("bannerid",bannerId);
	}
	
	void Update () {
	
	}
}
