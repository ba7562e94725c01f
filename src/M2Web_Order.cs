/*
 * Builds order-related server requests and applies their replies to the client's shared static
 * state. Each nested request class reads the session fields from M2Web when it is constructed,
 * returns its endpoint path from URL() and that dictionary from Send(), and handles the parsed
 * reply in Recive(). WebOrder passes its reply to the shared OrderSuccess, which overwrites
 * M2Web_User balances, replaces card and rune entries keyed by GetNum, and raises the purchase
 * events. WebShopItemList refills _PackageList. The session values are stored when the object is
 * built, so later reassignment of them does not reach a request that already exists.
 */
using UnityEngine;
using System;
using System.Security.Cryptography;
using System.Collections.Generic;

public class M2Web_Order
{
    /// <summary>
    /// Asks the server whether the billing transaction with the given tradeId went through. The
    /// trade ID is kept so that listeners can match the reply to their request.
    /// </summary>
    public class WebGetBillingTrans : M2Web.IWebData
    {
        public static event System.Action<bool, string> _EventSuccess;

        protected string m_TradeID;

        Dictionary<string, object> data = new Dictionary<string, object>();
        public WebGetBillingTrans(string tradeid)
        {
            m_TradeID = tradeid;

            data.Add("MemberNo", M2Web._MemberNo);
            data.Add("SessionTicket", M2Web._SessionTicket);
            data.Add("s_Ver", M2Web.s_Ver);
            data.Add("s_Time", M2Web.s_Time);

			data.Add("tradeId", tradeid);
        }

        public string URL()
        {
			return "Order/GetBillingTrans.php";
        }

        public void Recive(JSONDictionary val)
        {
			// Only an OnOff of exactly 1 counts as completed. Any other value leaves _MCoin
			// untouched and reports false.
			bool isTrans = val.GetValue<long>("OnOff") == 1;

			if(isTrans)
			{
				M2Web_User._MCoin = val.GetValue<long>("Kina");
			}

			// Listeners get the trade ID that was passed to the constructor, not a value read from
			// the reply.
			if(_EventSuccess != null)
				_EventSuccess(isTrans, m_TradeID);
        }

        public Dictionary<string, object> Send()
        {
            return data;
        }
    };

    /// <summary>
    /// pay_Type : Coin,Kina,Ticket,Point
    /// </summary>
    public class WebOrder : M2Web.IWebData
    {
        Dictionary<string, object> data = new Dictionary<string, object>();

        BillingTableRow m_BillingTable;


        /// <summary>
        /// billing must not be null, because its m_BillingName is read here. The same row later
        /// picks the endpoint in URL().
        /// </summary>
        public WebOrder(BillingTableRow billing)
        {
            m_BillingTable = billing;

            data.Add("MemberNo", M2Web._MemberNo);
            data.Add("SessionTicket", M2Web._SessionTicket);
            data.Add("s_Ver", M2Web.s_Ver);
            data.Add("s_Time", M2Web.s_Time);
            data.Add("BillingName", m_BillingTable.m_BillingName);
        }

        public string URL()
        {
            // Matching is exact and case-sensitive. For example, a row whose m_Type is "Coin"
            // posts to Order/UseCoin.php, while "coin" or any unlisted type gives an empty path.
            switch (m_BillingTable.m_Type)
            {
                case "Kina":
                    return "Order/UseKina_CommitTrans.php";
                case "Coin":
                    return "Order/UseCoin.php";
                case "Ticket":
                    return "Order/UseTicket.php";
                case "Point":
                    return "Order/UseFriendPoint.php";
                default:
                    return string.Empty;
            }
        }

        public void Recive(JSONDictionary val)
        {
            // Balances and granted items are applied first, so listeners of OrderSuccess's events
            // run before the tracking call.
            OrderSuccess(val);

            if (m_BillingTable != null)
            {
                // 결제방식 : 과금
                M2SDK.Tracking("billing", m_BillingTable.m_BillingName, false);
            }
        }

        public Dictionary<string, object> Send()
        {
            return data;
        }
    };

    /// <summary>
    /// A shared shop package list that each WebShopItemList reply clears and refills, so items held
    /// from an earlier reply are no longer in it after a refresh.
    /// </summary>
    public static List<WebPackageItem> _PackageList = new List<WebPackageItem>();

    public class WebFreePointChance : M2Web.IWebData
    {
        Dictionary<string, object> data = new Dictionary<string, object>();

        public WebFreePointChance()
        {
            data.Add("MemberNo", M2Web._MemberNo);
            data.Add("SessionTicket", M2Web._SessionTicket);
            data.Add("s_Ver", M2Web.s_Ver);
            data.Add("s_Time", M2Web.s_Time);
        }

        public string URL()
        {
            return "Order/FreePointChance.php";
        }

        public void Recive(JSONDictionary val)
        {
            // The flag is true only when FreePoint is exactly 1. Any other value clears it.
            M2Web_User._FreePoint = (val.GetValue<long>("FreePoint") == 1);
        }

        public Dictionary<string, object> Send()
        {
            return data;
        }
    };

    public class WebShopItemList : M2Web.IWebData
    {
        public static System.Action _EventSuccess;
        Dictionary<string, object> data = new Dictionary<string, object>();

        public WebShopItemList()
        {

            data.Add("MemberNo", M2Web._MemberNo);
            data.Add("SessionTicket", M2Web._SessionTicket);
            data.Add("s_Ver", M2Web.s_Ver);
            data.Add("s_Time", M2Web.s_Time);
        }

        public string URL()
        {
            return "Order/ShopItemList.php";
        }

        public void Recive(JSONDictionary val)
        {
            // Clearing first makes each reply replace the list instead of appending to it. An
            // empty PackageList leaves the list empty.
            _PackageList.Clear();

            List<object> PackageList = val.GetValue<List<object>>("PackageList");
            // foreach casts every element to Dictionary<string, object>, so an entry of any other
            // type throws InvalidCastException partway through the refill.
            foreach(Dictionary<string, object> d in PackageList)
            {
                WebPackageItem item = new WebPackageItem(d);
                _PackageList.Add(item);
            }
            
            if(_EventSuccess != null) _EventSuccess();
        }

        public Dictionary<string, object> Send()
        {
            return data;
        }
    };

    public class WebPackageItem
    {
        public int _UniqueIndex;
        public int _BuyLimit;
        public int _BuyCount;
        public string _BillingName;

        /// <summary>
        /// Reads the package's index, purchase limit, purchase count and billing name from one
        /// PackageList entry through M2Web's INT and STRING helpers.
        /// </summary>
        public WebPackageItem(Dictionary<string, object> data)
        {
            _UniqueIndex = M2Web.INT("UniqueIndex", data);
            _BuyLimit = M2Web.INT("BuyLimit", data);
            _BuyCount = M2Web.INT("BuyCount", data);
            _BillingName = M2Web.STRING("BillingName", data);
        }
    }

    // 구매 성공..
    public static event System.Action<string> _EventOrderSuccess;
    public static event System.Action<WebCardData[]> _EventSuccess_CardList;
    public static event System.Action<WebRuneData[]> _EventSuccess_RuneList;

    /// <summary>
    /// The shared purchase reply handler. It overwrites balances and potion counts with the
    /// server's totals instead of adding deltas, then merges any granted cards and runes, and
    /// raises _EventOrderSuccess last with the reply's BillingName.
    /// </summary>
    static void OrderSuccess(JSONDictionary val)
    {
        M2Web_User._Coin = val.GetValue<long>("Coin");
        M2Web_User._MCoin = val.GetValue<long>("Kina");
        M2Web_User._Ticket = val.GetValue<long>("Ticket");
        M2Web_User._FriendPoint = val.GetValue<long>("KakaoFriendPoint");
		M2Web_User._Potion_SP = val.GetValue<long>("Potion_SP");
		M2Web_User._Potion_HP = val.GetValue<long>("Potion_HP");
		M2Web_User._Potion_CoolTime = val.GetValue<long>("Potion_CoolTime");
		M2Web_User._Potion_BpMax = val.GetValue<long>("Potion_BpMax");

		// 적용되었다는 메세지
		string BillingName = val.GetValue<string>("BillingName");

        List<object> CardList = val.GetValue<List<object>>("CardList");
        // The card event fires only when the reply actually grants cards.
        if (CardList.Count > 0)
        {
            List<WebCardData> cards = new List<WebCardData>();
            foreach (Dictionary<string, object> card in CardList)
            {
                long GetNum = M2Web.LONG("GetNum", card);
                var card_data = new WebCardData(card);

                // Remove followed by Add replaces any entry with the same GetNum. Add on its own
                // would throw ArgumentException on a duplicate key.
                WebCardData._Datas.Remove(GetNum);
                WebCardData._Datas.Add(GetNum, card_data);

                cards.Add(card_data);
            }
            if (_EventSuccess_CardList != null) _EventSuccess_CardList(cards.ToArray());
        }

        List<object> RuneList = val.GetValue<List<object>>("RuneList");
        // Runes follow the same rule as cards: an existing entry is replaced, and the event fires
        // only when the list is not empty.
        if (RuneList.Count > 0)
        {
			List<WebRuneData> runes = new List<WebRuneData>();
			
            foreach (Dictionary<string, object> rune in RuneList)
            {
                long GetNum = M2Web.LONG("GetNum", rune);
                var rune_data = new WebRuneData(rune);

                WebRuneData._Datas.Remove(GetNum);
                WebRuneData._Datas.Add(GetNum, rune_data);

				runes.Add(rune_data);
            }

			if(_EventSuccess_RuneList != null)
				_EventSuccess_RuneList(runes.ToArray());
        }

		if (_EventOrderSuccess != null) _EventOrderSuccess(BillingName);
    }
}
