// Stand-in for the ad plug-ins: Unity Ads (UnityEngine.Advertisements) and Google AdMob
// (GoogleMobileAds.Api). An ad is always ready; a shown video ad answers Finished on the next frame.
// A banner or interstitial loads at once and keeps its shown, hidden and destroyed state, printing each
// change.
using System;

namespace UnityEngine.Advertisements
{
	public enum ShowResult { Failed, Skipped, Finished }

	public class ShowOptions
	{
		public Action<ShowResult> resultCallback;
	}

	public static class Advertisement
	{
		public static bool IsReady() { return true; }
		public static void Show(ShowOptions options)
		{
			Debug.Log("Advertisement: video ad playing");
			Loop.Later(() => options.resultCallback(ShowResult.Finished));
		}
	}
}

namespace GoogleMobileAds.Api
{
	public enum AdPosition { Bottom = 1 }

	public class AdSize
	{
		public static readonly AdSize SmartBanner = new AdSize();
	}

	public class AdFailedToLoadEventArgs : EventArgs
	{
		public string Message;
	}

	public class AdRequest
	{
		public class Builder
		{
			public Builder AddTestDevice(string deviceId) { return this; }
			public Builder TagForChildDirectedTreatment(bool value) { return this; }
			public AdRequest Build() { return new AdRequest(); }
		}
	}

	public class BannerView
	{
		public event EventHandler<EventArgs> OnAdLoaded;
		public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
		public event EventHandler<EventArgs> OnAdOpening;
		public event EventHandler<EventArgs> OnAdClosed;
		public event EventHandler<EventArgs> OnAdLeavingApplication;
		public bool visible, destroyed;
		readonly string id;

		public BannerView(string adUnitId, AdSize size, AdPosition position) { id = adUnitId; }
		public void LoadAd(AdRequest request)
		{
			visible = true;
			UnityEngine.Debug.Log("AdMob banner " + id + ": loaded and shown");
			if (OnAdLoaded != null) OnAdLoaded(this, EventArgs.Empty);
		}
		public void Show() { visible = true; UnityEngine.Debug.Log("AdMob banner: shown"); }
		public void Hide() { visible = false; UnityEngine.Debug.Log("AdMob banner: hidden"); }
		public void Destroy() { visible = false; destroyed = true; UnityEngine.Debug.Log("AdMob banner: destroyed"); }
	}

	public class InterstitialAd
	{
		public event EventHandler<EventArgs> OnAdLoaded;
		public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
		public event EventHandler<EventArgs> OnAdOpening;
		public event EventHandler<EventArgs> OnAdClosed;
		public event EventHandler<EventArgs> OnAdLeavingApplication;
		bool loaded, destroyed;
		readonly string id;

		public InterstitialAd(string adUnitId) { id = adUnitId; }
		public void LoadAd(AdRequest request)
		{
			loaded = true;
			UnityEngine.Debug.Log("AdMob interstitial " + id + ": loaded");
			if (OnAdLoaded != null) OnAdLoaded(this, EventArgs.Empty);
		}
		public bool IsLoaded() { return loaded && !destroyed; }
		/// <summary>
		/// OnAdClosed fires right after OnAdOpening here, while the real AdMob interstitial raises
		/// it only when the user closes the ad.
		/// </summary>
		public void Show()
		{
			UnityEngine.Debug.Log("AdMob interstitial: shown");
			if (OnAdOpening != null) OnAdOpening(this, EventArgs.Empty);
			loaded = false;
			if (OnAdClosed != null) OnAdClosed(this, EventArgs.Empty);
		}
		public void Destroy() { destroyed = true; UnityEngine.Debug.Log("AdMob interstitial: destroyed"); }
	}
}
