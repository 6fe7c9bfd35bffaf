// Stand-in for the ad service's full-screen ad (GoogleMobileAds.Api.InterstitialAd): loads at once, Show prints a line and uses the ad up.
using UnityEngine;

namespace GoogleMobileAds.Api
{
	public class InterstitialAd
	{
		private readonly string adUnitId;
		private bool loaded;

		public InterstitialAd(string adUnitId)
		{
			this.adUnitId = adUnitId;
		}

		public void LoadAd(AdRequest request)
		{
			loaded = true;
		}

		public bool IsLoaded()
		{
			return loaded;
		}

		public void Show()
		{
			Debug.Log("Ad: interstitial " + adUnitId + " shown and closed");
			loaded = false;
		}
	}
}
