/*
 * Static entry points for login, user info, purchases, tracking startup and alert dialogs. Each
 * method, and the static constructor, first checks Application.platform and returns at once when
 * the app is not running on Android.
 */
using UnityEngine;

public class EllatecPluginAndroid
{

	public static AndroidJavaObject _plugin;
	/// <summary>
	/// The static constructor runs once, before the class is first used, and applies the same
	/// platform guard as the methods.
	/// </summary>
	static EllatecPluginAndroid ()
	{
		if (Application.platform != RuntimePlatform.Android)
			return;
		
	}
	public static void Initialize( string reciveObjectName, string iabKey )
	{
		if (Application.platform != RuntimePlatform.Android)
			return;
		
	}
	public static void LogIn()
	{
		if (Application.platform != RuntimePlatform.Android)
			return;
		
	}
	public static void GetUserInfo()
	{
		if (Application.platform != RuntimePlatform.Android)
			return;
		
	}
	
	public static void PurchaseGoogle(string productid, int point )
		
	{
		if (Application.platform != RuntimePlatform.Android)
			return;
		
	}
	public static void PurchaseGash(string productid,int point)
	{
		if (Application.platform != RuntimePlatform.Android)
			return;
		
	}
	
	public static void StartKuAD(string applicationID,string apiKey)
	{
		if (Application.platform != RuntimePlatform.Android)
			return;
		
	}	
	public static void StartHODoTracking(string trackingcode)
	{
		if (Application.platform != RuntimePlatform.Android)
			return;
		
	}
	/// <summary>
	/// The button labels are passed as separate strings, and uniqueIndex is an int.
	/// </summary>
	public static void ShowAlertDialog(int uniqueIndex , string title , string msg , string y_btn_msg ,string n_btn_msg)
	{
		
		if (Application.platform != RuntimePlatform.Android)
			return;	
	}

	public static void Dispose()
	{
		if (Application.platform != RuntimePlatform.Android)
			return;
		
	}
}
