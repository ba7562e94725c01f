/*
 * Wraps a native plugin bridge behind one persistent Unity manager object. The instance getter
 * finds or creates the manager. Its Awake keeps the manager across scene loads, finds or creates
 * an EllatecPluginEventListener, and passes that listener's name with IAB_KEY to
 * EllatecPluginAndroid.Initialize. The login, user-info, purchase and alert-dialog methods forward
 * to EllatecPluginAndroid and return nothing, so callers read results from the listener's events.
 * Nested static classes group the tracking and social calls, and UpdateString writes an apiKey
 * string into an XML resources file.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Xml;

public class EllatecPluginManager  : MonoBehaviour {
	public enum eMarkType
	{
		APK_GOOGLE_PLAY,
		APK_ELLATEC,
		IPA_APP_STORE,
	}		
	
	public const string API_KEY_APK_GOOGLE_PLAY = "YOUR_API_KEY_APK_GOOGLE_PLAY";
	public const string SECRET_KEY_APK_GOOGLE_PLAY = "YOUR_SECRET_KEY_APK_GOOGLE_PLAY";
	
	public const string API_KEY_APK_ELLATEC = "YOUR_API_KEY_APK_STORE";
	public const string SECRET_KEY_APK_ELLATEC = "YOUR_SECRET_KEY_APK_STORE";	
	
	public const string API_KEY_IPA_APP_STORE = "YOUR_API_KEY_IPA_APP_STORE";
	public const string SECRET_KEY_IPA_APP_STORE = "YOUR_SECRET_KEY_IPA_APP_STORE";		
	
	public const string IAB_KEY ="YOUR_IAB_PUBLIC_KEY";
	
	/// <summary>
	/// Cached manager. Unity's overloaded null check also treats a destroyed component as null, so
	/// after destruction the getter looks the manager up again or rebuilds it.
	/// </summary>
	static EllatecPluginManager s_this;
	
	public static EllatecPluginManager instance {
		get {
			if (null == s_this) {
				// An existing manager in the scene is reused before a new one is made.
				// AddComponent below runs the new component's Awake at once, so the listener
				// exists before the getter returns.
				s_this = GameObject.FindObjectOfType(typeof(EllatecPluginManager)) as EllatecPluginManager;
			}
			
			if (null == s_this) {
				GameObject obj = new GameObject(typeof(EllatecPluginManager).Name);
				s_this = obj.AddComponent<EllatecPluginManager>();
			}
			
			return s_this;
		}
	}
	
	EllatecPluginEventListener listener;
	
	#region unity base 	
	void Awake()
	{
		// Keeps the manager's GameObject across scene loads. The listener created below is
		// parented to it, so the listener survives too.
		DontDestroyOnLoad (this);
		CreateListener ();
	}
	
	void Start()
	{
	}
	
	void Update()
	{
		
	}
	#endregion

	void CreateListener()
	{
		if (null == listener) {
			// A listener found in the scene is used as is and is not reparented under the manager.
			listener = GameObject.FindObjectOfType(typeof(EllatecPluginEventListener)) as EllatecPluginEventListener;
		}
		
		if (null == listener ) {
			GameObject obj = new GameObject(typeof(EllatecPluginEventListener).Name);
			obj.transform.parent = transform;
			listener	= obj.AddComponent<EllatecPluginEventListener>();
		}
		
		// Initialize gets the listener GameObject's name. That is the type name when the listener
		// is created here, but whatever name a found listener already carries.
		EllatecPluginAndroid.Initialize (listener.name, EllatecPluginManager.IAB_KEY);
	}
	
	#region ellatec plugin 
	public void LogIn()
	{
		EllatecPluginAndroid.LogIn ();
	}
	
	public void GetUserInfo()
	{
		EllatecPluginAndroid.GetUserInfo ();
	}
	
	public enum ePrucahseType {
		GOOGLE,
		GASH,
		IAB
	}
	
	public class PurcahseItem{
		public string _ProductID;
		public int	_Count;
		public PurcahseItem(string pid, int cnt){
			_Count = cnt;
			_ProductID = pid;
		}
	}
	
	/// <summary>
	/// The sample turns this catalog into one button per entry, in list order. Each _Count is sent
	/// as the point argument of Purchase.
	/// </summary>
	public static List<PurcahseItem>  PURCHASE_ITEM_ANDROID = new List<PurcahseItem>(){
		new PurcahseItem("kog_gg_0001", 30),
		new PurcahseItem("kog_gg_0002", 60),
		new PurcahseItem("kog_gg_0003", 90),
		new PurcahseItem("kog_gg_0004", 150),
		new PurcahseItem("kog_gg_0005", 300),
		new PurcahseItem("kog_gg_0006", 550),
		new PurcahseItem("kog_gg_0010", 1000),
		new PurcahseItem("kog_gg_0008", 1700),
		new PurcahseItem("kog_gg_0009", 3300),
	};

	public static List<PurcahseItem>  PURCHASE_ITEM_IOS = new List<PurcahseItem>(){
		new PurcahseItem("kog_ios_0001", 30),
		new PurcahseItem("kog_ios_0002", 60),
		new PurcahseItem("kog_ios_0003", 90),
		new PurcahseItem("kog_ios_0004", 150),
		new PurcahseItem("kog_ios_0005", 300),
		new PurcahseItem("kog_ios_0006", 550),
		new PurcahseItem("kog_ios_0007", 1000),
		new PurcahseItem("kog_ios_0008", 1700),
		new PurcahseItem("kog_ios_0009", 3300),
	};

	/// <summary>
	/// Only GOOGLE and GASH reach the plugin. IAB, or any other value, matches no case, and the
	/// call returns without effect.
	/// </summary>
	public void Purchase( ePrucahseType type, string productid, int point)
	{
		switch (type) {
		case ePrucahseType.GOOGLE :
			EllatecPluginAndroid.PurchaseGoogle (productid, point);
			break;
		case ePrucahseType.GASH :
			EllatecPluginAndroid.PurchaseGash (productid, point);
			break;
		}
	}

	/// <summary>
	/// Static, so it reaches the plugin without going through instance and never creates the
	/// manager or listener itself.
	/// </summary>
	public static void ShowAlertDialog(int uniqueIndex, string title, string msg, string y_btn_msg, string n_btn_msg)
	{
		EllatecPluginAndroid.ShowAlertDialog (uniqueIndex, title, msg
		                   , y_btn_msg, n_btn_msg);
	}
	
	
	#endregion
	
	#region GA
	/// <summary>
	/// All four methods have empty bodies, so these calls have no effect in this code.
	/// </summary>
	public class GA {	
		
		protected static string TRACKING_ID = "YOUR_GA_TRACKING_ID";

		public static void Initialize(string appname, string version){
		}
		
		public static void StartSession(string userid){
		}
		
		public static void EndSession(){
		}
		
		public static void Tracking(string evtType, string evtName, string evtLabel, int evtValue){
		}
	}
	#endregion
	
	#region MAT
	
	public class MAT {
		protected static string ADVERTISER_ID = "YOUR_MAT_ADVERTISER_ID";
		protected static string CONVERSION_KEY = "YOUR_MAT_CONVERSION_KEY";
		
		/// <summary>
		/// Init runs on every call, and the PlayerPrefs flag tells a first run from later ones. On
		/// the first run GetInt returns the default 0, so the flag is set to 1 and SetExistingUser
		/// is not called. Any later run reads 1 and calls SetExistingUser(true).
		/// </summary>
		public static void Initialize(){
			MATBinding.Init(ADVERTISER_ID, CONVERSION_KEY);
			if (PlayerPrefs.GetInt("MAT_EXISTING_USER", 0) != 0) {
				MATBinding.SetExistingUser(true);
			} else {
				PlayerPrefs.SetInt("MAT_EXISTING_USER", 1);
			}
		}
		
		public static void MeasureSession() {
			MATBinding.MeasureSession();
		}

		public static void Login(string userid, string username){
            MATBinding.SetUserId(userid);
			MATBinding.SetUserName(username);
			MATBinding.MeasureAction("login");
		}

		public static void MeasureActionWithRefId(string action, string refid){
			MATBinding.MeasureActionWithRefId(action, refid);
		}
	}
	
	#endregion
	
	#region appsflyer
	public class APPSFLYER {
		protected static string TRACKING_ID = "YOUR_APPSFLYER_DEV_KEY";
		protected static string APPLE_ID = "1"; // Ios Only

		public static void TrackAppLaunch(){
		}
	}
	
	#endregion
	
	#region fb
	public class FACEBOOK {
		public static void Initialize(){
			FB.Init(OnInitComplete);
		}

		static void OnInitComplete() {
		}

		public static void Login(){
			FB.Login(string.Empty);
		}
	}
	#endregion

	#region KUAD
	public class KUAD {
		protected static string KUAD_APPLICATION_ID = "YOUR_KUAD_APPLICATION_ID";
		protected static string KUAD_API_KEY = "YOUR_KUAD_API_KEY";
		
		public static void StartKuAD(){
		}
	}
	#endregion
	#region HODO
	public class HODO {
		protected static string HODO_TRACKING_CODE = "YOUR_HODO_TRACKING_CODE";
		
		public static void StartHODoTracking(){
		}
	}
	#endregion

	/// <summary>
	/// The file needs a resources element directly under the document, or resources is null and the
	/// loop throws. The first direct child string element whose name attribute is apiKey gets
	/// apikey as its text, and later duplicates are left alone. With no match, a new element is
	/// appended after the last child. The file is then overwritten in place.
	/// </summary>
	public static void UpdateString(string fullPath, string apikey) {
		XmlDocument doc = new XmlDocument();
		// With no resolver, Load fetches no external references such as a DTD.
		doc.XmlResolver = null;
		doc.Load (fullPath);

		XmlNode resources = FindChildNode (doc, "resources");
		XmlElement elem = null;
		for (XmlNode child = resources.FirstChild; child != null; child = child.NextSibling) {
			if (child.Name.Equals("string")	&& child is XmlElement && ((child as XmlElement).GetAttribute("name") == "apiKey" )) {
				elem = child as XmlElement;
				break;
			}
		}
		
		if (null == elem) {
			elem = doc.CreateElement ("string");
			elem.SetAttribute("name", "apiKey");
			elem.InnerText = apikey;
			resources.AppendChild(elem);
		} else {
			elem.InnerText = apikey;
		}

		doc.Save (fullPath);

	}
	/// <summary>
	/// Searches direct children only, with a case-sensitive name match. Returns the first hit, or
	/// null if there is none.
	/// </summary>
	static XmlNode FindChildNode(XmlNode parent, string name){
		for (XmlNode child = parent.FirstChild; child != null; child = child.NextSibling) {
			if ( child.Name.Equals (name)) {
				return child;
			}
		}
		return null;
	}
}
