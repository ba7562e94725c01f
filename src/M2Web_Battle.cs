/*
 * Wraps the battle-related server calls, each as a nested M2Web.IWebData class. The constructor
 * fills a dictionary with the session fields and any call arguments, URL() gives the relative
 * endpoint, and Send() hands that dictionary over. Recive(JSONDictionary) parses the reply into
 * static state on M2Web_Battle, M2Web_User, WebBattleData and WebCardData, then fires that class's
 * static _EventSuccess. The two static level values are shared by all calls. WebWaveClear compares
 * them with its reply and, when they differ, queues a new WebBattleProgress through M2Web.SendData
 * to refresh them.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class M2Web_Battle
{
	#region ??? ????
	/// <summary>
	/// Highest battle level from the last BattleProgress reply; it is compared with
	/// _PlayBattleLevel to tell whether the player is at their top level.
	/// </summary>
	protected	static	int		m_MaxBattleLevel;
	protected	static	int		m_PlayBattleLevel;
	/// <summary>
	/// Raised with the new value on every write to _PlayBattleLevel, even when the value has not
	/// changed.
	/// </summary>
	public		static	event	Action<int>	_EventPlayBattleChange;

	public	static	int		_MaxBattleLevel
	{
		// Unlike _PlayBattleLevel, this setter raises no event.
		get{ return m_MaxBattleLevel; }	set{ m_MaxBattleLevel = value; }
	}

	public	static	int		_PlayBattleLevel
	{
		get{ return m_PlayBattleLevel; }
		set
		{
			m_PlayBattleLevel	=	value;
			// The null check is needed because raising an event with no subscribers would throw
			// NullReferenceException.
			if( _EventPlayBattleChange != null )_EventPlayBattleChange( value );
		}
	}

	public	static	bool	_IsBattleLevel
	{
		// For example, Max 3 and Play 3 give true, while Max 3 and Play 2 give false. WebWaveClear
		// uses this same comparison to decide whether to record a stage clear.
		get{ return _PlayBattleLevel == _MaxBattleLevel; }
	}
	#endregion    
	#region ?? ???
	public class WebBattleProgress : M2Web.IWebData
	{
		/// <summary>
		/// Static, so one handler serves every instance. It runs only after all state from the
		/// reply has been written.
		/// </summary>
		public	static	Action	_EventSuccess;

		Dictionary<string, object> data = new Dictionary<string, object>();

		public	WebBattleProgress()
		{
			// Session values are copied when the object is built, so a request built before a
			// session change sends the old ones.
			data.Add( "MemberNo", M2Web._MemberNo );
			data.Add( "SessionTicket", M2Web._SessionTicket );
			data.Add( "s_Ver", M2Web.s_Ver );
			data.Add( "s_Time", M2Web.s_Time );
		}

		public	string	URL()
		{
			return "Battle/BattleProgress.php";
		}
		
		public void Recive( JSONDictionary val )
		{
			// JSON numbers arrive as long and are narrowed to int here.
			M2Web_Battle._MaxBattleLevel	=	(int)val.GetValue<long>( "MaxBattleLevel" );
			// This is assigned after _MaxBattleLevel so that _EventPlayBattleChange listeners
			// which read _IsBattleLevel see the new maximum.
			M2Web_Battle._PlayBattleLevel	=	(int)val.GetValue<long>( "PlayBattleLevel" );

			// The list is cleared and rebuilt from the reply, so stages missing from this reply
			// are dropped.
			WebBattleData._Datas.Clear();
			// The foreach casts each element to Dictionary<string, object>. Any other element type
			// throws InvalidCastException.
			foreach( Dictionary<string, object>	stagejson in val.GetValue<List<object>>( "MaxLevelClearStage" ) )
			{
				WebBattleData._Datas.Add( new WebBattleData( stagejson ) );
			}

			if( _EventSuccess != null )_EventSuccess();
		}
		
		public Dictionary<string, object> Send()
		{
			return data;
		}
	}
	#endregion

	#region ???? ??
	public	class WebBattleStart : M2Web.IWebData
	{
		public	static	Action	_EventSuccess;

		Dictionary<string, object> data = new Dictionary<string, object>();

		/// <summary>
		/// FriendMemberNo is read from the currently chosen helper friend when the object is built.
		/// </summary>
		public	WebBattleStart( int group, int stage, int level, int wave )
		{
			data.Add( "MemberNo", M2Web._MemberNo );
			data.Add( "SessionTicket", M2Web._SessionTicket );
			data.Add( "s_Ver", M2Web.s_Ver );
			data.Add( "s_Time", M2Web.s_Time );
			data.Add( "GroupIndex", group );
			data.Add( "StageIndex", stage );
			data.Add( "Level", level );
			data.Add( "Wave", wave );
			data.Add( "FriendMemberNo", M2Web_User._HelpFriendData._MemberNo );
		}

		public	string	URL()
		{
			return "Battle/BattleStart.php";
		}
		
		public void Recive( JSONDictionary val )
		{
			// The helper friend is replaced with the friend data the server returns.
			M2Web_User._HelpFriendData.SetData( val.GetValue<Dictionary<string, object>>("Friend") );
			M2Web_User._MaxBP			=	val.GetValue<long>( "UserBp_Max" );
			M2Web_User._RemainBp		=	val.GetValue<long>( "UserBp_MaxTime" );
			M2Web_User.BP_CHARGE_TIME	=	val.GetValue<long>( "BPAutoChargeTime" );

			if( _EventSuccess != null )_EventSuccess();
		}
		
		public Dictionary<string, object> Send()
		{
			return data;
		}
	}
	#endregion
	
	#region ???? ????? ??
	/// <summary>
	/// Result of one wave clear, built in WebWaveClear.Recive and passed to its _EventSuccess. The
	/// present fields come in three Table/Value/Count triples: the main reward and two others.
	/// </summary>
	public	class CRewardData
	{
		public int					_GroupIndex;
		public int					_StageIndex;
		public int					_Wave;
		public bool					_Clear;
		public int					_NextWave;
		public List<WebCardData>	_Card = new List<WebCardData>();
		public long					_Coin;
		public long					_Exp;
		public bool					_Warning;
		public bool					_NewAchieve;
		public string				_LevelUpMessage;
		public int					_RewardPresentTable;
		public int					_RewardPresentValue;
		public int					_RewardPresentCount;
		public int					_Other1PresentTable;
		public int					_Other1PresentValue;
		public int					_Other1PresentCount;
		public int					_Other2PresentTable;
		public int					_Other2PresentValue;
		public int					_Other2PresentCount;
	}
	public class WebWaveClear : M2Web.IWebData
	{
		public	static	Action<CRewardData>	_EventSuccess;
		/// <summary>
		/// Static and overwritten on every reply, so it reflects only the most recent wave clear.
		/// It is true when the reply's GroupClearReward list is non-empty.
		/// </summary>
		public	static	bool				_IsGroupClear	=	false;

		Dictionary<string, object> data = new Dictionary<string, object>();

		public WebWaveClear( int group, int stage, int level, int wave )
		{
			data.Add ("MemberNo", M2Web._MemberNo);
			data.Add( "SessionTicket", M2Web._SessionTicket );
			data.Add( "s_Ver", M2Web.s_Ver );
			data.Add( "s_Time", M2Web.s_Time );
			data.Add ("GroupIndex", group);
			data.Add ("StageIndex", stage);
			data.Add ("Level", level);
			data.Add ("Wave", wave);
		}

		public	string	URL()
		{
			return "Battle/WaveClear.php";
		}
		
		public void Recive( JSONDictionary val )
		{
			CRewardData	Reward	=	new CRewardData();

			Reward._GroupIndex		=	(int)val.GetValue<long>("GroupIndex");
			Reward._StageIndex		=	(int)val.GetValue<long>("StageIndex");
			Reward._Wave			=	(int)val.GetValue<long>("Wave");

			Dictionary<string, object>	rewardjson	=	val.GetValue<Dictionary<string, object>>("Reward");

			// Nested reward fields are read through the M2Web helpers, while top-level ones use
			// GetValue.
			List<object>	cardlistjson		=	M2Web.LIST( "CardList", rewardjson );
			foreach( Dictionary<string, object>	json in cardlistjson )
			{
				WebCardData	cardata		=	new WebCardData( json );
				Reward._Card.Add( cardata );

				// Calling Remove before Add replaces any cached card with the same number. Add on
				// its own would throw ArgumentException on a duplicate key.
				WebCardData._Datas.Remove( cardata._Number );
				WebCardData._Datas.Add( cardata._Number, cardata );
			}

			List<object>	runelistjson		=	M2Web.LIST( "RuneList", rewardjson );
			List<WebRuneData>	runedatas		=	new List<WebRuneData>();
			foreach( Dictionary<string, object>	json in runelistjson )
			{
				// Runes are cached by their GetNum value, with the same replace-by-key step as the
				// cards.
				long	number		=	M2Web.LONG( "GetNum", json );
				WebRuneData	runedata	=	new WebRuneData( json );
				WebRuneData._Datas.Remove( number );
				WebRuneData._Datas.Add( number, runedata );
				runedatas.Add( runedata );
			}

			// _Coin and _Exp are long, but here they are filled through INT.
			Reward._Coin	=	M2Web.INT( "Coin", rewardjson );
			Reward._Exp		=	M2Web.INT( "Exp", rewardjson );


			Dictionary<string, object>	presentdatajson	=	val.GetValue<Dictionary<string, object>>("ClearReward");

			Reward._RewardPresentTable		=	M2Web.INT( "RewardPresentTable", presentdatajson );
			Reward._RewardPresentValue		=	M2Web.INT( "RewardPresentValue", presentdatajson );
			Reward._RewardPresentCount		=	M2Web.INT( "RewardPresentCount", presentdatajson );
			
			Reward._Other1PresentTable		=	M2Web.INT( "Other1PresentTable", presentdatajson );
			Reward._Other1PresentValue		=	M2Web.INT( "Other1PresentValue", presentdatajson );
			Reward._Other1PresentCount		=	M2Web.INT( "Other1PresentCount", presentdatajson );
			
			Reward._Other2PresentTable		=	M2Web.INT( "Other2PresentTable", presentdatajson );
			Reward._Other2PresentValue		=	M2Web.INT( "Other2PresentValue", presentdatajson );
			Reward._Other2PresentCount		=	M2Web.INT( "Other2PresentCount", presentdatajson );


			List<object>	groupclearjson	=	val.GetValue<List<object>>( "GroupClearReward" );
			// A null or empty list gives false.
			_IsGroupClear	=	groupclearjson != null && groupclearjson.Count > 0;

			Dictionary<string, object>	nextwavejson	=	val.GetValue<Dictionary<string, object>>("NextWave");
			Reward._Clear					=	M2Web.BOOL( "StageCleared", nextwavejson );
			Reward._NextWave				=	M2Web.INT( "Wave", nextwavejson );


			// If the server's LastLevel or NextLevel differs from the cached values, a
			// WebBattleProgress refresh is sent. For example, cached Max 2 with LastLevel 3
			// triggers the refresh. This method does not wait for it before going on.
			if( M2Web_Battle._MaxBattleLevel != M2Web.INT( "LastLevel", nextwavejson )
			||	M2Web_Battle._PlayBattleLevel != M2Web.INT( "NextLevel", nextwavejson ) )
			{
				M2Web.SendData( new M2Web_Battle.WebBattleProgress(), true );
			}


			Dictionary<string, object>	userinfojson	=	val.GetValue<Dictionary<string, object>>( "UserInfo" );

			// The player's level, experience, BP and currencies are overwritten with the server's
			// values.
			M2Web_User._Level		=	M2Web.INT( "Level", userinfojson );
			M2Web_User._Exp			=	M2Web.LONG( "Exp", userinfojson );
			M2Web_User._MaxBP 		=	M2Web.INT( "Bp_Max", userinfojson );
			M2Web_User._RemainBp	=	M2Web.INT( "Bp_MaxTime", userinfojson );
			M2Web_User.BP_CHARGE_TIME	=	M2Web.INT( "BPAutoChargeTime", userinfojson );
			M2Web_User._Coin 		=	M2Web.INT( "Coin", userinfojson );
			M2Web_User._Ticket 		=	M2Web.INT( "Ticket", userinfojson );
			M2Web_User._FriendPoint	=	M2Web.LONG( "KakaoFriendPoint", userinfojson );


			Reward._LevelUpMessage	=	val.GetValue<string>( "LevelupPresentMessage" );


			// Only the value 1 counts as a warning.
			Reward._Warning		=	val.GetValue<long>("BossWarning") == 1;


			// The clear is appended only when the stage was cleared at the highest level. The
			// check uses the level values cached at this point.
			if( Reward._Clear && M2Web_Battle._MaxBattleLevel == M2Web_Battle._PlayBattleLevel )
			{
				WebBattleData._Datas.Add( new WebBattleData( Reward._GroupIndex, Reward._StageIndex ) );
			}

			// The handler runs last and receives the finished Reward.
			if( _EventSuccess != null )_EventSuccess( Reward );
		}
		
		public Dictionary<string, object> Send()
		{
			return data;
		}
	}
	#endregion
}
