/*
 * Routes every game request through one persistent MonoBehaviour. Request objects that implement
 * IWebData are queued by SendData and posted one at a time to a base address chosen by
 * _ServerType. When the reply's ReturnCode is 1, the parsed reply goes back to the request; other
 * codes go to Error, which shows popups, changes scene or quits. Requests sent with input blocking
 * are also tracked in a second list, and that list drives the UI input lock and the animated
 * connecting label. Static helpers read typed values out of reply dictionaries.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class M2Web : MonoBehaviour {
	#region Server
	public enum eServerType {
		RELEASE			= 0,
		TEST			= 1,
		LIVE_TEST		= 2	
	}
	/// <summary>
	/// PHP_URL reads this each time a request is posted, so a change takes effect from the next
	/// post.
	/// </summary>
	public static eServerType _ServerType = eServerType.RELEASE;
	#endregion
	/// <summary>
	/// Seconds UpdateSession waits before it queues a session extension.
	/// </summary>
	const int SESSION_UPDATE_TIME = 240; //초단위

	const string PHP_URL_RELEASE = "http://203.0.113.10/M2_TWN/M2_Game/";
	const string PHP_URL_TEST = "http://203.0.113.10/M2_TWN_TEST/M2_Game/";
	const string PHP_URL_TWN_LIVE = "http://203.0.113.10/M2_TWN/M2_Game/";

	/// <summary>
	/// When not null, this replaces the release base address, but only for RELEASE; LIVE_TEST still
	/// uses the release constant.
	/// </summary>
	public static string PHP_URL_CONFIG_INFO = null;

	/// <summary>
	/// Uses the build's connect URL with a CDN/ suffix when one is set; otherwise
	/// Debug.isDebugBuild picks the debug or release address.
	/// </summary>
	public static string PHP_CONNECT_URL_CDN {
		get {
			if (BuildInfo._CONNECT_URL != null) return BuildInfo._CONNECT_URL + "CDN/";
            if( Debug.isDebugBuild)
			    return "http://cdn.m2game.example/M2_Asset_TWN/Connect/CDN/";
			else
			    return "http://203.0.113.10/ConnectTWN/CDN/";
		}
	}

	public static string PHP_CONNECT_URL_SERVER {
		get{
			if (BuildInfo._CONNECT_URL != null) return BuildInfo._CONNECT_URL + "Server/";
            if( Debug.isDebugBuild)
			    return "http://cdn.m2game.example/M2_Asset_TWN/Connect/Server/";
			else
			    return "http://203.0.113.10/ConnectTWN/Server/";
		}
	}

	const float CONNECT_TIME = 60f; //60초 이후 에러메세지(HTTP ERROR)

	/// <summary>
	/// Both addresses are built from the instance's PHP_URL, so reading them may create the M2Web
	/// object.
	/// </summary>
	public static string url_req_token { get { return instance.PHP_URL + "Mobage/request_token.php?verifier="; } }
	public static string url_req_temp { get { return instance.PHP_URL + "Mobage/request_temporary_credential.php"; } }
	protected string PHP_URL {
		get {
            // An enum value not listed in the switch falls through to the release address.
            switch (_ServerType) {
            case eServerType.RELEASE:
                if( PHP_URL_CONFIG_INFO != null)
                    return PHP_URL_CONFIG_INFO;
                else
                    return PHP_URL_RELEASE;
            case eServerType.TEST:		return PHP_URL_TEST;		//웹테스트 서버
            case eServerType.LIVE_TEST:	return PHP_URL_RELEASE;		//라이브테스트 서버
            }
            return PHP_URL_RELEASE;
		}
	}

	protected static M2Web s_this = null;

	private static string UPDATE_URL_IOS		= string.Empty;
	private static string UPDATE_URL_AOS		= string.Empty;

	#region Instance/URL
	
	public static string _PushRegistrationID = "1b";

	/// <summary>
	/// Lazy singleton: reuses an M2Web already in the scene, or else creates a new GameObject that
	/// carries one. Awake then marks it DontDestroyOnLoad, so it survives the LoadLevel(1) calls
	/// made by the error handlers.
	/// </summary>
	public static M2Web instance {
		get {
			if (null == s_this) {
				s_this = GameObject.FindObjectOfType(typeof(M2Web)) as M2Web;
			}
			if (null == s_this) {
				GameObject go	= new GameObject(typeof(M2Web).ToString());
				s_this			= go.AddComponent<M2Web>();
			}
			return s_this;
		}
	}
	
	void Awake() {
		//Network 접속 오브젝트 DontDestroy 설정 함으로써 Network Lock 오브젝는 Network 클래스에서 관리하도록 합니다.
		DontDestroyOnLoad(this);
		
		M2_WebInfo.INSTANCE.Ver_Major	= (int)BuildInfo._SERVER_VERSION;
		M2_WebInfo.INSTANCE.Ver_Minor	= BuildInfo._VERSION_CODE;
	}
	
	#endregion
	
	#region ServerTime
	/// <summary>
	/// Seconds since the Unix epoch in UTC, as a decimal string. Convert.ToInt64 rounds to the
	/// nearest whole number, so 90.6 seconds past the epoch gives "91".
	/// </summary>
	public static string s_Time {
		get { return Convert.ToInt64( (DateTime.UtcNow - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalSeconds).ToString(); }
	}
	#endregion
	
	#region ClientVersion
	public static string s_Ver {
		get { return "1"; }
	}
	#endregion
	
	#region SessionUpdate
	/// <summary>
	/// Queues a blocking session delete when the application quits.
	/// </summary>
	void OnApplicationQuit() {
		SendData(new M2Web_Auth.WebSessionDelete(), true);
	}
	
	void OnApplicationPause(bool tf) {
	}

#region Battery
	void Start() {
	}
#endregion  
	
#region NotificationOBSERVER
	/// <summary>
	/// HandleLog receives Unity log messages only while this component is enabled.
	/// </summary>
	void OnEnable() {
		Application.RegisterLogCallback(HandleLog);
	}
	void OnDisable() {
		Application.RegisterLogCallback(null);
	}
#endregion
	/// <summary>
	/// Runs once: it waits, then queues a session extension without blocking input. The extension's
	/// reply calls CheckSeccion again, so the cycle keeps going only while each extension succeeds.
	/// </summary>
	IEnumerator UpdateSession() {
		yield return new WaitForSeconds(SESSION_UPDATE_TIME);
		SendData(new M2Web_Auth.WebSessionExt(), false);
	}
	
	/// <summary>
	/// Restarts the countdown. The coroutine is started by name so that StopCoroutine can find and
	/// stop the running instance by that same name.
	/// </summary>
	public void CheckSeccion() {
		StopCoroutine("UpdateSession");
		StartCoroutine("UpdateSession");
	}
	#endregion
	
	#region Connect
	/// <summary>
	/// While any input-blocking request is outstanding, the label advances one message per fixed
	/// update and wraps; with five messages, frame 4 gives 4 + 1 &gt;= 5, so the next frame is 0.
	/// The label is hidden once the list is empty.
	/// </summary>
	void FixedUpdate() {
		if (_IsConnect) {
			if (null != txtConnecting) {
				if (txtConnecting.IsHidden()) {
					txtConnecting.Hide(false);
				}
				textFrame = (textFrame + 1 >= CONNECTING_MESSAGE.Length) ? 0 : (textFrame + 1);
				txtConnecting.Text = CONNECTING_MESSAGE[textFrame];
			}
		} else {
			if (null != txtConnecting) {
				if (!txtConnecting.IsHidden()) {
					txtConnecting.Hide(true);
				}
			}
		}
	}
	#endregion
	
	public void Init(long memberid) {
		M2_WebInfo.INSTANCE.MemberNO	= memberid;
	}
	/// <summary>
	/// Blocking requests join m_ConnectingList, which turns the UI input lock on. Every request
	/// joins m_SendQueue, and a post starts only when the new request is the sole entry; otherwise
	/// the post already in flight starts it later. For example, sending A and then B gives [A, B],
	/// and only A is posted until its reply arrives.
	/// </summary>
	private void Send(IWebData webdata, bool blockinput) {
		if (blockinput) {
			m_ConnectingList.Add(webdata);
		}
		if (UIManager.Exists()) {
			UIManager.instance._NetworkInput = (m_ConnectingList.Count == 0) ? false : true; 
		}
		
		m_fConnectElapsedTime	= Time.realtimeSinceStartup;
		
		m_SendQueue.Add(webdata);
		if (1 == m_SendQueue.Count) {
			StartCoroutine(SendURL(m_SendQueue[0]));
		}
	}
	/// <summary>
	/// Called when a post finishes. On success the head is removed and the next request is posted,
	/// so [A, B] becomes [B] and B starts before A's reply is parsed. On a transport error the head
	/// stays in the queue and a Yes/No box offers to resend it.
	/// </summary>
	private void Recive(IWebData webdata, bool error) {
		m_ConnectingList.Remove(webdata);
		if (UIManager.Exists()) {
			UIManager.instance._NetworkInput = (m_ConnectingList.Count == 0) ? false : true; 
		}
		
		m_fConnectElapsedTime				= 0;
		
		if (error) {
			UIPopupLoading.SafeHide();
			UIMessagePopup.ShowMessageBox("Network", M2String.To("MSG_SERVER_RECONNECT"), UIMessagePopup.eBoxType.YES_NO, EventWebReconnect);
		} else {
			m_SendQueue.RemoveAt(0);
			if (m_SendQueue.Count > 0) {
				StartCoroutine(SendURL(m_SendQueue[0]));
			}
		}
	}

	/// <summary>
	/// Yes reposts the request still at the head of the queue; No drops every queued request and
	/// loads scene 1.
	/// </summary>
	private void EventWebReconnect(bool tf) {
		if (tf) {
			if (m_SendQueue.Count > 0) {
				StartCoroutine(SendURL(m_SendQueue[0]));
			}
		} else {
			m_SendQueue.Clear();
			EventWebTitle(true);
		}
	}
	#region Error
	/// <summary>
	/// Handles a ReturnCode other than 1: logs the message, then picks a reaction by code. Once the
	/// unregistered flag is set, every later call returns right after logging, so no popup appears
	/// and the loading popup is not hidden.
	/// </summary>
	public static void Error(int errorcode, string msg) {
		GUILog.Log(msg, GUILog.eType.NONE);
		
		if (m_bUnregisterUser) {
			return;
		}
		switch (errorcode) {
		case 90011:
		case 90018:
			//INT	서버 설정 값 잘못됨
		case 10000:			//INT	요청키 값 전송 없음
		case 10002:			//INT	요청키 값 잘못 됨
		case 10003:			//INT	처리 되지 않는 요청 값이 전송됨
		case 1:				//INT	전체 서버 에러
		case 10104:			//INT	유저키(MemberNo) 값 없음
		case 90002:			//INT	로그인 처리가 되지 않은 상태.
			UIMessagePopup.ShowMessageBox("Network", msg, UIMessagePopup.eBoxType.OK, EventWebTitleLogin);
			break;
		case 10303:
			//유저 미가입 상태 - 닉네임 등록 가능
			m_bUnregisterUser = true;
			break;
		case 90010:		//INT	세션 타임 아웃. 로그인을 다시 처리해야 함.
			UIMessagePopup.ShowMessageBox("Network", msg, UIMessagePopup.eBoxType.OK, EventWebReLogin);
			break;
		case 90012:		//INT	중복 로그인
		case 90017:		//INT	계정 정지
			UIMessagePopup.ShowMessageBox("Network", msg, UIMessagePopup.eBoxType.OK, EventWebTitle);
			break;
		case 90019:		//INT	계정 블럭
		case 10001:		//INT	OPEN API SecretKey 값 없음
			UIMessagePopup.ShowMessageBox("Network", msg, UIMessagePopup.eBoxType.OK, EventWebQuit);
			break;
		case 90013:		//INT	버전 체크 실패. 강제 업데이트
			// The message is split on '$'. Part 0 becomes the box text, and any part containing
			// ios: or aos: has its first four characters removed to give the store address, so
			// "aos:abc" becomes "abc". With fewer than three parts, no box is shown.
			string[] temp	= msg.Split('$');
			
			//결과물 업데이트 URL 하드코딩 수정
			if(temp.Length >= 3) {
				
				//Update URL
				foreach(string url in temp) {
					
					if(-1 != url.IndexOf("ios:")) {
						UPDATE_URL_IOS = url.Remove(0, "ios:".Length);
					}
					if(-1 != url.IndexOf("aos:")) {
						UPDATE_URL_AOS = url.Remove(0, "aos:".Length);
					}
				}
				
				UIMessagePopup.ShowMessageBox("New Version", temp[0], UIMessagePopup.eBoxType.OK, EventWebUpdateURL);
			}
			break;
		// Any code not listed shows the raw message in a plain text box.
		default:
			UIMessageBox.ShowMessageText(msg, null);
			break;
		}
		UIPopupLoading.SafeHide();
	}
	
	private static void EventWebQuit(bool tf) {
		if (tf) {
			Application.Quit();
		}
	}
	
	private static void EventWebTitle(bool tf) {
		if (tf) {
			Application.LoadLevel(1);
		}
	}
	
	private static void EventWebTitleLogin(bool tf) {
		if (tf) {
			Application.LoadLevel(1);
		}
	}
	
	/// <summary>
	/// Ignores which button was pressed. Every platform except iPhone opens the Android address,
	/// iPhone opens the iOS one, and the application then quits.
	/// </summary>
	private static void EventWebUpdateURL(bool tf) {
		
		//결과물 업데이트 URL 하드코딩 수정
		if (Application.platform == RuntimePlatform.Android) {
			Application.OpenURL(UPDATE_URL_AOS);
		} else if (Application.platform == RuntimePlatform.IPhonePlayer) {
			Application.OpenURL(UPDATE_URL_IOS);
		} else {
			Application.OpenURL(UPDATE_URL_AOS);
		}
		Application.Quit();
	}
	
	/// <summary>
	/// Only clears the unregistered flag; the scene does not change.
	/// </summary>
	private static void EventWebReLogin(bool tf) {
		m_bUnregisterUser = false;
	}
	#endregion
	
	#region SendPacket
	/// <summary>
	/// Entry point for all requests; blockinput defaults to true, which locks UI input until the
	/// reply arrives.
	/// </summary>
	public static void SendData(IWebData webdata, bool blockinput = true) {
		instance.Send(webdata, blockinput);
	}
	#endregion
	
	#region DataAccess
	public static long _MemberNo {
		get;
		set;
	}
	
	public static string _NickName {
		get;
		set;
	}
	
	public static string _ProfileImageUrl {
		get;
		set;
	}
	
	protected static string m_SessionTicket = null;
	public static string _SessionKey  { get { return M2_WebInfo.INSTANCE.SessionKey; } }
	/// <summary>
	/// Returns the session key from M2_WebInfo once a login or extension reply has set it, and
	/// otherwise the value last assigned here. WebLogin clears the key first, so its request
	/// carries the assigned ticket.
	/// </summary>
	public static string _SessionTicket {
		get {
			if (M2_WebInfo.INSTANCE.SessionKey == null) {
				return m_SessionTicket;
			} else {
				return M2_WebInfo.INSTANCE.SessionKey;
			}
		}
		set {
			m_SessionTicket = value;
		}
	}
	#endregion
	
	#region Connect
	private string[] CONNECTING_MESSAGE	= new string[]{"Connecting", "Connecting.", "Connecting..","Connecting...","Connecting...."};
	
	public SpriteText txtConnecting		= null;
	private int textFrame = 0;
	private float m_fConnectElapsedTime = 0;
	
	/// <summary>
	/// True while any input-blocking request is waiting for its reply; non-blocking requests such
	/// as the session extension do not count.
	/// </summary>
	public static bool _IsConnect {
		get {
			return m_ConnectingList.Count > 0;
		}
	}
	#endregion
	
	/// <summary>
	/// Static, so they are shared by all instances. m_SendQueue holds every pending request in
	/// order, with the head in flight; m_ConnectingList holds only the blocking ones.
	/// </summary>
	private static List<IWebData> m_SendQueue = new List<IWebData>();
	private static List<IWebData> m_ConnectingList = new List<IWebData>();	
	private static bool m_bUnregisterUser = false;
	/// <summary>
	/// Invoked when the system check returns code 1.
	/// </summary>
	public static System.Action _EventSystemVersionCheckSuccess;

	#region LOG
	void HandleLog(string logString, string stackTrace, LogType type) {
		if (type == LogType.Exception || type == LogType.Error) {
			WWWForm form	= new WWWForm();
			form.AddField("MemberNo", "CLIENT:" + _MemberNo + "-" + Application.platform.ToString());
			form.AddField("Action", logString);
			form.AddField("Message", stackTrace);
		}
	}
	#endregion
	#region SystemCheck
	public static void CheckSystemVersion() {
		instance.CheckSystem();
	}
	/// <summary>
	/// Posts System.php directly, outside the request queue, so it neither blocks input nor waits
	/// behind queued requests.
	/// </summary>
	private void CheckSystem() {
		StartCoroutine(SendURL("System.php", CheckSystemRecive));

	}
	/// <summary>
	/// Boss timing and the arena wave-skip value are stored before ReturnCode is checked. If a
	/// section is missing, LONG receives null and stores 0.
	/// </summary>
	void CheckSystemRecive( JSONDictionary val) {
		Dictionary<string, object> boss = val.GetValue<Dictionary<string, object>>("Boss");
		M2Web_Boss.SyncTime		= LONG("SyncTime", boss);
		M2Web_Boss.SendTime		= LONG("SendTime", boss);

		// 아레나 Wave스킵 시간값
		Dictionary<string, object> arena = val.GetValue<Dictionary<string, object>>("Arena");
		M2Web_Arena._WaveSkip0_BP		= LONG("WaveSkip0_BP", arena);

		int rtn	= (int)val.GetValue<Int64>("ReturnCode");
		if (rtn == 1) {
			if (null != _EventSystemVersionCheckSuccess) {
				_EventSystemVersionCheckSuccess();
			}
		} else {
			Error(rtn, val.GetValue<String>("ReturnMsg"));
		}
	}

	/// <summary>
	/// Posts the request's fields, formatted by M2_WebInfo, to the base address plus the request's
	/// path. Recive advances the queue before the body is parsed, so a failing ReturnCode still
	/// removes the request; only a transport error keeps it for a retry.
	/// </summary>
	private IEnumerator SendURL(IWebData webdata) {
		using (WWW www = new WWW(PHP_URL + webdata.URL(),M2_WebInfo.INSTANCE.RequestFormat(webdata.Send())))
		{
			yield return www;
			
			Recive(webdata, (www.error != null) ? true : false);
			
			if (www.error == null) {
				JSONDictionary val				= M2_WebInfo.INSTANCE.ResponseFormat(www.text);
				int rtn							= (int)val.GetValue<Int64>("ReturnCode");
				if (rtn == 1) {
					webdata.Recive(val);
				} else {
					Error(rtn, val.GetValue<String>("ReturnMsg"));
				}
			}
		}
	}

	/// <summary>
	/// Used by the system check: a reply is parsed through CheckSystemRecive, and a transport error
	/// is only logged.
	/// </summary>
	private IEnumerator SendURL(string url, System.Action<JSONDictionary> eve) {
		using (WWW www = new WWW(PHP_URL + url)) {
			yield return www;
			if (www.error == null) {
				JSONDictionary val = M2_WebInfo.INSTANCE.ResponseFormat(www.text);
				CheckSystemRecive(val);
			} else {
				Debug.Log("url : " + PHP_URL + url + "\nerror : " + www.error);
			}
		}
	}
	#endregion
	#region WwwOperation
	/// <summary>
	/// Returns default(T) for a null dictionary, or for a missing key after logging that key. The
	/// cast unboxes, so the stored object must be exactly T, for example a boxed long for LONG, or
	/// the cast throws.
	/// </summary>
	public static T GET<T>(string key, Dictionary<string, object> v) {
		if (v == null)
			return default(T);
		if (!v.ContainsKey(key)) {
			Debug.Log("net key is nothing : " + key);
			return default(T);
		}
		return (T)v[key];
	}
	public static long LONG(string key, Dictionary<string, object> v) {
		return GET<long>(key, v);
	}
	/// <summary>
	/// True only for 1; 0, any other number and a missing key all give false.
	/// </summary>
	public static bool BOOL(string key, Dictionary<string, object> v) {
		return GET<long>(key, v) == 1;
	}
	public static string STRING(string key, Dictionary<string, object> v) {
		return GET<string>(key, v);
	}
	/// <summary>
	/// Narrows the long to int without a range check, so values outside the int range wrap.
	/// </summary>
	public static int INT(string key, Dictionary<string, object> v) {
		return (int)LONG(key, v);
	}
    public static List<object> LIST(string key, Dictionary<string, object> v) {
		return GET<List<object>>(key, v);
	}
	#endregion

	/// <summary>
	/// Tags the action and message with the member number and platform, then posts them to the log
	/// server in a coroutine of their own, outside the request queue.
	/// </summary>
	public static void LOG(string action, string msg) {
		WWWForm form	= new WWWForm();
		form.AddField("MemberNo", "CLIENT:" + _MemberNo + "-" + Application.platform.ToString());
		form.AddField("Action", action);
		form.AddField("Message", msg);
		instance.StartCoroutine(instance.SendLog(form));
	}
	private IEnumerator SendLog(WWWForm form) {
		WWW www = new WWW("http://logs.m2game.example/M2/_Log/LogSystem.php", form);
		yield return www;
		
		www.Dispose();
	}
	
	/// <summary>
	/// Contract for each request: Send supplies the form fields, URL gives the path under the base
	/// address, and Recive handles a reply whose ReturnCode is 1.
	/// </summary>
	public interface IWebData {
		void Recive(JSONDictionary val);
		Dictionary<string, object> Send();
		string URL();
	}

	#region DATA_ENUM
	public enum eOS_Type
	{
		IOS				= 1,
		AD				= 2,

	}
	#endregion
}
