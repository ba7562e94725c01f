/*
 * Builds and handles the card-related server requests. Each nested class implements
 * M2Web.IWebData: its constructor gathers the session fields (MemberNo, SessionTicket, s_Ver,
 * s_Time) plus call-specific values into a dictionary, URL gives the relative endpoint, and Send
 * hands back that dictionary. Recive parses the JSON reply, updates the shared static card state
 * (mainly WebCardData._Datas, keyed by card number), then invokes the class's static _EventSuccess
 * if one is set. Because that state is static, a later reply, such as the full card list, replaces
 * what earlier replies wrote. SpecialBoosterData keeps the last special booster window received.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

/// <summary>
/// Holds no instance state of its own; it only groups the nested request classes and the static
/// SpecialBoosterData.
/// </summary>
public class M2Web_Card
{
    /// <summary>
    /// 카드한장 뽑기
    /// </summary>
    public class WebDefaultFirstCard : M2Web.IWebData
    {
        /// <summary>
        /// Static, so one subscriber slot is shared by every instance of this request; it runs only
        /// after the reply has been written into WebCardData._Datas.
        /// </summary>
        public static Action _EventSuccess;
        /// <summary>
        /// Filled once in the constructor; Send returns this same dictionary object each time
        /// rather than building a new one.
        /// </summary>
        Dictionary<string, object> data = new Dictionary<string, object>();
        public WebDefaultFirstCard()
        {
            // The session values are read from M2Web's statics when the object is constructed, so
            // they must already be set; later changes to them do not reach an object built
            // earlier.
            data.Add("MemberNo", M2Web._MemberNo);
            data.Add("SessionTicket", M2Web._SessionTicket);
        
			data.Add("DefaultCard", 1);
			data.Add("s_Ver", M2Web.s_Ver);
			data.Add("s_Time", M2Web.s_Time);
        }
        public string URL()
        {
            return "Card/DefaultFirstCard.php";
        }
        public void Recive(JSONDictionary val)
        {
			// The reply's Result entry holds one card's fields, which the WebCardData constructor
			// parses.
			var result = val.GetValue<Dictionary<string, object>>("Result");
			
			WebCardData data = new WebCardData(result);
			// Removing first turns the Add into an overwrite: Dictionary.Add throws
			// ArgumentException on an existing key, while Remove on a missing key just returns
			// false.
			WebCardData._Datas.Remove(data._Number);
            WebCardData._Datas.Add(data._Number,data);

            // The null check lets the request complete with no listener attached.
            if (_EventSuccess != null)
            {
                _EventSuccess();
            }
        }
        public Dictionary<string, object> Send()
        {
            return data;
        }
    }

    /// <summary>
    /// 유저 카드 전체 리스트
    /// </summary>
    public class WebUserCard : M2Web.IWebData
    {
        public static Action _EventSuccess;
        Dictionary<string, object> data = new Dictionary<string, object>();
        public WebUserCard()
        {
            data.Add("MemberNo", M2Web._MemberNo);
            data.Add("SessionTicket", M2Web._SessionTicket);

            data.Add("s_Ver", M2Web.s_Ver);
            data.Add("s_Time", M2Web.s_Time);
        }
        public string URL()
        {
            return "Card/UserCard.php";
        }
        public void Recive(JSONDictionary val)
        {
            // Clearing first makes _Datas match the reply exactly, dropping any card the server no
            // longer lists.
            WebCardData._Datas.Clear();
			var res = val.GetValue<List<object>>("CardList");

            // Each array element is cast to a dictionary and its GetNum to long; an element of
            // another type throws InvalidCastException partway through, leaving _Datas partly
            // rebuilt.
            foreach (Dictionary<string, object> dict in res)
            {
                long key = (long)dict["GetNum"];
                // Covers a GetNum repeated within the reply: the later entry wins instead of Add
                // throwing.
                WebCardData._Datas.Remove(key);
                WebCardData._Datas.Add(key,new WebCardData(dict));
            }
            // JSON numbers arrive as long here, so the value is read as long and then cast down to
            // int.
            WebCardData._MultiplePower = (int)val.GetValue<long>("MultiplePower");
            List<object> MultipleList = val.GetValue<List<object>>("MultipleCardList");
            // When MultipleCardList comes back null, the previous _MultipleCardList is kept as it
            // was, unlike _Datas, which is rebuilt on every call.
            if (MultipleList != null)
            {
                WebCardData._MultipleCardList.Clear();
                foreach (long player in MultipleList)
                {
                    // The list is cleared above, so it mirrors the reply on every call.
                    WebCardData._MultipleCardList.Add((int)player);
                }
            }

            if (_EventSuccess != null)
            {
                _EventSuccess();
            }
        }
        public Dictionary<string, object> Send()
        {
            return data;
        }
    }

    /// <summary>
    /// 대표카드 설정
    /// </summary>
    public class WebChangeHero : M2Web.IWebData
    {
        public static Action _EventSuccess;
        Dictionary<string, object> data = new Dictionary<string, object>();
        /// <summary>
        /// getnum is the card number, the same value used as the _Datas key.
        /// </summary>
        public WebChangeHero(int getnum)
        {
            data.Add("MemberNo", M2Web._MemberNo);
            data.Add("SessionTicket", M2Web._SessionTicket);
            data.Add("s_Ver", M2Web.s_Ver);
            data.Add("s_Time", M2Web.s_Time);

            data.Add("GetNum", getnum);
        }
        public string URL()
        {
            return "Card/ChangeHero.php";
        }
        public void Recive(JSONDictionary val)
        {
			// Prev lists the cards that held deck slots before the change. Each is moved back to
			// LIBRAY before the new slot is assigned below, so a card named in both Prev and
			// GetNum still ends up in its new slot.
			var prev = val.GetValue<List<object>>("Prev");

            foreach (long player in prev)
            {
                // Card numbers not held locally are skipped rather than throwing
                // KeyNotFoundException.
                if (WebCardData._Datas.ContainsKey(player))
                {
                    WebCardData._Datas[player].ChangeLocation(WebCardData.eLocation.LIBRAY);
                }
            }

            long get_num = val.GetValue<long>("GetNum");
            long deck_order = val.GetValue<long>("DeckOrder");

            if (WebCardData._Datas.ContainsKey(get_num))
            {
                // DeckOrder is cast straight to eLocation, so the server's slot numbers must match
                // the enum's values; for example, a DeckOrder of 2 becomes (eLocation)2.
                WebCardData._Datas[get_num].ChangeLocation((WebCardData.eLocation)(int)deck_order);
            }


            if (_EventSuccess != null)
            {
                _EventSuccess();
            }
        }
        public Dictionary<string, object> Send()
        {
            return data;
        }
    }

    /// <summary>
    /// 카드 순서 재조정
    /// </summary>
    public class WebChangeDeck : M2Web.IWebData
    {
        public static Action _EventSuccess;
        Dictionary<string, object> data = new Dictionary<string, object>();
        /// <summary>
        /// Each card's current _Location is sent as its DeckOrder, so callers set the locations on
        /// the cards in deckque before building this request.
        /// </summary>
        public WebChangeDeck(List<WebCardData> deckque)
        {
            data.Add("MemberNo", M2Web._MemberNo);
            data.Add("SessionTicket", M2Web._SessionTicket);

            data.Add("s_Ver", M2Web.s_Ver);
            data.Add("s_Time", M2Web.s_Time);

            List<object> list = new List<object>();

            foreach (WebCardData card in deckque)
            {
                Dictionary<string, object> dict = new Dictionary<string, object>();

                dict.Add("GetNum", card._Number);
                // The enum goes out as its int value, matching the int-to-eLocation cast in
                // Recive.
                dict.Add("DeckOrder", (int)card._Location);

                list.Add(dict);
            }

            data.Add("CardList", list);
        }
        public string URL()
        {
            return "Card/ChangeDeck.php";
        }
        public void Recive(JSONDictionary val)
        {
			// As in WebChangeHero, every previously placed card is first reset to LIBRAY, so any
			// of them left out of Result ends in the library.
			var prev = val.GetValue<List<object>>("Prev");

            foreach (long player in prev)
            {
                if (WebCardData._Datas.ContainsKey(player))
                {
                    WebCardData._Datas[player].ChangeLocation(WebCardData.eLocation.LIBRAY);
                }
            }

			var res = val.GetValue<List<object>>("Result");
            foreach (Dictionary<string, object> dict in res)
            {
                long get_num = M2Web.LONG("GetNum",dict);
                long deck_order = M2Web.LONG("DeckOrder",dict);
                // Each Result entry pairs a card number with its new slot; numbers unknown locally
                // are ignored.
                if (WebCardData._Datas.ContainsKey(get_num))
                {
                    WebCardData._Datas[get_num].ChangeLocation((WebCardData.eLocation)(int)deck_order);
                }
            }

            if (_EventSuccess != null)
            {
                _EventSuccess();
            }
        }
        public Dictionary<string, object> Send()
        {
            return data;
        }
    }

    /// <summary>
    /// 카드 강화
    /// </summary>
    public class WebEnchantCard : M2Web.IWebData
    {
        /// <summary>
        /// Receives the CResult built in Recive, which describes how the enchant changed the target
        /// card.
        /// </summary>
        public static Action<CResult> _EventSuccess;
        /// <summary>
        /// _StartIndex is the target's card table row before enchanting, _UpCount the difference in
        /// m_Enchant between the end and start rows, and the two Exp fractions are experience
        /// divided by the row's m_EnchantExp at the start and at the end.
        /// </summary>
        public class CResult
        {
            public int _SacrificeCount = 0;
            public int _StartIndex = 0;
            public WebCardData _Result = null;

            public float _StartExpPer = 0f;
            public float _EndExpPer = 0f;

            public int _UpCount = 0;
        }
        Dictionary<string, object> data = new Dictionary<string, object>();
        public WebEnchantCard(WebCardData target,List<WebCardData> sacrifice)
        {
            data.Add("MemberNo", M2Web._MemberNo);
            data.Add("SessionTicket", M2Web._SessionTicket);

            data.Add("s_Ver", M2Web.s_Ver);
            data.Add("s_Time", M2Web.s_Time);

            // The target goes by its card number, and the sacrifice cards go by number only, as
            // the OfferGetNums list.
            data.Add("GetNum", target._Number);

            data.Add("BillingName", TableManager._BILLING.GetRow(7).m_BillingName);

            List<object> stock_list = new List<object>();
            foreach (WebCardData stock in sacrifice)
            {
                stock_list.Add(stock._Number);
            }
            
            data.Add("OfferGetNums", stock_list);
        }
        public string URL()
        {
            return "Card/EnchantCard.php";
        }
        public void Recive(JSONDictionary val)
        {
			// Result.Enchanted holds the target card's new fields; they are passed to Enchant on
			// the existing local object, and that same object becomes _Result.
			var res = val.GetValue<Dictionary<string, object>>("Result");

			var data = (Dictionary<string, object>)res["Enchanted"];
            long get_num = (long)data["GetNum"];

            CResult cresult = new CResult();

            if(WebCardData._Datas.ContainsKey(get_num))
            {
                WebCardData._Datas[get_num].Enchant(data);
                cresult._Result = WebCardData._Datas[get_num];
            }

            // Discarded lists the consumed card numbers. Removing them keeps _Datas in step with
            // the server, and their count becomes _SacrificeCount.
            List<object> discard = M2Web.LIST("Discarded", res);
            foreach (long key in discard)
            {
                WebCardData._Datas.Remove(key);
            }

            cresult._SacrificeCount = discard.Count;
            cresult._StartIndex = M2Web.INT("PrevCardIndex", res);
            long prev_exp = M2Web.LONG("PrevExp", res);

            // The level and experience figures are filled only when both table rows are found;
            // otherwise _UpCount and both fractions stay 0.
            CardTableRow card_tp = TableManager._CARD.GetRow(cresult._StartIndex);
            CardTableRow card_ep = TableManager._CARD.GetRow(cresult._Result._TableIndex);

            if(card_tp != null && card_ep != null)
            {
                // Example: rows with m_Enchant 3 before and 5 after give an _UpCount of 2.
                cresult._UpCount = card_ep.m_Enchant - card_tp.m_Enchant;
                // A zero requirement skips the division, leaving the fraction at 0 instead of
                // infinity or NaN.
                if (card_tp.m_EnchantExp != 0)
                {
                    // Example: a PrevExp of 50 against an m_EnchantExp of 200 gives 0.25.
                    cresult._StartExpPer = (float)prev_exp / (float)card_tp.m_EnchantExp;
                }

                if(card_ep.m_EnchantExp != 0)
                {
                    // _Exp is read after Enchant has applied the reply, so this is the fraction
                    // reached at the end of the enchant.
                    cresult._EndExpPer = (float)cresult._Result._Exp / (float)card_ep.m_EnchantExp;
                }
            }

            // The reply's Coin replaces M2Web_User._Coin outright rather than adjusting it.
            M2Web_User._Coin = M2Web.LONG("Coin",res);

            if (_EventSuccess != null)
            {
                _EventSuccess(cresult);
            }
        }
        public Dictionary<string, object> Send()
        {
            return data;
        }
    }

    /// <summary>
    /// Works like WebEnchantCard, but the one sacrifice card is sent as a single number rather than
    /// a list, and the reply gives the previous table index instead of experience figures.
    /// </summary>
    public class WebClassUpCard : M2Web.IWebData
    {
        public static Action<CResult> _EventSuccess;
        /// <summary>
        /// _PrevIndex is the target's table index before the change; _SacrIndex is the sacrificed
        /// card's table index, or 0 if that card was not held locally.
        /// </summary>
        public class CResult
        {
            public WebCardData _Result = null;
            public long _PrevIndex = 0L;
            public long _SacrIndex = 0L;
        }
        Dictionary<string, object> data = new Dictionary<string, object>();
        public WebClassUpCard(WebCardData target, WebCardData sacrifice)
        {
            data.Add("MemberNo", M2Web._MemberNo);
            data.Add("SessionTicket", M2Web._SessionTicket);

            data.Add("s_Ver", M2Web.s_Ver);
            data.Add("s_Time", M2Web.s_Time);

            data.Add("GetNum", target._Number);

            data.Add("BillingName", TableManager._BILLING.GetRow(7).m_BillingName);

            // A single number, not a list, under the same OfferGetNums key that WebEnchantCard
            // uses.
            data.Add("OfferGetNums", sacrifice._Number);

        }
        public string URL()
        {
            return "Card/ClassUpCard.php";
        }
        public void Recive(JSONDictionary val)
        {
			var res = val.GetValue<Dictionary<string, object>>("Result");

			var data = (Dictionary<string, object>)res["Enchanted"];

            CResult cresult = new CResult();
            long get_num = M2Web.LONG("GetNum", data);

            if (WebCardData._Datas.ContainsKey(get_num))
            {
                WebCardData._Datas[get_num].Enchant(data);
                cresult._Result = WebCardData._Datas[get_num];
            }

            // Discarded is one card number here. Its table index is captured before Remove, since
            // the entry is gone afterwards.
            long sell = M2Web.LONG("Discarded", res);
            if (WebCardData._Datas.ContainsKey(sell))
            {
                cresult._SacrIndex = WebCardData._Datas[sell]._TableIndex;
                WebCardData._Datas.Remove(sell);
            }

            M2Web_User._Coin = M2Web.LONG("Coin", res);

            cresult._PrevIndex = M2Web.LONG("PrevIndex", res);

            if (_EventSuccess != null)
            {
                _EventSuccess(cresult);
            }
        }
        public Dictionary<string, object> Send()
        {
            return data;
        }
    }

    /// <summary>
    /// 카드 판매
    /// </summary>
    public class WebSellCard : M2Web.IWebData
    {
        public static Action _EventSuccess;
        Dictionary<string, object> data = new Dictionary<string, object>();
        /// <summary>
        /// Every given card's number goes into SellCard; the reply decides which cards are removed
        /// locally.
        /// </summary>
        public WebSellCard(List<WebCardData> cards)
        {
            data.Add("MemberNo", M2Web._MemberNo);
            data.Add("SessionTicket", M2Web._SessionTicket);
            data.Add("s_Ver", M2Web.s_Ver);
            data.Add("s_Time", M2Web.s_Time);

            List<object> list = new List<object>();
            foreach (WebCardData card in cards)
            {
                list.Add(card._Number);
            }

            data.Add("SellCard", list);
        }
        public string URL()
        {
            return "Card/SellCard.php";
        }
        public void Recive(JSONDictionary val)
        {
            M2Web_User._Coin = val.GetValue<long>("Coin");

			// Only the numbers echoed back in SellNum are removed, so a card the server did not
			// sell stays in _Datas.
			var res = val.GetValue<List<object>>("SellNum");
            foreach (long key in res)
            {
                WebCardData._Datas.Remove(key);
            }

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

    /// <summary>
    /// 특수 뽑기
    /// </summary>
    public class WebSpecialBoosterOnOff : M2Web.IWebData
    {
        public static Action _EventSuccess;
        Dictionary<string, object> data = new Dictionary<string, object>();
        public WebSpecialBoosterOnOff()
        {
            data.Add("MemberNo", M2Web._MemberNo);
            data.Add("SessionTicket", M2Web._SessionTicket);

            data.Add("s_Ver", M2Web.s_Ver);
            data.Add("s_Time", M2Web.s_Time);
        }

        public string URL()
        {
            return "Card/SpecialBoosterOnOff.php";
        }
        /// <summary>
        /// Holds the special booster window. default(DateTime) times and an empty Comment mean no
        /// reply has filled it yet.
        /// </summary>
        public class CResult 
        {
            public DateTime StartTime = default(DateTime);
            public DateTime EndTime = default(DateTime);
            public string Comment = string.Empty;
        }

        public void Recive(JSONDictionary val)
        {
			var sTime = val.GetValue<string>("StartTime");
			var eTime = val.GetValue<string>("EndTime");

			// Written straight into the shared static SpecialBoosterData, so each reply overwrites
			// the last one and no per-request result exists.
			SpecialBoosterData.Comment = val.GetValue<string>("Comment");
            // TryParse sets its out target to default(DateTime) when the string does not parse or
            // is null, so a missing or malformed time clears the earlier value rather than keeping
            // it.
            DateTime.TryParse(sTime, out SpecialBoosterData.StartTime);
            DateTime.TryParse(eTime, out SpecialBoosterData.EndTime);
            
			if (_EventSuccess != null)
            {
                _EventSuccess();
            }
        }
        public Dictionary<string, object> Send()
        {
            return data;
        }
	}

	/// <summary>
	/// Static and created up front, so readers never see null; each WebSpecialBoosterOnOff reply
	/// overwrites it field by field.
	/// </summary>
	public static WebSpecialBoosterOnOff.CResult SpecialBoosterData = new WebSpecialBoosterOnOff.CResult();

    /// <summary>
    /// 카드 도감
    /// </summary>
    public class WebUserCardDict : M2Web.IWebData
    {
        public static Action _EventSuccess;
        Dictionary<string, object> data = new Dictionary<string, object>();
        public WebUserCardDict()
        {
            data.Add("MemberNo", M2Web._MemberNo);
            data.Add("SessionTicket", M2Web._SessionTicket);

            data.Add("s_Ver", M2Web.s_Ver);
            data.Add("s_Time", M2Web.s_Time);
        }
        public string URL()
        {
            return "Card/UserCardDict.php";
        }
        public void Recive(JSONDictionary val)
        {
			var res = val.GetValue<List<object>>("CardDict");
            // The album list is rebuilt from scratch on every reply, with each entry cast down
            // from long to int.
            WebCardData._AlbumList.Clear();
            foreach (long key in res)
            {
                WebCardData._AlbumList.Add((int)key);
            }
            if (_EventSuccess != null)
            {
                _EventSuccess();
            }
        }
        public Dictionary<string, object> Send()
        {
            return data;
        }
    }

    /// <summary>
    /// Sends a single card index to the Cheat endpoint. Recive does nothing with the reply, so
    /// _Datas is not changed by this call.
    /// </summary>
    public class WebInsertCard : M2Web.IWebData
    {
        public static Action _EventSuccess;
        Dictionary<string, object> data = new Dictionary<string, object>();
        public WebInsertCard(int card_id)
        {
            data.Add("MemberNo", M2Web._MemberNo);
            data.Add("SessionTicket", M2Web._SessionTicket);

            data.Add("s_Ver", M2Web.s_Ver);
            data.Add("s_Time", M2Web.s_Time);

            data.Add("CardIndex", card_id);
        }
        public string URL()
        {
            return "Cheat/InsertCard.php";
        }
        public void Recive(JSONDictionary val)
        {
        }
        public Dictionary<string, object> Send()
        {
            return data;
        }
    }
}
