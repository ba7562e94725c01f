/*
 * Requests the attendance information. The reply's login day count and month are stored in the
 * static _UserLoginDay and _Month, which keep their last values until the next reply; then the
 * calendar URL and the reward flag are passed to _EventSuccess.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class M2Web_Event
{
    /// <summary>
    /// 출석정보
    /// </summary>
    public class WebLoginEvent : M2Web.IWebData
    {

	public static Action<string, bool> _EventSuccess;
	// 형태 (MemberNo, SessionTicket, s_Ver, s_Time)
        Dictionary<string, object> data = new Dictionary<string, object>();
        public WebLoginEvent()
        {
            data.Add("MemberNo", M2Web._MemberNo);
            data.Add("SessionTicket", M2Web._SessionTicket);
            data.Add("s_Ver", M2Web.s_Ver);
            data.Add("s_Time", M2Web.s_Time);
        }
        public string URL()
        {
            return "Event/LoginEvent.php";
        }
        public void Recive(JSONDictionary val)
        {
            M2Web_Event._UserLoginDay = val.GetValue<long>("UserLoginDay");
            M2Web_Event._Month = val.GetValue<long>("Month");
			var url = val.GetValue<string>("CalendarURL");
			// The flag is true only when RewardFlag equals 1; any other value, 2 included, gives
			// false.
			var flag = (val.GetValue<long>("RewardFlag") == 1);
            if (_EventSuccess != null)
            {
                _EventSuccess(url, flag);
            }
        }
        public Dictionary<string, object> Send()
        {
            return data;
        }
    }


    public static long _UserLoginDay = 0;
    public static long _Month = 0;
}
