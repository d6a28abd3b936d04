/*
 * Wraps the Android Google Mobile Ads SDK through Unity's Java bridge, keeping the ad objects and
 * ad unit ids in static fields shared by every method. Start must run first: it fetches the Unity
 * player activity and creates the interstitial, banner view and rewarded-video objects that the
 * other methods dereference. The init methods only store ad unit ids, except initBannerAd, which
 * also builds and loads the banner. The public load and show methods post a matching request
 * method to the Android UI thread with runOnUiThread, so they return before the SDK call happens.
 * The enums at the top are declared here but not used by this file.
 */
using UnityEngine;
using System;

public enum AdroidActivityResultCodes{
	RESULT_OK = -1,
	RESULT_CANCELED 	= 0,
	RESULT_FIRST_USER 	= 1
}

public enum AN_CameraCaptureType {
	Thumbnail = 0,
	FullSizePhoto = 1
}


public enum AN_PlusBtnSize {
	SIZE_SMALL 		= 0,
	SIZE_MEDIUM 	= 1,
	SIZE_TALL  		= 2,
	SIZE_STANDARD 	= 3
}



public enum AN_PlusBtnAnnotation {
	ANNOTATION_NONE 	= 0,
	ANNOTATION_BUBBLE 	= 1,
	ANNOTATION_INLINE 	= 2
}

public enum AN_LicenseRequestResult{
	RESULT_LICENSED,
	RESULT_RETRY,
	RESULT_NOT_LICENSED,
	ERROR_CHECK_IN_PROGRESS,
	ERROR_INVALID_PACKAGE_NAME,
	ERROR_INVALID_PUBLIC_KEY,
	ERROR_MISSING_PERMISSION,
	ERROR_NON_MATCHING_UID,
	ERROR_NOT_MARKET_MANAGED,
	ERROR_UNKNOWN
}

public enum AndroidMonth{
	JANUARY,
	FEBRUARY,
	MARCH,
	APRIL,
	MAY,
	JUNE,
	JULY,
	AUGUST,
	SEPTEMBER,
	OCTOBER,
	NOVEMBER,
	DECEMBER
}

public enum AndroidDialogResult{
	YES,
	NO,
	RATED,
	REMIND,
	DECLINED,
	CLOSED
}

public class Admob : MonoBehaviour {

	private static System.Random rnd = new System.Random();
	private static AndroidJavaClass MobileAds_class;
	private static AndroidJavaObject activityContext;
	/// <summary>
	/// These ad objects are null until Start has run.
	/// </summary>
	public static AndroidJavaObject InterstitialAd;
	public static string bannerUID;
	public static string interstitialUID;
	public static AndroidJavaObject BannerAd;
	public static AndroidJavaObject rewardedVideoAd;
	public static string rewardedUID;
	
	// Use this for initialization
	public static void Start () {
		// Kept so Start can obtain the rewarded-video singleton through its static
		// getRewardedVideoAdInstance.
		MobileAds_class = new AndroidJavaClass("com.google.android.gms.ads.MobileAds"); 
		using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer")) 
			
		{
			// The current Unity activity serves as the Android Context for every ad object, as the
			// target of addContentView for the banner, and as the receiver of showActive.
			activityContext = jc.GetStatic<AndroidJavaObject>("currentActivity");
			InterstitialAd = new AndroidJavaObject("com.google.android.gms.ads.InterstitialAd", activityContext);
			BannerAd = new AndroidJavaObject("com.google.android.gms.ads.AdView", activityContext);
			rewardedVideoAd = MobileAds_class.CallStatic<AndroidJavaObject>("getRewardedVideoAdInstance", activityContext);
		}
		Print ("Init Admod Activity");
	} 
	
	public static void Print (string str){
		AndroidJavaClass systemClass = new AndroidJavaClass("java.lang.System");
		// Writes through Java's System.out, which on Android ends up in logcat, with a fixed
		// prefix so these lines can be filtered.
		systemClass.GetStatic<AndroidJavaObject>("out").Call("println", "[GN Admob] " + str);
	}

	#region Screenshots Ads
	/** Interstitial Ads **/
	public static void initInterstitialAd(string uid){
		interstitialUID = uid;
		testAdmob();
		Print ("initInterstitialAd");
	}

	public static void showInterstitialAd(){
		AndroidJavaClass playerClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer");   
		AndroidJavaObject activity = playerClass.GetStatic<AndroidJavaObject>("currentActivity"); 
		
		// The runnable runs later on the UI thread, so an interstitial that is not loaded yet is
		// not reported back to the caller here.
		activity.Call( "runOnUiThread", new AndroidJavaRunnable(requestShowInterstitialAd)); 
		Print ("call showInterstitialAd");
	}
	
	public static bool isInterstitialAdLoaded(){
		// Runs on the calling thread and throws NullReferenceException if Start has not created
		// InterstitialAd yet.
		return InterstitialAd.Call<bool>("isLoaded");
	}
	
	public static void requestLoadInterstitialAd(){
		AndroidJavaObject builder = new AndroidJavaObject("com.google.android.gms.ads.AdRequest$Builder");
		AndroidJavaObject adReq = builder.Call <AndroidJavaObject>("build");
		// Any exception from setting the id is logged and swallowed so that loadAd below still
		// runs with whatever id the object already holds.
		try {
			InterstitialAd.Call("setAdUnitId", interstitialUID);	
		}
		catch {
			Debug.LogError ("Interstitial BusyError");
		}
		// Each load sends a fresh default AdRequest with no targeting.
		InterstitialAd.Call("loadAd", adReq);
	}
	
	public static void requestShowInterstitialAd(){
		InterstitialAd.Call("show");
	}
	/** Banner Ads **/

	public static void initBannerAd (string uid){
		
		bannerUID = uid;
		AndroidJavaClass playerClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer");   
		AndroidJavaObject activity = playerClass.GetStatic<AndroidJavaObject>("currentActivity"); 
		
		// Loading is posted to the UI thread because requestLoadBannerAd creates Android views and
		// attaches them to the activity.
		activity.Call( "runOnUiThread", new AndroidJavaRunnable(requestLoadBannerAd));	
		Print ("initBannerAd");
	}
	
	public static void requestLoadBannerAd(){
		AndroidJavaObject builder = new AndroidJavaObject("com.google.android.gms.ads.AdRequest$Builder");
		AndroidJavaObject adReq = builder.Call <AndroidJavaObject>("build");
		AndroidJavaClass adSizeClass = new AndroidJavaClass("com.google.android.gms.ads.AdSize");		
		AndroidJavaObject LinearLayout = new AndroidJavaObject("android.widget.LinearLayout", activityContext);
		// -1 and -2 are MATCH_PARENT and WRAP_CONTENT, giving a full-width strip only as tall as
		// its content.
		AndroidJavaObject LinearLayoutParams = new AndroidJavaObject("android.widget.FrameLayout$LayoutParams",-1,-2);	
		// 80 is Android's Gravity.BOTTOM, which pins the strip to the bottom of the activity's
		// content frame.
		LinearLayoutParams.Set("gravity",80);
		activityContext.Call("addContentView",LinearLayout,LinearLayoutParams);
		// The AdView fills the strip, so the strip's height follows the banner size set below.
		AndroidJavaObject adViewLayoutParams = new AndroidJavaObject("android.widget.LinearLayout$LayoutParams",-1,-1);
		LinearLayout.Call("addView", BannerAd, adViewLayoutParams);
		BannerAd.Call("setAdUnitId", bannerUID);
		// Uses the SDK's standard BANNER size constant.
		BannerAd.Call("setAdSize", adSizeClass.GetStatic<AndroidJavaObject>("BANNER")); 
		BannerAd.Call("loadAd", adReq);
	}


	public static void initRewardedVideoAd (string uid){
		// Only stores the id; requestloadRewardedVideoAd passes it on each load.
		rewardedUID = uid;
	}
	
	public static void loadRewardedVideoAd(){
		AndroidJavaObject activity = new AndroidJavaClass("com.unity3d.player.UnityPlayer").GetStatic<AndroidJavaObject>("currentActivity");
		activity.Call( "runOnUiThread", new AndroidJavaRunnable(requestloadRewardedVideoAd));		
		Print ("call loadRewardedVideoAd");
	}
	
	public static bool isRewardedVideoAdLoaded(){
		// Returns true without asking the SDK, so callers go straight to showing.
		return true;
	}
	
	public static void showRewardedVideoAd(){
		AndroidJavaObject activity = new AndroidJavaClass("com.unity3d.player.UnityPlayer").GetStatic<AndroidJavaObject>("currentActivity");
		activity.Call( "runOnUiThread", new AndroidJavaRunnable(requestshowReward));
	
		Print ("call showRewardedVideoAd");
	}

	public static void requestshowReward(){
		rewardedVideoAd.Call("show");
	}	

	public static void requestloadRewardedVideoAd(){
		AndroidJavaObject builder = new AndroidJavaObject("com.google.android.gms.ads.AdRequest$Builder");
		AndroidJavaObject  adReq = builder.Call <AndroidJavaObject> ("build");		
		// The rewarded-video singleton takes the ad unit id with every loadAd call instead of
		// through a setter.
		rewardedVideoAd.Call("loadAd", rewardedUID, adReq);
	}
	#endregion
	#region Additional Ads
	//Interstitial All-level ads
	public static void loadInterstitialAd(){
		// Only errors raised while posting the runnable are caught here; anything thrown inside
		// requestLoadInterstitialAd happens later on the UI thread, outside this try.
		try {
			AndroidJavaClass playerClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer");   
			AndroidJavaObject activity = playerClass.GetStatic<AndroidJavaObject>("currentActivity"); 

			activity.Call( "runOnUiThread", new AndroidJavaRunnable(requestLoadInterstitialAd)); 
			Print ("loadInterstitialAd");
		}
		catch {
			Debug.LogError ("Interstitial Busy Error");
		}
	}
	//CrossPromo
	public static void showPromo(){
		// Called directly on the activity through the bridge, so it only succeeds if the
		// activity's Java class defines a showActive method.
		activityContext.Call("showActive");
		Print ("show promo");
	}
	#endregion

	//new features test ads method
	public static void testAdmob(){
		
	}

}
