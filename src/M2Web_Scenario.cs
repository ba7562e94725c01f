/*
 * Request and response classes for the scenario stage endpoints, plus a local check of whether a
 * stage counts as cleared. Each nested class implements M2Web.IWebData: its constructor fills a
 * field dictionary from the session values in M2Web, URL() gives a relative script path, and
 * Send() hands that dictionary back. Recive parses the JSON reply into shared static state: the
 * clear index, helper-friend data, user stats, the special scenario list, card data and booster
 * lists. It then invokes that class's static _EventSuccess callback, if one is set.
 * m_ClearStageIndex is written by the StageProgress and StageClear replies and read by
 * IsClearStage.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class M2Web_Scenario{
	/// <summary>
	/// クリアしたステージの通し番号
	/// </summary>
	static int m_ClearStageIndex = 0;
	/// <summary>
	/// Plain pass-through to m_ClearStageIndex; the Recive handlers below assign the backing field
	/// directly, so code placed in this setter would not run for server updates.
	/// </summary>
	public static int _ClearStageIndex
	{
		get{return m_ClearStageIndex;}
		set{m_ClearStageIndex = value;}
	}

	/// <summary>
	/// 指定したステージをクリアしてるか調べる
	/// </summary>
	public static bool IsClearStage(int stageindex)
	{
		// Compares the stages' m_OpenRule values, not their indexes. For example, a stage with
		// OpenRule 3 counts as cleared when the cleared stage has OpenRule 4 (3 <= 4), and also
		// when both are 3.
		ScenarioStageTableRow	work1 = TableManager._SCENARIO_STAGE.GetRow(stageindex);
		ScenarioStageTableRow	work2 = TableManager._SCENARIO_STAGE.GetRow(_ClearStageIndex);

		// If either index has no table row, the stage is reported as not cleared.
		if(work1 == null || work2 == null)return(false);

		return(work1.m_OpenRule <= work2.m_OpenRule);
	}

	/// <summary>
	/// ステージの攻略進行取得
	/// </summary>
	public class WebStageProgress : M2Web.IWebData{
		/// ------------------------------
		/// 通信系
		/// ------------------------------
		public static Action	_EventSuccess = null;

		/// <summary>
		/// Built once in the constructor, so session values are captured then and later changes to
		/// M2Web are not sent. Send returns this same instance rather than a copy.
		/// </summary>
		private Dictionary<String, object> data = new Dictionary<String, object>();
		
		public WebStageProgress(){
			data.Add( "MemberNo",		M2Web._MemberNo );
			data.Add( "SessionTicket",	M2Web._SessionTicket );
			data.Add( "s_Ver",			M2Web.s_Ver );
			data.Add( "s_Time",			M2Web.s_Time );
		}
		
		public string URL(){
			return("Scenario/StageProgress.php");
		}
		
		/// <summary>
		/// Replaces the stored clear index with the server's "StageIndex" before notifying
		/// listeners, so a callback can already use IsClearStage.
		/// </summary>
		public void Recive( JSONDictionary val ){
			// クリアしたステージの通し番号
			M2Web_Scenario.m_ClearStageIndex = val.GetValue<int>("StageIndex");

			// The callback is static and shared by every instance of this class, so it is checked
			// for null on each reply.
			if( _EventSuccess != null ){
				_EventSuccess();
			}
		}
		
		public Dictionary<String, object> Send(){
			return data;
		}
	}

	/// <summary>
	/// ステージ開始
	/// </summary>
	public class WebStageStart : M2Web.IWebData{
		/// ------------------------------
		/// 通信系
		/// ------------------------------
		public static Action	_EventSuccess = null;

		private Dictionary<String, object> data = new Dictionary<String, object>();
		
		public WebStageStart( int stageidx ){
			data.Add( "MemberNo",		M2Web._MemberNo );
			data.Add( "SessionTicket",	M2Web._SessionTicket );
			data.Add( "s_Ver",			M2Web.s_Ver );
			data.Add( "s_Time",			M2Web.s_Time );
			// The helper friend's member number is read at construction, so the helper must be
			// chosen before this request is created.
			data.Add( "FriendMemberNo",	M2Web_User._HelpFriendData._MemberNo );
			data.Add( "StageIndex",		stageidx );
		}
		
		public string URL(){
			return("Scenario/StageStart.php");
		}
		
		public void Recive( JSONDictionary val ){
			// The helper-friend data is overwritten with the server's "Friend" entry before the
			// callback fires.
			M2Web_User._HelpFriendData.SetData( val.GetValue< Dictionary<String, object> >("Friend") );

			if( _EventSuccess != null ){
				_EventSuccess();
			}
		}
		
		public Dictionary<String, object> Send(){
			return data;
		}
	}

	/// <summary>
	/// ステージクリア報酬獲得
	/// </summary>
	public class WebStageClear : M2Web.IWebData{
		/// ------------------------------
		/// 通信系
		/// ------------------------------
		public static Action< WebRewardData >	_EventSuccess = null;

		private Dictionary<String, object> data = new Dictionary<String, object>();
		
		public WebStageClear( int stageidx ){
			data.Add( "MemberNo",		M2Web._MemberNo );
			data.Add( "SessionTicket",	M2Web._SessionTicket );
			data.Add( "s_Ver",			M2Web.s_Ver );
			data.Add( "s_Time",			M2Web.s_Time );
			data.Add( "StageIndex",		stageidx );
		}
		
		public string URL(){
			return("Scenario/StageClear.php");
		}
		
		/// <summary>
		/// The server's clear index overwrites the local one, which updates what IsClearStage
		/// reports.
		/// </summary>
		public void Recive( JSONDictionary val ){
			// クリアしたステージの通し番号
			M2Web_Scenario.m_ClearStageIndex = val.GetValue<int>("StageIndex");


			WebRewardData	result = new WebRewardData();

			// リピートフラグ
			result._Repeat = (val.GetValue<int>("RepeatStage") == 1);


			Dictionary<String, object>	rewarddata = val.GetValue< Dictionary<String, object> >("Reward");
			// カード報酬
			if( rewarddata.ContainsKey("Card") == true )
			{
				// The card part is handled only when the reward contains "Card"; otherwise
				// result._CardIndex keeps its default of 0.
				Dictionary<String, object>	carddata = (Dictionary<String, object>)rewarddata["Card"];
				{
					// GetNum is used as the key in WebCardData._Datas. The Remove before Add lets
					// an existing entry with the same key, e.g. GetNum 12, be replaced rather than
					// making Dictionary.Add throw on a duplicate key.
					long	getnum   = M2Web.LONG("GetNum",    carddata);
					long	cardidx  = M2Web.LONG("CardIndex", carddata);
					// カード生成
					WebCardData	cardnumdata = new WebCardData(cardidx, 100, getnum, 0);

					// 同じキーのカードを削除
					WebCardData._Datas.Remove(getnum);

					// カードを登録
					WebCardData._Datas.Add(getnum, cardnumdata);

					result._CardIndex = cardidx;
				}
			}

			// コイン報酬
			result._Coin = M2Web.LONG("Coin", rewarddata);

			// EXP報酬
			result._Exp = M2Web.LONG("Exp", rewarddata);

			// チケット報酬
			result._Ticket = M2Web.LONG("Ticket", rewarddata);


			Dictionary<String, object>	userdata = val.GetValue< Dictionary<String, object> >("UserInfo");
			// User totals are overwritten with the server's values, not added to. Coin and Ticket
			// are read as int here, while the reward amounts above are read as long.
			M2Web_User._Level	= M2Web.INT("Level", userdata);
			M2Web_User._Exp		= M2Web.LONG("Exp", userdata);
			M2Web_User._Coin	= M2Web.INT("Coin", userdata);
			M2Web_User._Ticket	= M2Web.INT("Ticket", userdata);
			M2Web_User._FriendPoint	= M2Web.LONG("KakaoFriendPoint", userdata);
			M2Web_User._MaxBP	= M2Web.INT("Bp_Max", userdata);
			M2Web_User._RemainBp= M2Web.INT("Bp_MaxTime", userdata);

			// レベルアップメッセージ
			result._LevelUpMessage = val.GetValue<String>("LevelupPresentMessage");


			// Listeners receive the filled WebRewardData only after all user and card state above
			// has been updated.
			if( _EventSuccess != null ){
				_EventSuccess( result );
			}
		}
		
		public Dictionary<String, object> Send(){
			return data;
		}
	}
	/// <summary>
	/// Plain result container for a stage clear; the zero and false defaults stand for rewards the
	/// reply did not include.
	/// </summary>
	public class WebRewardData
	{
		public bool		_Repeat          = false;		// リピートフラグ
		public long		_CardIndex       = 0;			// カード報酬
		public long		_Coin            = 0;			// コイン報酬
		public long		_Exp             = 0;			// EXP報酬
		public long		_Ticket          = 0;			// チケット報酬
		public String	_LevelUpMessage  = null;		// レベルアップメッセージ
	}

	/// <summary>
	/// 特別シナリオリスト取得
	/// </summary>
	public class WebSpecialList : M2Web.IWebData{
		/// ------------------------------
		/// 通信系
		/// ------------------------------
		public static Action	_EventSuccess = null;

		private Dictionary<String, object> data = new Dictionary<String, object>();
		
		public WebSpecialList(){
			data.Add( "MemberNo",		M2Web._MemberNo );
			data.Add( "SessionTicket",	M2Web._SessionTicket );
			data.Add( "s_Ver",			M2Web.s_Ver );
			data.Add( "s_Time",			M2Web.s_Time );
		}
		
		public string URL(){
			return("Scenario/SpecialList.php");
		}
		
		public void Recive( JSONDictionary val ){
			// "OpenScenario" is read before the existing list is cleared; each element is cast to
			// a dictionary, and an element of another type throws InvalidCastException.
			List<object>	OpenScenario = val.GetValue< List<object> >("OpenScenario");

			// The whole special scenario list is rebuilt from this reply; entries absent from it
			// are dropped.
			WebSpecialScenarioData._Datas.Clear();

			foreach(Dictionary<
				String, object
				> item in OpenScenario){
				WebSpecialScenarioData _data = new WebSpecialScenarioData( item );
				// Duplicate OpenIDs keep the first entry. If two items both have OpenID 7, the
				// second is ignored.
				if( WebSpecialScenarioData._Datas.ContainsKey( _data._OpenID ) == false ){
					WebSpecialScenarioData._Datas.Add( _data._OpenID, _data );
				}
			}
		
			if( _EventSuccess != null ){
				_EventSuccess();
			}
		}
		
		public Dictionary<String, object> Send(){
			return data;
		}
	}

	/// <summary>
	/// 特別シナリオ開始
	/// </summary>
	public class WebSpecialStart : M2Web.IWebData{
		/// ------------------------------
		/// 通信系
		/// ------------------------------
		public static Action	_EventSuccess = null;

		private Dictionary<String, object> data = new Dictionary<String, object>();
		
		public WebSpecialStart( int openid, int stageid ){
			data.Add( "MemberNo",		M2Web._MemberNo );
			data.Add( "SessionTicket",	M2Web._SessionTicket );
			data.Add( "s_Ver",			M2Web.s_Ver );
			data.Add( "s_Time",			M2Web.s_Time );
			// OpenID and StageID are sent as given; the clear request below takes the same pair.
			data.Add( "OpenID",			openid );		// 特別シナリオID
			data.Add( "StageID",		stageid );		// ステージ番号
			data.Add( "FriendMemberNo",	M2Web_User._HelpFriendData._MemberNo );		// 助っ人のフレンド会員No
		}
		
		public string URL(){
			return("Scenario/SpecialStart.php");
		}
		
		public void Recive( JSONDictionary val ){
			// The "Friend" entry replaces the helper-friend data, as in WebStageStart.
			M2Web_User._HelpFriendData.SetData( val.GetValue< Dictionary<String, object> >("Friend") );

			// BP制関連
			M2Web_User._MaxBP        = val.GetValue<long>("UserBp_Max");				// 体力(BP)のMAX値
			// These BP values are read as long from the top level of the reply, unlike
			// WebSpecialClear, which reads them from "UserInfo".
			M2Web_User._RemainBp     = val.GetValue<long>("userBp_MaxTime");			// 次にBPが1つ回復するまでの時間(秒)
			M2Web_User.BP_CHARGE_TIME= val.GetValue<long>("BPAutoChargeTime");			// 満タンになるまでの時間
			
			if( _EventSuccess != null ){
				_EventSuccess();
			}
		}
		
		public Dictionary<String, object> Send(){
			return data;
		}
	}

	/// <summary>
	/// 特別シナリオクリア
	/// </summary>
	public class WebSpecialClear : M2Web.IWebData{
		/// ------------------------------
		/// 通信系
		/// ------------------------------
		public static Action< CResult >	_EventSuccess = null;

		private Dictionary<String, object> data = new Dictionary<String, object>();
		
		public WebSpecialClear( int openid, int stageid ){
			data.Add( "MemberNo",		M2Web._MemberNo );
			data.Add( "SessionTicket",	M2Web._SessionTicket );
			data.Add( "s_Ver",			M2Web.s_Ver );
			data.Add( "s_Time",			M2Web.s_Time );
			data.Add( "OpenID",			openid );		// 特別シナリオID
			data.Add( "StageID",		stageid );		// ステージ番号
		}
		
		public string URL(){
			return("Scenario/SpecialClear.php");
		}
		
		public void Recive( JSONDictionary val ){
			// 特別シナリオクリア情報更新
			int	openid = (int)val.GetValue<long>("OpenID");

			// The clear is recorded only when this OpenID is in the list from the last
			// WebSpecialList reply; otherwise no local entry changes, but user info and rewards
			// are still processed.
			if( WebSpecialScenarioData._Datas.ContainsKey( (long)openid ) == true )
			{
				WebSpecialScenarioData._Datas[ openid ].UpdateClearStage( (int)val.GetValue<long>("StageID") );
			}

			// ユーザー情報更新
			Dictionary<String, object>	userdata = val.GetValue< Dictionary<String, object> >("UserInfo");
			// Same user-info overwrite as WebStageClear, plus BP_CHARGE_TIME, which here comes
			// from "UserInfo" and is read as int.
			M2Web_User._Level	= M2Web.INT("Level", userdata);
			M2Web_User._Exp		= M2Web.LONG("Exp", userdata);
			M2Web_User._Coin	= M2Web.INT("Coin", userdata);
			M2Web_User._Ticket	= M2Web.INT("Ticket", userdata);
			M2Web_User._FriendPoint	= M2Web.LONG("KakaoFriendPoint", userdata);
			M2Web_User._MaxBP	= M2Web.INT("Bp_Max", userdata);
			M2Web_User._RemainBp= M2Web.INT("Bp_MaxTime", userdata);
			M2Web_User.BP_CHARGE_TIME= M2Web.INT("BPAutoChargeTime", userdata);


			CResult	result = new CResult();

			// リピートフラグ
			result._Repeat = (val.GetValue<long>("RepeatStage") == 1);

			// ステージ報酬（カード、コイン、EXP等）
			Dictionary<String, object>	rewarddata = val.GetValue< Dictionary<String, object> >("Reward");
			// Stage and all-clear rewards come from the "Reward" section. Each field holds a
			// table, value and count triple, read as int.
			result._PresentTable		= M2Web.INT("PresentTable", rewarddata);				// 	報酬テーブル
			result._PresentValue		= M2Web.INT("PresentValue", rewarddata);				// 	報酬内容
			result._PresentCount		= M2Web.INT("PresentCount", rewarddata);				// 	報酬数
			result._AllClearPresentTable= M2Web.INT("AllClearPresentTable", rewarddata);		// 	ステージオールクリア報酬テーブル
			result._AllClearPresentValue= M2Web.INT("AllClearPresentValue", rewarddata);		// 	ステージオールクリア報酬内容
			result._AllClearPresentCount= M2Web.INT("AllClearPresentCount", rewarddata);		// 	ステージオールクリア報酬数

			// 報酬（カード、コイン、EXP等）
			Dictionary<String, object>	clearrewarddata = val.GetValue< Dictionary<String, object> >("ClearReward");
			// This second set of triples comes from a separate "ClearReward" section, so a key has
			// to be read from the matching dictionary.
			result._RewardPresentTable	= M2Web.INT("RewardPresentTable", clearrewarddata);	// 	報酬テーブル
			result._RewardPresentValue	= M2Web.INT("RewardPresentValue", clearrewarddata);	// 	報酬内容
			result._RewardPresentCount	= M2Web.INT("RewardPresentCount", clearrewarddata);	// 	報酬数
			result._Other1PresentTable	= M2Web.INT("Other1PresentTable", clearrewarddata);	// 	その他報酬1テーブル
			result._Other1PresentValue	= M2Web.INT("Other1PresentValue", clearrewarddata);	// 	その他報酬1内容
			result._Other1PresentCount	= M2Web.INT("Other1PresentCount", clearrewarddata);	// 	その他報酬1数
			result._Other2PresentTable	= M2Web.INT("Other2PresentTable", clearrewarddata);	// 	その他報酬2テーブル
			result._Other2PresentValue	= M2Web.INT("Other2PresentValue", clearrewarddata);	// 	その他報酬2内容
			result._Other2PresentCount	= M2Web.INT("Other2PresentCount", clearrewarddata);	// 	その他報酬2数


			if( _EventSuccess != null ){
				_EventSuccess( result );
			}
		}
		
		public Dictionary<String, object> Send(){
			return data;
		}
		
		/// <summary>
		/// Result passed to the WebSpecialClear callback; every field keeps its default of 0 or
		/// false unless the reply sets it.
		/// </summary>
		public class CResult
		{
			public bool	_Repeat                   = false;          // リピートフラグ
			public int	_PresentTable             = 0;              // 	報酬テーブル
			public int	_PresentValue             = 0;              // 	報酬内容
			public int	_PresentCount             = 0;              // 	報酬数
			public int	_AllClearPresentTable     = 0;              // 	ステージオールクリア報酬テーブル
			public int	_AllClearPresentValue     = 0;              // 	ステージオールクリア報酬内容
			public int	_AllClearPresentCount     = 0;              // 	ステージオールクリア報酬数

			public int	_RewardPresentTable       = 0;              // 	報酬テーブル
			public int	_RewardPresentValue       = 0;              // 	報酬内容
			public int	_RewardPresentCount       = 0;              // 	報酬数
			public int	_Other1PresentTable       = 0;              // 	その他報酬1テーブル
			public int	_Other1PresentValue       = 0;              // 	その他報酬1内容
			public int	_Other1PresentCount       = 0;              // 	その他報酬1数
			public int	_Other2PresentTable       = 0;              // 	その他報酬2テーブル
			public int	_Other2PresentValue       = 0;              // 	その他報酬2内容
			public int	_Other2PresentCount       = 0;              // 	その他報酬2数
		}
	}

	/// <summary>
	/// クリアブースター一覧
	/// </summary>
	public class WebClearBoosterList : M2Web.IWebData{
		/// ------------------------------
		/// 通信系
		/// ------------------------------
		public static Action	_EventSuccess = null;

		private Dictionary<String, object> data = new Dictionary<String, object>();
		
		public WebClearBoosterList(){
			data.Add( "MemberNo",		M2Web._MemberNo );
			data.Add( "SessionTicket",	M2Web._SessionTicket );
			data.Add( "s_Ver",			M2Web.s_Ver );
			data.Add( "s_Time",			M2Web.s_Time );
		}
		
		public string URL(){
			return("Scenario/ClearBoosterList.php");
		}
		
		/// <summary>
		/// Each of the four booster lists is cleared, then refilled in reply order from its own
		/// key, so the lists mirror the latest reply and are not merged with older data.
		/// </summary>
		public void Recive( JSONDictionary val ){
			WebBoosterData._TicketBooster.Clear();
			List<object>	TicketBooster = val.GetValue< List<object> >("TicketBooster");
			foreach(Dictionary<String, object> item in TicketBooster)
			{
				WebBoosterData._TicketBooster.Add( new WebBoosterData( item ) );
			}

			WebBoosterData._KinaBooster1.Clear();
			List<object>	KinaBooster = val.GetValue< List<object> >("KinaBooster");
			foreach(Dictionary<String, object> item in KinaBooster)
			{
				WebBoosterData._KinaBooster1.Add( new WebBoosterData( item ) );
			}

			WebBoosterData._KinaBooster10.Clear();
			// Reuses the KinaBooster local for the remaining lists; each read replaces it, so
			// nothing carries over between lists.
			KinaBooster = val.GetValue< List<object> >("KinaBooster10");
			foreach(Dictionary<String, object> item in KinaBooster)
			{
				WebBoosterData._KinaBooster10.Add( new WebBoosterData( item ) );
			}

			WebBoosterData._KinaBooster_Sale.Clear();
			KinaBooster = val.GetValue< List<object> >("KinaBooster_Sale");
			foreach(Dictionary<String, object> item in KinaBooster)
			{
				WebBoosterData._KinaBooster_Sale.Add( new WebBoosterData( item ) );
			}

			// セール中
			WebBoosterData._KinaBoosterSale = val.GetValue<long>("Sale") == 1;

			// Listeners are notified after all four lists and the sale flag have been updated.
			if( _EventSuccess != null ){
				_EventSuccess();
			}
		}
		
		public Dictionary<String, object> Send(){
			return data;
		}
	}
}
