/*
 * Forwards string messages to static delegates. Each protected handler passes its argument to the
 * matching static Action, and it skips the call when nothing is subscribed. The delegates are
 * static, so every instance of this component shares one set of subscribers.
 */
using UnityEngine;

public class EllatecPluginEventListener : MonoBehaviour {

	/// <summary>
	/// Callers subscribe by assigning a handler or adding one with +=. A null field means there is
	/// no listener.
	/// </summary>
	public static System.Action<string> _EventLoginSuccess;
	public static System.Action<string> _EventLoginFail;
	public static System.Action<string> _EventGetUserInfoSuccess;
	public static System.Action<string> _EventGetUserInfoFail;
	public static System.Action<string> _EventUnityLog;
	public static System.Action<string> _EventPurchaseComplete;
	public static System.Action<string> _EventPurchaseFail;
	public static System.Action<int> _EventAlertDialogYes;
	public static System.Action<int> _EventAlertDialogNo;
	
	protected void LoginSuccess(string auth)
	{
		if( _EventLoginSuccess != null )
			_EventLoginSuccess(auth);
	}
	protected void LoginFail(string msg)
	{		
		if( _EventLoginFail != null )
			_EventLoginFail(msg);
	}
	
	protected void GetUserInfoSuccess(string jsonData)
	{	
		if( _EventGetUserInfoSuccess != null )
			_EventGetUserInfoSuccess( jsonData );
	}
	
	protected void GetUserInfoFail(string jsonData)
	{		
		if( _EventGetUserInfoFail != null )
			_EventGetUserInfoFail( jsonData );
	}
	
	protected void UnityLog(string msg)
	{
		if( _EventUnityLog != null )
			_EventUnityLog(msg);
	}
	protected void PurchaseComplete(string jsonData)
	{
		if( _EventPurchaseComplete != null )
			_EventPurchaseComplete(jsonData);
	}	
		protected void PurchaseFail(string productid)
	{
		if( _EventPurchaseFail != null )
			_EventPurchaseFail(productid);
	}	


	/// <summary>
	/// The index arrives as text and is parsed before the null check. For example, "7" reaches
	/// subscribers as 7, while null or non-numeric text makes int.Parse throw even when nobody is
	/// subscribed.
	/// </summary>
	protected void AlertDialogY(string uniqueindex)
	{
		int unique =  int.Parse(uniqueindex);
		if( _EventAlertDialogYes != null )
			_EventAlertDialogYes(unique);
	}	
	
	
	/// <summary>
	/// This uses the same parsing as AlertDialogY, so one index string gives the same int to the
	/// yes or no delegate.
	/// </summary>
	protected void AlertDialogN(string uniqueindex)
	{
		int unique =  int.Parse(uniqueindex);
		if( _EventAlertDialogNo != null )
			_EventAlertDialogNo(unique);
	}	
}
