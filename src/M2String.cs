using UnityEngine;
using System;
using System.Text;


/// <summary>
/// Static text lookup for the interface. It keeps the chosen language in a static field and
/// persists it in PlayerPrefs under "STRING_LOCALIZE". Every key constant below has the same text
/// as its own name. A key that is missing from both tables therefore shows on screen as that name,
/// because TableTo returns the key unchanged.
/// </summary>
public class M2String
{
	/***********************************************
	 * GUI 텍스트 string table
	***********************************************/

	public enum eLocalize
	{
		DEFAULT,
		KOR,
		JPN,
	};

	/// <summary>
	/// Starts as JPN. This value only matters until PlayerPrefs holds a saved choice; it is also
	/// the fallback passed to GetInt when nothing is stored yet.
	/// </summary>
	private static eLocalize m_eLocal = eLocalize.JPN;
	/// <summary>
	/// Reading this property reloads the saved choice from PlayerPrefs and overwrites the cached
	/// field each time. Lookups themselves read the field directly, not this property.
	/// </summary>
	public static eLocalize _Local
	{ 
		get
		{
			// The stored int is cast to the enum without a range check. A value outside 0..2
			// therefore survives here and matches no case in TableTo.
			m_eLocal = (eLocalize)PlayerPrefs.GetInt("STRING_LOCALIZE", (int)m_eLocal);
			return m_eLocal; 
		}

		// Setting goes through SetLocal, so the choice is written to PlayerPrefs as well as
		// cached.
		set	{	SetLocal( value );	}
	}

	/// <summary>
	/// Call this once before the first lookup. TableTo reads m_eLocal directly, so until Initialize
	/// runs or _Local is read, text comes out in the field's initial language rather than the saved
	/// one.
	/// </summary>
	public static void Initialize()
	{
		m_eLocal = (eLocalize)PlayerPrefs.GetInt("STRING_LOCALIZE", (int)m_eLocal);
	}

	/// <summary>
	/// Saves the choice before caching it, so the next session and the next _Local read both see
	/// the new language. PlayerPrefs.SetInt does not flush to disk by itself; Unity writes prefs on
	/// quit or on PlayerPrefs.Save.
	/// </summary>
	public static void SetLocal( eLocalize loc )
	{	
		PlayerPrefs.SetInt("STRING_LOCALIZE", (int)loc);
		m_eLocal = loc;
	}

	/// <summary>
	/// Resolves a key in the current language. The general string table is tried first and the card
	/// string table second. If neither table has the key, the key itself is returned. For example,
	/// an unknown "TXT_FOO" comes back as "TXT_FOO". A null key gives an empty string instead.
	/// </summary>
	public static string TableTo(string tableID)
	{
		if( null == tableID ) return string.Empty;
		// Because the general table is checked first, a key present in both tables always takes
		// the general table's text.
		StringTableRow t = TableManager._STRING.GetRow(tableID);
		if( t != null )
		{
			// If m_eLocal matches no case, for example a stored value of 3, this switch falls
			// through. The lookup then tries the card table and finally returns the raw key.
			switch( m_eLocal )
			{
			// The row's field is returned as stored. There is no fallback to another language when
			// one column is empty.
			case eLocalize.DEFAULT: return t.m_Def;
			case eLocalize.KOR: return t.m_Kor;
			case eLocalize.JPN: return t.m_Jp;
			}
		}
		
		// Only reached when the general table has no row for the key, or when the language value
		// matched no case above.
		StringCardTableRow c = TableManager._STRING_CARD.GetRow(tableID);
		if( c != null )
		{
			switch( m_eLocal )
			{
			case eLocalize.DEFAULT: return c.m_Def;
			case eLocalize.KOR: return c.m_Kor;
			case eLocalize.JPN: return c.m_Jp;
			}
		}
		return tableID;
	}

	/// <summary>
	/// Short alias for TableTo. All helpers below go through it, so they share its fallback to the
	/// raw key.
	/// </summary>
	public static string To(string tableID)
	{
		return TableTo(tableID);
	}

	/// <summary>
	/// PresentTableToName
	/// </summary>
	public static string ToName(PresentTableRow t)
	{
		if( null == t ) return string.Empty;
		StringBuilder sb = new StringBuilder( string.Empty );
		sb.Append( To(t.m_Name) );
		// Replace works on the already translated text, so each language's template must carry the
		// exact token "[#VALUE]" to get the number.
		sb.Replace("[#VALUE]", t.m_Value.ToString() );
		return sb.ToString();
	}
	
	/// <summary>
	/// 병뚜껑 더보기
	/// </summary>
	public static string ToName(CardTableRow card)
	{
		StringBuilder sb = new StringBuilder(string.Empty);
		if( null == card ) return sb.ToString();
		
		sb.Append( To(card.m_Name) );
		// Any non-zero value is shown, including a negative one, which would read "[Lv-1]".
		if (card.m_Enchant != 0)
		{
			sb.Append(" [Lv");
			sb.Append( card.m_Enchant );
			sb.Append("]");
		}
		return sb.ToString();
	}
	/// <summary>
	/// Maps the card's numeric m_Type onto DEFINE.eCardType and returns the translated label. A
	/// type other than UNIT, SPELL or OBJECT, or a null card, gives an empty string rather than a
	/// key.
	/// </summary>
	public static string ToType(CardTableRow card)
	{
		if( null == card ) return string.Empty;
		
		switch( (DEFINE.eCardType)card.m_Type )
		{
		case DEFINE.eCardType.UNIT: return To(TXT_TYPE_UNIT);
		case DEFINE.eCardType.SPELL: return To(TXT_TYPE_SPELL);
		case DEFINE.eCardType.OBJECT: return To(TXT_TYPE_OBJECT);
		}
		return string.Empty;
	}
	
	/// <summary>
	/// Returns the translated text for tableID. A null card returns that text alone.
	/// </summary>
	public static string To(string tableID, CardTableRow card, bool hero)
	{
		StringBuilder sb = new StringBuilder( TableTo(tableID) );
		if( card == null ) return sb.ToString();
		
		// Picks the hero data table when hero is true and the normal one otherwise. It then
		// combines that table with the addition and level tables at the card's enchant level
		// through DataManager.Sum.
		DataTableRow finals = DataManager.Sum(hero ? card.m_HeroDataTable : card.m_DataTable, card.m_AddtionDataTable, card.m_LevelDataTable, card.m_Enchant);

		if( null == finals ) return sb.ToString();
		
		return sb.ToString();
	}
	
	/// <summary>
	/// 룬더보기
	/// </summary>
	public static string ToName(ItemTableRow data)
	{
		StringBuilder sb = new StringBuilder( string.Empty );
		if( null == data ) return sb.ToString();
		
		sb.Append( "+" );
		sb.Append( data.m_Enchant );
		sb.Append( " " );
		sb.Append( M2String.To(data.m_Name) );
		
		return sb.ToString();
	}
	
	/// <summary>
	/// Same text as ToName(ItemTableRow), but with every "\n" removed so the name fits on one label
	/// line. For example, a translated name "Fire\nRune" with m_Enchant 1 gives "+1 FireRune". The
	/// newline is deleted, not replaced by a space.
	/// </summary>
	public static string ToName_SingleLine(ItemTableRow data)
	{
		StringBuilder sb = new StringBuilder( string.Empty );
		if( null == data ) return sb.ToString();

		sb.Append( "+" );
		sb.Append( data.m_Enchant );
		sb.Append( " " );
		sb.Append( M2String.To(data.m_Name) );
		// The removal runs after concatenation, so it strips newlines coming from the translated
		// name as well as any in the prefix.
		sb.Replace("\n", string.Empty);
		return sb.ToString();
	}
	
	
	
	/// <summary>
	/// Lists an item's stat bonuses, one per line, in a fixed order. Only stats greater than zero
	/// appear, so zero or negative values are left out entirely. For example, m_MaxHP 100 and
	/// m_AttackSpeed 5 give "&lt;HP label&gt;  +100\n&lt;AS label&gt;  +5%". An item with no
	/// positive stat gives an empty string, and so does a null item.
	/// </summary>
	public static string To(ItemTableRow data)
	{
		if( null == data ) return string.Empty;

		StringBuilder sb = new StringBuilder();
		
		// Flat stats end with "\n" while percentage stats end with "%\n". Every line therefore
		// finishes in exactly one newline, which the trim at the end relies on.
		if( data.m_MaxHP > 0 ) {	sb.Append(To(TXT_HP));	sb.Append("  +");	sb.Append(data.m_MaxHP);			sb.Append("\n");	}
		if( data.m_HpRegen > 0 ) {	sb.Append(To(TXT_HP_GEN));	sb.Append("  +");	sb.Append(data.m_HpRegen);			sb.Append("\n");	}
		if( data.m_Power > 0 ) {	sb.Append(To(TXT_ATK));	sb.Append("  +");	sb.Append(data.m_Power);			sb.Append("\n");	}
		if( data.m_MoveSpeed > 0 ) {	sb.Append(To(TXT_MS));	sb.Append("  +");	sb.Append(data.m_MoveSpeed);	sb.Append("%\n");	}
		if( data.m_BlowResistance > 0 ) {	sb.Append(To(TXT_BLOW_RES));	sb.Append("  +");	sb.Append(data.m_BlowResistance);	sb.Append("\n");	}
		if( data.m_IgnoreKnockback > 0 ) {	sb.Append(To(TXT_KNOC));	sb.Append("  +");	sb.Append(data.m_IgnoreKnockback);	sb.Append("\n");	}
		// This line uses the fixed English label "Sight" rather than a table key, so it does not
		// change with the chosen language.
		if( data.m_Sight > 0 ) {	sb.Append("Sight  +");	sb.Append(data.m_Sight);	sb.Append("\n");	}
		if( data.m_AttackSpeed > 0 ) {	sb.Append(To(TXT_AS)); sb.Append("  +");	sb.Append(data.m_AttackSpeed);		sb.Append("%\n");	}
		if( data.m_LifeStealPower > 0 ) {	sb.Append(To(TXT_HP_STEEL)); sb.Append("  +");	sb.Append(data.m_LifeStealPower);		sb.Append("%\n");	}
		if( data.m_CriticalChance > 0 ) {	sb.Append(To(TXT_CRI_PER));	sb.Append("  +");	sb.Append(data.m_CriticalChance);		sb.Append("%\n");	}
		if( data.m_Penetration > 0 ) {	sb.Append(To(TXT_PEN));	sb.Append("  +");	sb.Append(data.m_Penetration);		sb.Append("%\n");	}
		if( data.m_CriticalPower > 0 ) {	sb.Append(To(TXT_CRI_POW));	sb.Append("  +");	sb.Append(data.m_CriticalPower);		sb.Append("%\n");	}
		if( data.m_ResistDamage > 0 ) {	sb.Append(To(TXT_RES));	sb.Append("  +");	sb.Append(data.m_ResistDamage);		sb.Append("%\n");	}
		if( data.m_MirrorDamage > 0 ) {	sb.Append(To(TXT_MIR));	sb.Append("  +");	sb.Append(data.m_MirrorDamage);		sb.Append("%\n");	}

		if( data.m_SoulRecovery > 0 ) {	sb.Append(To(TXT_SOUL_RECOVERY));	sb.Append("  +");	sb.Append(data.m_SoulRecovery);		sb.Append("%\n");	}
		
		if( data.m_MaxSoul > 0 ) {	sb.Append(To(TXT_MAX_SOUL));	sb.Append("  +");	sb.Append(data.m_MaxSoul);		sb.Append("\n");	}
		// This line is laid out differently from the others. It has the first label, a single
		// space, the value with "%", then a second label, and no "+". For example, a value of 2
		// gives "<label 0> 2%<label 1>". Translations of TXT_MAX_HPREGEN_0 and _1 must read
		// correctly around a bare number.
		if( data.m_MaxHpRegen > 0 ) {	sb.Append(To(TXT_MAX_HPREGEN_0));	sb.Append(" ");	sb.Append(data.m_MaxHpRegen);		sb.Append("%");	sb.Append(To(TXT_MAX_HPREGEN_1));	sb.Append("\n");	}
		if( data.m_CardMaxHP > 0 ) {	sb.Append(To(TXT_CARD_MAX_HP));	sb.Append("  +");	sb.Append(data.m_CardMaxHP);		sb.Append("\n");	}
		if( data.m_CardPower > 0 ) {	sb.Append(To(TXT_CARD_POWER));	sb.Append("  +");	sb.Append(data.m_CardPower);		sb.Append("\n");	}
		if( data.m_CardCoolTime > 0 ) {	sb.Append(To(TXT_CARD_COOLTIME));	sb.Append("  +");	sb.Append(data.m_CardCoolTime);		sb.Append("\n");	}
		if( data.m_SkillCoolTime > 0 ) {	sb.Append(To(TXT_SKILL_COOLTIME));	sb.Append("  +");	sb.Append(data.m_SkillCoolTime);		sb.Append("\n");	}

		// Drops the final "\n" so the text does not end with an empty line. The length check keeps
		// Remove from being called with index -1 when no stat was appended.
		if( sb.Length > 0 ) sb.Remove(sb.Length-1, 1);
		return sb.ToString();
	}





	
	//STRING TABLE
	public const string MSG_CARD_EQUIP_ERROR_0					= "MSG_CARD_EQUIP_ERROR_0";					// "The card is already registered in the deck."
	/// <summary>
	/// Messages for deck registration failures, indexed 0 to 4. Each one is looked up through To
	/// like every other key here.
	/// </summary>
	public const string MSG_CARD_EQUIP_ERROR_1					= "MSG_CARD_EQUIP_ERROR_1";					// "There is no empty spot to register the card in the deck"
	public const string MSG_CARD_EQUIP_ERROR_2					= "MSG_CARD_EQUIP_ERROR_2";					// "Share a card which have the same role."
	public const string MSG_CARD_EQUIP_ERROR_3					= "MSG_CARD_EQUIP_ERROR_3";					// "Cannot equip Heros"
	public const string MSG_CARD_EQUIP_ERROR_4					= "MSG_CARD_EQUIP_ERROR_4";					// "This card has been used in the deck. You can change after releasing of the recently used deck on the Town."
	
	public const string MSG_UI_CARD_SELL						= "MSG_UI_CARD_SELL";						// "카드를 팔 수 없습니다"
	
	/// <summary>
	/// A key ending in an underscore is stored here as written. TableTo looks up exactly the string
	/// it receives, so only the exact key text finds a row.
	/// </summary>
	public const string TXT_SORT_								= "TXT_SORT_";								// "정렬"...
	public const string TXT_FRIEND_SORT_						= "TXT_FRIEND_SORT_";						// "羅"...
	
	public const string TXT_TIME								= "TXT_TIME";								// "Time"
	public const string TXT_EA									= "TXT_EA";
	public const string TXT_SEC									= "TXT_SEC";
	public const string TXT_DAY									= "TXT_DAY";
	public const string TXT_HOURS								= "TXT_HOURS";
	public const string TXT_MINUTES								= "TXT_MINUTES";
	
	public const string TXT_TODAY								= "TXT_TODAY";								// " Today remaining"
	public const string TXT_REMAIN								= "TXT_REMAIN";								// 남은 시간		
	
	public const string MSG_UI_DECK_AROUSAL						= "MSG_UI_DECK_AROUSAL";					// "승급할 수 없는 카드입니다."		
	public const string MSG_UI_DECK_REFORM						= "MSG_UI_DECK_REFORM";						// "색상을 교체하는 데 마석이 필요합니다."
	
	/// <summary>
	/// Templates marked "[#...]" contain placeholder tokens that callers replace after lookup. A
	/// translation that drops or renames a token leaves that value unfilled.
	/// </summary>
	public const string TXT_UI_DECK_AROUSAL_COUNT				= "TXT_UI_DECK_AROUSAL_COUNT";				// "승급 잔여 횟수: [#COUNT]"		
	public const string TXT_UI_DECK_REFORM_COUNT				= "TXT_UI_DECK_REFORM_COUNT";				// "색상 교체 잔여 횟수: [#COUNT]"

	public const string TXT_UI_FREE_TICKET_EMPTY				= "TXT_UI_FREE_TICKET_EMPTY";				// "소지한 무료소환권이 없습니다."	
	public const string TXT_UI_FREE_TICKET_COUNT				= "TXT_UI_FREE_TICKET_COUNT";				// "무료소환권 : [#COUNT]"
	
	/// <summary>
	/// The trailing part after the second // is an older template kept as a comment. Only the key
	/// string itself is used by the code.
	/// </summary>
	public const string TXT_TICKET_COUNT						= "TXT_TICKET_COUNT";						// "티켓 : [#DEC]"// : [#COUNT]"
	
	//본캐 선택하고 영웅 카드목록을 보여줍니다.
	public const string TXT_UI_CARD_LIST_TITLE_BASE				= "TXT_UI_CARD_LIST_TITLE_BASE";			// "본체 선택"		
	public const string TXT_UI_CARD_LIST_TITLE_SACRIFICE		= "TXT_UI_CARD_LIST_TITLE_SACRIFICE";		// "희생 선택"	
	public const string TXT_UI_CARD_LIST_ITME_LEVEL				= "TXT_UI_CARD_LIST_ITME_LEVEL";			// "[#GRADE]	Lv.[#LV]"	
	public const string TXT_UI_CARD_LIST_ITEM_ENCHANT_COST		= "TXT_UI_CARD_LIST_ITEM_ENCHANT_COST";		// "강화 요구 비용"		
	public const string TXT_UI_CARD_LIST_ITEM_AROUSAL_COST		= "TXT_UI_CARD_LIST_ITEM_AROUSAL_COST";		// "합성 요구 비용"		
	public const string TXT_UI_CARD_LIST_ITEM_SELECT_COUNT		= "TXT_UI_CARD_LIST_ITEM_SELECT_COUNT";		// "선택 중 : [#CURRENT] /[#MAX]"
	public const string TXT_UI_CARD_LIST_ITEM_REMAIN_AROUSAL	= "TXT_UI_CARD_LIST_ITEM_REMAIN_AROUSAL";	// "승급시 남는 횟수 : [#CURRENT] -> [#NEXT]"
	public const string TXT_UI_CARD_LIST_ITEM_CURRENT_LEVEL		= "TXT_UI_CARD_LIST_ITEM_CURRENT_LEVEL";	// "현재 레벨 : [#CURRENT] -> [#NEXT]"
	public const string TXT_UI_CARD_LIST_ITEM_NEXT_LEVEL		= "TXT_UI_CARD_LIST_ITEM_NEXT_LEVEL";	// "강화 후 레벨 : [#CURRENT] -> [#NEXT]"
	public const string TXT_UI_CARD_LIST_ITEM_SELL_COST			= "TXT_UI_CARD_LIST_ITEM_SELL_COST";		// "획득 골드"		
	public const string TXT_UI_CARD_LIST_ITEM_SELL_COUNT		= "TXT_UI_CARD_LIST_ITEM_SELL_COUNT";		// "판매시 영웅석 : [#DEC]"		 

	public const string TXT_RUNE_MIX_MESSAGE					= "TXT_RUNE_MIX_MESSAGE";					// "이 룬을 합치면 룬을 더 강력하게 만들 수 있습니다."

	public const string TXT_UI_BOOSTER_ID_CASH_1				= "TXT_UI_BOOSTER_ID_CASH_1";				// "뽑기 - 코인"
	public const string TXT_UI_BOOSTER_ID_CASH_10				= "TXT_UI_BOOSTER_ID_CASH_10";				// "뽑기 - 캐쉬"
	
	public const string TXT_UI_BOOSTER_ID_COIN_1				= "TXT_UI_BOOSTER_ID_COIN_1";				// "보물상자"
	public const string TXT_UI_BOOSTER_ID_COIN_10				= "TXT_UI_BOOSTER_ID_COIN_10";				// "보물상자 x 10"
		
	//보스 기록
	public const string MSG_UI_BOSS_LOG_TITLE					= "MSG_UI_BOSS_LOG_TITLE";					// "보스 기록"

	//인벤토리
	public const string MSG_UI_INVENTORY_TITLE					= "MSG_UI_INVENTORY_TITLE";					// "인벤토리"

	//선물함
	public const string MSG_UI_GIFTBOX_TITLE					= "MSG_UI_GIFTBOX_TITLE";					// "선물함"
	public const string MSG_UI_GIFTBOX_NOTI						= "MSG_UI_GIFTBOX_NOTI";					// "프로필 설정을 하면 장비 인벤토리를 늘려드립니다."

	//각성제물
	public const string MSG_AROUSAL_SACRIFICE_TITLE				= "MSG_AROUSAL_SACRIFICE_TITLE";			// "합성 상세 정보"

	//대전
	public const string TXT_UI_BATTLE_LIST_TITLE				= "TXT_UI_BATTLE_LIST_TITLE";				// "대전 스테이지"

	//스킵대전
	public const string TXT_UI_ARENA_SKIP_PLAY_TITLE			= "TXT_UI_ARENA_SKIP_PLAY_TITLE";
	public const string TXT_UI_ARENA_FRIEND_TITLE				= "TXT_UI_ARENA_FRIEND_TITLE";
	public const string TXT_UI_ARENA_SKIP_MESSAGE_0			= "TXT_UI_ARENA_SKIP_MESSAGE_0";
	public const string TXT_UI_ARENA_SKIP_MESSAGE_1			= "TXT_UI_ARENA_SKIP_MESSAGE_1";
	public const string TXT_UI_ARENA_SKIP_MESSAGE_2			= "TXT_UI_ARENA_SKIP_MESSAGE_2";
	public const string TXT_UI_ARENA_SKIP_MESSAGE_3			= "TXT_UI_ARENA_SKIP_MESSAGE_3";

	public const string MSG_UI_ENCHANT_NOT_MORE_ENCHANT			= "MSG_UI_ENCHANT_NOT_MORE_ENCHANT";		// "더 이상 강화할 수 없음"
	
	
	// 서버 메세지
	public const string MSG_SERVER_TITLE						= "MSG_SERVER_TITLE";						// 서버 메세지 공통 타이틀.
	
	public const string TXT_UI_ENOUGH_BP						= "TXT_UI_ENOUGH_BP";						// "소지중인 BP가 최대치입니다."
	
	
	//POTION
	public const string TXT_UI_POTION_NAME_						= "TXT_UI_POTION_NAME_";												// "포션명"
	public const string TXT_UI_POTION_COMMENT_					= "TXT_UI_POTION_COMMENT_";												// "이 포션을 사용하여 게임을 조금 더 쉽게 조절해 보세요."
	public const string TXT_UI_POTION_BUY_						= "TXT_UI_POTION_BUY_";													// "포션을 구입하시겠습니까?"
	public const string TXT_UI_POTION_BUY_IOS_					= "TXT_UI_POTION_BUY_IOS_";												// "포션을 구입하시겠습니까?"

	//SELECT CARD
	public const string TXT_CARD_SELECT_INFO					= "TXT_CARD_SELECT_INFO";					// 선택 정보 : 현재[#GOLD] 코인 사용하면  [#LEVEL]레벨 부터 진행 가능
	public const string TXT_CARD_SELECT_UNIT_					= "TXT_CARD_SELECT_UNIT_";					// 선택	
	
	public const string TXT_POSSIBLE							= "TXT_POSSIBLE";							// 가능							
	public const string TXT_IMPOSSIBLE							= "TXT_IMPOSSIBLE";							// 불가능								
	
	public const string TXT_NOTI								= "TXT_NOTI";//알림... 						
	public const string TXT_USE_GOLD							= "TXT_USE_GOLD";							// 골드 사용 횟수 _ 코인을 사용하여 시작 레벨의 적들을 조각....									
	public const string TXT_USE_TICKET							= "TXT_USE_TICKET";							// 티켓 사용 횟수.									
	
	public const string TXT_SCENARIO_TICKET_TITLE				= "TXT_SCENARIO_TICKET_TITLE";				// "시나리오 스태미넛"
	public const string TXT_SCENARIO_TICKET						= "TXT_SCENARIO_TICKET";					// "티켓: [#COST]"
	
	public const string TXT_UI_TITLE_DELETE_FRIEND				= "TXT_UI_TITLE_DELETE_FRIEND";				// "친구관계 끊기"
	public const string TXT_UI_MSG_DELETE_FRIEND				= "TXT_UI_MSG_DELETE_FRIEND";				// "[#NAME]님과 친구관계를 끊습니다."
	 
	public const string TXT_UI_TITLE_INVITE_FRIEND				= "TXT_UI_TITLE_INVITE_FRIEND";				// "초대권 사용"
	public const string TXT_UI_MSG_INVITE_FRIEND				= "TXT_UI_MSG_INVITE_FRIEND";				// "[#M] 님 에게 \n 초대를 받았습니다. 친구추가 완료!"
	
	public const string TXT_UI_TITLE_POINT_FRIEND				= "TXT_UI_TITLE_POINT_FRIEND";				// "포인트 받기"
	public const string TXT_UI_MSG_POINT_FRIEND					= "TXT_UI_MSG_POINT_FRIEND";				// "[#NAME]님에게서 [#POINT] 포인트를 받았습니다."
	
	public const string TXT_UI_SHOP_TITLE_COIN					= "TXT_UI_SHOP_TITLE_COIN";					// "코인 상점"
	
	/// <summary>
	/// These three labels are what ToType returns for UNIT, SPELL and OBJECT cards.
	/// </summary>
	public const string TXT_TYPE_UNIT							= "TXT_TYPE_UNIT";							// "유닛"	
	public const string TXT_TYPE_SPELL							= "TXT_TYPE_SPELL";							// "스펠"							
	public const string TXT_TYPE_OBJECT							= "TXT_TYPE_OBJECT";						// "구조물"						
	
	public const string TXT_TITLE_SCENARIO_CLEAR				= "TXT_TITLE_SCENARIO_CLEAR";				// "시나리오 클리어"												
	public const string TXT_TITLE_BATTLE_END					= "TXT_TITLE_BATTLE_END";					// "대전 종료"
	
	/// <summary>
	/// Stat labels used by To(ItemTableRow). Renaming one of these keys changes the bonus list for
	/// every item.
	/// </summary>
	public const string TXT_HP									= "TXT_HP";									// "체력"
	public const string TXT_ATK									= "TXT_ATK";								// "공격력"
	public const string TXT_AS									= "TXT_AS";									// "공격 속도"
	public const string TXT_MS									= "TXT_MS";									// "이동 속도"
	public const string TXT_HP_GEN								= "TXT_HP_GEN";								// "체력 재생"
	public const string TXT_HP_STEEL							= "TXT_HP_STEEL";							// "체력 흡수"
		
	public const string TXT_CRI_PER								= "TXT_CRI_PER";							// "치명타 확률"
	public const string TXT_CRI_POW								= "TXT_CRI_POW";							// "치명타 피해"
	public const string TXT_RES									= "TXT_RES";								// "방어력"
	public const string TXT_MIR									= "TXT_MIR";								// "반사 방어"	
	public const string TXT_BLOW_RES							= "TXT_BLOW_RES";							// "넉백 저항"
	public const string TXT_KNOC								= "TXT_KNOC";								// "적 무적"
	public const string TXT_PEN									= "TXT_PEN";								// "방어관통력"
	public const string TXT_MAX_SOUL							= "TXT_MAX_SOUL";							// "최대 소울량"
	public const string TXT_SOUL_RECOVERY						= "TXT_SOUL_RECOVERY";						// "소울 회복률"
	/// <summary>
	/// These two keys are used as a pair around the value in the max HP regeneration line of
	/// To(ItemTableRow). One comes before the number and the other after it.
	/// </summary>
	public const string TXT_MAX_HPREGEN_0						= "TXT_MAX_HPREGEN_0";						// "분당"
	public const string TXT_MAX_HPREGEN_1						= "TXT_MAX_HPREGEN_1";						// "최대 체력 재생"

	/// <summary>
	/// Labels for the card and skill bonus lines, which are the last four entries of the item stat
	/// list.
	/// </summary>
	public const string TXT_CARD_MAX_HP							= "TXT_CARD_MAX_HP";						// "병뚜껑 체력"
	public const string TXT_CARD_POWER							= "TXT_CARD_POWER";							// "병뚜껑 공격력"
	public const string TXT_CARD_COOLTIME						= "TXT_CARD_COOLTIME";						// "병뚜껑 회복 시간"
	public const string TXT_SKILL_COOLTIME						= "TXT_SKILL_COOLTIME";						// "스킬 회복 시간"

	public const string TXT_LAST_PLAY							= "TXT_LAST_PLAY";							// 최근 플레이한 사용자.
	public const string TXT_NICK_NAME							= "TXT_NICK_NAME";							// 닉네임 : 
	public const string TXT_REPEAT_REWARD						= "TXT_REPEAT_REWARD";						// 선물을 받았습니다.
	public const string TXT_PRESENT_REWARD						= "TXT_PRESENT_REWARD";						// 선물을 받았습니다.
	
	public const string TXT_VERSION_ERROR						= "TXT_VERSION_ERROR";						// 버전이 상이합니다. 앱 업데이트가 필요합니다.
	

	public const string TXT_BOAST_MESSAGE						= "TXT_BOAST_MESSAGE";						// I cleared [STAGE] in a7!

	public const string TXT_BOSS_RESULT_FAIL					= "TXT_BOSS_RESULT_FAIL";					// 보스 격파에 실패했습니다.
	public const string TXT_BOSS_RESULT_SUCCESS					= "TXT_BOSS_RESULT_SUCCESS";				// 보스 격파에 성공했습니다!

	public const string TXT_THANKS_BUY_KINA						= "TXT_THANKS_BUY_KINA";					// "구매해 주셔서 감사합니다."

	public const string TXT_MESSAGE_BOSS_REWARD_GET				= "TXT_MESSAGE_BOSS_REWARD_GET";			// 보상을 받았습니다!
	
	public const string POPUP_BOSS_REWARD_GET					= "POPUP_BOSS_REWARD_GET";					// 보상을 수령 합니다.

	public const string POPUP_TITLE_GAME_EXIT					= "POPUP_TITLE_GAME_EXIT";					// "GAME EXIT"
	public const string POPUP_MESSAGE_GAME_EXIT					= "POPUP_MESSAGE_GAME_EXIT";				// "CONTINUE GAME"
	
	public const string POPUP_TITLE_BP_EMPTY					= "POPUP_TITLE_BP_EMPTY";					// "BP 부족"
	public const string POPUP_MESSAGE_BP_EMPTY					= "POPUP_MESSAGE_BP_EMPTY";					// "BP Potion을 사용 하시겠습니까?"
	
	public const string POPUP_TITLE_RARE_ENCHANT				= "POPUP_TITLE_RARE_ENCHANT";				// "NOTI"
	public const string POPUP_MESSAGE_RARE_ENCHANT				= "POPUP_MESSAGE_RARE_ENCHANT";				// "Do you want to enchant P or higher cards?"

	public const string POPUP_TITLE_RARE_SELL					= "POPUP_TITLE_RARE_SELL";					// "NOTI"
	public const string POPUP_MESSAGE_RARE_SELL					= "POPUP_MESSAGE_RARE_SELL";				// "Do you want to sell P or higher cards?"
	
	public const string POPUP_TITLE_RUNE_SELL					= "POPUP_TITLE_RUNE_SELL";					// "NOTI"
	public const string POPUP_MESSAGE_RUNE_SELL					= "POPUP_MESSAGE_RUNE_SELL";				// "Do you want to sell P or higher cards?"

	public const string POPUP_TITLE_GIFT_KAKAO_BOX				= "POPUP_TITLE_GIFT_KAKAO_BOX";				// "친구에게 선물합니다"
	public const string POPUP_MESSAGE_GIFT_KAKAO_BOX			= "POPUP_MESSAGE_GIFT_KAKAO_BOX";			// "선물함을 보냅니다."

	public const string POPUP_TITLE_KAKAO_INVATE				= "POPUP_TITLE_KAKAO_INVATE";				// "초대권 선물하기"
	public const string POPUP_MESSAGE_KAKAO_INVATE				= "POPUP_MESSAGE_KAKAO_INVATE";				// "친구에게 초대권을 보냅니다."

	public const string POPUP_MESSAGE_KAKAO_BOAST				= "POPUP_MESSAGE_KAKAO_BOAST";				// "A 님이 B 을 클리어 했습니다!"

	public const string POPUP_SEND_MESSAGE_KAKAO_INVITE			= "POPUP_SEND_MESSAGE_KAKAO_INVITE";		// "초대장을 보냈습니다."
	
	public const string POPUP_SEND_MESSAGE_KAKAO_BOX			= "POPUP_SEND_MESSAGE_KAKAO_BOX";			// "선물함을 받았습니다."


	
	//마을
	public const string TXT_UI_TOWN_RANK_TITLE					= "TXT_UI_TOWN_RANK_TITLE";					// "랭킹 11위"
	public const string TXT_UI_TOWN_RANK_RESET_TITLE			= "TXT_UI_TOWN_RANK_RESET_TITLE";			// "랭킹 변동!"
	public const string TXT_UI_TOWN_MY_HERO_CARD				= "TXT_UI_TOWN_MY_HERO_CARD";				// "본체 카드"
	public const string TXT_UI_TOWN_GAMESTART					= "TXT_UI_TOWN_GAMESTART";					// "게임시작"
	public const string TXT_UI_TOWN_STRONG						= "TXT_UI_TOWN_STRONG";						// "강화하기"
	public const string TXT_UI_TOWN_SHOP						= "TXT_UI_TOWN_SHOP";						// "보물상자"
	public const string TXT_UI_TOWN_BOSS_APPEAR					= "TXT_UI_TOWN_BOSS_APPEAR";				// "보스 출현"	
	public const string TXT_UI_TOWN_BOSS_APPEAR_MESSAGE			= "TXT_UI_TOWN_BOSS_APPEAR_MESSAGE";		// "[#B]이 마을에 출현!"
	public const string TXT_UI_TOWN_BOSS_DISAPPEAR				= "TXT_UI_TOWN_BOSS_DISAPPEAR";				// "보스 소멸"	
	public const string TXT_UI_TOWN_BOSS_DISAPPEAR_MESSAGE		= "TXT_UI_TOWN_BOSS_DISAPPEAR_MESSAGE";		// "[#B]가 마을에서 사라짐"
	public const string TXT_UI_TOWN_GIFT						= "TXT_UI_TOWN_GIFT";						// "선물함"
	public const string TXT_UI_TOWN_FRIEND						= "TXT_UI_TOWN_FRIEND";						// "친구"
	public const string TXT_UI_TOWN_GAME_START_TITLE			= "TXT_UI_TOWN_GAME_START_TITLE";			// "게임메뉴"
	public const string TXT_UI_TOWN_GAME_MENU_1_0				= "TXT_UI_TOWN_GAME_MENU_1_0";			// "스토리"
	public const string TXT_UI_TOWN_GAME_MENU_1_1				= "TXT_UI_TOWN_GAME_MENU_1_1";			// "초원지대"
	public const string TXT_UI_TOWN_GAME_MENU_2_0				= "TXT_UI_TOWN_GAME_MENU_2_0";			// "대전"
	public const string TXT_UI_TOWN_GAME_MENU_2_1				= "TXT_UI_TOWN_GAME_MENU_2_1";			// "장학퀴즈"
	public const string TXT_UI_TOWN_GAME_MENU_3_0				= "TXT_UI_TOWN_GAME_MENU_3_0";			// "보스"
	public const string TXT_UI_TOWN_GAME_MENU_3_1				= "TXT_UI_TOWN_GAME_MENU_3_1";			// "도전"
	public const string TXT_UI_TOWN_GAME_MENU_4_0				= "TXT_UI_TOWN_GAME_MENU_4_0";			// "추가 이벤트"
	public const string TXT_UI_TOWN_GAME_MENU_4_1				= "TXT_UI_TOWN_GAME_MENU_4_1";			// "리워드 수령!"
	
	
	public const string TXT_UI_BATTLE_LOG						= "TXT_UI_BATTLE_LOG";						// "도전기록"
	
	
	
	public const string TXT_UI_BOSS_JOIN	= "TXT_UI_BOSS_JOIN";	// "대전하기"
	
	

	
	/// <summary>
	/// "[BR]" in this template is a separate line-break token. It is not the "\n" that
	/// ToName_SingleLine removes.
	/// </summary>
	public const string MSG_UI_BOSS_LOG_MESSAGE					= "MSG_UI_BOSS_LOG_MESSAGE";				// "보스는 죽기 전까지 7일 동안 마을에 머뭅니다.[BR]보스에게 데미지를 입히면 도전기록이 남습니다.[BR]보스가 사라질 때 가장 많은 데미지를 입힌 순으로 보상이 주어집니다."
	public const string MSG_UI_BOSS_BATTLE_COUNT				= "MSG_UI_BOSS_BATTLE_COUNT";				// "남은 도전 가능 횟수 [#TICKET]개"		
	public const string MSG_UI_BOSS_LIST_TITLE					= "MSG_UI_BOSS_LIST_TITLE";					// "보스 헬 데스"	
	public const string MSG_UI_BOSS_LIST_MESSAGE				= "MSG_UI_BOSS_LIST_MESSAGE";				// "데몬을 매도하여 출혈을 유발하는 공격을 한다 "	
	
	//EXIT
	public const string TXT_UI_EXIT								= "TXT_UI_EXIT";							// "나가기"												

	public const string TXT_UI_RETRY							= "TXT_UI_RETRY";							// "다시하기"							
	
	public const string TXT_UI_EXIT_TO_BATTLE					= "TXT_UI_EXIT_TO_BATTLE";					// "정말로 도전을 포기 하시겠습니까?"
	public const string TXT_UI_EXIT_TO_RETRY					= "TXT_UI_EXIT_TO_RETRY";					// "정말로 포기 하시겠습니까?"
		
	//마을 > 강화메뉴
	public const string TXT_UI_TOWN_STRONG_MENU_TITLE			= "TXT_UI_TOWN_STRONG_MENU_TITLE";			// "강화메뉴"
	public const string TXT_UI_TOWN_STRONG_MENU_1_0				= "TXT_UI_TOWN_STRONG_MENU_1_0";			// "덱"
	public const string TXT_UI_TOWN_STRONG_MENU_1_1				= "TXT_UI_TOWN_STRONG_MENU_1_1";			// "편집!"
	public const string TXT_UI_TOWN_STRONG_MENU_2_0				= "TXT_UI_TOWN_STRONG_MENU_2_0";			// "각성"
	public const string TXT_UI_TOWN_STRONG_MENU_2_1				= "TXT_UI_TOWN_STRONG_MENU_2_1";			// "합성!"
	public const string TXT_UI_TOWN_STRONG_MENU_3_0				= "TXT_UI_TOWN_STRONG_MENU_3_0";			// "룬"
	public const string TXT_UI_TOWN_STRONG_MENU_3_1				= "TXT_UI_TOWN_STRONG_MENU_3_1";			// "뽑!"
	public const string TXT_UI_TOWN_STRONG_MENU_4_0				= "TXT_UI_TOWN_STRONG_MENU_4_0";			// "뽑기"
	public const string TXT_UI_TOWN_STRONG_MENU_4_1				= "TXT_UI_TOWN_STRONG_MENU_4_1";			// "강화!"	
	

	public const string TXT_UI_DECK_RECOMMEND					= "TXT_UI_DECK_RECOMMEND";					// "추천 덱"

	
	
	//보물상자
	public const string TXT_UI_BOOSTER_FREE_TICKET_GET			= "TXT_UI_BOOSTER_FREE_TICKET_GET";			// "스타 획득!"
	public const string TXT_UI_BOOSTER_FREE_TICKET_TITLE		= "TXT_UI_BOOSTER_FREE_TICKET_TITLE";		// "뽑기 무료 쿠폰"
	
	public const string TXT_UI_BOOSTER_TITLE					= "TXT_UI_BOOSTER_TITLE";					// "[#NAME]"

	public const string TXT_UI_BOOSTER_POINT					= "TXT_UI_BOOSTER_POINT";					// "포인트"
	
	//룬 상점
	public const string TXT_UI_RUNE_SHOP_TITLE					= "TXT_UI_RUNE_SHOP_TITLE";					// "룬 뽑기"
	public const string TXT_UI_RUNE_SHOP_BOX_TITLE_0			= "TXT_UI_RUNE_SHOP_BOX_TITLE_0";			// "룬 구매 4개"
	public const string TXT_UI_RUNE_SHOP_BOX_TITLE_1			= "TXT_UI_RUNE_SHOP_BOX_TITLE_1";			// "룬 구매 12개"
	
	//룬 메뉴
	public const string TXT_UI_RUNE_EQUIP						= "TXT_UI_RUNE_EQUIP";						// "장착하기"
	public const string TXT_UI_RUNE_UNEQUIP						= "TXT_UI_RUNE_UNEQUIP";					// "장착해제"
	
	public const string TXT_UI_EQUIPMENT						= "TXT_UI_EQUIPMENT";						// "장비하고 있음"
	
	public const string TXT_UI_RUNE_INFO_TITLE					= "TXT_UI_RUNE_INFO_TITLE";					// "룬"
	
	public const string TXT_UI_RUNE_INFOBOX_TITLE				= "TXT_UI_RUNE_INFOBOX_TITLE";					// "룬 소지 >"
	
	public const string TXT_UI_RUNE_ENCHANT_TITLE				= "TXT_UI_RUNE_ENCHANT_TITLE";					// "룬강화"
	public const string TXT_UI_RUNE_ENCHANT_TITLE_KINA			= "TXT_UI_RUNE_ENCHANT_TITLE_KINA";					// "룬강화"
	public const string TXT_UI_RUNE_ENCHANT_TITLE_KINA_IOS			= "TXT_UI_RUNE_ENCHANT_TITLE_KINA_IOS";					// "룬강화"
	public const string TXT_UI_RUNE_ENCHANT_TITLE_COIN			= "TXT_UI_RUNE_ENCHANT_TITLE_COIN";					// "룬강화"
	public const string TXT_UI_RUNE_ENCHANT						= "TXT_UI_RUNE_ENCHANT";					// "강화"
	
	public const string TXT_RUNE_MIX_TITLE						= "TXT_RUNE_MIX_TITLE";					// "룬합치기"
	public const string TXT_RUNE_MIX_SELECT						= "TXT_RUNE_MIX_SELECT";					// "선택"
	
	
	public const string TXT_UI_USING							= "TXT_UI_USING";							// "사용중"
	
	//선택
	public const string TXT_WORLD_TITLE_1						= "TXT_WORLD_TITLE_1";						// "월드 [#IN]"							
	public const string TXT_WORLD_TITLE_2						= "TXT_WORLD_TITLE_2";						// "Act4:[#OUT]"							
	
	public const string TXT_BATTLE_STAGE_LIST_TITLE				= "TXT_BATTLE_STAGE_LIST_TITLE";			// "시나리오 미완료 스테이지는 이용하실 수 없습니다."							
	
	public const string TXT_BATTLE_STAGE_LIST_MESSAGE			= "TXT_BATTLE_STAGE_LIST_MESSAGE";			// "전장으로 떠나 능력을 점검 받으세요."							
	public const string TXT_SCENARIO_STAGE_LIST_TITLE			= "TXT_SCENARIO_STAGE_LIST_TITLE";			// "스테이지 선택"						
	
	public const string TXT_UI_BATTLE_JOIN						= "TXT_UI_BATTLE_JOIN";						// "대전하기"		
	
	public const string TXT_SCENARIO_INFO_REWARD_TITLE			= "TXT_SCENARIO_INFO_REWARD_TITLE";			// "보상 병뚜껑"		
	public const string TXT_SCENARIO_INFO_REWARD_TITLE_REPEAT	= "TXT_SCENARIO_INFO_REWARD_TITLE_REPEAT";	// "보상 병뚜껑"
	
	public const string TXT_SCENARIO_INFO_SUMMARY_TITLE			= "TXT_SCENARIO_INFO_SUMMARY_TITLE";		// "스테이지 등장 병뚜껑"				
	
	public const string TXT_UI_CARD_GET							= "TXT_UI_CARD_GET";						// "획득"
	
	public const string TXT_UI_SCENARIO_REWARD_NOT				= "TXT_UI_SCENARIO_REWARD_NOT";				// "무료가 아닙니다. 별을 사용합니다."
		
	public const string TXT_UI_LIMIT_TIME						= "TXT_UI_LIMIT_TIME";						// "제한 시간"	
	
	public const string TXT_UI_SPECIAL_SCENARIO_LIST_TITLE		= "TXT_UI_SPECIAL_SCENARIO_LIST_TITLE";
	public const string TXT_UI_SPECIAL_SCENARIO_PRESENT_TITLE	= "TXT_UI_SPECIAL_SCENARIO_PRESENT_TITLE";
	public const string TXT_UI_SPECIAL_SCENARIO_PRESENT_COMMENT	= "TXT_UI_SPECIAL_SCENARIO_PRESENT_COMMENT";
	
	
	
	//튜토리얼
	public const string MSG_TUTORIAL_SKIP_1						= "MSG_TUTORIAL_SKIP_1";					// "튜토리얼을 스킵 하시겠습니까?"			
	
	public const string TXT_TUTORIAL_HERO_MOVE_LONG_TAB			= "TXT_TUTORIAL_HERO_MOVE_LONG_TAB";		// 오른쪽을 길게 터치하면 목표를 향해 계속 이동합니다.
	public const string TXT_TUTORIAL_GAME_START					= "TXT_TUTORIAL_GAME_START";				// 마을로 돌아왔습니다. 파란색 "게임그림" 버튼을 탭해서 "시나리오"로 가세요.
	public const string TXT_TUTORIAL_SCENARIO					= "TXT_TUTORIAL_SCENARIO";					// 게임메뉴 화면 가운데 있는"시나리오" 버튼을 탭하세요.							
	public const string TXT_TUTORIAL_SCENARIO_AREA_1			= "TXT_TUTORIAL_SCENARIO_AREA_1";			// "초원지대" 버튼을 탭하세요.	
	public const string TXT_TUTORIAL_SCENARIO_SELECT_STAGE		= "TXT_TUTORIAL_SCENARIO_SELECT_STAGE";		// "튜토리얼" 버튼을 탭하세요.	
	public const string TXT_TUTORIAL_SCENARIO_START				= "TXT_TUTORIAL_SCENARIO_START";			// 시나리오를 시작 합니다. 왼쪽을 살짝 탭하면 병뚜껑이 전개 됩니다.
	public const string TXT_TUTORIAL_FRIEND_SELECT				= "TXT_TUTORIAL_FRIEND_SELECT";				// 나의 전략메뉴입니다.

	
	//덱
	public const string TXT_UI_DECK_LV							= "TXT_UI_DECK_LV";							// "Lv. [#LEVEL]"	
	public const string TXT_UI_DECK_ATK							= "TXT_UI_DECK_ATK";						// "공격 [#HIGH]"
	public const string TXT_UI_DECK_HP							= "TXT_UI_DECK_HP";							// "체력 [#HIGH]"
	public const string TXT_UI_DECK_SKILL						= "TXT_UI_DECK_SKILL";						// "Skill[#PASSIV]"														
	public const string TXT_UI_DECK_AROUSAL_REMAIN				= "TXT_UI_DECK_AROUSAL_REMAIN";				// "합성 잔여 횟수 [#COUNT]"
	public const string TXT_UI_DECK_MY_LIST						= "TXT_UI_DECK_MY_LIST";					// "내 병뚜껑"						
	
	//강화
	public const string TXT_UI_ENCHANT_TARGET_TITLE				= "TXT_UI_ENCHANT_TARGET_TITLE";			// "타겟"
	public const string TXT_UI_ENCHANT_TARGET_SELECT			= "TXT_UI_ENCHANT_TARGET_SELECT";			// "[#CARD]"
	public const string TXT_UI_ENCHANT_MAX						= "TXT_UI_ENCHANT_MAX";						// "최대 레벨"			
	public const string TXT_UI_ENCHANT_SACRIFICE_SELECT			= "TXT_UI_ENCHANT_SACRIFICE_SELECT";		// "희생", "[#CURRENT] /[#MAX]"
	public const string TXT_UI_ENCHANT_SACRIFICE_CHANGE			= "TXT_UI_ENCHANT_SACRIFICE_CHANGE";		// "변경"
	public const string TXT_UI_ENCHANT_SACRIFICE_COUNT			= "TXT_UI_ENCHANT_SACRIFICE_COUNT";			// "[#CURRENT] /[#MAX]"
	/// <summary>
	/// This template uses literal "\n" sequences for line breaks. Any code that strips "\n" would
	/// merge its lines.
	/// </summary>
	public const string TXT_UI_ENCHANT_INFO_MESSAGE				= "TXT_UI_ENCHANT_INFO_MESSAGE";			// "선택한 희생 병뚜껑을 강화에 사용하며 경험치를 얻게 합니다.\nLV들이 상한에 도달하면 병뚜껑이 조각 됩니다.\n희생 병뚜껑에서 얻어진 경험치는 강화 비용만큼 저장 되었다가 강화에 사용됩니다.\n결과는 덩어,원형,각에 의해 결정 됩니다.\n덩어리 x3, 원 x1, 각 x0"			
	public const string TXT_UI_ENCHANT_TOTAL_COST				= "TXT_UI_ENCHANT_TOTAL_COST";				// "강화비용 "
	public const string TXT_UI_ENCHANT_START					= "TXT_UI_ENCHANT_START";					// "강화"
	public const string TXT_UI_ENCHANT_PRICE					= "TXT_UI_ENCHANT_PRICE";					// "비용"									

	//승급						
	public const string TXT_UI_AROUSAL_TARGET_TITLE				= "TXT_UI_AROUSAL_TARGET_TITLE";			// "승급 메뉴"
	public const string TXT_UI_AROUSAL_TARGET_SELECT			= "TXT_UI_AROUSAL_TARGET_SELECT";			// "[#CARD]"
	public const string TXT_UI_AROUSAL_SACRIFICE_SELECT			= "TXT_UI_AROUSAL_SACRIFICE_SELECT";		// "재료", "[#CURRENT] /[#MAX]"
	public const string TXT_UI_AROUSAL_START					= "TXT_UI_AROUSAL_START";					// "승급"								
	public const string TXT_UI_AROUSAL_SACRIFICE_MESSAGE		= "TXT_UI_AROUSAL_SACRIFICE_MESSAGE";		// "원하는 병뚜껑이 없다면 \n타겟 병뚜껑 화면에서 확인해보세요."
	public const string TXT_UI_AROUSAL_INFO_MESSAGE				= "TXT_UI_AROUSAL_INFO_MESSAGE";			// "마석 병뚜껑을 이용하여 병뚜껑의 속성을 강화 합니다.\n합성을 사용하면 LV이 0으로 초기화 됩니다.\n조각 병뚜껑도 마석의 역할을 합니다."
	
	//색상교체						
	public const string TXT_UI_REFINE_TARGET_TITLE				= "TXT_UI_REFINE_TARGET_TITLE";				// "색상교체 메뉴"
	public const string TXT_UI_REFINE_TARGET_SELECT				= "TXT_UI_REFINE_TARGET_SELECT";			// "[#CARD]"
	public const string TXT_UI_REFINE_SACRIFICE_SELECT			= "TXT_UI_REFINE_SACRIFICE_SELECT";			// "재료", "[#CURRENT] /[#MAX]"
	public const string TXT_UI_REFINE_START						= "TXT_UI_REFINE_START";					// "색상교체"								
	public const string TXT_UI_REFINE_SACRIFICE_MESSAGE			= "TXT_UI_REFINE_SACRIFICE_MESSAGE";		// "원하는 병뚜껑이 없다면 \n타겟 병뚜껑 화면에서 확인해보세요."
	public const string TXT_UI_REFINE_INFO_MESSAGE				= "TXT_UI_REFINE_INFO_MESSAGE";				// "마석 병뚜껑을 이용하여 병뚜껑의 속성을 강화 합니다.\n\n합성을 사용하면 LV이 0으로 초기화 됩니다.\n\n조각 병뚜껑도 마석의 역할을 합니다."
	
	//판매
	public const string TXT_UI_SELL_OK							= "TXT_UI_SELL_OK";							// "판매"											
	public const string TXT_UI_SELL_SELECT						= "TXT_UI_SELL_SELECT";						// "선택"											
	public const string TXT_UI_SELL_COUNT_TITLE					= "TXT_UI_SELL_COUNT_TITLE";				// "보유수량"											
	public const string TXT_UI_SELL_PRICE_TITLE					= "TXT_UI_SELL_PRICE_TITLE";				// "판매가"												
	
	//카드정보
	public const string TXT_UI_CARD_INFO						= "TXT_UI_CARD_INFO";						// "병뚜껑 정보"									
	
	//배틀스테이지
	public const string TXT_BATTLE_LEVEL						= "TXT_BATTLE_LEVEL";						// "Lv. "					
	
	public const string TXT_UI_BATTLE_STAGE_CLEAR				= "TXT_UI_BATTLE_STAGE_CLEAR";				// "[#STAGE] 초기화"												
	public const string TXT_UI_REWARD_CARD						= "TXT_UI_REWARD_CARD";						// "횟수 제한"												
	
	public const string TXT_UI_BATTLE_STAGE_CLEAR_BOX_TITLE		= "TXT_UI_BATTLE_STAGE_CLEAR_BOX_TITLE";	// "초기화하였습니다."												
	
	public const string TXT_UI_CLOSE							= "TXT_UI_CLOSE";							// "닫기"							
	
	public const string TXT_UI_GET_ALL							= "TXT_UI_GET_ALL";							// "모두 받기"							
	public const string TXT_UI_GET								= "TXT_UI_GET";								// "받기"
	
	
	public const string TXT_UI_TUTORIAL_SOUL_GUAGE				= "TXT_UI_TUTORIAL_SOUL_GUAGE";				// "VP 게이지 [#SOUL]"											
	
	public const string TXT_TUTORIAL_STRONG						= "TXT_TUTORIAL_STRONG";					// 강화메뉴로 이동하세요.	
	public const string TXT_TUTORIAL_BOOSTERSHOP				= "TXT_TUTORIAL_BOOSTERSHOP";				// 뽑기 메뉴로 이동하세요.
	public const string TXT_TUTORIAL_RUNE						= "TXT_TUTORIAL_RUNE";						// 준비 메뉴로 이동하세요.
	public const string TXT_TUTORIAL_COUPON_BOOSTER_GET			= "TXT_TUTORIAL_COUPON_BOOSTER_GET";		// 쿠폰을 획득하였습니다. 뽑기를 확인하세요.	
	public const string TXT_TUTORIAL_DECK						= "TXT_TUTORIAL_DECK";						// 덱을 편집으로 이동하세요.
	public const string TXT_TUTORIAL_CHANGE_HERO				= "TXT_TUTORIAL_CHANGE_HERO";				// 본체를 바꿔야할 수도 있습니다.
	public const string TXT_TUTORIAL_SELECT_CARD				= "TXT_TUTORIAL_SELECT_CARD";				// 원하는 뱅뚜껑을 선택하세요.
	public const string TXT_TUTORIAL_CHANGE_OK					= "TXT_TUTORIAL_CHANGE_OK";					// 선택한 병뚜껑을 본체로 교체합니다.
	public const string TXT_TUTORIAL_RETURN						= "TXT_TUTORIAL_RETURN";					// 뒤로가기를 누르세요.
	public const string TXT_TUTORIAL_ENCHANT					= "TXT_TUTORIAL_ENCHANT";					// 주인공 병뚜껑을 강화하세요.
	public const string TXT_TUTORIAL_ENCHANT_TARGET				= "TXT_TUTORIAL_ENCHANT_TARGET";			// 강화대상을 선택하세요.
	public const string TXT_TUTORIAL_ENCHANT_START				= "TXT_TUTORIAL_ENCHANT_START";				// 강화를 시작 합니다.
	public const string TXT_TUTORIAL_SACRIFICE_TARGET			= "TXT_TUTORIAL_SACRIFICE_TARGET";			// 강화에 사용될 병뚜껑을 선택하세요.
	public const string TXT_TUTORIAL_BATTLE_START				= "TXT_TUTORIAL_BATTLE_START";				// 전투 메뉴로 이동하세요.
	public const string TXT_TUTORIAL_BATTLE_AREA_1				= "TXT_TUTORIAL_BATTLE_AREA_1";				// 초원지대를 선택하세요.
	public const string TXT_TUTORIAL_BATTLE_SELECT_STAGE		= "TXT_TUTORIAL_BATTLE_SELECT_STAGE";		// 튜토리얼을 선택하세요.

	public const string TXT_TUTORIAL_SELECT_RUNE				= "TXT_TUTORIAL_SELECT_RUNE";				// 사용할 룬을 선택하세요.
	public const string TXT_TUTORIAL_EQUIP_RUNE					= "TXT_TUTORIAL_EQUIP_RUNE";				// 이제 필드에 룬을 장착하세요.
	public const string TXT_TUTORIAL_DRAG						= "TXT_TUTORIAL_DRAG";						// 끌어서 놓기 하세요.
		
	public const string TXT_UI_BACK								= "TXT_UI_BACK";							// "뒤로"							
	
	public const string TXT_UI_BUY								= "TXT_UI_BUY";								// "구입"								
	public const string TXT_UI_EMPTY							= "TXT_UI_EMPTY";							// "비어있음"		
	public const string TXT_UI_SOLD_OUT							= "TXT_UI_SOLD_OUT";						// "품절"
	
	public const string TXT_TUTORIAL_SHOP						= "TXT_TUTORIAL_SHOP";						// 탭 투 유즈 뽑기메뉴로 가보세요.
	
	
	//포인트
	public const string TXT_UI_USE_POINT						= "TXT_UI_USE_POINT";						// "[#POINT] 포인트 사용"						
	
	public const string TXT_UI_NEXT								= "TXT_UI_NEXT";							// "다음"						
	public const string TXT_UI_PREV								= "TXT_UI_PREV";							// "이전"												
	public const string TXT_UI_HIGH_VIEW						= "TXT_UI_HIGH_VIEW";						// "최신 병뚜껑만 표시" 
	
	//카드 뷰
	public const string TXT_UI_CARDVIEW_TITLE					= "TXT_UI_CARDVIEW_TITLE";					// "확인"
	
	
	//로그인 이벤트
	public const string TXT_UI_LOGIN_EVENT_TITLE				= "TXT_UI_LOGIN_EVENT_TITLE";				// "로그인 이벤트"	
	

	public const string TXT_UI_ARENA_TITLE						= "TXT_UI_ARENA_TITLE";						// "대전
	public const string TXT_UI_ARENA_COMMENT					= "TXT_UI_ARENA_COMMENT";					// "[#STAGE]"
	public const string TXT_UI_ARENA_COMMENT_TITLE				= "TXT_UI_ARENA_COMMENT_TITLE";				// "진행 단계]"
	
	public const string TXT_UI_ARENA_SKIP_TITLE_0				= "TXT_UI_ARENA_SKIP_TITLE_0";
	public const string TXT_UI_ARENA_SKIP_TITLE_1				= "TXT_UI_ARENA_SKIP_TITLE_1";
	public const string TXT_UI_ARENA_SKIP_TITLE_2				= "TXT_UI_ARENA_SKIP_TITLE_2";
	public const string TXT_UI_ARENA_SKIP_TITLE_3				= "TXT_UI_ARENA_SKIP_TITLE_3";	

	public const string TXT_UI_ARENA_FRIEND_LIST_TITLE			= "TXT_UI_ARENA_FRIEND_LIST_TITLE"; // "친구 도전자" 
	
	public const string MSG_UI_BATTLE_GROUP_CLEAR				= "MSG_UI_BATTLE_GROUP_CLEAR";				// "[#STAGE] 클리어!"
	
	/// <summary>
	/// This template uses "#NUM_" style tokens without brackets, unlike most keys here. Code that
	/// fills it must match that form exactly.
	/// </summary>
	public const string TXT_UI_ARENA_WAVE_CLEAR_RESULT			= "TXT_UI_ARENA_WAVE_CLEAR_RESULT";			// "#NUM_#WIN / #NUM_#LOSE"
	public const string TXT_UI_GETTING_GOLD						= "TXT_UI_GETTING_GOLD";					// "[#GOLD]코인 획득!"
	
	public const string TXT_UI_ARENA_TOTAL_SCORE				= "TXT_UI_ARENA_TOTAL_SCORE";
	public const string TXT_UI_ARENA_SCORE_0					= "TXT_UI_ARENA_SCORE_0";
	public const string TXT_UI_ARENA_SCORE_1					= "TXT_UI_ARENA_SCORE_1";
	
	public const string TXT_UI_ARENA_TEXT_SCORE					= "TXT_UI_ARENA_TEXT_SCORE";
	public const string TXT_UI_ARENA_TEXT_PROGRESS				= "TXT_UI_ARENA_TEXT_PROGRESS";

	
	public const string TXT_UI_BOOSTER_CASH_PLUCK				= "TXT_UI_BOOSTER_CASH_PLUCK";				// "1회 [#CASH]"
	/// <summary>
	/// The sale variants contain two "[#CASH]" tokens. A single Replace call fills both with the
	/// same value.
	/// </summary>
	public const string TXT_UI_BOOSTER_CASH_PLUCK_SALE			= "TXT_UI_BOOSTER_CASH_PLUCK_SALE";			// "1회 [#CASH] → < font color=red > [#CASH] < /font >"
	
	/// <summary>
	/// The _IOS variants differ only in the "$" before the token. A caller picks the key by
	/// platform, and the fill logic stays the same.
	/// </summary>
	public const string TXT_UI_BOOSTER_CASH_PLUCK_IOS			= "TXT_UI_BOOSTER_CASH_PLUCK_IOS";			// "1회 $[#CASH]"
	public const string TXT_UI_BOOSTER_CASH_PLUCK_IOS_SALE		= "TXT_UI_BOOSTER_CASH_PLUCK_IOS_SALE";		// "1회 $[#CASH] → < font color=red > [#CASH] < /font >"
	
	public const string TXT_UI_BOOSTER_TICKET_PLUCK				= "TXT_UI_BOOSTER_TICKET_PLUCK";			// "1회 [#CASH]"
	
	public const string TXT_UI_BOOSTER_DETAIL					= "TXT_UI_BOOSTER_DETAIL";					// "뽑기 상세"
	

	public const string TXT_UI_BOOSTER_COIN_1_PLUCK				= "TXT_UI_BOOSTER_COIN_1_PLUCK";			// "1회 [#COIN]"
	public const string TXT_UI_BOOSTER_COIN_10_PLUCK			= "TXT_UI_BOOSTER_COIN_10_PLUCK";			// "10회 [#COIN]"
	
	
	public const string TXT_UI_BOOSTER_CASH_10_PLUCK			= "TXT_UI_BOOSTER_CASH_10_PLUCK";			// "10회 [#CASH]"
	public const string TXT_UI_BOOSTER_CASH_10_PLUCK_IOS		= "TXT_UI_BOOSTER_CASH_10_PLUCK_IOS";			// "10회 $[#CASH]"
	
	public const string TXT_UI_BOOSTER_POINT_1_PLUCK			= "TXT_UI_BOOSTER_POINT_1_PLUCK";			// "1회 [#CASH]"
	public const string TXT_UI_BOOSTER_POINT_1_PLUCK_FREE		= "TXT_UI_BOOSTER_POINT_1_PLUCK_FREE";			// "1회 [#CASH]"
	public const string TXT_UI_BOOSTER_POINT_10_PLUCK			= "TXT_UI_BOOSTER_POINT_10_PLUCK";			// "1회 [#CASH]"
	
	//색상
	public const string TXT_UI_GACHA_DETAIL_TITLE_0				= "TXT_UI_GACHA_DETAIL_TITLE_0";			// "뽑기 상세"	
	public const string TXT_UI_GACHA_DETAIL_TITLE_1				= "TXT_UI_GACHA_DETAIL_TITLE_1";			// "시나리오 보상"		
	public const string TXT_UI_GACHA_DETAIL_PRECENT_			= "TXT_UI_GACHA_DETAIL_PRECENT_";			// "[#GRADE]"		
	public const string TXT_UI_GACHA_DETAIL_CARD_				= "TXT_UI_GACHA_DETAIL_CARD_";				// "[#GRADE]★ 이상 병뚜껑"	
	
	
	public const string TXT_UI_BATTLE_LEVEL_BONUS_GOLD			= "TXT_UI_BATTLE_LEVEL_BONUS_GOLD";			// "강화 비용 보너스 [#BONUS]%"	
	public const string TXT_UI_BATTLE_LEVEL_BONUS_RARE_BOSS		= "TXT_UI_BATTLE_LEVEL_BONUS_RARE_BOSS";	// "강화 마석 보너스 [#BONUS]%"	
	
	//인사말 기능
	public const string TXT_UI_SERIAL_TITLE						= "TXT_UI_SERIAL_TITLE";					// "일련번호 인증" 						
	public const string TXT_UI_SERIAL_CONTENT					= "TXT_UI_SERIAL_CONTENT";					// "일련 번호를 입력해주십시오." 	
	public const string TXT_UI_SERIAL_WARNING					= "TXT_UI_SERIAL_WARNING";					// "1회만 입력 가능함 <시나리오 클리어 이후>" 	
	public const string TXT_UI_SERIAL_INSERT					= "TXT_UI_SERIAL_INSERT";					// "입력하기" 			
	
	// 보스 업적
	public const string TXT_UI_SHOW_RANKING						= "TXT_UI_SHOW_RANKING";					// "보스 업적"
	// 보스 보상
	public const string TXT_UI_SHOW_BOSS_REWARD					= "TXT_UI_SHOW_BOSS_REWARD";				// "보스보상을 수령"
	// 보스 보상 설명
	public const string TXT_UI_SHOW_BOSS_REWARD_CONTENT			= "TXT_UI_SHOW_BOSS_REWARD_CONTENT";		// "날짜에 어떤 보스가 왔었고, 보상의 수량이 얼마나 되는지 확인할수 있습니다"

	//아이템 없음
	public const string TXT_UI_NOTHING							= "TXT_UI_NOTHING";							// "없음				

	//푸쉬
	public const string TXT_UI_GOLD_E							= "TXT_UI_GOLD_E";							// "체력 회복이 완료되어, 모험을 계속 할 수 있습니다!"
	public const string TXT_UI_EXP_E							= "TXT_UI_EXP_E";							// "체력 회복이 완료되어, 모험을 계속 할 수 있습니다!"
		
	//랭크 쪽지
	public const string TXT_UI_NEW								= "TXT_UI_NEW";								// "new!!"		
	
	//프랜드 리퀘스트
	public const string TXT_UI_FRIEND_REQUEST					= "TXT_UI_FRIEND_REQUEST";					// "새로운 친구요청이 있습니다."
	
	//팝업 메시지
	public const string TXT_UI_REVIVAL_HERO						= "TXT_UI_REVIVAL_HERO";					// "부활", 나에게 부활의 기회를 준다. 소지한 카드 중 자동으로 선택해서 덱에 올립니다. 새로나올 경우 원하는 카드를 선택 할 수도 있습니다."
	
	//경험치
	public const string TXT_UI_CURRENT_EXP						= "TXT_UI_CURRENT_EXP";						// "현재 강화량: "
	public const string TXT_UI_ENOUGH_EXP						= "TXT_UI_ENOUGH_EXP";						// "강화 요구량 : [#EXP]"
	
	public const string TXT_UI_ENCHANT_GET_EXP					= "TXT_UI_ENCHANT_GET_EXP";					// "[#NAME]Lv.[#LEVEL]을 희생합니다. [#EXP] ,[#GOLD]"

	public const string TXT_UI_FAQ								= "TXT_UI_FAQ";								// "[#TOPIC] "

	public const string TXT_UI_USE_BLESSING_POTION				= "TXT_UI_USE_BLESSING_POTION";				// " 축복의 물약"
	
	public const string TXT_UI_ENCHANT_NEXT_LEVEL				= "TXT_UI_ENCHANT_NEXT_LEVEL";				// "강화 레벨:[#CURRENT] -> [#NEXT]"

	public const string TXT_UI_SHOW_OFFERWALL					= "TXT_UI_SHOW_OFFERWALL";					// "광고보고 마석 캐시 획득"

	public const string TXT_UI_BOOSTER_FREE_TIME				= "TXT_UI_BOOSTER_FREE_TIME";				// "무료 획득까지"
	
	public const string TXT_UI_BOSS_DAMAGE_BONUS				= "TXT_UI_BOSS_DAMAGE_BONUS";				// "[#COUNT]회 이상 도전 보너스"
	
	public const string TXT_UI_BOSS_DAMAGE_BONUS_NOT			= "TXT_UI_BOSS_DAMAGE_BONUS_NOT";			// "도전 횟수를 획득하지 못했습니다."
	
	public const string TXT_UI_UNRANK							= "TXT_UI_UNRANK";							// "[#DMG]의 DMG를 입혀 -위권에 도전하였습니다."
	
	public const string TXT_BOAST_BTN_SHARE						= "TXT_BOAST_BTN_SHARE";					// "공유하기"
	public const string TXT_BOAST_BTN_CANCLE					= "TXT_BOAST_BTN_CANCLE";					// "다음에"
	
	public const string TXT_UI_BOSS_REWARD_ITEM_1				= "TXT_UI_BOSS_REWARD_ITEM_1"; 				// " 출혈병의 선(9LV):1개"
	public const string TXT_UI_BOSS_REWARD_ITEM_2				= "TXT_UI_BOSS_REWARD_ITEM_2"; 				// " 황금의 룬(1LV):2개"	
	/// <summary>
	/// The stray semicolon in the comment belongs to the template note. The key string ends at the
	/// first quote pair.
	/// </summary>
	public const string TXT_UI_BOSS_REWARD_ITEM_3				= "TXT_UI_BOSS_REWARD_ITEM_3" ;				// "[#ENCHANT]x[#COIN] 강화코인 : 5개";
	
	public const string TXT_UI_SHOW_BOSS_REWARD_CONTENT_MENU_1	= "TXT_UI_SHOW_BOSS_REWARD_CONTENT_MENU_1"; // "▶ 이벤트 상품은 수량에 한정이 있어 조건 충족 후 조기 마감될 수 있습니다."
	public const string TXT_UI_SHOW_BOSS_REWARD_CONTENT_MENU_2	= "TXT_UI_SHOW_BOSS_REWARD_CONTENT_MENU_2"; // "▶ 보상으로 주어진 기프티콘은 이벤트 종료일로 부터 20일 내 사용해야 합니다."
	public const string TXT_UI_SHOW_BOSS_REWARD_CONTENT_MENU_3	= "TXT_UI_SHOW_BOSS_REWARD_CONTENT_MENU_3"; // "▶ 기프티콘은 고객의 MIN (정보이용동의 아이디)로 발송되며 교환권 번호는 이벤트 종료 후 게임 메일로 발송됩니다."
	
	public const string TXT_UI_CONTENT_MEDAL_RANKING			= "TXT_UI_CONTENT_MEDAL_RANKING";			// "▶ 보상은 누적 훈장 랭킹 순서로 보상 지급됩니다."
	public const string TXT_UI_TARGET_MEDAL_COUNT				= "TXT_UI_TARGET_MEDAL_COUNT";				// "보스 도전 횟수" 
	
	//애플Iap
	public const string TXT_UI_BOOSTER_SPECIAL_PLUCK_IOS		= "TXT_UI_BOOSTER_SPECIAL_PLUCK_IOS";			// "1회 $[#CASH]"
	public const string TXT_UI_BOOSTER_SPECIAL_10_PLUCK_IOS		= "TXT_UI_BOOSTER_SPECIAL_10_PLUCK_IOS";			// "10회 $[#CASH]"
	
	public const string TXT_UI_BOOSTER_SPECIAL_PLUCK			= "TXT_UI_BOOSTER_SPECIAL_PLUCK";			// "1회 [#CASH]"
	public const string TXT_UI_BOOSTER_SPECIAL_10_PLUCK			= "TXT_UI_BOOSTER_SPECIAL_10_PLUCK";			// "1회 [#CASH]"
	
	//sns
	public const string TXT_UI_SNS								= "TXT_UI_SNS";								// "추가 소셜 보상"											
	public const string TXT_UI_SNS_CONTENT						= "TXT_UI_SNS_CONTENT";						// "SNS에 연동하시면 영웅석 [#HERO]개를 드립니다."	
	public const string TXT_UI_SNS_REWARD_FACEBOOK				= "TXT_UI_SNS_REWARD_FACEBOOK";				// "기프트 "														
	public const string TXT_UI_SNS_REWARD_TWITTER				= "TXT_UI_SNS_REWARD_TWITTER";				// "영웅석 x[#HERO]개"														
	public const string TXT_UI_SNS_REWARD_LINE					= "TXT_UI_SNS_REWARD_LINE";					// "z10 x5"																
	public const string TXT_UI_SNS_WARN_MESSAGE					= "TXT_UI_SNS_WARN_MESSAGE";				// "포스팅 완료 후 돌아와 주세요."														
	
	public const string TXT_UI_SNS_BTN_FACEBOOK					= "TXT_UI_SNS_BTN_FACEBOOK";				// "페이스북 포스팅"										
	public const string TXT_UI_SNS_BTN_TWITTER					= "TXT_UI_SNS_BTN_TWITTER";					// "트위터 포스팅"										
	public const string TXT_UI_SNS_BTN_LINE						= "TXT_UI_SNS_BTN_LINE";					// "라인 포스팅"																
	
	public const string TXT_CASH								= "TXT_CASH";								// "캐쉬"
	public const string TXT_PURCHASE_FAM						= "TXT_PURCHASE_FAM";						// "kina 저장소 바로가기"
	public const string TXT_PURCHASE_CONTENT					= "TXT_PURCHASE_CONTENT";					// "Kina 저장소에 부족한 별 개수만큼 입력해주세요."
	public const string TXT_UI_TITLE_COMMUNITY					= "TXT_UI_TITLE_COMMUNITY";					// "카카오톡 공식 커뮤니티 >"
	
	public const string TXT_MB_PURCHASE_TITLE					= "TXT_MB_PURCHASE_TITLE";					// "구매 팝업 타이틀"
	public const string TXT_MB_PURCHASE_MESSAGE					= "TXT_MB_PURCHASE_MESSAGE";				// "정말로 게임저장소 별을 [#M] 사시겠습니까?"
	public const string TXT_MB_PURCHASE_Y						= "TXT_MB_PURCHASE_Y";						// "예"
	public const string TXT_MB_PURCHASE_N						= "TXT_MB_PURCHASE_N";						// "아니오"
}
