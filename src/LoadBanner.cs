/*
 * Creates a top-centred banner on start and saves its id statically and under bannerid; it also
 * wraps loading and showing an interstitial, which FollowNinja loads and Gameover shows.
 */
using UnityEngine;

public class LoadBanner : MonoBehaviour {
	public static int bannerId;
	public bool ShowBannerOnLoad = true;
	GoogleMobileAdBanner _banner;
	
	void Start () {
		LoadBaner();
	}
	
	public void LoadBaner(){
		_banner = AndroidAdMobController.instance.CreateAdBanner (TextAnchor.UpperCenter, GADBannerSize.SMART_BANNER);
		_banner.ShowOnLoad = ShowBannerOnLoad;
		bannerId = _banner.id;
		PlayerPrefs.SetInt("bannerid",bannerId);
	}
	
	public void LoadPopup(){
		AndroidAdMobController.instance.LoadInterstitialAd();
	}
	
	public void ShowPopup(){
		AndroidAdMobController.instance.ShowInterstitialAd();
	}
	
	void Update () {
		
	}
}
