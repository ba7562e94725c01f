/*
 * Exercises the plugin manager from an on-screen test panel drawn with Unity's immediate-mode GUI.
 * OnEnable attaches handlers to the listener's static events and OnDisable detaches them. Each
 * handler writes lines into a shared log that holds at most ten entries and is shown in a scroll
 * view along the top. The Mode button increments m_Mode, whose parity picks the button page: odd
 * shows login, user-info and purchase buttons, and even shows Facebook, dialog and tracking
 * buttons. Start begins the GA session and OnApplicationQuit ends it.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Reflection;

public class EllatecPluginSample : MonoBehaviour {
	/// <summary>
	/// Set only by OnInitComplete. Until then the FB login and PublishInstall buttons are not
	/// drawn.
	/// </summary>
	bool isFBInit;
	/// <summary>
	/// Starts at 0, so the even page is shown first.
	/// </summary>
	int m_Mode;
	/// <summary>
	/// Incremented before each dialog, so the first dialog gets index 1.
	/// </summary>
	int m_MessageBoxID;

	public string m_Auth;
	
	public static Vector2 vScrollPosition = Vector2.zero;
    /// <summary>
    /// Static, so every instance of this component appends to and draws the same log.
    /// </summary>
    private static List<string> logList = new List<string>();
	
	static Facebook.FacebookDelegate gk;

	void Start () {
		EllatecPluginManager.GA.Initialize("ellatec_sample", "1.3");
		EllatecPluginManager.GA.StartSession("test-001");
	}

	void OnApplicationQuit(){
		EllatecPluginManager.GA.EndSession();
	}

	void Update() {

	}

	/// <summary>
	/// The events are static and keep delegates to this instance. The matching removals in
	/// OnDisable stop a disabled or destroyed panel from still receiving them.
	/// </summary>
	void OnEnable()
	{
		EllatecPluginEventListener._EventLoginSuccess += EventLoginSuccess;
		EllatecPluginEventListener._EventLoginFail += EventLoginFail;
		
		EllatecPluginEventListener._EventGetUserInfoSuccess += EventGetUserInfoSuccess;
		EllatecPluginEventListener._EventGetUserInfoFail += EventGetUserInfoFail;
		
		EllatecPluginEventListener._EventUnityLog += EventUnityLog;
		
		EllatecPluginEventListener._EventPurchaseComplete += EventPurchaseComplete;
		EllatecPluginEventListener._EventPurchaseFail += EventPurchaseFail;

		EllatecPluginEventListener._EventAlertDialogYes += EventAlertDialogYes;
		EllatecPluginEventListener._EventAlertDialogNo += EventAlertDialogNo;

	}
	
	void OnDisable()
	{
		EllatecPluginEventListener._EventLoginSuccess -= EventLoginSuccess;
		EllatecPluginEventListener._EventLoginFail -= EventLoginFail;
		
		EllatecPluginEventListener._EventGetUserInfoSuccess -= EventGetUserInfoSuccess;
		EllatecPluginEventListener._EventGetUserInfoFail -= EventGetUserInfoFail;	

		EllatecPluginEventListener._EventUnityLog -= EventUnityLog;	
		
		EllatecPluginEventListener._EventPurchaseComplete -= EventPurchaseComplete;
		EllatecPluginEventListener._EventPurchaseFail -= EventPurchaseFail;	

		EllatecPluginEventListener._EventAlertDialogYes -= EventAlertDialogYes;
		EllatecPluginEventListener._EventAlertDialogNo -= EventAlertDialogNo;

	}


	void OnGUI(){	
		int modex = m_Mode % 2;
		
		// Controls start at y 350, just below the 340-pixel-tall log view. On the odd page,
		// buttons are 120 by 40 and step 50 down and 130 across.
		Rect rect = new Rect(10,350,80,80);
		if (modex == 1) {
			rect.width = 120; rect.height=40;
			if(GUI.Button(rect, "LogIn")) {
				Log("LogIn");
				EllatecPluginManager.instance.LogIn ();
			}
			
			rect.y += 50;
			if(GUI.Button(rect, "GetUserInfo")) {
				Log("GetUserInfo");
				EllatecPluginManager.instance.GetUserInfo();
			}
			
			rect.x += 130; rect.y=350;
			
			if(GUI.Button(rect, "GASH")) {
				EllatecPluginManager.instance.Purchase( EllatecPluginManager.ePrucahseType.GASH, "30 M幣 ", 30);
			}
			
			rect.x += 130;rect.y=350; 
			// One button per catalog entry, 50 pixels apart. The nine entries fill y 350 to 750 in
			// the third column.
			for (int i =0; i < EllatecPluginManager.PURCHASE_ITEM_ANDROID.Count ; i++) {
				if(GUI.Button(rect, EllatecPluginManager.PURCHASE_ITEM_ANDROID[i]._ProductID)) {
					EllatecPluginManager.instance.Purchase( EllatecPluginManager.ePrucahseType.GOOGLE, 
						                                   EllatecPluginManager.PURCHASE_ITEM_ANDROID[i]._ProductID, 
						                                   EllatecPluginManager.PURCHASE_ITEM_ANDROID[i]._Count );
				}
				rect.y +=50;
			}
			
			rect.x += 130; rect.y=350;
			if(GUI.Button(rect, "kog_gg_test0")) {
				EllatecPluginManager.instance.Purchase( EllatecPluginManager.ePrucahseType.GOOGLE, "kog_gg_test0", 1);
			}
		}
		
				
		if (modex == 0) {
			// The rect is still 80 by 80 from above, and x steps 100 per button. FB init sits at x
			// 110. With isFBInit set, FB login goes at 210, PublishInstall at 310 and the popup at
			// 410; otherwise the popup takes 210.
			rect.x += 100;
			if(GUI.Button(rect, " FB init")) {
				Log("FB init");
				CallFBInit();
			}
			
			if (isFBInit == true) {
				rect.x += 100;
				if(GUI.Button(rect, "FB login")) {
					Log("FB login");
					FB.Login(string.Empty);
				}
				
				rect.x += 100;
				if (GUI.Button(rect, "PublishInstall")){
					Log("FB PublishInstall");
					FB.PublishInstall(delegate(FBResult res) {
						UnityEngine.Debug.Log(res.Text);
					});
				}
			}
	
			rect.x += 100;
			if(GUI.Button(rect, " message popup")) {
				m_MessageBoxID++;
				EllatecPluginManager.ShowAlertDialog(m_MessageBoxID, "title","message","y","n");
			}
			
			
			// Starts a new row 100 pixels lower at the left edge, so the two tracking rows land at
			// y 450 and 550.
			rect.x = 10; rect.y += 100;
			if(GUI.Button(rect, "MAT Initialize")) {
				Log("MAT Initialize");
				EllatecPluginManager.MAT.Initialize();
			}
			
			rect.x += 100;
			if(GUI.Button(rect, "MAT Login")) {
				Log("MAT Login");
				EllatecPluginManager.MAT.Login("1", "name");
			}
			
			rect.x += 100;
			if(GUI.Button(rect, "MAT Purchase")) {
				Log("MAT Purchase");
			}

			rect.x = 10; rect.y += 100;
			if(GUI.Button(rect, "appsflyer")) {
				Log("appsflyer");
				EllatecPluginManager.APPSFLYER.TrackAppLaunch();
			}

			rect.x += 100;
			if(GUI.Button(rect, "StartKuAD")) {
				Log("StartKuAD");
				EllatecPluginManager.KUAD.StartKuAD();
			}

			rect.x += 100;
			if(GUI.Button(rect, "StartHodo")) {
				Log("StartHodo");
				EllatecPluginManager.HODO.StartHODoTracking();
			}
		}
		
		
		// Placed 100 pixels in from the right edge and drawn on both pages.
		if (GUI.Button (new Rect ((Screen.width - 100), 10, 80, 80), "Mode")) {
			m_Mode++;
		}
		if (GUI.Button (new Rect ((Screen.width - 100), 100, 80, 80), "Quit")) {
			Application.Quit();
		}
		
		Rect logRect = new Rect(20, 0, Screen.width -100, 38);
		// GUIStyle is a reference type, so these settings change the skin's shared box style
		// rather than a copy.
		GUIStyle sbox = GUI.skin.box;
		sbox.alignment = TextAnchor.MiddleLeft;
		sbox.fontSize = 20;
        // Content height matches the 40-pixel step per entry, so ten entries give 400 pixels
        // against a 340-pixel view.
        vScrollPosition = GUI.BeginScrollView(new Rect(10, 0, Screen.width - 20, 340), vScrollPosition, new Rect(0, 0, Screen.width - 50, logList.Count * 40));
        foreach (string log in logList)
        {
            GUI.Box(logRect, log, sbox);
            logRect.y += 40;
        }
		GUI.EndScrollView();
	}	
	
	void CallFBInit() {
		FB.Init(OnInitComplete);
	}
	
	void OnInitComplete() {
		isFBInit = true;
	}	
	
	/// <summary>
	/// Once more than ten entries are held, the oldest are dropped first. The scroll offset is then
	/// set to Count times 40, the end of the content.
	/// </summary>
	public static void Log(string log){
		print (log);
		logList.Add(log);
		while (logList.Count > 10)
		{
			logList.RemoveAt(0);
		}
        vScrollPosition.y = logList.Count * 40;
	}

	void EventLoginSuccess(string auth){
		m_Auth = auth;
		// GetCurrentMethod names the running handler. Each event therefore adds two log lines, the
		// handler name and then its payload, using two of the ten slots.
		Log (MethodBase.GetCurrentMethod ().Name);
		Log (auth);
	}
	
	void EventLoginFail(string msg){
		Log (MethodBase.GetCurrentMethod ().Name);
		Log (msg);
	}
	
	void EventLoginException(string msg){
		Log (MethodBase.GetCurrentMethod ().Name);
		Log (msg);
	}
	void EventGetUserInfoSuccess(string jsonData){
		Log (MethodBase.GetCurrentMethod ().Name);
		Log (jsonData);
	}

	void EventGetUserInfoFail(string jsonData){
		Log (MethodBase.GetCurrentMethod ().Name);
		Log (jsonData);
	}
	
	void EventGetUserInfoException(string msg){
		Log (MethodBase.GetCurrentMethod ().Name);
		Log (msg);
	}
	
	void EventUnityLog(string msg){
		Log(msg);
	}	
	
	void EventPurchaseComplete(string jsonData){
		Log (MethodBase.GetCurrentMethod ().Name);
		Log (jsonData);
	}
	void EventPurchaseFail(string jsonData){
		Log (MethodBase.GetCurrentMethod ().Name);
		Log (jsonData);
	}

	void EventAlertDialogYes(int uid) {
		Log (MethodBase.GetCurrentMethod ().Name);
		Log (uid.ToString());
	}

	void EventAlertDialogNo(int uid) {
		Log (MethodBase.GetCurrentMethod ().Name);		
		Log (uid.ToString());
	}
}
