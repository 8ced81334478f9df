/*
 * Wraps the Android offer wall plugin in static methods, so any game script can open walls,
 * banners and interstitials, report actions and move earned currency without holding a reference.
 * A static constructor runs once, before the first use of any member, and on Android caches the
 * Unity player class, the current activity and the plugin instance. Each method then forwards a named Java call
 * to that instance, nearly always passing the activity, and does nothing off Android. Results that
 * take time reach the game through the handler component's string callbacks. The exception is
 * transferBalanceAndReturn, which blocks and fills the shared balance list itself.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;

///<description>
/// Static bridge to the Android offer wall plugin. Every call is only forwarded to the plugin when running on Android.
/// 
/// : MonoBehaviour : Just means that this is a class that extends MonoBehaviour (You gotta let C# know what this class extends/is. All custom classes will
///                   be C#, however, when writing custom classes for Unity, keep in mind that you have to inherit from MonoBehaviour to gain access
///                   to the Unity made class)
/// </description>
public class W3iCore_Android : MonoBehaviour
{
	//AndroidJavaObject - Used to store the Plugin Object (The publisher must create a plugin, in this case, W3iPublisherUnity)
	private static AndroidJavaObject instance;
	
	//AndroidJavaClass - Used to store the plugin class, from which the plugin instance is fetched
	private static AndroidJavaClass publisherPlug;
	
	//AndroidJavaClass - Used to store the java class (UnityPlayer in this case) - Unity has a custom java class for running android apps
	public static AndroidJavaClass jc;
	
	//AndroidJavaObject - Used to store the current Android activity
	public static AndroidJavaObject currentAct;
	
	//List<> - Used to store a list of the AndroidJavaObjects to be converted into the Balance class
	public static List<AndroidJavaObject> W3iBalance;
	
	//AndroidJavaObject - Used for ease of access in the conversion of the W3iBalance to the balance
	public static AndroidJavaObject[] myBalance;
	
	//List<Balance> : A list of the Balance Objects (You can have multiple balance's from the W3i Portal)
	public static List<Balance_Android> balance;
	
	//This is the static constructor for this class
	//It fetches the plugin classes, the current activity and the plugin instance
	static W3iCore_Android()
	{	
		/*
		 * To get this working, the easiest way is to create another plugin and use this code, however, change "com.w3i.offerwall.W3iPublisherUnity"
		 * below for the location of your plugin. For this to work, you gotta name it sommething else other then "com.w3i.offerwall.W3iPublisherUnity" and also change
		 * the location of the getInstance()
		 */
		if ( Application.platform == RuntimePlatform.Android )
		{		
			publisherPlug = new AndroidJavaClass("com.w3i.offerwall.W3iPublisherUnity");
			jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
			// The activity comes from the static currentActivity field of the Unity player class, and
			// most plugin calls below receive it as their context.
			currentAct = jc.GetStatic<AndroidJavaObject>("currentActivity");

			//Used for console messages
			Debug.Log( "W3iCore - Created" );
			Debug.Log( "W3i - currentActivity: " + currentAct.ToString() );
			
			// The Java classes, the activity and the plugin instance are fetched only on Android and
			// stay null elsewhere, which is why every method below checks the platform before using them.
			instance = publisherPlug.CallStatic<AndroidJavaObject>("getInstance");
		}
	}

	//Initializes the plugin with the app and publisher details
	public static void initialization( int appId, string disName, string packName, string pubID, bool log )
	{
		if ( Application.platform == RuntimePlatform.Android )
		{
			Debug.Log("W3i - Initialization called");
			// The values are forwarded in this order after the activity, so the Java init method
			// must accept that same parameter list.
			instance.Call("init", currentAct, appId, disName, packName, pubID);
		}
	}
	
	//Used to redeem currency that has been not redeemed
	public static void redeemCurrency( )
	{
		if ( Application.platform == RuntimePlatform.Android )
			instance.Call("redeemCurrency", currentAct, true);
	}

	//Used to initiate a balance check. When it is done, INFORM is called and notifies the player if they have something to redeem
	//You can then call redeemCurrency to redeem it (There is overloaded method to check using transferBalance)
	//REALLY ONLY USE UNTIL YOU DO A PROPER TRANSFER BALANCE
	public static void checkBalances( )
	{
		if ( Application.platform == RuntimePlatform.Android )
		{
			instance.Call("checkBalances", currentAct);
		}
	}
	
	//Used to transfer balances. When done, it calls BALANCETRANSFERRED and returns the JSON String. This is a Listener Method. We 
	//will then ask the phone to check for the balance and receive it then. Alternatively, you can use the version and have it returned
	//directly, however, the plugin doesn't allow for a long enough timeout in my tests, so I recommend using the Listener setup
	//Check for a complete balance transfer
	public static void transferBalances( bool show )
	{
		if ( Application.platform == RuntimePlatform.Android )
		{
			// The old list is emptied rather than replaced, and if it was never created it stays
			// null. This path does not refill it, because new balances arrive later as JSON
			// through the handler's balanceTransfered.
			if( balance != null)
				balance.Clear();
	
			// show is passed straight through, and this call hands back no result.
			instance.Call("transferBalances", currentAct, show);
		}
}
	
	public static void transferBalanceAndReturn( bool show )
	{
		if ( Application.platform == RuntimePlatform.Android )
		{
			// Unlike transferBalances, this path creates the list when it is missing, because it
			// fills the list below.
			if( balance != null)
				balance.Clear();
			else
				balance = new List<Balance_Android>();
			
			//By using transferBalancesAndReturn you are waiting on the code to run server side. This may freeze the appliation for too long if the server decides
			//to take a while. The reason I defined this was to show that it does exist, however, we would rather broadcast a inform and catch it with the
			//custom plugin
			// The bridge returns a Java list only as a plain object, so its items are read one by one.
			AndroidJavaObject javaList = instance.Call<AndroidJavaObject>("transferBalancesAndReturn", currentAct, show);
			W3iBalance = new List<AndroidJavaObject>();
			for( int i = 0; javaList != null && i < javaList.Call<int>("size"); i++ )
				W3iBalance.Add( javaList.Call<AndroidJavaObject>("get", i) );
			
			//For every object in the list we have to convert it to our type for easier manipulation
			foreach( AndroidJavaObject each in W3iBalance )
			{
				//Adds each converted balance object to the balance List -> Which we can operate on and do cool Unity stuff with
				balance.Add( new Balance_Android( each ) );
			}
		}
	}
	
	//This is for manual mode
	//Saying the game was ran
	public static void appWasRun( int appId )
	{
		if ( Application.platform == RuntimePlatform.Android )
			instance.Call("appWasRun", appId);
	}
	
	//Used when in manual mode to say that the user completed an action
	public static void actionTaken( int actionId )
	{
		if ( Application.platform == RuntimePlatform.Android )
			instance.Call("actionTaken", actionId );
	}
	
	//Used within the wall interactions
	//Shows the offer wall (both types)
	public static void showOfferWall()
	{
		if ( Application.platform == RuntimePlatform.Android )
			instance.Call("showOfferWall", currentAct);
	}
	
	//Used within the wall interactions
	//Shows the incented offer wall
	public static void showIncentOfferWall()
	{
		if ( Application.platform == RuntimePlatform.Android )
			instance.Call("showIncentOfferWall", currentAct);
	}
	
	//Used within the wall interactions
	//Shows the non-incented offer wall
	public static void showNonIncentOfferWall()
	{
		if ( Application.platform == RuntimePlatform.Android )
			instance.Call("showNonIncentOfferWall", currentAct);
	}
	
	//Non-Incented Banner
	public static void showNonIncentedBanner()
	{
		if ( Application.platform == RuntimePlatform.Android )
			instance.Call("showNonIncentedBanner", currentAct);
	}
	
	//Removes the non-incented banner
	public static void removeNonIncentedBanner()
	{
		if ( Application.platform == RuntimePlatform.Android )
			instance.Call("removeBanner", currentAct);
	}
	
	//Non-Incented Interstitial 
	//Gets a featured offer
	public static void getFeaturedOffer()
	{
		if ( Application.platform == RuntimePlatform.Android )
			instance.Call("getFeaturedOffer", currentAct);
	}
	
	//Shows the cached featured offer
	public static void showCachedFeaturedOffer()
	{
		if ( Application.platform == RuntimePlatform.Android )
			instance.Call("showCachedFeaturedOffer", currentAct);
	}
	
	//Shows the featured offer
	public static void showFeaturedOffer()
	{
		if ( Application.platform == RuntimePlatform.Android )
			instance.Call("showFeaturedOffer", currentAct);
	}
	
	//Shows the non-incented interstitial
	public static void showInterstitial()
	{
		if ( Application.platform == RuntimePlatform.Android )
			instance.Call("showNonIncentedInterstitial", currentAct);
	}
	
	//User Upgrade
	//Upgrades the specific app with specific requisites
	public static void upgradeApp( string currency, int amount )
	{
		if ( Application.platform == RuntimePlatform.Android )
			instance.Call("upgradeApp", currentAct, currency, amount);
	}
	
	//User Rating
	//Reviews the specific app with specific requisites
	public static void rateApp(string currency, int amount)
	{
		if ( Application.platform == RuntimePlatform.Android )
			instance.Call("rateApp", currentAct, currency, amount);
	}
	
	//Complex Offer Types
	public static void showComplexVideoOffer (string videoUrl, string actionUrl, string currency, long offerId)
	{
		if ( Application.platform == RuntimePlatform.Android )
			instance.Call("showComplexVideo", currentAct, videoUrl, actionUrl, currency, offerId);
	}

}
