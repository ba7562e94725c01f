/*
 * Wraps the boss-war server calls, each as a nested M2Web.IWebData class. The constructor stores
 * the session fields plus any call arguments, URL() gives the endpoint, and Send() returns the
 * dictionary. Recive turns the reply into a result object or array and passes it to that class's
 * static _EventSuccess. WebBossList also updates _CurrentBoss and recomputes the boss flags on
 * M2Web_Town. Starting and ending a war overwrite player BP and stats on M2Web_User, and reward
 * claims replace entries in the shared WebCardData cache. The damage and HP-sync calls both report
 * only the boss's current HP.
 */
using UnityEngine;
using System;
using System.Collections.Generic;


public class M2Web_Boss
{
	#region ??? ????
	/// <summary>
	/// Set from the CurrentBoss field of each BossList reply.
	/// </summary>
	public	static	int		_CurrentBoss;
	#endregion    
	#region 
    /// <summary>
    /// Plain static auto-properties with no logic; each reads 0 until it is assigned.
    /// </summary>
    public static long SyncTime
    {
        get;
        set;
    }
    public static long SendTime
    {
        get;
        set;
    }
	#endregion
	#region ???? ?? ?? ???
	public class WebBossList : M2Web.IWebData
	{
		/// <summary>
		/// The handler receives the reward/medal summary and the boss list in reply order.
		/// </summary>
		public	static	Action<CResult, List<WebBossData>>	_EventSuccess;

		Dictionary<string, object> data = new Dictionary<string, object>();

		public WebBossList()
		{
			data.Add("MemberNo", M2Web._MemberNo);
			data.Add("SessionTicket", M2Web._SessionTicket);
			data.Add ("s_Ver", M2Web.s_Ver);
			data.Add( "s_Time", M2Web.s_Time );
		}

		/// <summary>
		/// Summary parts of the BossList reply; _RewardFlag is true only when the server sends 1.
		/// </summary>
		public class CResult
		{
			public bool		_RewardFlag;
			public int		_MedalNum;
			public int		_MedalRank;
		}
		public	string	URL()
		{
			return "Boss/BossList.php";
		}
		
		public void Recive( JSONDictionary val )
		{
			// The list is read here but walked later; a null value would throw at the foreach.
			List<object>	bosslistjson	=	val.GetValue<List<object>>("BossList");

			CResult	Result		=	new CResult();
			Result._RewardFlag	=	val.GetValue<long>( "RewardFlag" ) == 1;
			Result._MedalNum	=	(int)val.GetValue<long>("MedalNum");
			Result._MedalRank	=	(int)val.GetValue<long>("MedalRank");

			M2Web_Boss._CurrentBoss	=	(int)val.GetValue<long>("CurrentBoss");


			List<WebBossData>	BossData	=	new List<WebBossData>();
			foreach( Dictionary<string, object>	json in bosslistjson )
			{
				BossData.Add( new WebBossData( json ) );
			}

			// Both flags are reset before the scan, so they stay false when no boss is in BATTLE
			// state. A rare boss counts only if it is also in BATTLE state. For example, one
			// non-rare BATTLE boss gives EnableBoss true and EnableRareBoss false.
			M2Web_Town._EnableBoss	=	false;
			M2Web_Town._EnableRareBoss	=	false;
			foreach(WebBossData bossdata in BossData)
			{
				if(bossdata._State == WebBossData.eState.BATTLE)
				{
					M2Web_Town._EnableBoss	=	true;
					if(bossdata._IsRare)
					{
						M2Web_Town._EnableRareBoss	=	true;
					}
				}
			}

			// Handlers run after M2Web_Town's flags and _CurrentBoss are updated.
			if( _EventSuccess != null )_EventSuccess( Result , BossData );
		}
		
		public Dictionary<string, object> Send()
		{
			return data;
		}
	}
	#endregion

	#region ???? ????? ????? ???
	public class	WebStartBossWar	:	M2Web.IWebData
	{
		public	static	Action<CResult>	_EventSuccess;

		Dictionary<string, object> data = new Dictionary<string, object>();

		/// <summary>
		/// Only bossdata._BossWarIndex is sent, so bossdata must not be null. The helper friend is
		/// read when the object is built.
		/// </summary>
		public WebStartBossWar( WebBossData bossdata )
		{
			data.Add ("MemberNo", M2Web._MemberNo);
			data.Add("SessionTicket", M2Web._SessionTicket);
			data.Add ("s_Ver", M2Web.s_Ver);
			data.Add( "s_Time", M2Web.s_Time );
			data.Add("BossWarIndex", bossdata._BossWarIndex );
			data.Add ("FriendMemberNo", M2Web_User._HelpFriendData._MemberNo);
		}

		/// <summary>
		/// Every long from the reply is narrowed to int.
		/// </summary>
		public class CResult
		{
			public int	_BossWarIndex;
			public int	_BossStageID;
			public int	_CurrHP;
			public int	_MaxHP;
			public int	_RemainTime;
			public int	_Rank;
			public int	_WarCount;
		}
		public	string	URL()
		{
			return "Boss/StartBossWar.php";
		}
		
		public void Recive( JSONDictionary val )
		{
			CResult	result		=	new CResult();
			result._BossWarIndex	=	(int)val.GetValue<long>("BossWarIndex");
			result._BossStageID		=	(int)val.GetValue<long>("BossStageID");
			result._CurrHP			=	(int)val.GetValue<long>("CurrHP");
			result._MaxHP			=	(int)val.GetValue<long>("MaxHP");
			result._RemainTime		=	(int)val.GetValue<long>("RemainTime");
			result._Rank			=	(int)val.GetValue<long>("BossRank");
			result._WarCount		=	(int)val.GetValue<long>("WarCount");
			// The helper friend and the BP values are replaced the same way WebBattleStart does
			// it.
			M2Web_User._HelpFriendData.SetData( val.GetValue<Dictionary<string, object>>("Friend") );

			M2Web_User._MaxBP			=	val.GetValue<long>( "UserBp_Max" );
			M2Web_User._RemainBp		=	val.GetValue<long>( "UserBp_MaxTime" );
			M2Web_User.BP_CHARGE_TIME	=	val.GetValue<long>( "BPAutoChargeTime" );

			if( _EventSuccess != null )_EventSuccess( result );
		}
		
		public Dictionary<string, object> Send()
		{
			return data;
		}
	}
	#endregion


	#region ???? ???
	public class WebEndBossWar : M2Web.IWebData
	{
		public	static	Action<CResult>	_EventSuccess;

		Dictionary<string, object> data = new Dictionary<string, object>();

		/// <summary>
		/// idx is sent as long and damage as int, unchanged.
		/// </summary>
		public WebEndBossWar(long idx, int damage )
		{
			data.Add("MemberNo", M2Web._MemberNo );
			data.Add("SessionTicket", M2Web._SessionTicket);
			data.Add ("s_Ver", M2Web.s_Ver);
			data.Add ("s_Time", M2Web.s_Time);
			data.Add ("BossWarIndex", idx);
			data.Add ("DamageHP", damage);
		}

		public class CResult
		{
			protected	int		m_CurrHP;
			public		int		_BossMaxHP;
			public		int		_Score;
			public		bool	_BossDeadFlag;

			/// <summary>
			/// Negative values are stored as 0; for example, a reply of -50 reads back as 0.
			/// </summary>
			public	int		_BossCurrHP
			{
				get{return m_CurrHP;}
				set
				{m_CurrHP = Mathf.Max(0,value);}
			}
		}
		public	string	URL()
		{
			return "Boss/EndBossWar.php";
		}
		
		public void Recive( JSONDictionary val )
		{
			CResult	result		=	new CResult();
			
			// This goes through the clamping setter, so a negative HP from the server becomes 0.
			result._BossCurrHP  =   (int)val.GetValue<long>("BossCurrHP");
			result._BossMaxHP   =   (int)val.GetValue<long>("BossMaxHP");
			result._Score		=	(int)val.GetValue<long>("Score");
			
			// Only the value 1 marks the boss as dead.
			result._BossDeadFlag	=	val.GetValue<long>("BossDeadFlag") == 1;
			
			
			// The player's level, experience, currencies and BP fields are overwritten from the
			// nested UserInfo object.
			Dictionary<string, object>	jsonuser		=	val.GetValue<Dictionary<string, object>>( "UserInfo" );
			
			M2Web_User._Level		=	M2Web.INT( "Level", jsonuser );
			M2Web_User._Exp			=	M2Web.LONG( "Exp", jsonuser );
			M2Web_User._Coin		=	M2Web.INT( "Coin", jsonuser );
			M2Web_User._Ticket		=	M2Web.INT( "Ticket", jsonuser );
			M2Web_User._FriendPoint	=	M2Web.LONG( "KakaoFriendPoint", jsonuser );
			M2Web_User._MaxBP		=	M2Web.INT( "Bp_Max", jsonuser );
			M2Web_User._RemainBp	=	M2Web.INT( "Bp_MaxTime", jsonuser );
			M2Web_User.BP_CHARGE_TIME	=	M2Web.INT( "BPAutoChargeTime", jsonuser );

			if( _EventSuccess != null )_EventSuccess( result );
		}
		
		public Dictionary<string, object> Send()
		{
			return data;
		}
	}
	#endregion


	#region ???? ?? ????
	public class WebRewardBossWarAll : M2Web.IWebData
	{
		public	static	Action<WebCardData[]>	_EventSuccess;

		Dictionary<string, object> data = new Dictionary<string, object>();

		public WebRewardBossWarAll()
		{
			data.Add("MemberNo", M2Web._MemberNo);
			data.Add("SessionTicket", M2Web._SessionTicket);
			data.Add ("s_Ver", M2Web.s_Ver);
			data.Add ("s_Time", M2Web.s_Time);
		}

		public	string	URL()
		{
			return "Boss/RewardBossWarAll.php";
		}
		
		public void Recive( JSONDictionary val )
		{
			Dictionary<string, object>	reward		=	val.GetValue<Dictionary<string, object>>("Reward");
			
			// Unlike the M2Web helpers, these indexers throw KeyNotFoundException when "Reward"
			// holds no "CardList" key.
			List<object>	cardlistjson		=	(List<object>)reward["CardList"];
			List<WebCardData>	carddatas		=	new List<WebCardData>();
			foreach( Dictionary<string, object>	json in cardlistjson )
			{
				// The unboxing cast works only when GetNum is boxed as a long; a boxed int would
				// throw InvalidCastException.
				long	number		=	(long)json["GetNum"];
				WebCardData	carddata	=	new WebCardData( json );
				// Remove then Add replaces any cached card with the same number instead of
				// throwing on a duplicate key.
				WebCardData._Datas.Remove( number );
				WebCardData._Datas.Add( number, carddata );
				carddatas.Add( carddata );
			}

			// The cards are passed in reply order as an array.
			if( _EventSuccess != null )_EventSuccess( carddatas.ToArray() );
		}
		
		public Dictionary<string, object> Send()
		{
			return data;
		}
	}
	#endregion

	#region ???? ????? ?? ????
	public class WebBossBattleLog : M2Web.IWebData
	{
		public	static	Action<CResult[]>	_EventSuccess;

		Dictionary<string, object> data = new Dictionary<string, object>();

		public WebBossBattleLog( WebBossData bossdata )
		{
			data.Add( "MemberNo", M2Web._MemberNo );
			data.Add( "SessionTicket", M2Web._SessionTicket );
			data.Add( "s_Ver", M2Web.s_Ver );
			data.Add( "s_Time", M2Web.s_Time );
			data.Add( "BossWarIndex", bossdata._BossWarIndex );
		}

		/// <summary>
		/// One row per player in the boss's battle log; _Lucky is true only when the server sends
		/// 1.
		/// </summary>
		public class CResult
		{
			public	long	_MemberNo;
			public	long	_Level;
			public	string	_Nick;
			public	long	_HeroCard;
			public	long	_WarCount;
			public	long	_Score;
			public	bool	_Lucky;
		}
		public	string	URL()
		{
			return "Boss/BossBattleLog.php";
		}
		
		public void Recive( JSONDictionary val )
		{
			List<CResult>				results	=	new List<CResult>();
			List<object>	jsons		=	val.GetValue<List<object>>("BattleUserList");
			// Each list element must be a Dictionary<string, object>, otherwise the foreach throws
			// InvalidCastException.
			foreach(Dictionary<string, object> json in jsons)
			{
				CResult	result		=	new CResult();
				result._MemberNo	=	M2Web.LONG("MemberNo",json);
				result._Level		=	M2Web.LONG("Level",json);
				result._Nick		=	M2Web.STRING("Nick",json);
				result._HeroCard	=	M2Web.LONG("HeroCard",json);
				result._WarCount	=	M2Web.LONG("WarCount",json);
				result._Score		=	M2Web.LONG("Score",json);
				result._Lucky		=	M2Web.LONG("Lucky",json) == 1;
				
				results.Add(result);
			}

			// The handler gets an empty array when BattleUserList is empty.
			if( _EventSuccess != null )_EventSuccess( results.ToArray() );
		}
		
		public Dictionary<string, object> Send()
		{
			return data;
		}
	}
	#endregion


	#region ???? HP ????
	public class WebSendDamage : M2Web.IWebData
	{
		/// <summary>
		/// The handler receives the boss's remaining HP after the damage is applied on the server.
		/// </summary>
		public	static	Action<int>	_EventSuccess;

		Dictionary<string, object> data = new Dictionary<string, object>();

		public WebSendDamage( long warindex, int damaged )
		{
			data.Add("MemberNo", M2Web._MemberNo);
			data.Add("SessionTicket", M2Web._SessionTicket);
			data.Add ("s_Ver", M2Web.s_Ver);
			data.Add ("s_Time", M2Web.s_Time);
			data.Add("BossWarIndex", warindex);
			data.Add("DamageHP", damaged);
		}

		public	string	URL()
		{
			return "Boss/SendDamage.php";
		}
		
		public void Recive( JSONDictionary val )
		{
			long bosshp		=	val.GetValue<long>( "BossCurrHP" );

			// The long HP is narrowed to int before the handler runs, and no clamp to 0 is applied
			// here.
			if( _EventSuccess != null )_EventSuccess( (int)bosshp );
		}
		
		public Dictionary<string, object> Send()
		{
			return data;
		}
	}
	#endregion


	#region ???? HP ????
	public class WebSyncHP : M2Web.IWebData
	{
		public	static	Action<int>	_EventSuccess;

		Dictionary<string, object> data = new Dictionary<string, object>();

		/// <summary>
		/// Sends no damage and only asks for the current HP. The reply is handled the same way as
		/// in WebSendDamage.
		/// </summary>
		public WebSyncHP( long warindex )
		{
			data.Add( "MemberNo", M2Web._MemberNo );
			data.Add( "SessionTicket", M2Web._SessionTicket );
			data.Add( "s_Ver", M2Web.s_Ver );
			data.Add( "s_Time", M2Web.s_Time );
			data.Add( "BossWarIndex", warindex );
		}

		public	string	URL()
		{
			return "Boss/SyncHP.php";
		}
		
		public void Recive( JSONDictionary val )
		{
			long bosshp		=	val.GetValue<long>( "BossCurrHP" );

			if( _EventSuccess != null )_EventSuccess( (int)bosshp );
		}
		
		public Dictionary<string, object> Send()
		{
			return data;
		}
	}
	#endregion




	#region ???? HP ????
	/// <summary>
	/// Sends only the session fields, with no argument of its own.
	/// </summary>
	public class WebBossFriendPush : M2Web.IWebData
	{
		public	static	Action	_EventSuccess;

		Dictionary<string, object> data = new Dictionary<string, object>();

		public WebBossFriendPush()
		{
			data.Add( "MemberNo", M2Web._MemberNo );
			data.Add( "SessionTicket", M2Web._SessionTicket );
			data.Add( "s_Ver", M2Web.s_Ver );
			data.Add( "s_Time", M2Web.s_Time );
		}

		public	string	URL()
		{
			return "Boss/BossFriendPush.php";
		}
		
		public void Recive( JSONDictionary val )
		{
			// The reply body is ignored, and success is signalled without any data.
			if( _EventSuccess != null )_EventSuccess();
		}
		
		public Dictionary<string, object> Send()
		{
			return data;
		}
	}
	#endregion
}
