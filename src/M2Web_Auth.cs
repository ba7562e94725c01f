/*
 * Defines the session requests: login opens a session, extension renews it and delete ends it.
 * Login and extension replies both store the returned session key and the request and response
 * keys in M2_WebInfo, then call CheckSeccion, which schedules the next extension after 240
 * seconds. M2Web sends the delete when the application quits.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class M2Web_Auth {
	public class WebLogin : M2Web.IWebData{
		public static System.Action	_LoginSuc	= null;
		
		private Dictionary<string, object> data = new Dictionary<string, object>();
		/// <summary>
		/// Order matters: the session key is cleared before _SessionTicket is read, so the request
		/// carries the stored ticket rather than a previous session's key.
		/// </summary>
		public WebLogin() {
			M2_WebInfo.INSTANCE.SessionReg_OTPSet();
			M2_WebInfo.INSTANCE.SessionKey		= null;
			M2_WebInfo.INSTANCE.MemberNO		= M2Web._MemberNo;
			data.Add("MemberNo", M2Web._MemberNo);
			data.Add("SessionTicket", M2Web._SessionTicket);
			data.Add("PushRegistrationID", M2Web._PushRegistrationID);
			data.Add("NickName", M2Web._NickName);
			data.Add("sKey", M2SDK.APP_SECRET_KEY);
			data.Add("s_Ver", M2Web.s_Ver);
			data.Add("s_Time", M2Web.s_Time);
			// OSType is always sent as AD, value 2.
			data.Add("OSType", (int)M2Web.eOS_Type.AD);
		}
		public string URL() {
			// Debug builds post to the PC session script.
			if (Debug.isDebugBuild) {
				return "Auth/SessionReg_PC.php";
			} else {
				return "Auth/SessionReg.php";
			}
		}
		public void Recive(JSONDictionary val) {

			// The flag is only ever set to true here; nothing in these requests clears it.
			if (val.GetValue<Int64>("UserLoginDay") != 0) {
				_IsUserLoginDay = true;
			}

			_PopupImage			   = val.GetValue<string> ("NoticeImage");

			Dictionary<string, object> notice	= val.GetValue<Dictionary<string, object>>("Notice");
			if (null != notice) {
				UIInformationNoti.Show(M2Web.STRING("Contents", notice), M2Web.INT("Delay", notice), M2Web.INT("Count", notice));
			}

			// The new key and extension keys are stored before CheckSeccion, so the next extension
			// request carries this session.
			M2_WebInfo.INSTANCE.SessionKey			= val.GetValue<string>("SessionKey");
			M2_WebInfo.INSTANCE.KeySet(val.GetValue<string>("Key_Request_Ext"), val.GetValue<string>("Key_Response_Ext"));
			M2Web.instance.CheckSeccion();
			
			if (null != _LoginSuc) {
				_LoginSuc();
			}
		}
		public Dictionary<string, object> Send() {

			return data;
		}
	}
	public static bool _IsUserLoginDay;
	public static string _PopupImage = string.Empty;
	/// <summary>
	/// Sent by M2Web's timer without blocking input. Its reply repeats the login's session
	/// bookkeeping, without the notice image or success callback.
	/// </summary>
	public class WebSessionExt : M2Web.IWebData{
		private Dictionary<string, object> data = new Dictionary<string, object>();
		public WebSessionExt() {
			data.Add("MemberNo", M2Web._MemberNo);
			data.Add("SessionTicket", M2Web._SessionTicket);
			data.Add("s_Ver", M2Web.s_Ver);
			data.Add("s_Time", M2Web.s_Time);
		}
		public string URL() {
			return "Auth/SessionExt.php";
		}
		public void Recive(JSONDictionary val) {

			if (val.GetValue<Int64>("UserLoginDay") != 0) {
				_IsUserLoginDay = true;
			}

			Dictionary<string, object> notice	= val.GetValue<Dictionary<string, object>>("Notice");
			if (null != notice) {
				UIInformationNoti.Show(M2Web.STRING("Contents", notice), M2Web.INT("Delay", notice), M2Web.INT("Count", notice));
			}

			M2_WebInfo.INSTANCE.SessionKey			= val.GetValue<string>("SessionKey");
			M2_WebInfo.INSTANCE.KeySet(val.GetValue<string>("Key_Request_Ext"), val.GetValue<string>("Key_Response_Ext"));
			M2Web.instance.CheckSeccion();
		}
		public Dictionary<string, object> Send() {
			return data;
		}
	}
	public class WebSessionDelete : M2Web.IWebData {
		private Dictionary<string, object> data = new Dictionary<string, object>();
		public WebSessionDelete() {
			data.Add("MemberNo", M2Web._MemberNo);
			data.Add("SessionTicket", M2Web._SessionTicket);
			data.Add("s_Ver", M2Web.s_Ver);
			data.Add("s_Time", M2Web.s_Time);
		}
		public string URL() {
			return "Auth/SessionDel.php";
		}
		/// <summary>
		/// A delete reply needs no handling.
		/// </summary>
		public void Recive(JSONDictionary val) {
		}
		public Dictionary<string, object> Send() {
			return data;
		}
	}

}
