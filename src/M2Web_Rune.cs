/*
 * Builds rune requests for listing, selling, equipping, unequipping, composing, enchanting and a
 * debug insert, and applies their replies. WebRuneData._Datas, keyed by GetNum, is the client's
 * copy of the rune inventory, and each Recive edits it from the reply: a full rebuild, a removal,
 * location changes, an addition with removals, or an in-place enchant. The three enchant classes
 * share _EventRuneEnchantSuccess and overwrite the coin balances from the reply. As in the other
 * request classes, the session fields are read when the object is constructed.
 */
using UnityEngine;
using System.Collections.Generic;

public class M2Web_Rune 
{
	/// <summary>
	/// Receives the rune after Enchant has been applied, together with the reply's EnchantResult
	/// flag.
	/// </summary>
	public static System.Action<WebRuneData, bool> _EventRuneEnchantSuccess;

    public class WebUserRune : M2Web.IWebData
    {
        public static System.Action _EventSuccess;

        Dictionary<string, object> data = new Dictionary<string, object>();

        public WebUserRune()
        {
            data.Add("MemberNo", M2Web._MemberNo);
            data.Add("SessionTicket", M2Web._SessionTicket);
            data.Add("s_Ver", M2Web.s_Ver);
            data.Add("s_Time", M2Web.s_Time);
        }

        public string URL()
        {
            return "Rune/UserRune.php";
        }

        public void Recive(JSONDictionary val)
        {
            // This is a full refresh, so runes missing from the reply drop out of the map.
            WebRuneData._Datas.Clear();
            List<object> CardList = val.GetValue<List<object>>("Result");
            foreach (Dictionary<string, object> d in CardList)
            {
                // The direct cast unboxes the value, so GetNum must arrive as a boxed long. A
                // boxed int would throw InvalidCastException.
                long key = (long)d["GetNum"];
                // Remove followed by Add means that when the reply repeats a GetNum, the last
                // entry wins instead of throwing.
                WebRuneData._Datas.Remove(key);
                WebRuneData._Datas.Add(key, new WebRuneData(d));
            }

            // NEW 표시
            WebRuneData.UpdateNewRune();
            
            if (_EventSuccess != null) _EventSuccess();
        }

        public Dictionary<string, object> Send()
        {
            return data;
        }
    };

    public class WebSellRune : M2Web.IWebData
    {
        public static System.Action _EventSuccess;

        Dictionary<string, object> data = new Dictionary<string, object>();
        /// <summary>
        /// The rune number is kept so the reply handler can remove the sold rune locally. The reply
        /// itself does not say which rune was sold.
        /// </summary>
        int number;
        public WebSellRune(int num)
        {
            data.Add("MemberNo", M2Web._MemberNo);
            data.Add("SessionTicket", M2Web._SessionTicket);
            data.Add("s_Ver", M2Web.s_Ver);
            data.Add("s_Time", M2Web.s_Time);

            number = num;
            data.Add("GetNum", num);
        }

        public string URL()
        {
            return "Rune/SellRune.php";
        }

        public void Recive(JSONDictionary val)
        {
            // The coin total is taken from the reply. A number that is not in the map is ignored
            // by Remove.
            M2Web_User._Coin = val.GetValue<long>("Coin");

            WebRuneData._Datas.Remove(number);

            if (_EventSuccess != null) _EventSuccess();
        }

        public Dictionary<string, object> Send()
        {
            return data;
        }
    };

    public class WebEquipRune : M2Web.IWebData
    {
        public static System.Action _EventSuccess;

        Dictionary<string, object> data = new Dictionary<string, object>();
        /// <summary>
        /// The slot is sent as the enum's integer value together with the rune's number.
        /// </summary>
        public WebEquipRune(WebRuneData.eLocation loc, int num)
        {
            data.Add("MemberNo", M2Web._MemberNo);
            data.Add("SessionTicket", M2Web._SessionTicket);
            data.Add("s_Ver", M2Web.s_Ver);
            data.Add("s_Time", M2Web.s_Time);

            data.Add("EquipOrder", (int)loc);
            data.Add("GetNum", num);
        }

        public string URL()
        {
            return "Rune/EquipRune.php";
        }

        public void Recive(JSONDictionary val)
        {
            // Result gives the rune's slot as confirmed by the server, and that value, not the
            // requested one, is applied locally. Runes that are not in the map are skipped.
            var Result = val.GetValue<Dictionary<string, object>>("Result");

            var GetNum = M2Web.LONG("GetNum", Result);
            var EquipOrder = M2Web.LONG("EquipOrder", Result);
            
            if (WebRuneData._Datas.ContainsKey(GetNum))
                WebRuneData._Datas[GetNum].ChangeLocation((WebRuneData.eLocation)(int)EquipOrder);

            // 이전에 위치한 룬은 인벤으로 도로 변경.
            var Prev = val.GetValue<long>("Prev");
            if (WebRuneData._Datas.ContainsKey(Prev))
                WebRuneData._Datas[Prev].ChangeLocation(WebRuneData.eLocation.INVEN);
            
            if (_EventSuccess != null) _EventSuccess();
        }

        public Dictionary<string, object> Send()
        {
            return data;
        }
    };

    public class WebUnEquipRune : M2Web.IWebData
    {
        public static System.Action _EventSuccess;

        Dictionary<string, object> data = new Dictionary<string, object>();
        public WebUnEquipRune(WebRuneData.eLocation loc, int num)
        {
            data.Add("MemberNo", M2Web._MemberNo);
            data.Add("SessionTicket", M2Web._SessionTicket);
            data.Add("s_Ver", M2Web.s_Ver);
            data.Add("s_Time", M2Web.s_Time);

            data.Add("EquipOrder", (int)loc);
            data.Add("GetNum", num);
        }

        public string URL()
        {
            return "Rune/UnEquipRune.php";
        }

        /// <summary>
        /// Where the rune ends up is taken from the EquipOrder value in the reply, not from the
        /// location that was passed in.
        /// </summary>
        public void Recive(JSONDictionary val)
        {
            var Result = val.GetValue<Dictionary<string, object>>("Result");

            var GetNum = M2Web.LONG("GetNum", Result);
            var EquipOrder = M2Web.LONG("EquipOrder", Result);

            if (WebRuneData._Datas.ContainsKey(GetNum))
                WebRuneData._Datas[GetNum].ChangeLocation((WebRuneData.eLocation)(int)EquipOrder);
            
            if (_EventSuccess != null) _EventSuccess();
        }

        public Dictionary<string, object> Send()
        {
            return data;
        }
    }

    public class WebRuneComposition : M2Web.IWebData
    {
        public static System.Action<WebRuneData> _EventSuccess;

        Dictionary<string, object> data = new Dictionary<string, object>();
        public WebRuneComposition(List<WebRuneData> runeque)
        {
            data.Add("MemberNo", M2Web._MemberNo);
            data.Add("SessionTicket", M2Web._SessionTicket);
            data.Add("s_Ver", M2Web.s_Ver);
            data.Add("s_Time", M2Web.s_Time);

            // Only the _Number of each rune is sent, in the order the list holds them.
            List<object> l = new List<object>();
            foreach (WebRuneData r in runeque)
            {
                l.Add(r._Number);
            }

            data.Add("RuneList", l);
        }

        public string URL()
        {
            return "Rune/RuneComposition.php";
        }

        public void Recive(JSONDictionary val)
        {
            long NewRuneID = val.GetValue<long>("ResultID");
            long GetNum = val.GetValue<long>("GetNum");
            // The new rune is built from ResultID and GetNum plus fixed constructor arguments.
            WebRuneData newRune = new WebRuneData(NewRuneID, 100, GetNum);

            // Add throws ArgumentException if GetNum is already a key, so the server's new number
            // must not already be in the map.
            WebRuneData._Datas.Add(GetNum, newRune);

            // Discarded elements must be boxed longs. They are removed after the new rune is
            // added, and numbers that are not present are ignored.
            List<object> deleted = val.GetValue<List<object>>("Discarded");
            foreach (long geted in deleted)
            {
                WebRuneData._Datas.Remove(geted);
            }
            if (_EventSuccess != null) _EventSuccess(newRune);
        }

        public Dictionary<string, object> Send()
        {
            return data;
        }
    }

    public class WebEnchantCoinRune : M2Web.IWebData
    {
        Dictionary<string, object> data = new Dictionary<string, object>();
        /// <summary>
        /// The BillingName comes from the C_RUNE_UPGRADE billing row, the same row used by both
        /// Kina enchant classes.
        /// </summary>
        public WebEnchantCoinRune(WebRuneData rune)
        {
            data.Add("MemberNo", M2Web._MemberNo);
            data.Add("SessionTicket", M2Web._SessionTicket);
            data.Add("s_Ver", M2Web.s_Ver);
            data.Add("s_Time", M2Web.s_Time);

            data.Add("GetNum", rune._Number);
            data.Add("BillingName", TableManager._BILLING.GetRow((int)Global.OrderBillingIndex.C_RUNE_UPGRADE).m_BillingName);
        }

        public string URL()
        {
            return "Rune/EnchantCoinRune.php";
        }

        public void Recive(JSONDictionary val)
        {
            var Result = val.GetValue<Dictionary<string, object>>("Result");

            var GetNum = M2Web.LONG("GetNum", Result);
            bool Enchant = M2Web.BOOL("EnchantResult", Result);

            M2Web_User._MCoin = val.GetValue<long>("Kina");
            M2Web_User._Coin = val.GetValue<long>("Coin");

            // Balances are updated even when GetNum is unknown locally, but in that case no
            // Enchant is applied and no event fires.
            if (WebRuneData._Datas.ContainsKey(GetNum))
            {
                WebRuneData._Datas[GetNum].Enchant(Result);

                if (_EventRuneEnchantSuccess != null) _EventRuneEnchantSuccess(WebRuneData._Datas[GetNum], Enchant);
            }

            // The constructor always adds BillingName, so this check passes and tracking runs on
            // every reply.
            if (data.ContainsKey("BillingName"))
            {
                // 결제방식 : 과금
                M2SDK.Tracking("billing", (string)data["BillingName"], false);
            }
        }

        public Dictionary<string, object> Send()
        {
            return data;
        }
    }

    public class WebEnchantKinaRune : M2Web.IWebData
    {
        Dictionary<string, object> data = new Dictionary<string, object>();
        /// <summary>
        /// Same payload as WebEnchantCoinRune. Only the endpoint differs, and the reply is handled
        /// in the same way.
        /// </summary>
        public WebEnchantKinaRune(WebRuneData rune)
        {
            data.Add("MemberNo", M2Web._MemberNo);
            data.Add("SessionTicket", M2Web._SessionTicket);
            data.Add("s_Ver", M2Web.s_Ver);
            data.Add("s_Time", M2Web.s_Time);

            data.Add("GetNum", rune._Number);
            data.Add("BillingName", TableManager._BILLING.GetRow((int)Global.OrderBillingIndex.C_RUNE_UPGRADE).m_BillingName);
        }

        public string URL()
        {
            return "Rune/EnchantKinaRune.php";
        }

        public void Recive(JSONDictionary val)
        {
            var Result = val.GetValue<Dictionary<string, object>>("Result");

            var GetNum = M2Web.LONG("GetNum", Result);
            bool Enchant = M2Web.BOOL("EnchantResult", Result);
            
            M2Web_User._MCoin = val.GetValue<long>("Kina");
            M2Web_User._Coin = val.GetValue<long>("Coin");

            if (WebRuneData._Datas.ContainsKey(GetNum))
            {
                WebRuneData._Datas[GetNum].Enchant(Result);

                if (_EventRuneEnchantSuccess != null) _EventRuneEnchantSuccess(WebRuneData._Datas[GetNum], Enchant);
            }

            if (data.ContainsKey("BillingName"))
            {
                // 결제방식 : 과금
                M2SDK.Tracking("billing", (string)data["BillingName"], false);
            }
        }

        public Dictionary<string, object> Send()
        {
            return data;
        }
    }

    public class WebEnchantKinaRune_CreateTrans : M2Web.IWebData
    {
        Dictionary<string, object> data = new Dictionary<string, object>();

		BillingTableRow m_BillingTable;

		/// <summary>
		/// The C_RUNE_UPGRADE row is looked up once and kept in a field, and its BillingName is
		/// sent to the CommitTrans endpoint.
		/// </summary>
		public WebEnchantKinaRune_CreateTrans(WebRuneData rune)
        {
			m_BillingTable = TableManager._BILLING.GetRow((int)Global.OrderBillingIndex.C_RUNE_UPGRADE);
            data.Add("MemberNo", M2Web._MemberNo);
            data.Add("SessionTicket", M2Web._SessionTicket);
            data.Add("s_Ver", M2Web.s_Ver);
            data.Add("s_Time", M2Web.s_Time);

            data.Add("GetNum", rune._Number);
            data.Add("BillingName", m_BillingTable.m_BillingName);
		}

        public string URL()
        {
            return "Rune/EnchantKinaRune_CommitTrans.php";
        }

        /// <summary>
        /// Handles the reply like the other enchant classes but makes no tracking call.
        /// </summary>
        public void Recive(JSONDictionary val)
        {
            var Result = val.GetValue<Dictionary<string, object>>("Result");

            var GetNum = M2Web.LONG("GetNum", Result);
            bool Enchant = M2Web.BOOL("EnchantResult", Result);
            
            M2Web_User._Coin = val.GetValue<long>("Coin");
            M2Web_User._MCoin = val.GetValue<long>("Kina");

            if (WebRuneData._Datas.ContainsKey(GetNum))
            {
                WebRuneData._Datas[GetNum].Enchant(Result);

                if(_EventRuneEnchantSuccess != null)
                    _EventRuneEnchantSuccess(WebRuneData._Datas[GetNum], Enchant);
            }
        }

        public Dictionary<string, object> Send()
        {
            return data;
        }
    }

    public class WebInsertRune : M2Web.IWebData
    {
        Dictionary<string, object> data = new Dictionary<string, object>();

        // Cheat, Debug 용.
        public WebInsertRune(int idx)
        {
            data.Add("MemberNo", M2Web._MemberNo);
            data.Add("SessionTicket", M2Web._SessionTicket);
            data.Add("s_Ver", M2Web.s_Ver);
            data.Add("s_Time", M2Web.s_Time);

            data.Add("RuneID", idx);
        }

        public string URL()
        {
            return "Cheat/InsertRune.php";
        }

        /// <summary>
        /// The reply is ignored, so the local map stays unchanged until a WebUserRune reply
        /// rebuilds it.
        /// </summary>
        public void Recive(JSONDictionary val)
        {
        }

        public Dictionary<string, object> Send()
        {
            return data;
        }
    }
}
