/*
 * Fetches three medal lists from the server: the medal ranking, the rewards by required medal
 * count, and the rewards by rank range. Each request sends only the session fields. Its Recive
 * turns every dictionary in the reply's array into a small CResult, collects them in reply order
 * in a new list, and hands that list to its static _EventSuccess. Nothing is cached here, so a
 * caller that needs the data again sends a new request.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class M2Web_Medal
{
    /// <summary>
    /// 메달 랭킹 리스트
    /// </summary>
    public class WebGetMedalRank : M2Web.IWebData
    {
        /// <summary>
        /// Gets a freshly built list on each reply; with no listener attached, the parsed list is
        /// simply dropped.
        /// </summary>
        public static Action<List<CResult>> _EventSuccess;

        /// <summary>
        /// One ranking row; its fields stay at 0 or empty until Recive fills them.
        /// </summary>
        public class CResult
        {
            public int _MemberNo = 0;
            public int _Rank = 0;
            public string _NickName = string.Empty;
            public int _Level = 0;
            public int _HeroIndex = 0;
            public int _Medal = 0;
        }
        Dictionary<string, object> data = new Dictionary<string, object>();
        public WebGetMedalRank()
        {
            data.Add("MemberNo", M2Web._MemberNo);
            data.Add("SessionTicket", M2Web._SessionTicket);

            data.Add("s_Ver", M2Web.s_Ver);
            data.Add("s_Time", M2Web.s_Time);
        }
        public string URL()
        {
            return "Medal/GetMedalRank.php";
        }
        public void Recive(JSONDictionary val)
        {
			var res = val.GetValue<List<object>>("Ranking");
            List<CResult> list = new List<CResult>();
            // Each array element is cast to a dictionary; an element of another type throws
            // InvalidCastException.
            foreach (Dictionary<string, object> val1 in res)
            {
                CResult result = new CResult();

                result._MemberNo = M2Web.INT("MemberNo",val1);
                result._Rank = M2Web.INT("Rank", val1);
                result._Medal = M2Web.INT("Medal", val1);
                result._Level = M2Web.INT("Level", val1);
                result._NickName = M2Web.STRING("NickName", val1);
                result._HeroIndex = M2Web.INT("HeroIndex", val1);

                list.Add(result);
            }

            if (_EventSuccess != null)
            {
                _EventSuccess(list);
            }
        }
        public Dictionary<string, object> Send()
        {
            return data;
        }
    }

    /// <summary>
    /// 메달 보상 리스트
    /// </summary>
    public class WebGetMedalRewardList : M2Web.IWebData
    {
        /// <summary>
        /// Receives the reward tiers in the order the reply lists them, with no sorting.
        /// </summary>
        public static Action<List<CResult>> _EventSuccess;

        public class CResult
        {
            /// <summary>
            /// _RequireMedal is the medal count for the tier; _ItemIndex and _ItemCount give the
            /// item and its amount.
            /// </summary>
            public int _RequireMedal = 0;
            public int _ItemIndex = 0;
            public int _ItemCount = 0;
        }
        Dictionary<string, object> data = new Dictionary<string, object>();
        public WebGetMedalRewardList()
        {
            data.Add("MemberNo", M2Web._MemberNo);
            data.Add("SessionTicket", M2Web._SessionTicket);

            data.Add("s_Ver", M2Web.s_Ver);
            data.Add("s_Time", M2Web.s_Time);
        }
        public string URL()
        {
            return "Medal/GetMedalRewardList.php";
        }
        public void Recive(JSONDictionary val)
        {
			var res = val.GetValue<List<object>>("MedalReward");
            List<CResult> list = new List<CResult>();
            // An empty MedalReward array yields an empty list, which is still passed to the
            // callback.
            foreach (Dictionary<string, object> val1 in res)
            {
                CResult result = new CResult();

                result._RequireMedal = M2Web.INT("RequireMedal",val1);
                result._ItemIndex = M2Web.INT("ItemIndex", val1);
                result._ItemCount = M2Web.INT("ItemCount", val1);

                list.Add(result);
            }
          

            if (_EventSuccess != null)
            {
                _EventSuccess(list);
            }
        }
        public Dictionary<string, object> Send()
        {
            return data;
        }
    }


    /// <summary>
    /// 랭크 보상 리스트
    /// </summary>
    public class WebGetRankRewardList : M2Web.IWebData
    {
        public static Action<List<CResult>> _EventSuccess;

        public class CResult
        {
            /// <summary>
            /// _RewardStart and _RewardEnd bound a rank range, and the item and count apply to that
            /// range.
            /// </summary>
            public int _RewardStart = 0;
            public int _RewardEnd = 0;
            public int _ItemIndex = 0;
            public int _ItemCount = 0;
        }
        Dictionary<string, object> data = new Dictionary<string, object>();
        public WebGetRankRewardList()
        {
            data.Add("MemberNo", M2Web._MemberNo);
            data.Add("SessionTicket", M2Web._SessionTicket);

            data.Add("s_Ver", M2Web.s_Ver);
            data.Add("s_Time", M2Web.s_Time);
        }
        public string URL()
        {
            return "Medal/GetRankRewardList.php";
        }
        public void Recive(JSONDictionary val)
        {
			var res = val.GetValue<List<object>>("RankReward");
            List<CResult> list = new List<CResult>();
            // Parsed the same way as the other two lists. The range bounds are not compared, so a
            // start above its end is kept as sent.
            foreach (Dictionary<string, object> val1 in res)
            {
                CResult result = new CResult();

                result._RewardStart = M2Web.INT("RewardStart",val1);
                result._RewardEnd = M2Web.INT("RewardEnd",val1);
                result._ItemIndex = M2Web.INT("ItemIndex", val1);
                result._ItemCount = M2Web.INT("ItemCount", val1);

                list.Add(result);
            }

            if (_EventSuccess != null)
            {
                _EventSuccess(list);
            }
        }
        public Dictionary<string, object> Send()
        {
            return data;
        }
    }
}
