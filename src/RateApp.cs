/*
 * Sends the player to the store review page for the running platform. OpenRateDialog checks
 * Application.platform and builds a store URI from an app id or app name taken from PrefMgr. iOS
 * and macOS open that URI with Application.OpenURL. Android picks a store from
 * PrefMgr.GetAndroidStore and starts a VIEW intent through the Java bridge. On other platforms
 * nothing opens.
 */
using UnityEngine;

public class RateApp
{
	private RateApp (){}

	/// <summary>
	/// The editor platforms return true here, but OpenRateDialog has no branch for them, so calling
	/// it in the editor opens nothing.
	/// </summary>
	public static bool CanShowRateApp(){
        if (Application.platform == RuntimePlatform.OSXEditor
            || Application.platform == RuntimePlatform.WindowsEditor
            || Application.platform == RuntimePlatform.IPhonePlayer
            || Application.platform == RuntimePlatform.Android
            || Application.platform == RuntimePlatform.OSXPlayer)
			return true;
		else
			return false;
	}
	
	public static void OpenRateDialog(){
		// The platform checks are separate ifs, but each one tests a different platform value, so
		// at most one of them runs per call.
		if( Application.platform == RuntimePlatform.IPhonePlayer )
		{
			OpenRateDialogIOS(PrefMgr.GetAppIdIOS());
		}
		
		if(Application.platform == RuntimePlatform.Android)
		{
			OpenRateDialogAndroid(PrefMgr.GetAppName());
		}			

		if( Application.platform == RuntimePlatform.OSXPlayer )
		{
			OpenRateDialogOSX(PrefMgr.GetAppIdOSX());
		}
	}

	private static void OpenRateDialogOSX(string appId){
		string storeLink = "macappstore://itunes.apple.com/app/id" + appId;
		Application.OpenURL(storeLink);
	}

	private static void OpenRateDialogIOS(string appId){
		string storeLink = "itms-apps://ax.itunes.apple.com/WebObjects/MZStore.woa/wa/viewContentsUserReviews?type=Purple+Software&id="+appId;
		Application.OpenURL(storeLink);
	}
	
	private static void OpenRateDialogMetro(string PackageFamilyName){
		string storeLink = "ms-windows-store:REVIEW?PFN="+PackageFamilyName;
		Application.OpenURL(storeLink);
	}
	
	private static void OpenRateDialogAndroid(string appName){
        // Returns early when not on Android, before any Java class is created.
        if (Application.platform != RuntimePlatform.Android)
			return;
		
		// A store value other than the three listed opens nothing.
		switch( PrefMgr.GetAndroidStore() )
		{
			case PrefMgr.AndroidStore.GooglePlay:
				OpenRateDialogAndroidGooglePlay(appName);
				break;
			case PrefMgr.AndroidStore.Amazon:
				OpenRateDialogAndroidAmazon(appName);
				break;
			case PrefMgr.AndroidStore.AndroidPit:
				OpenRateDialogAndroidAndroidPit(appName);
				break;
		}
	}
	
	private static void OpenRateDialogAndroidGooglePlay(string appName){
		AndroidStartActionViewActivity("market://details?id=" + appName);
	}
	
	private static void OpenRateDialogAndroidAmazon(string appName){
		AndroidStartActionViewActivity("http://www.amazon.com/gp/mas/dl/android?p="+appName);
	}
	
	private static void OpenRateDialogAndroidAndroidPit(string appName){
		AndroidStartActionViewActivity("appcenter://package/"+appName);
	}
	
	private static void AndroidStartActionViewActivity(string uri){
		// Each Java proxy sits in a using block, so it is released after startActivity runs.
		using (AndroidJavaClass unity = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
		using (AndroidJavaClass intentClass = new AndroidJavaClass("android.content.Intent"))
		using (AndroidJavaClass uriClass = new AndroidJavaClass("android.net.Uri"))
		using (AndroidJavaObject currentActivity = unity.GetStatic<AndroidJavaObject>("currentActivity"))
		using (AndroidJavaObject uriObject = uriClass.CallStatic<AndroidJavaObject>("parse", uri))
		using (AndroidJavaObject intentObject = new AndroidJavaObject("android.content.Intent", "android.intent.action.VIEW", uriObject))
		{
			currentActivity.Call("startActivity", intentObject);
		}
	}
}
