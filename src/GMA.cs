using System;
using UnityEngine;
using GoogleMobileAds.Api;

/// <summary>
/// Banner and interstitial ads. Nothing here runs before init, which is called only without the
/// premium pack.
/// </summary>
public class GMA : MonoBehaviour {
	public string bannerAdUnitId;
	public string interstitialAdUnitId;

	private BannerView bannerView;
	private InterstitialAd interstitial;

	public void init() {
		bannerView = new BannerView(bannerAdUnitId, AdSize.SmartBanner, AdPosition.Bottom);
		bannerView.OnAdLeavingApplication += (sender, args) => GameController.instance.clickedBanner = true;
		bannerView.LoadAd(new AdRequest.Builder().Build());
		// The banner stays hidden until GameController.SetBannerVisibility allows it.
		bannerView.Hide();
		RequestInterstitial();
	}

	private void RequestInterstitial() {
		interstitial = new InterstitialAd(interstitialAdUnitId);
		interstitial.OnAdLeavingApplication += (sender, args) => GameController.instance.clickedInterstitial = true;
		interstitial.LoadAd(new AdRequest.Builder().Build());
	}

	/// <summary>
	/// Shows the interstitial if one is loaded, then loads the next; returns whether it showed.
	/// </summary>
	public bool ShowInterstitial() {
		if (interstitial != null && interstitial.IsLoaded()) {
			interstitial.Show();
			interstitial.Destroy();
			RequestInterstitial();
			return true;
		}
		return false;
	}

	public void SetBannerVisibility(bool visibility) {
		if (bannerView == null) {
			return;
		}
		if (visibility) {
			bannerView.Show();
		} else {
			bannerView.Hide();
		}
	}
}
