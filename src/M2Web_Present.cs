/*
 * Sends gift-box requests and applies their replies. WebViewPresent rebuilds WebPresentData._Datas
 * and sets M2Web_Town._PresentCount from it. WebReceivePresent and WebReceivePresentAll claim one
 * gift or all gifts, and both pass the reply to UpdateData, which overwrites balances, potion
 * counts, BP and bless values, and merges granted cards and runes. The present count is lowered by
 * one after a single claim and recomputed from the map after a claim-all.
 */
using UnityEngine;
using System;
using System.Security.Cryptography;
using System.Collections.Generic;

public class M2Web_Present
{
    /// <summary>
    /// Cards and runes are merged differently here. An existing card with the same number is kept
    /// as it is, while a rune with the same GetNum is replaced.
    /// </summary>
    static void UpdateData(JSONDictionary val)
    {
        M2Web_User.BP_CHARGE_TIME = val.GetValue<long>("BPAutoChargeTime");
		M2Web_User._Potion_SP = val.GetValue<long>("Potion_SP");
		M2Web_User._Potion_HP = val.GetValue<long>("Potion_HP");
		M2Web_User._Potion_CoolTime = val.GetValue<long>("Potion_CoolTime");
		M2Web_User._Potion_BpMax = val.GetValue<long>("Potion_BpMax");
		M2Web_User._MCoin = val.GetValue<long>("Kina");
		M2Web_User._Coin = val.GetValue<long>("Coin");
		M2Web_User._Ticket = val.GetValue<long>("Ticket");
        M2Web_User._FriendPoint = val.GetValue<long>("KakaoFriendPoint");

		M2Web_User._MaxBP = val.GetValue<long>("Bp_Max");
		M2Web_User._RemainBp = val.GetValue<long>("Bp_MaxTime");
		M2Web_User._RemainBless = val.GetValue<long>("BlessTime");

		List<object> CardList = val.GetValue<List<object>>("CardList");
		foreach (Dictionary<string, object> card in CardList)
		{
			// Each card is built from only CardIndex and GetNum in the reply, plus fixed
			// constructor arguments.
			var card_data = new WebCardData(
                M2Web.LONG("CardIndex", card), 100, 
                M2Web.LONG("GetNum", card), 0);

			// The key is card_data._Number, and an entry that is already present keeps its current
			// data.
			if (!WebCardData._Datas.ContainsKey(card_data._Number))
				WebCardData._Datas.Add(card_data._Number, card_data);
		}

		List<object> RuneList = val.GetValue<List<object>>("RuneList");
		foreach (Dictionary<string, object> rune in RuneList)
		{
			var GetNum = M2Web.LONG("GetNum", rune);
			var RuneIndex = M2Web.LONG("RuneID", rune);

			// Remove followed by Add means the reply's rune overwrites any local entry with the
			// same GetNum.
			WebRuneData._Datas.Remove(GetNum);
			WebRuneData._Datas.Add(GetNum, new WebRuneData(RuneIndex, 100, GetNum));
		}		
    }

    public class WebViewPresent : M2Web.IWebData
    {
        public static System.Action _EventSuccess;

        Dictionary<string, object> data = new Dictionary<string, object>();

        public WebViewPresent()
        {
            data.Add("MemberNo", M2Web._MemberNo);
            data.Add("SessionTicket", M2Web._SessionTicket);
            data.Add("s_Ver", M2Web.s_Ver);
            data.Add("s_Time", M2Web.s_Time);
        }

        public string URL()
        {
            return "Present/ViewPresent.php";
        }

        public void Recive(JSONDictionary val)
        {
            List<object> PresentList = val.GetValue<List<object>>("PresentList");

            // Clearing first drops presents that no longer exist on the server.
            WebPresentData._Datas.Clear();

            foreach (Dictionary<string, object> d in PresentList)
            {
                WebPresentData present = new WebPresentData(d);
                // If the reply lists a number twice, the first occurrence is kept and the later
                // one is skipped.
                if (WebPresentData._Datas.ContainsKey(present._Number) == true)
                {
                    continue;
                }
                WebPresentData._Datas.Add(present._Number, present);
            }

            // Present 카운트
            M2Web_Town._PresentCount = WebPresentData._Datas.Count;

            if (_EventSuccess != null) _EventSuccess();
        }

        public Dictionary<string, object> Send()
        {
            return data;
        }
    };

    public class WebReceivePresent : M2Web.IWebData
    {
        public static System.Action _EventSuccess;

        Dictionary<string, object> data = new Dictionary<string, object>();

        public WebReceivePresent(WebPresentData present)
        {
            data.Add("MemberNo", M2Web._MemberNo);
            data.Add("SessionTicket", M2Web._SessionTicket);
            data.Add("s_Ver", M2Web.s_Ver);
            data.Add("s_Time", M2Web.s_Time);

            data.Add("ReceiveID", present._Number);
        }

        public string URL()
        {
            return "Present/ReceivePresent.php";
        }

        public void Recive(JSONDictionary val)
        {
            // Lowers the count by one but clamps it at zero. For example, 3 becomes 2 and 0 stays
            // 0. The claimed entry is not removed from WebPresentData._Datas here.
            M2Web_Town._PresentCount = (long)Mathf.Max(0,  (float)(M2Web_Town._PresentCount - 1));
            UpdateData(val);

            if (_EventSuccess != null) _EventSuccess();
        }

        public Dictionary<string, object> Send()
        {
            return data;
        }
    };

    public class WebReceivePresentAll : M2Web.IWebData
    {
        public static System.Action _EventSuccess;

        Dictionary<string, object> data = new Dictionary<string, object>();

        public WebReceivePresentAll()
        {
            data.Add("MemberNo", M2Web._MemberNo);
            data.Add("SessionTicket", M2Web._SessionTicket);
            data.Add("s_Ver", M2Web.s_Ver);
            data.Add("s_Time", M2Web.s_Time);
        }

        public string URL()
        {
            return "Present/ReceivePresentAll.php";
        }

        public void Recive(JSONDictionary val)
        {
            UpdateData(val);

            var ReceiveList = val.GetValue<List<object>>("ReceiveList");
            // Each ReceiveList element is unboxed as long and then used as an int key. IDs that
            // are not in the map are ignored by Remove.
            foreach (long idx in ReceiveList)
            {
                WebPresentData._Datas.Remove((int)idx);
            }

            // Present 카운트
            M2Web_Town._PresentCount = WebPresentData._Datas.Count;

			// The server's message is shown only when ShowMsg is 1. This happens after the map and
			// count are updated and before _EventSuccess fires.
			if(val.GetValue<long>("ShowMsg") == 1)
			{
				UIMessageBox.ShowMessageText(val.GetValue<string>("ReturnMsg"), null);
			}
			
            if (_EventSuccess != null) _EventSuccess();
        }

        public Dictionary<string, object> Send()
        {
            return data;
        }
    };
}
