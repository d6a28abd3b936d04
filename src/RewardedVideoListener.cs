using UnityEngine;

/// <summary>
/// Java listener of Admob's rewarded video; passes its show, hide and click to the handler. Java finds
/// each method of the interface, so the ones the game doesn't need stay empty.
/// </summary>
public class RewardedVideoListener : AndroidJavaProxy {

	private System.Action<string, string> onStateChanged;

	public RewardedVideoListener(System.Action<string, string> handler) : base("com.google.android.gms.ads.reward.RewardedVideoAdListener") {
		onStateChanged = handler;
	}

	void onRewardedVideoAdOpened(){
		onStateChanged("show", "rewarded");
	}

	void onRewardedVideoAdClosed(){
		onStateChanged("hide", "rewarded");
	}

	void onRewardedVideoAdLeftApplication(){
		onStateChanged("click", "rewarded");
	}

	void onRewarded(AndroidJavaObject reward){
	}

	void onRewardedVideoAdLoaded(){
	}

	void onRewardedVideoAdFailedToLoad(int errorCode){
	}

	void onRewardedVideoStarted(){
	}
}
