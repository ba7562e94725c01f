/*
 * Defines the arena requests posted through M2Web.SendData, plus the static arena state that their
 * replies fill. Each request copies the member number, session ticket, client version and time
 * into its field dictionary when it is constructed. Its Recive parses the reply, updates the
 * shared M2Web_User, ranking and arena values, and then fires a static success callback if one is
 * set. The wave-skip value stored here is filled by M2Web's system check, not by these requests.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class M2Web_Arena {
	/// <summary>
	/// Lists helper heroes. NoFriendHero entries from the reply come first in the array and
	/// FriendHero entries follow, and the callback receives both together.
	/// </summary>
	public class WebFriendHeroList : M2Web.IWebData {
		private Dictionary<string, object> data		= new Dictionary<string, object>();
		public static System.Action<CResult[]> _EventSuccess = null;
		public WebFriendHeroList() {
			data.Add("MemberNo", M2Web._MemberNo);
			data.Add("SessionTicket", M2Web._SessionTicket);
			data.Add("s_Ver", M2Web.s_Ver);
			data.Add("s_Time", M2Web.s_Time);
		}
		public string URL() {
			return "Arena/FriendHeroList.php";
		}
		public void Recive(JSONDictionary val) {
			List<CResult> list		= new List<CResult>();
			List<object> helpList	= val.GetValue<List<object>>("NoFriendHero");
			// Each element must be a dictionary or the foreach cast throws. Non-friends get
			// DisableTime 0 and IsFriend false.
			foreach (Dictionary<string,object> obj in helpList) {
				CResult result			= new CResult();
				result._MemberNo		= M2Web.LONG("MemberNo", obj);
				result._NickName		= M2Web.STRING("NickName", obj);
				result._Level			= M2Web.LONG("Level", obj);
				result._HeroCard		= M2Web.INT("HeroCard", obj);
				result._Enabled			= M2Web.BOOL("Enabled", obj);
				result._DisableTime		= 0;
				result._IsFriend		= false;
				list.Add(result);
			}
			
			helpList	= val.GetValue<List<object>>("FriendHero");
			// Friends carry their own DisableTime and IsFriend true.
			foreach (Dictionary<string,object> obj in helpList) {
				CResult result		= new CResult();
				result._MemberNo	= M2Web.LONG("MemberNo", obj);
				result._NickName	= M2Web.STRING("NickName", obj);
				result._Level		= M2Web.LONG("Level", obj);
				result._HeroCard	= M2Web.INT("HeroCard", obj);
				result._Enabled		= M2Web.BOOL("Enabled", obj);
				result._DisableTime	= M2Web.LONG("DisableTime", obj);
				result._IsFriend	= true;
				list.Add(result);
			}
			if (null != _EventSuccess) {
				_EventSuccess(list.ToArray());
			}
		}
		public Dictionary<string, object> Send() {
			return data;
		}
		public class CResult {
			public long		_MemberNo;
			public string	_NickName;
			public long		_Level;
			public int		_HeroCard;
			public bool		_Enabled;
			public long		_DisableTime;
			public bool		_IsFriend;
		}
	}
	
	/// <summary>
	/// Sent as its integer value, from SKIP_NONE as 0 to SKIP_3 as 3.
	/// </summary>
	public enum eWaveSkip {
		SKIP_NONE,
		SKIP_1,
		SKIP_2,
		SKIP_3,
	}

	public class WebStartArena : M2Web.IWebData {
		public static System.Action _EventSuccess = null;
		private Dictionary<string, object> data = new Dictionary<string, object>();
		/// <summary>
		/// The chosen friend is sent as a nested Friend dictionary that holds the member number and
		/// hero card.
		/// </summary>
		public WebStartArena(long friend_memberno, int friend_heroid, eWaveSkip wave_skip) {
			data.Add("MemberNo", M2Web._MemberNo);
			data.Add("SessionTicket", M2Web._SessionTicket);
			data.Add("s_Ver", M2Web.s_Ver);
			data.Add("s_Time", M2Web.s_Time);
			Dictionary<string, object> friend	= new Dictionary<string, object>();
			friend.Add("MemberNo",	friend_memberno);
			friend.Add("HeroCard",	friend_heroid);
			data.Add("Friend",		friend);
			data.Add("WaveSkip",	(int)wave_skip);
		}
		public string URL() {
			return "Arena/StartArena.php";
		}
		/// <summary>
		/// Stores the helping friend, the wave to start from and the user's coin and BP values,
		/// then fires the callback.
		/// </summary>
		public void Recive(JSONDictionary val) {
			M2Web_User._HelpFriendData.SetData(val.GetValue<Dictionary<string, object>>("Friend"));
			
			M2Web_Arena._StartArenaWave	= (int)val.GetValue<Int64>("StartWave");
			
			M2Web_User._Coin			= val.GetValue<Int64>("Coin");
			M2Web_User._MaxBP			= val.GetValue<Int64>("UserBp_Max");
			M2Web_User._RemainBp		= val.GetValue<Int64>("UserBp_MaxTime");
			M2Web_User.BP_CHARGE_TIME	= val.GetValue<Int64>("BPAutoChargeTime");
			
			if (null != _EventSuccess) {
				_EventSuccess();
			}
		}
		public Dictionary<string, object> Send() {
			return data;
		}
	}
	
	/// <summary>
	/// The run's results are captured in the constructor, so this request must be built after the
	/// arena run ends.
	/// </summary>
	public class WebEndArena : M2Web.IWebData {
		public static System.Action<CResult>	_EventSuccess = null;
		private Dictionary<string, object>		data = new Dictionary<string, object>();
		public WebEndArena() {
			data.Add("MemberNo", M2Web._MemberNo);
			data.Add("SessionTicket", M2Web._SessionTicket);
			data.Add("s_Ver", M2Web.s_Ver);
			data.Add("s_Time", M2Web.s_Time);

			Debug.Log("WebEndArena:" + ArenaWaveManager._Rank);

			// ClearWave is one less than the rank reached, so rank 5 sends 4.
			data.Add("ClearWave", ArenaWaveManager._Rank - 1);
			data.Add("Score", ArenaWaveManager._TotalScore);
			// The friend's member number comes from the data stored by StartArena's reply.
			data.Add("FriendMemberNo", M2Web_User._HelpFriendData._MemberNo);
			
			Dictionary<string, object> killinfo		= new Dictionary<string, object>();
			killinfo.Add("MonsterCount",	ArenaWaveManager._KillCountMosnter);
			killinfo.Add("BossCount",		ArenaWaveManager._KillCountBoss);
			data.Add("KillInfo", killinfo);
			
			Dictionary<string, object> useritem		= new Dictionary<string, object>();
			useritem.Add("Potion_SP",		M2Web_User._Potion_SP);
			useritem.Add("Potion_HP",		M2Web_User._Potion_HP);
			useritem.Add("Potion_CoolTime",	M2Web_User._Potion_CoolTime);
			data.Add("UserItem", useritem);
		}
		public string URL() {
			return "Arena/EndArena.php";
		}
		public void Recive(JSONDictionary val) {
			CResult endresult	= new CResult();
			endresult._Score	= val.GetValue<Int64>("Score");
			
			// The ranking is read before and after the player's score is updated, which gives the
			// rank change. If the player is not in the rank data, both values stay 0.
			if (WebRankData._Datas.ContainsKey(M2Web._MemberNo)) {
				endresult._PrevRanking	= WebRankData._MyRanking;
				WebRankData._Datas[M2Web._MemberNo].UpdateScore(endresult._Score);
				endresult._NextRanking	= WebRankData._MyRanking;
			}
			
			long clear_wave				= val.GetValue<Int64>("ClearWave");
			// Keeps the best wave reached: a reply of 3 with 5 already stored leaves 5.
			M2Web_Arena._ClearArenaWave	= Mathf.Max((int)clear_wave, M2Web_Arena._ClearArenaWave);
			endresult._RewardCoin		= val.GetValue<Int64>("RewardCoin");
			
			Dictionary<string, object> userinfo = val.GetValue<Dictionary<string, object>>("UserInfo");
			// Level, coin, ticket and BP values are read through INT, which narrows the server's
			// long values.
			M2Web_User._Level				= M2Web.INT("Level", userinfo);
			M2Web_User._Exp					= M2Web.LONG("Exp", userinfo);
			M2Web_User._Coin				= M2Web.INT("Coin", userinfo);
			M2Web_User._Ticket				= M2Web.INT("Ticket", userinfo);
			M2Web_User._FriendPoint			= M2Web.LONG("KakaoFriendPoint", userinfo);
			M2Web_User._MaxBP				= M2Web.INT("Bp_Max", userinfo);
			M2Web_User._RemainBp			= M2Web.INT("Bp_MaxTime", userinfo);
			M2Web_User.BP_CHARGE_TIME		= M2Web.INT("BPAutoChargeTime", userinfo);
			
			M2Web_User._Potion_SP			= M2Web.LONG("Potion_SP", userinfo);
			M2Web_User._Potion_HP			= M2Web.LONG("Potion_HP", userinfo);
			M2Web_User._Potion_CoolTime		= M2Web.LONG("Potion_CoolTime", userinfo);
			M2Web_User._Potion_BpMax		= M2Web.LONG("Potion_BpMax", userinfo);
			List<object> 
			presentlist						= val.GetValue<List<object>>("PresentList");
			// Each present entry becomes a CPresent, in reply order.
			foreach (Dictionary<string,object> obj in presentlist) {
				CResult.CPresent present	= new CResult.CPresent();
				present._PresentTable		= M2Web.INT("PresentTable", obj);
				present._PresentValue		= M2Web.INT("PresentValue", obj);
				present._PresentCount		= M2Web.INT("PresentCount", obj);
				endresult._PresentList.Add(present);
			}
			if (null != _EventSuccess) {
				_EventSuccess(endresult);
			}
		}
		public Dictionary<string, object> Send() {
			return data;
		}
		
		public class CResult {
			public int						_PrevRanking = 0;
			public int						_NextRanking = 0;
			public Int64					_Score = 0;
			public Int64					_RewardCoin = 0;
			public List<CPresent>			_PresentList = new List<CPresent>();
			
			public class CPresent {
				public int					_PresentTable;
				public int					_PresentValue;
				public int					_PresentCount;
			}
		}
	}

	/// <summary>
	/// Filled from the Arena section of M2Web's system check.
	/// </summary>
	public static long _WaveSkip0_BP { get; set; }

	/// <summary>
	/// 시작해야되는 웨이브
	/// </summary>
    public static int _StartArenaWave	{ get; protected set; }
	
	/// <summary>
	/// 마지막으로 클리어 한 웨이브
	/// </summary>
	public static int _ClearArenaWave { get; set; }
}
