/*
 * Acts as a persistent object that survives scene loads: the first instance starts the Admob
 * wrapper with the listed ad unit ids, preloads the interstitial and rewarded ads, registers the
 * rewarded-video listener, and connects game services after a short delay. Interstitials are gated
 * by a static flag that each new scene instance re-arms. The NoAds purchase connects billing first
 * when needed and retries once the connection succeeds. While an ad is shown, time is paused and
 * audio muted, and the video reward is granted once per show.
 */
using UnityEngine;
using System.Collections;

public class Monetization : MonoBehaviour {

	/// <summary>
	/// Stays true only while no duplicate has been created by a later scene load.
	/// </summary>
	public static bool cleanRun = true;
	private static bool spawned = false;
	private static bool interstitialTime = false;
	private static int gameLaunchCount = 0;
	private bool soundOff;
	private bool rewardGived;
	private static bool initialized;

	public string heyzapPublisherID = "YOUR_HEYZAP_PUBLISHER_ID";
	public int videoReward = 3;

	IEnumerator LoadServices(){
		// Waits half a second, then marks CamControl.isAuthenticated as soon as Connect returns,
		// without checking its outcome.
		yield return new WaitForSeconds(0.5f);
		UM_GameServiceManager.instance.Connect();
		CamControl.isAuthenticated = true;
	}

	void Awake(){
		// The first instance survives scene loads; later copies destroy themselves so that Start,
		// and with it the ad setup, runs once.
		if (!spawned) {
			Application.targetFrameRate = 60;
			spawned = true;
			DontDestroyOnLoad(this.gameObject);
		}
		else {
			cleanRun = false; gameLaunchCount++; DestroyImmediate (this.gameObject);
		}
		// These lines also run for a copy that was just destroyed, so every scene load allows one
		// more interstitial.
		interstitialTime = true;
		gameLaunchCount = 0;
	}

	void Start () {
		Admob.Start();
		Admob.initBannerAd("YOUR_ADMOB_BANNER_AD_UNIT_ID");
		Admob.initInterstitialAd("YOUR_ADMOB_INTERSTITIAL_AD_UNIT_ID");
		Admob.initRewardedVideoAd("YOUR_ADMOB_REWARDED_AD_UNIT_ID");
		Admob.loadRewardedVideoAd ();
		Admob.loadInterstitialAd();
		// The listener forwards rewarded-video state changes to OnVideoAdStateChanged.
		Admob.rewardedVideoAd.Call("setRewardedVideoAdListener", new RewardedVideoListener(OnVideoAdStateChanged));
		StartCoroutine(LoadServices());
	}
	#region Payments

	public void NoAdsPayment(){
		if (UM_InAppPurchaseManager.instance.IsConnected) {
			UM_InAppPurchaseManager.OnPurchaseFlowFinishedAction += OnPurchaseFlowFinishedAction;
			UM_InAppPurchaseManager.instance.Purchase("NoAds");
		}
		else {
			// Once billing connects successfully, OnBillingConnectFinishedAction calls this method
			// again, which then takes the purchase branch.
			UM_InAppPurchaseManager.OnBillingConnectFinishedAction += OnBillingConnectFinishedAction;
			UM_InAppPurchaseManager.instance.Connect();
		}
	}

	void OnBillingConnectFinishedAction (UM_BillingConnectionResult result) {
		// Unsubscribing first means each subscription handles exactly one result, so repeated taps
		// do not stack handlers.
		UM_InAppPurchaseManager.OnBillingConnectFinishedAction -= OnBillingConnectFinishedAction;
		
		if (result.isSuccess) {
			NoAdsPayment();
		}
	}
	
	void OnPurchaseFlowFinishedAction (UM_PurchaseResult result) {
		UM_InAppPurchaseManager.OnPurchaseFlowFinishedAction -= OnPurchaseFlowFinishedAction;
		
		if (result.isSuccess) {
			DisableAds();		
		}
	}
	
	void DisableAds(){
		// Stores the NoAds flag as 1 in persistent player prefs.
		PlayerPrefs.SetInt("NoAds", 1);
		HZBannerAd.hide ();
		CrossPromoDeactivate();
	}
		
	#endregion

	void CrossPromoDeactivate(){
	}


	public void ShowInterstitial (){
		if (interstitialTime){
			// Clearing the flag first allows only one interstitial until the next scene load
			// re-arms it; a replacement is queued right after the show.
			interstitialTime = false;
			Admob.showInterstitialAd();
			Admob.loadInterstitialAd();
		}
	}

	public void ShowRewardedVideoAd (){
		// Resetting the flag lets the next hide or click event grant the reward.
		rewardGived = false;
		gameLaunchCount = 0;
		Admob.showRewardedVideoAd ();
		Admob.loadRewardedVideoAd ();
	}

	void OnBannerAdStateChanged(string adState, string adTag) {
		if (adState.Equals("show")) {
			Time.timeScale = 0;
			if (AudioListener.volume == 1){
				AudioListener.volume = 0;
				soundOff = true;
			}
		}
		if (adState.Equals("hide")) {
			Time.timeScale = 1;
			if (soundOff){
				AudioListener.volume = 1; 
				soundOff = false;
			}
			
		}
		if (adState.Equals("click")) {
			Time.timeScale = 1;
			if (soundOff){
				AudioListener.volume = 1; 
				soundOff = false;
			}
		}
	}

	void OnVideoAdStateChanged(string adState, string adTag) {
		if (adState.Equals("show")) {
			Time.timeScale = 0;
			// Mutes only when the volume is exactly 1, and soundOff records that, so the restore
			// below never overrides a volume the player had already lowered.
			if (AudioListener.volume == 1){
				AudioListener.volume = 0;
				soundOff = true;
			}
		}
		if (adState.Equals("hide")) {
			Time.timeScale = 1;
			if (soundOff){
				AudioListener.volume = 1; 
				soundOff = false;
			}
			// The reward goes out on hide or click, whichever comes first; the flag stops the
			// other event from granting it again.
			if (!rewardGived){
				Camera.main.GetComponent<CamControl>().GiveReward(videoReward);
				rewardGived= true;
			}
		}
		if (adState.Equals("click")) {
			Time.timeScale = 1;
			if (soundOff){
				AudioListener.volume = 1; 
				soundOff = false;
			}
			if (!rewardGived){
				Camera.main.GetComponent<CamControl>().GiveReward(videoReward);
				rewardGived= true;
			}
		}
	}


}
