using UnityEngine;
using GoogleMobileAds.Api;

public class AdmobController : MonoBehaviour
{

	private static InterstitialAd interstitial;

	void Start()
	{
	}

	public static void RequestInterstitial()
	{
		#if UNITY_ANDROID
		string adUnitId = "ca-app-pub-0000000000000000/0000000000";
		#else
		string adUnitId = "ca-app-pub-0000000000000000/0000000000";
		#endif

		// Initialize an InterstitialAd.
		interstitial = new InterstitialAd(adUnitId);
		// Create an empty ad request.
		AdRequest request = new AdRequest.Builder().Build();
		// Load the interstitial with the request.
		interstitial.LoadAd(request);
	}

	public static void ShowInterstitial()
	{
		if (interstitial.IsLoaded())
		{
			interstitial.Show();
		}
	}

}
