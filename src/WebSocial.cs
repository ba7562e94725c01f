/*
 * Builds the request payloads for the social (friend) and town endpoints and turns their JSON
 * replies into static client state. Each nested class implements M2Web.IWebData. Its constructor
 * fills a dictionary with the member number, session ticket, s_Ver, s_Time and its own keys. URL
 * returns the relative script path, and Send returns that dictionary. Recive parses the reply,
 * writes shared static fields such as the friend lists, the invite count, the notice list and the
 * M2Web_Town counters, and then invokes the class's static _EventSuccess callback if one is set.
 * The friend-request counter is overwritten by the town notify reply and by the reply-list reply,
 * and is decremented by the agree and deny replies.
 */
using UnityEngine;
using System;
using System.Diagnostics;
using System.Collections.Generic;
using Debug = UnityEngine.Debug;
using LitJson;
using System.Globalization;

public class M2Web_Social
{
    public static DateTime _RankResetRemainTime = default(DateTime);
    /// <summary>
    /// Anyone can read this, but only M2Web_Social or a class derived from it can assign it.
    /// </summary>
    public static long _ResetRemainTime
    {
        get;
        protected set;
    }

    public class CRankReward
    {
		public int		_PresentID;		// 보상 아이템 ID
		public long		_PresentCount;	// 아이템 갯수
	}

    /// <summary>
    /// One friend entry as the UI sees it. It can be built from a raw server dictionary, from an
    /// arena hero-list result or from a help-friend record. Only the dictionary constructor reads a
    /// status from the server; the other two always leave it NONE.
    /// </summary>
    public class CFriendData
    {
        public long _MemberNo;
        public string _NickName;
        public int _Level;
        public int _HeroCard;
		public int		_LastLogin;
        public enum eFriendState
        {
            REQUEST,
            FRIEND,
            DELETE_FRIEND,
            NONE
        }
        /// <summary>
        /// Stays NONE when the reply has no FriendStatus key, because the dictionary constructor
        /// only assigns it inside the ContainsKey branch.
        /// </summary>
        public eFriendState _FriendStatus = eFriendState.NONE;
        /// <summary>
        /// Reads each field through the M2Web helpers by key name. FriendStatus is a one-letter
        /// code: "R" means a pending request, "A" means accepted, "D" or "E" means deleted, and "N"
        /// or any unknown letter falls back to NONE.
        /// </summary>
        public CFriendData(Dictionary<string, object> data)
        {
            _MemberNo = M2Web.LONG("MemberNo", data);
            _NickName = M2Web.STRING("NickName", data);
            _Level = M2Web.INT("Level", data);
            _HeroCard = M2Web.INT("HeroCard", data);
			_LastLogin = M2Web.INT("LastLogin",data);
            if (data.ContainsKey("FriendStatus"))
            {
                switch (M2Web.STRING("FriendStatus", data))
                {
                    case "R": _FriendStatus = eFriendState.REQUEST; break;
                    case "A": _FriendStatus = eFriendState.FRIEND; break;
                    // "D" and "E" fall through to the same case, so both map to DELETE_FRIEND.
                    case "D":
                    case "E": _FriendStatus = eFriendState.DELETE_FRIEND; break;
                    case "N": _FriendStatus = eFriendState.NONE; break;
                    default: _FriendStatus = eFriendState.NONE; break;
                }
            }            
        }
        /// <summary>
        /// _LastLogin is not copied from an arena result and keeps its default of 0. _Level is
        /// narrowed to int with an unchecked cast.
        /// </summary>
        public CFriendData(M2Web_Arena.WebFriendHeroList.CResult data)
        {
            _FriendStatus = eFriendState.NONE;
            _HeroCard = data._HeroCard;
            _Level = (int)data._Level;
            _MemberNo = data._MemberNo;
            _NickName = data._NickName;
        }
		/// <summary>
		/// Unlike the arena overload, this one also copies _LastLogin.
		/// </summary>
		public CFriendData(M2Web_User.HelpFriendData data)
		{
			_FriendStatus = eFriendState.NONE;
			_HeroCard = data._HeroCard;
			_Level = (int)data._Level;
			_MemberNo = data._MemberNo;
			_NickName = data._NickName;
			_LastLogin = data._LastLogin;
		}
    }

    #region WebSearchFriend
    /// <summary>
    /// Searches players by nickname one page at a time. The reply carries the page number, a
    /// next-page flag, the total match count and the entries on this page.
    /// </summary>
    public class WebSearchFriend : M2Web.IWebData
    {
        /// <summary>
        /// The callback is static, so every instance of this request shares it. Assigning it
        /// replaces the earlier subscriber, and while it is null the parsed result is built and
        /// then dropped.
        /// </summary>
        public static Action<CResult> _EventSuccess;
        public class CResult
        {
            public long _FriendCount;
            public long _PageNo;
            public bool _NextPage;
            public List<CFriendData> _FriendList = new List<CFriendData>();
        }

        /// <summary>
        /// Send returns this same dictionary object, so anything added after construction is sent
        /// too. Dictionary.Add throws on a repeated key, which is why each key is added exactly
        /// once.
        /// </summary>
        Dictionary<string, object> data = new Dictionary<string, object>();
        public WebSearchFriend(string nick, int page)
        {
            data.Add("MemberNo", M2Web._MemberNo);
            data.Add("SessionTicket", M2Web._SessionTicket);
            data.Add("s_Ver", M2Web.s_Ver);
            data.Add("s_Time", M2Web.s_Time);
            data.Add("NickName", nick);
            data.Add("PageNo", page);
        }

        public string URL()
        {
            return "Social/SearchFriend.php";
        }

        public void Recive(JSONDictionary val)
        {
            CResult result = new CResult();
            result._PageNo = val.GetValue<Int64>("PageNo");
            // NextPage becomes true only when the server sends 1; 0 or any other number reads as
            // no further page.
            result._NextPage = val.GetValue<Int64>("NextPage") == 1;
            result._FriendCount = val.GetValue<Int64>("FriendCount");

            result._FriendList.Clear();

            List<object> list = val.GetValue<List<object>>("FriendList");
            // The foreach casts each list element to Dictionary<string, object>. An element of any
            // other type throws InvalidCastException, and the callback is then never reached.
            foreach (Dictionary<string, object> v in list)
            {
                result._FriendList.Add(new CFriendData(v));
            }
            if (_EventSuccess != null)
            {
                _EventSuccess(result);
            }
        }

        public Dictionary<string, object> Send()
        {
            return data;
        }
    }
    #endregion
    #region WebFriendRequest
    /// <summary>
    /// Sends a friend request to the member given as RequestMemberNo. The reply body is not read;
    /// success is signalled only by the callback.
    /// </summary>
    public class WebFriendRequest : M2Web.IWebData
    {
        public static Action _EventSuccess;

        Dictionary<string, object> data = new Dictionary<string, object>();
        public WebFriendRequest(long memberid)
        {
            data.Add("MemberNo", M2Web._MemberNo);
            data.Add("SessionTicket", M2Web._SessionTicket);
            data.Add("s_Ver", M2Web.s_Ver);
            data.Add("s_Time", M2Web.s_Time);
            data.Add("RequestMemberNo", memberid);
        }

        public string URL() 
        {
            return "Social/FriendRequest.php";
        }

        public void Recive(JSONDictionary val)
        {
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
    #endregion
    #region WebFriendRemove
    /// <summary>
    /// Removes an existing friend. The callback receives RemoveMemberNo as echoed in the reply, not
    /// the value passed to the constructor.
    /// </summary>
    public class WebFriendRemove : M2Web.IWebData
    {
        public static Action<long> _EventSuccess;

        Dictionary<string, object> data = new Dictionary<string, object>();
        public WebFriendRemove(long memberid)
        {
            data.Add("MemberNo", M2Web._MemberNo);
            data.Add("SessionTicket", M2Web._SessionTicket);
            data.Add("s_Ver", M2Web.s_Ver);
            data.Add("s_Time", M2Web.s_Time);
            data.Add("RemoveMemberNo", memberid);
        }

        public string URL() 
        {
            return "Social/FriendRemove.php";
        }

        public void Recive(JSONDictionary val)
        {
            long id= val.GetValue<long>("RemoveMemberNo");

            if (_EventSuccess != null)
            {
                _EventSuccess(id);
            }
        }

        public Dictionary<string, object> Send() 
        {
            return data;
        }
    }
    #endregion
    #region WebFriendList_Request
    /// <summary>
    /// Pages through friend requests. Unlike WebSearchFriend, NextPage is kept as the raw long the
    /// server sent, so callers compare the number themselves.
    /// </summary>
    public class WebFriendList_Request : M2Web.IWebData
    {
        public static Action<CResult> _EventSuccess;

        public class CResult
        {
            public long _FriendCount;
            public long _PageNo;
            public long _NextPage;
            public List<CFriendData> _FriendList = new List<CFriendData>();
        }

        Dictionary<string, object> data = new Dictionary<string, object>();
        public WebFriendList_Request(long page)
        {
            data.Add("MemberNo", M2Web._MemberNo);
            data.Add("SessionTicket", M2Web._SessionTicket);
            data.Add("s_Ver", M2Web.s_Ver);
            data.Add("s_Time", M2Web.s_Time);
            data.Add("PageNo", page);
        }

        public string URL() 
        {
            return "Social/FriendList_Request.php";
        }

        public void Recive(JSONDictionary val)
        {
            CResult result = new CResult();
            result._FriendCount = val.GetValue<Int64>("FriendCount");
            result._PageNo = val.GetValue<Int64>("PageNo");
            result._NextPage = val.GetValue<Int64>("NextPage");
            List<object> list = val.GetValue<List<object>>("FriendList");

            foreach (Dictionary<string, object> v in list)
            {
                result._FriendList.Add(new CFriendData(v));
            }

            if (_EventSuccess != null)
            {
                _EventSuccess(result);
            }
        }

        public Dictionary<string, object> Send() 
        {
            return data;
        }
    }
    #endregion
    #region WebFriendList_Reply
    /// <summary>
    /// Pages through a second friend-request list. Recive also overwrites
    /// M2Web_Town._FriendRequestCount with the number of entries in this page.
    /// </summary>
    public class WebFriendList_Reply : M2Web.IWebData
    {
        public static Action<CResult> _EventSuccess;

        public class CResult
        {
            public long _FriendCount;
            public long _PageNo;
            public long _NextPage;
            public List<CFriendData> _FriendList = new List<CFriendData>();
        }

        Dictionary<string, object> data = new Dictionary<string, object>();

        public WebFriendList_Reply(long page)
        {
            data.Add("MemberNo", M2Web._MemberNo);
            data.Add("SessionTicket", M2Web._SessionTicket);
            data.Add("s_Ver", M2Web.s_Ver);
            data.Add("s_Time", M2Web.s_Time);
            data.Add("PageNo", page);
        }

        public string URL()
        {
            return "Social/FriendList_Reply.php";
        }

        public void Recive(JSONDictionary val)
        {
            CResult result = new CResult();
            result._FriendCount = val.GetValue<Int64>("FriendCount");
            result._PageNo = val.GetValue<Int64>("PageNo");
            result._NextPage = val.GetValue<Int64>("NextPage");
            List<object> list = val.GetValue<List<object>>("FriendList");

            foreach (Dictionary<string, object> v in list)
            {
                result._FriendList.Add(new CFriendData(v));
            }
            // The setter raises _EventChangedFriendRequestCount before _EventSuccess runs. For
            // example, a page with 3 entries sets the count to 3, listeners receive 3, and then
            // the page result is delivered.
            M2Web_Town._FriendRequestCount = list.Count;
            if (_EventSuccess != null)
            {
                _EventSuccess(result);
            }
        }

        public Dictionary<string, object> Send()
        {
            return data;
        }
    }
    #endregion
    #region WebFriendList
    public const int MAX_FRIEND = 30;
    /// <summary>
    /// Filled only by WebFriendList.Recive, which replaces its contents with each reply.
    /// </summary>
    public static List<CFriendData> _FriendDataList = new List<CFriendData>();
    public class WebFriendList : M2Web.IWebData
    {
        public static Action _EventSuccess;

        Dictionary<string, object> data = new Dictionary<string, object>();
        public WebFriendList()
        {
            data.Add("MemberNo", M2Web._MemberNo);
            data.Add("SessionTicket", M2Web._SessionTicket);
            data.Add("s_Ver", M2Web.s_Ver);
            data.Add("s_Time", M2Web.s_Time);
        }

        public string URL()
        {
            return "Social/FriendList.php";
        }

        /// <summary>
        /// The callback carries no argument, so listeners read _FriendDataList itself. Clearing
        /// first means the list holds only the latest reply's entries and nothing merged from
        /// earlier calls.
        /// </summary>
        public void Recive(JSONDictionary val)
        {
            // 리스트 초기화 후
            _FriendDataList.Clear();
            List<object> list = val.GetValue<List<object>>("FriendList");

            foreach (Dictionary<string, object> v in list)
            {
                _FriendDataList.Add(new CFriendData(v));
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
    #endregion
    #region WebFriendDeny
    /// <summary>
    /// Rejects an incoming friend request and reports the DenyMemberNo echoed by the server.
    /// </summary>
    public class WebFriendDeny : M2Web.IWebData
    {
        public static Action<long> _EventSuccess;

        Dictionary<string, object> data = new Dictionary<string, object>();
        public WebFriendDeny(long memberid)
        {
            data.Add("MemberNo", M2Web._MemberNo);
            data.Add("SessionTicket", M2Web._SessionTicket);
            data.Add("s_Ver", M2Web.s_Ver);
            data.Add("s_Time", M2Web.s_Time);
            data.Add("DenyMemberNo", memberid);
        }

        public string URL() 
        {
            return "Social/FriendDeny.php";
        }

        public void Recive(JSONDictionary val)
        {
            long id= val.GetValue<long>("DenyMemberNo");
            // The decrement goes through the property setter, so the change event fires; for
            // example, a count of 2 becomes 1 and listeners receive 1.
            M2Web_Town._FriendRequestCount--;
            if (_EventSuccess != null)
            {
                _EventSuccess(id);
            }
        }

        public Dictionary<string, object> Send() 
        {
            return data;
        }
    }
    #endregion
    #region WebFriendCancel
    /// <summary>
    /// Withdraws a friend request this member sent. The reply's CancelMemberNo goes to the
    /// callback, and the request counter is left unchanged, unlike deny and agree.
    /// </summary>
    public class WebFriendCancel : M2Web.IWebData
    {
        public static Action<long> _EventSuccess;

        Dictionary<string, object> data = new Dictionary<string, object>();
        public WebFriendCancel(long memberid)
        {
            data.Add("MemberNo", M2Web._MemberNo);
            data.Add("SessionTicket", M2Web._SessionTicket);
            data.Add("s_Ver", M2Web.s_Ver);
            data.Add("s_Time", M2Web.s_Time);
            data.Add("CancelMemberNo", memberid);
        }

        public string URL() 
        {
            return "Social/FriendCancel.php";
        }

        public void Recive(JSONDictionary val)
        {
            long id= val.GetValue<long>("CancelMemberNo");
            if (_EventSuccess != null)
            {
                _EventSuccess(id);
            }
        }

        public Dictionary<string, object> Send() 
        {
            return data;
        }
    }
    #endregion
    #region WebFriendAgree
    /// <summary>
    /// Accepts an incoming friend request; the counter is decremented here just as in
    /// WebFriendDeny.
    /// </summary>
    public class WebFriendAgree : M2Web.IWebData
    {
        public static Action<long> _EventSuccess;

        Dictionary<string, object> data = new Dictionary<string, object>();
        public WebFriendAgree(long memberid)
        {
            data.Add("MemberNo", M2Web._MemberNo);
            data.Add("SessionTicket", M2Web._SessionTicket);
            data.Add("s_Ver", M2Web.s_Ver);
            data.Add("s_Time", M2Web.s_Time);
            data.Add("AgreeMemberNo", memberid);
        }

        public string URL() 
        {
            return "Social/FriendAgree.php";
        }

        public void Recive(JSONDictionary val)
        {
            long id= val.GetValue<long>("AgreeMemberNo");
            // This fires _EventChangedFriendRequestCount before _EventSuccess receives the agreed
            // member number.
            M2Web_Town._FriendRequestCount--;
            if (_EventSuccess != null)
            {
                _EventSuccess(id);
            }
        }

        public Dictionary<string, object> Send()
        {
            return data;
        }
    }
    #endregion
    #region WebRecommendFriend
    /// <summary>
    /// Filled only by WebRecommendFriend.Recive, which clears it and refills it from each reply.
    /// </summary>
    public static List<CFriendData> _RecommendList = new List<CFriendData>();
    public class WebRecommendFriend : M2Web.IWebData
    {
        public static Action _EventSuccess;

        
        Dictionary<string, object> data = new Dictionary<string, object>();
        public WebRecommendFriend()
        {
            data.Add("MemberNo", M2Web._MemberNo);
            data.Add("SessionTicket", M2Web._SessionTicket);
            data.Add("s_Ver", M2Web.s_Ver);
            data.Add("s_Time", M2Web.s_Time);
        }

        public string URL() 
        {
            return "Social/RecommendFriend.php";
        }

        public void Recive(JSONDictionary val)
        {
            List<object> list = val.GetValue<List<object>>("FriendList");

            // The clear happens after the reply list is fetched but before any entry is parsed.
            _RecommendList.Clear();

            foreach (Dictionary<string, object> v in list)
            {
                _RecommendList.Add(new CFriendData(v));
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
    #endregion
    #region WebMobageFriendList
    /// <summary>
    /// Fetches a friend list and stores each entry as a CMobageFirendData in _MobageFriendList,
    /// replacing the previous contents.
    /// </summary>
    public class WebMobageFriendList : M2Web.IWebData
    {
        public static Action _EventSuccess;

        Dictionary<string, object> data = new Dictionary<string, object>();
        public WebMobageFriendList()
        {
            data.Add("MemberNo", M2Web._MemberNo);
            data.Add("SessionTicket", M2Web._SessionTicket);
            data.Add("s_Ver", M2Web.s_Ver);
            data.Add("s_Time", M2Web.s_Time);
        }

        public string URL()
        {
            return "Social/MobageFriendList.php";
        }

        public void Recive(JSONDictionary val)
        {
            List<object> list = val.GetValue<List<object>>("FriendList");
            _MobageFriendList.Clear();
            foreach (Dictionary<string, object> v in list)
            {
                _MobageFriendList.Add(new CMobageFirendData(v));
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
    /// Entry type for _MobageFriendList. _InstallApp and _Invite are read as booleans, and
    /// _ArenaScore is read as a long.
    /// </summary>
    public class CMobageFirendData
    {
        public string _NickName;
        public long _MemberNo;
        public bool _InstallApp;
        public string _ImgUrl;
        public bool _Invite;
        public long _ArenaScore;

        /// <summary>
        /// Leaves every field at its default: null strings, false flags and zero numbers.
        /// </summary>
        public CMobageFirendData()
        {

        }
        public CMobageFirendData(Dictionary<string, object> data)
        {
            _NickName = M2Web.STRING("NickName", data);
            _MemberNo = M2Web.LONG("MemberNo", data);
            _InstallApp = M2Web.BOOL("InstallApp", data);
            _ImgUrl = M2Web.STRING("ImgUrl", data);
            _Invite = M2Web.BOOL("Invite", data);
            _ArenaScore = M2Web.LONG("ArenaScore", data);
        }
    }
    public static List<CMobageFirendData> _MobageFriendList = new List<CMobageFirendData>();
    #endregion
    #region WebMobageInvite
    /// <summary>
    /// Written by WebMobageInviteCount.Recive from the reply's TotalCount.
    /// </summary>
    public static long _MobageInviteCount;
    public class WebMobageInvite : M2Web.IWebData
    {
        public static Action _EventSuccess;

        Dictionary<string, object> data;
        /// <summary>
        /// Converts each invite string to a number before sending. Every entry goes through
        /// Dash_Trim and then long.TryParse, and entries that fail to parse are dropped silently.
        /// If Dash_Trim yields "abc" for an entry, that entry is skipped. An empty input sends an
        /// empty InviteList, and a null list throws NullReferenceException in the foreach.
        /// </summary>
        public WebMobageInvite(List<string> invitelist)
        {
            data = new Dictionary<string, object>();
            
            data.Add("MemberNo", M2Web._MemberNo);
            data.Add("SessionTicket", M2Web._SessionTicket);
            data.Add("s_Ver", M2Web.s_Ver);
            data.Add("s_Time", M2Web.s_Time);
            List<object> list = new List<object>();
            foreach (string i in invitelist)
            {
                long objectid = 0;
                if (long.TryParse(i.Dash_Trim(), out objectid))
                {
                    list.Add(objectid);
                }				
			}
            // InviteList is sent as a list of boxed longs, not as the original strings.
            data.Add("InviteList", list);
        }

        public string URL()
        {
            return "Social/MobageInvite.php";
        }

        public void Recive(JSONDictionary val)
        {

            if (_EventSuccess != null)
            {
                _EventSuccess();
            }
        }

        // 받는사람 Array
        public Dictionary<string, object> Send()
        {
            return data;
        }
    }
    #endregion

	#region WebMobageInviteCount
	/// <summary>
	/// Reads the invite total into _MobageInviteCount before the callback runs, so listeners can
	/// read the new value.
	/// </summary>
	public class WebMobageInviteCount : M2Web.IWebData
	{
		public static Action _EventSuccess;

		Dictionary<string, object> data = new Dictionary<string, object>();
		public WebMobageInviteCount()
		{
			data.Add("MemberNo",	M2Web._MemberNo);
			data.Add("SessionTicket",	M2Web._SessionTicket);
			data.Add("s_Ver",	M2Web.s_Ver);
			data.Add("s_Time", M2Web.s_Time);
		}

		public string URL()
		{
			return "Social/MobageInviteCount.php";
		}

		public void Recive(JSONDictionary val)
		{
			M2Web_Social._MobageInviteCount = val.GetValue<Int64>("TotalCount");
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
	#endregion
	#region WebSNSLink
	/// <summary>
	/// Sends the integer SNSType; the reply body is not read.
	/// </summary>
	public class WebSNSLink : M2Web.IWebData
	{
		public static Action _EventSuccess;

		Dictionary<string, object> data = new Dictionary<string, object>();
		public WebSNSLink(int type)
		{
			data.Add("MemberNo",	M2Web._MemberNo);
			data.Add("SessionTicket",	M2Web._SessionTicket);
			data.Add("s_Ver",	M2Web.s_Ver);
			data.Add("s_Time", M2Web.s_Time);
			data.Add("SNSType", type);
		}

		public string URL()
		{
			return "Social/SNSLink.php";
		}

		public void Recive(JSONDictionary val)
		{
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
	#endregion
	#region WebGetLinkWord
	/// <summary>
	/// Sends only the session fields. The reply body is not read here, so only the callback signals
	/// completion.
	/// </summary>
	public class WebGetLinkWord : M2Web.IWebData
	{
		public static Action _EventSuccess;

		Dictionary<string, object> data = new Dictionary<string, object>();
		public WebGetLinkWord()
		{
			data.Add("MemberNo",	M2Web._MemberNo);
			data.Add("SessionTicket",	M2Web._SessionTicket);
			data.Add("s_Ver",	M2Web.s_Ver);
			data.Add("s_Time", M2Web.s_Time);
		}

		public string URL()
		{
			return "Social/GetLinkWord.php";
		}

		public void Recive(JSONDictionary val)
		{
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
	#endregion
}

/// <summary>
/// Holds town-screen state shared across the client: boss and booster flags, event banners,
/// notices, the review popup, and the friend-request and present counters, whose setters raise
/// change events.
/// </summary>
public class M2Web_Town
{
    /// <summary>
    /// Fixes the banner array length at 5, so the notify reply is read for TownBannerURL0 through
    /// TownBannerURL4.
    /// </summary>
    private const int TOWN_BANNER_SIZE = 5;

    /// <summary>
    /// Stays at DateTime.MinValue until the first notify reply, which sets it to local
    /// DateTime.Now.
    /// </summary>
    public static DateTime		_LastUpdataTime = DateTime.MinValue;
    public static bool			_EnableBoss;
    public static bool			_EnableRareBoss;
    public static bool			_EnableSerialCode = false;
	public static bool			_EnableEventBooster = false;
	public static string[]		_EventBanner = new string[TOWN_BANNER_SIZE];

    public class CReviewData
    {
        public int _ReceiveReviewSeq;
        public string _Message;
        public string _URL;
        public string _URL_IOS;
        public string _URL_AOS;
    }

	private static long m_FriendRequestCount = 0;
	/// <summary>
	/// The setter raises _EventChangedFriendRequestCount on every assignment, even when the value
	/// is unchanged, and passes the new value.
	/// </summary>
	public static long _FriendRequestCount
	{
		get { return m_FriendRequestCount; }
		set
		{
			m_FriendRequestCount = value;

			if (_EventChangedFriendRequestCount != null)
			{
				_EventChangedFriendRequestCount(value);
			}
		}
	}
	public static event Action<long> _EventChangedFriendRequestCount;

	private static long m_PresentCount = 0;
	/// <summary>
	/// Works like _FriendRequestCount: each assignment stores the value and then raises
	/// _EventChangedPresentCount with it.
	/// </summary>
	public static long _PresentCount
	{
		get { return m_PresentCount; }
		set
		{
			m_PresentCount = value;

			if (_EventChangedPresentCount != null)
			{
				_EventChangedPresentCount(value);
			}
		}
	}
	public static event Action<long> _EventChangedPresentCount;

	/// <summary>
	/// WebTownNotifyInfo.Recive writes this backing field directly through float.TryParse, not
	/// through the setter. A failed parse therefore sets it to 0.
	/// </summary>
	private static float m_CardExpMul = 0.0f;
	// 카드 레벨업을 할 수 있을 때 경험치 보너스
	public static float _CardExpMul
	{
		get { return m_CardExpMul; }
		set
		{
			m_CardExpMul = value;
		}
	}

    public static CReviewData	_ReviewData = new CReviewData();

    // 공지사항 관련
    public static bool _IsNewNotice = false;
    public static string _RollingNotice = string.Empty;
    public class CNoticeData
    {
        public int _No;
        public string _Memo = string.Empty;
        public string _Title;
        public string _RegDate;
        public bool _Read;
    }
    /// <summary>
    /// Notices keyed by their No. WebTownNoticeList rebuilds the dictionary, and WebTownNoticeView
    /// updates single entries in place.
    /// </summary>
    public static Dictionary<int, CNoticeData> _NoticeList = new Dictionary<int,CNoticeData>();
    #region WebTownNotifyInfo
    /// <summary>
    /// Pulls the town status snapshot. The flag passed to the constructor is stored in m_bCheckRank
    /// and is not added to the payload.
    /// </summary>
    public class WebTownNotifyInfo : M2Web.IWebData
    {
        public static Action _EventSuccess;

        Dictionary<string, object> data = new Dictionary<string, object>();
		protected bool m_bCheckRank = false;

		public WebTownNotifyInfo(bool resetRank)
        {
            data.Add("MemberNo", M2Web._MemberNo);
            data.Add("SessionTicket", M2Web._SessionTicket);
            data.Add("s_Ver", M2Web.s_Ver);
            data.Add("s_Time", M2Web.s_Time);
			m_bCheckRank = resetRank;
        }

        public string URL()
        {
            return "Town/TownNotifyInfo.php";
        }

        public void Recive(JSONDictionary val)
        {
            // Each flag is true only when its field is exactly 1.
            _EnableBoss = val.GetValue<Int64>("BossWarning") == 1;
            _EnableRareBoss = val.GetValue<Int64>("BossWarning_Rare") == 1;
			_EnableEventBooster = val.GetValue<Int64>("SpecialBoosterOnOff") == 1;
            // The two counter events fire here, before the banners, BP values, notices and review
            // data below are updated, so a listener reading those fields at that moment still sees
            // the previous reply's values.
            _FriendRequestCount = val.GetValue<Int64>("FriendRequestCount");
            _PresentCount = val.GetValue<Int64>("PresentCount");            
            // The invariant culture makes "1.5" parse as 1.5 even on devices whose locale uses a
            // comma as the decimal separator.
            float.TryParse(val.GetValue<string>("CardExpMul"),NumberStyles.Float, CultureInfo.InvariantCulture, out m_CardExpMul);
            _LastUpdataTime = DateTime.Now;
			// Overwrites every slot of _EventBanner with the string read for that key.
			for (int i = 0; i < _EventBanner.Length; ++i)
			{
				_EventBanner[i] = val.GetValue<string>("TownBannerURL" + i.ToString());
			}

            // Copies the BP limits and the auto-charge time into static fields on M2Web_User.
            M2Web_User._MaxBP = val.GetValue<Int64>("Bp_Max");
            M2Web_User._RemainBp = val.GetValue<Int64>("Bp_MaxTime");
            M2Web_User.BP_CHARGE_TIME = val.GetValue<Int64>("BPAutoChargeTime");

            _IsNewNotice = val.GetValue<Int64>("NewNotice") == 1;
            _RollingNotice = val.GetValue<string>("WeekNotice");

            // 사용자 리뷰 팝업 관련
            Dictionary<string, object> review = val.GetValue<Dictionary<string, object>>("ReviewPopup");
            // When ReviewPopup yields null, this block is skipped and _ReviewData keeps the values
            // from an earlier reply. _ReceiveReviewSeq is never set here.
            if(review != null)
            {
                _ReviewData._Message = M2Web.STRING("Message", review);
                _ReviewData._URL_IOS = M2Web.STRING("Url_iOS", review);
                _ReviewData._URL_AOS = M2Web.STRING("Url_Android", review);

                // _URL gets the store address that matches the running Unity platform. Any
                // platform other than iPhone or Android, such as the editor, gets a fixed fallback
                // address.
                if (Application.platform == RuntimePlatform.IPhonePlayer)
                {
                    _ReviewData._URL = _ReviewData._URL_IOS;
                }
                else if (Application.platform == RuntimePlatform.Android)
                {
                    _ReviewData._URL = _ReviewData._URL_AOS;
                }
                else
                {
                    _ReviewData._URL = "http://www.gamestudio.example/";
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
    #endregion
    #region WebTownNoticeList
    /// <summary>
    /// Rebuilds _NoticeList from the reply. Titles, dates and read flags are filled, while _Memo
    /// stays empty until WebTownNoticeView loads it.
    /// </summary>
    public class WebTownNoticeList : M2Web.IWebData
    {
        public static Action _EventSuccess;

        Dictionary<string, object> data = new Dictionary<string, object>();
        public WebTownNoticeList()
        {
            data.Add("MemberNo", M2Web._MemberNo);
            data.Add("SessionTicket", M2Web._SessionTicket);
            data.Add("s_Ver", M2Web.s_Ver);
            data.Add("s_Time", M2Web.s_Time);
        }

        public string URL()
        {
            return "Town/TownNoticeList.php";
        }

        public void Recive(JSONDictionary val)
        {
            _NoticeList.Clear();

            List<object> list = val.GetValue<List<object>>("NoticeList");

            foreach (Dictionary<string, object> v in list)
            {
                CNoticeData data = new CNoticeData();
                data._No = M2Web.INT("No", v);
                data._Title = M2Web.STRING("Title", v);
                data._RegDate = M2Web.STRING("RegDate", v);
                data._Read = M2Web.BOOL("Read", v);
                
                // The empty branch skips a repeated No, so the first entry with a given number
                // wins and Dictionary.Add never throws on a duplicate.
                if (_NoticeList.ContainsKey(data._No) == true)
                { }
                else
                {
                    _NoticeList.Add(data._No, data);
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
    #endregion
    #region WebTownNoticeView
    public class WebTownNoticeView : M2Web.IWebData
    {
        public static Action<int> _EventSuccess;

        Dictionary<string, object> data = new Dictionary<string, object>();
        public WebTownNoticeView(int number)
        {
            data.Add("MemberNo", M2Web._MemberNo);
            data.Add("SessionTicket", M2Web._SessionTicket);
            data.Add("s_Ver", M2Web.s_Ver);
            data.Add("s_Time", M2Web.s_Time);
            data.Add("No", number);
        }

        public string URL()
        {
            return "Town/TownNoticeView.php";
        }

        /// <summary>
        /// Marks one notice as read and stores its body text, keyed by the No echoed in the reply.
        /// If that number is not in _NoticeList, which happens when the list has not been fetched
        /// yet, it returns without changing anything or invoking the callback.
        /// </summary>
        public void Recive(JSONDictionary val)
        {
            int no = (int)val.GetValue<Int64>("No");
            if (_NoticeList.ContainsKey(no) == false)
                return;
            
            _NoticeList[no]._Read = true;
            _NoticeList[no]._Memo = val.GetValue<string>("Memo");

            if (_EventSuccess != null)
            {
                _EventSuccess(no);
            }
        }

        public Dictionary<string, object> Send()
        {
            return data;
        }
    }
    #endregion
    #region WebReviewer
    /// <summary>
    /// Sends only the session fields. There is no callback and Recive does nothing, so the caller
    /// gets no completion signal from this class.
    /// </summary>
    public class WebReviewer : M2Web.IWebData
    {
        Dictionary<string, object> data = new Dictionary<string, object>();
        public WebReviewer()
        {
            data.Add("MemberNo", M2Web._MemberNo);
            data.Add("SessionTicket", M2Web._SessionTicket);
            data.Add("s_Ver", M2Web.s_Ver);
            data.Add("s_Time", M2Web.s_Time);
        }

        public string URL()
        {
            return "Town/Reviewer.php";
        }

        public void Recive(JSONDictionary val)
        {
        }

        public Dictionary<string, object> Send()
        {
            return data;
        }
    }
    #endregion
}
