/*
 * Sends a coupon code along with the session fields. On reply it only calls the static
 * _EventSuccess; the reply's contents are not read and no local state changes here.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class M2Web_Coupon
{
    /// <summary>
    /// 쿠폰 사용하기
    /// </summary>
    public class WebUseCoupon : M2Web.IWebData
    {
        public static Action _EventSuccess;
        Dictionary<string, object> data = new Dictionary<string, object>();
        public WebUseCoupon(string code)
        {
            data.Add("MemberNo", M2Web._MemberNo);
            data.Add("SessionTicket", M2Web._SessionTicket);

            data.Add("s_Ver", M2Web.s_Ver);
            data.Add("s_Time", M2Web.s_Time);

            // The code is sent exactly as passed in, without trimming or checks.
            data.Add("Coupon", code);
        }
        public string URL()
        {
            return "Coupon/UseCoupon.php";
        }
        public void Recive(JSONDictionary val)
        {
            if(_EventSuccess != null)
            {
                _EventSuccess();
            }
        }
        public Dictionary<string, object> Send()
        {
            return data;
        }
    }


}
