/*
 * Wraps a banner ad and an interstitial ad from the Google Mobile Ads API, tracking each with its
 * own STATUS field that the event handlers update. Start checks the configured IDs and selects the
 * Android IDs. Show requests a banner when none is pending or loaded and otherwise shows the
 * existing one. Load requests an interstitial, and ShowInterstitial displays it once loaded. The
 * Destroy methods release the ad objects and reset their status to READY so that a later request
 * is accepted.
 */
using UnityEngine;
using GoogleMobileAds.Api;

public class MyAdMob : MonoBehaviour {
	private enum STATUS {READY, LOADING, LOADED, FAILED, OPENED, CLOSING, CLOSED, LEFT_APPLICATION};

	public bool testMode;
	public AdPosition bannerPosision = AdPosition.Bottom;
	public string IdAndroid       = "ca-app-pub-0000000000000000/0000000000";
	public string IdIPhone        = "ca-app-pub-0000000000000000/0000000000";
	public string InterstitialAndroid = "ca-app-pub-0000000000000000/0000000000";
	public string InterstitialIPhone  = "ca-app-pub-0000000000000000/0000000000";
	public string testDeviceAndroid = "00000000000000000000000000000000";
	public string testDeviceIPhone  = "00000000000000000000000000000000";
	private BannerView bannerView;
	private string adBnId   = string.Empty;
	InterstitialAd interstitial;
	private string adIsId  = string.Empty;
	private string testDevice = string.Empty;
	STATUS statusB = STATUS.READY;
	STATUS statusI = STATUS.READY;

	void Start() {
		// A non-empty ID whose length is not 38 is only logged; the ID is still used.
		if(IdAndroid        != string.Empty && IdAndroid       .Length!=38) Debug.LogError("Android AdMob ID is Error!");
		if(IdIPhone         != string.Empty && IdIPhone         .Length!=38) Debug.LogError("iPhone AdMob ID is Error!" );
		if(InterstitialAndroid  != string.Empty && InterstitialAndroid .Length!=38) Debug.LogError("Android Interstitial ID is Error!");
		if(InterstitialIPhone    != string.Empty && InterstitialIPhone  .Length!=38) Debug.LogError("iPhone Interstitial ID is Error!" );
		adBnId    = IdAndroid       ;
		adIsId  = InterstitialAndroid ;
		testDevice = testDeviceAndroid ;
	}
	// Banner
	void RequestBanner() {
		// A new banner is created only from READY or FAILED, so a banner that is loading or shown
		// is never replaced by a second one.
		if(statusB != STATUS.READY && statusB != STATUS.FAILED) return;
		bannerView = new BannerView(adBnId, AdSize.SmartBanner, bannerPosision);
		bannerView.OnAdLoaded        += this.HandleAdLoaded       ;
		bannerView.OnAdFailedToLoad  += this.HandleAdFailedToLoad ;
		bannerView.OnAdOpening       += this.HandleAdOpened       ;
		bannerView.OnAdClosed        += this.HandleAdClosed       ;
		bannerView.OnAdLeavingApplication += this.HandleAdLeftApplication;
		statusB = STATUS.LOADING;
		bannerView.LoadAd(createAdRequest());
	}
	// Interstitial
	void RequestInterstitial() {
		// CLOSED is also accepted here so a fresh interstitial can be loaded after one has been
		// shown; the previous object is destroyed before its replacement is created.
		if(statusI != STATUS.READY && statusI != STATUS.FAILED && statusI != STATUS.CLOSED) return;
		if(interstitial != null) interstitial.Destroy();
		interstitial = new InterstitialAd(adIsId);
		interstitial.OnAdLoaded += this.HandleInterstitialLoaded;
		interstitial.OnAdFailedToLoad += this.HandleInterstitialFailedToLoad;
		interstitial.OnAdOpening += this.HandleInterstitialOpened;
		interstitial.OnAdClosed += this.HandleInterstitialClosed;
		interstitial.OnAdLeavingApplication += this.HandleInterstitialLeftApplication;
		statusI = STATUS.LOADING;
		interstitial.LoadAd(createAdRequest());
	}
	private AdRequest createAdRequest() {
		// Test mode registers the configured test device; both request variants are tagged as not
		// child-directed.
		if(testMode) return new AdRequest.Builder().AddTestDevice(testDevice).TagForChildDirectedTreatment(false).Build();
		return new AdRequest.Builder().TagForChildDirectedTreatment(false).Build();
	}
	public void Show() {
		// Every other status is reached only after RequestBanner has created bannerView, so the
		// else branch has an object to show.
		if(statusB == STATUS.READY || statusB == STATUS.FAILED) RequestBanner();
		else bannerView.Show();
	}
	public void Hide() {
		if(bannerView == null) return;
		bannerView.Hide();
	}
	public void DestroyBanner() {
		if(bannerView == null) return;
		bannerView.Destroy();
		statusB = STATUS.READY;
		bannerView = null;
	}
	public void Load() {
		RequestInterstitial();
	}
	public void ShowInterstitial() {
		// From READY or FAILED no ad exists to show; while loading, IsLoaded is false, so only the
		// message is printed.
		if(statusI == STATUS.READY || statusI == STATUS.FAILED) return;
		if(interstitial.IsLoaded()) interstitial.Show();
		else print("Interstitial is not ready yet.");
	}
	public void DestroyInterstitial() {
		if(interstitial == null) return;
		interstitial.Destroy();
		statusI = STATUS.READY;
		interstitial = null;
	}
	
	// Controll Banner
	public void HandleAdLoaded(object sender, System.EventArgs args) {
		// The handlers only record the new status and log it; the request methods read these
		// statuses to decide whether to start a new load.
		statusB = STATUS.LOADED;
		print("HandleAdLoaded event received.");
	}
	public void HandleAdFailedToLoad(object sender, AdFailedToLoadEventArgs args) {
		statusB = STATUS.FAILED;
		print("HandleFailedToReceiveAd event received with message: " + args.Message);
	}
	public void HandleAdOpened(object sender, System.EventArgs args) {
		statusB = STATUS.OPENED;
		print("HandleAdOpened event received");
	}
	void HandleAdClosing(object sender, System.EventArgs args) {
		statusB = STATUS.CLOSING;
		print("HandleAdClosing event received");
	}
	public void HandleAdClosed(object sender, System.EventArgs args) {
		statusB = STATUS.CLOSED;
		print("HandleAdClosed event received");
	}
	public void HandleAdLeftApplication(object sender, System.EventArgs args) {
		statusB = STATUS.LEFT_APPLICATION;
		print("HandleAdLeftApplication event received");
	}
	// Conotrol Interstitial
	public void HandleInterstitialLoaded(object sender, System.EventArgs args) {
		statusI = STATUS.LOADED;
		print("HandleInterstitialLoaded event received.");
	}
	public void HandleInterstitialFailedToLoad(object sender, AdFailedToLoadEventArgs args) {
		statusI = STATUS.FAILED;
		print("HandleInterstitialFailedToLoad event received with message: " + args.Message);
	}
	public void HandleInterstitialOpened(object sender, System.EventArgs args) {
		statusI = STATUS.OPENED;
		print("HandleInterstitialOpened event received");
	}
	void HandleInterstitialClosing(object sender, System.EventArgs args) {
		statusI = STATUS.CLOSING;
		print("HandleInterstitialClosing event received");
	}
	public void HandleInterstitialClosed(object sender, System.EventArgs args) {
		statusI = STATUS.CLOSED;
		print("HandleInterstitialClosed event received");
	}
	public void HandleInterstitialLeftApplication(object sender, System.EventArgs args) {
		statusI = STATUS.LEFT_APPLICATION;
		print("HandleInterstitialLeftApplication event received");
	}
}
