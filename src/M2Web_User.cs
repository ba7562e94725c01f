using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// The player's account state (currencies, level, BP, potions, bless time, rune slots) and its
/// requests. Currency setters raise their _EventChanged* event only when the value changes.
/// </summary>
public class M2Web_User
{
	#region Currency
	static void Change<T>(ref T field, T value, Action<T> changed)
	{
		if (EqualityComparer<T>.Default.Equals(field, value)) return;
		field = value;
		if (changed != null) changed(value);
	}

	private static long m_Coin = 0;
	public static event Action<long> _EventChangedCoin;
	public static long _Coin
	{
		get { return m_Coin; }
		set { Change(ref m_Coin, value, _EventChangedCoin); }
	}

	private static long m_MCoin = 0;
	public static event Action<long> _EventChangedMCoin;
	public static long _MCoin												// [Kina]
	{
		get { return m_MCoin; }
		set { Change(ref m_MCoin, value, _EventChangedMCoin); }
	}

	private static long m_Ticket = 0;
	public static event Action<long> _EventChangedTicket;
	public static long _Ticket
	{
		get { return m_Ticket; }
		set { Change(ref m_Ticket, value, _EventChangedTicket); }
	}

	private static long m_FriendPoint = 0;
	public static event Action<long> _EventChangedFP;
	public static long _FriendPoint											// [KakaoFriendPoint]
	{
		get { return m_FriendPoint; }
		set { Change(ref m_FriendPoint, value, _EventChangedFP); }
	}

	private static bool m_FreePoint = false;
	public static event Action<bool> _EventChangedFreePoint;
	public static bool _FreePoint
	{
		get { return m_FreePoint; }
		set { Change(ref m_FreePoint, value, _EventChangedFreePoint); }
	}
	#endregion

	#region Account
	public static int _Level = 0;
	public static long _Exp = 0;
	public static int _RuneInvenMax = 0;

	public static long _Potion_HP = 0;
	public static long _Potion_SP = 0;
	public static long _Potion_CoolTime = 0;
	public static long _Potion_BpMax = 0;

	public static long GetPotionCount(M2Web_Item.eItemType type)
	{
		switch (type)
		{
		case M2Web_Item.eItemType.POTION_SOUL:	return _Potion_SP;
		case M2Web_Item.eItemType.POTION_HP:	return _Potion_HP;
		case M2Web_Item.eItemType.POTION_CT:	return _Potion_CoolTime;
		case M2Web_Item.eItemType.POTION_BP:	return _Potion_BpMax;
		}
		return 0;
	}

	/// <summary>
	/// Seconds left of the bless buff; setting it fixes _BlessTime, the moment it ends.
	/// </summary>
	public static DateTime _BlessTime { get; private set; }
	public static long _RemainBless
	{
		get { return Math.Max(0, (long)Math.Ceiling((_BlessTime - DateTime.Now).TotalSeconds)); }
		set { _BlessTime = DateTime.Now.AddSeconds(value); }
	}
	#endregion

	#region BP
	public static long _MaxBP = 0;
	public static long BP_CHARGE_TIME = 0;										// seconds per BP point

	private static long m_RemainBp = 0;
	private static DateTime m_RemainBpTime = DateTime.Now;
	/// <summary>
	/// Seconds until BP is full, counted down from the moment the server's value was set.
	/// </summary>
	public static long _RemainBp
	{
		get { return Math.Max(0, m_RemainBp - (long)(DateTime.Now - m_RemainBpTime).TotalSeconds); }
		set
		{
			m_RemainBp = value;
			m_RemainBpTime = DateTime.Now;
		}
	}

	/// <summary>
	/// Current BP: full once the remaining time has passed, else one point short per started
	/// charge period. E.g. max 30, 650 s left, 300 s a point: 30 - 3 = 27.
	/// </summary>
	public static long _BP
	{
		get
		{
			long remain = _RemainBp;
			if (remain <= 0 || BP_CHARGE_TIME <= 0)
				return _MaxBP;
			return Math.Max(0, _MaxBP - (remain + BP_CHARGE_TIME - 1) / BP_CHARGE_TIME);
		}
	}
	#endregion

	#region HelpFriend
	public static HelpFriendData _HelpFriendData = new HelpFriendData();

	/// <summary>
	/// The friend whose hero helps in the next fight (reply key "Friend" or the arena pick).
	/// </summary>
	public class HelpFriendData
	{
		public long _MemberNo;
		public string _NickName;
		public int _HeroCard;
		public long _Level;
		public int _LastLogin;
		public List<int> _RuneList = new List<int>();

		public void SetData(Dictionary<string, object> data)
		{
			Empty();
			if (data == null) return;
			_MemberNo = M2Web.LONG("MemberNo", data);
			_NickName = M2Web.STRING("NickName", data);
			_HeroCard = M2Web.INT("HeroCard", data);
			_Level = M2Web.LONG("Level", data);
			_LastLogin = M2Web.INT("LastLogin", data);
			List<object> runes = data.ContainsKey("RuneList") ? M2Web.LIST("RuneList", data) : null;
			if (runes != null)
			{
				foreach (object rune in runes)
					_RuneList.Add(Convert.ToInt32(rune));
			}
		}

		public void SetData(M2Web_Arena.WebFriendHeroList.CResult data)
		{
			Empty();
			_MemberNo = data._MemberNo;
			_NickName = data._NickName;
			_HeroCard = data._HeroCard;
			_Level = data._Level;
		}

		public void Empty()
		{
			_MemberNo = 0;
			_NickName = string.Empty;
			_HeroCard = 0;
			_Level = 0;
			_LastLogin = 0;
			_RuneList.Clear();
		}
	}

	/// <summary>
	/// After a won fight: offers to befriend the helper when it is not in the friend list yet,
	/// then forgets the helper.
	/// </summary>
	public static void CheckWithFriendToAdd()
	{
		long memberNo = _HelpFriendData._MemberNo;
		if (memberNo != 0 && memberNo != M2Web._MemberNo
			&& M2Web_Social._FriendDataList.Find(rhs => rhs._MemberNo == memberNo) == null)
		{
			string msg = M2String.To("MSG_FRIEND_ADD_HELPER").Replace("[#NAME]", _HelpFriendData._NickName);
			UIMessagePopup.ShowMessageBox(M2String.To("TXT_UI_TOWN_FRIEND"), msg, UIMessagePopup.eBoxType.YES_NO,
				tf => { if (tf) M2Web.SendData(new M2Web_Social.WebFriendRequest(memberNo), true); });
		}
		_HelpFriendData.Empty();
	}
	#endregion

	/// <summary>
	/// 유저 정보 (first request of the login batch)
	/// </summary>
	public class WebUserInfo : M2Web.IWebData
	{
		public static Action _EventSuccess;
		Dictionary<string, object> data = new Dictionary<string, object>();
		public WebUserInfo()
		{
			data.Add("MemberNo", M2Web._MemberNo);
			data.Add("SessionTicket", M2Web._SessionTicket);
			data.Add("s_Ver", M2Web.s_Ver);
			data.Add("s_Time", M2Web.s_Time);
		}
		public string URL()
		{
			return "User/UserInfo.php";
		}
		public void Recive(JSONDictionary val)
		{
			_Level = val.GetValue<int>("Level");
			_Exp = val.GetValue<long>("Exp");
			_Coin = val.GetValue<long>("Coin");
			_MCoin = val.GetValue<long>("Kina");
			_Ticket = val.GetValue<long>("Ticket");
			_FriendPoint = val.GetValue<long>("KakaoFriendPoint");
			_FreePoint = val.GetValue<long>("FreePoint") == 1;
			_MaxBP = val.GetValue<long>("Bp_Max");
			_RemainBp = val.GetValue<long>("Bp_MaxTime");
			BP_CHARGE_TIME = val.GetValue<long>("BPAutoChargeTime");
			_Potion_HP = val.GetValue<long>("Potion_HP");
			_Potion_SP = val.GetValue<long>("Potion_SP");
			_Potion_CoolTime = val.GetValue<long>("Potion_CoolTime");
			_Potion_BpMax = val.GetValue<long>("Potion_BpMax");
			_RemainBless = val.GetValue<long>("BlessTime");
			_RuneInvenMax = val.GetValue<int>("RuneInvenMax");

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
	/// 튜토리얼 무료 뽑기: the granted cards join WebCardData._Datas and the ticket count is updated.
	/// </summary>
	public class WebTutorialTicket : M2Web.IWebData
	{
		public static Action<WebCardData[]> _EventSuccess;
		Dictionary<string, object> data = new Dictionary<string, object>();
		public WebTutorialTicket()
		{
			data.Add("MemberNo", M2Web._MemberNo);
			data.Add("SessionTicket", M2Web._SessionTicket);
			data.Add("s_Ver", M2Web.s_Ver);
			data.Add("s_Time", M2Web.s_Time);
		}
		public string URL()
		{
			return "User/TutorialTicket.php";
		}
		public void Recive(JSONDictionary val)
		{
			List<WebCardData> cards = new List<WebCardData>();
			foreach (Dictionary<string, object> card in val.GetValue<List<object>>("CardList"))
			{
				WebCardData card_data = new WebCardData(card);
				WebCardData._Datas.Remove(card_data._Number);
				WebCardData._Datas.Add(card_data._Number, card_data);
				cards.Add(card_data);
			}
			_Ticket = val.GetValue<long>("Ticket");

			if (_EventSuccess != null)
			{
				_EventSuccess(cards.ToArray());
			}
		}
		public Dictionary<string, object> Send()
		{
			return data;
		}
	}
}
