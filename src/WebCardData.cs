/*
 * Keeps the player's card collection in static state: _Datas holds every owned card and _DeckQueue
 * the cards being placed into a deck. The instance members read or change one card's table index,
 * location and number. Deck helpers filter _Datas by location and sort the cards into slot order.
 * The Total methods sum table-row values over a list of cards, and IsDeckEquip checks a candidate
 * against the hero and the queued deck before it is placed.
 */
using System.Collections;
using System.Collections.Generic;

public class WebCardData : System.ICloneable
{
	public enum eLocation		// [DeckOrder]
	{
		UNKNOWN = 0, 

		/// <summary>
		/// HERO is 1 and DECK_0 through DECK_5 follow as 2 to 7, so IsDeckEquip can reach a slot as
		/// DECK_0 plus an offset.
		/// </summary>
		HERO = 1, 
		DECK_0, 
		DECK_1, 
		DECK_2, 
		DECK_3, 
		DECK_4, 
		DECK_5, 

		LIBRAY = 100, 
	}

	public enum eDeckEquipResult
	{
		UNKNOWN = 0, 

		SUCCESS, 
		EQUIP_IMPOSSIBLE, 
		SAME_HERO, 
		SAME_DECK, 
	}

	public static int _MultiplePower = 0;

	public static Dictionary<long, WebCardData> _Datas = new Dictionary<long, WebCardData>();
	public static HashSet<int> _AlbumList = new HashSet<int>();
	public static List<WebCardData> _DeckQueue = new List<WebCardData>();		// 편성중인 카드 리스트

	public static WebCardData _ArousalTarget = null;
	public static WebCardData _ArousalSacrifice = null;
	public static WebCardData _RefineTarget = null;
	public static WebCardData _RefineSacrifice = null;

	public static HashSet<int> _MultipleCardList = new HashSet<int>();

	public int _TableIndex { get; protected set; }								// [CardIndex]
	public eLocation _Location { get; protected set; }							// [DeckOrder]
	public int _Number { get; protected set; }									// [GetNum]
	public long _Exp { get; protected set; }

	protected WebCardData()
	{
	}

	public WebCardData(long idx, long loc, long num, long exp)
	{
		_TableIndex = (int)idx;
		// The location code is truncated to int and cast with no range check, so an unlisted code
		// becomes an enum value that none of the named checks match.
		_Location = (eLocation)(int)loc;
		_Number = (int)num;
		_Exp = exp;
	}

	public WebCardData(Dictionary<string, object> data)
	{
		_TableIndex = M2Web.INT("CardIndex", data);
		_Location = (eLocation)(int)M2Web.LONG("DeckOrder", data);
		_Number = M2Web.INT("GetNum", data);
		_Exp = M2Web.LONG("CardExp", data);
	}

	public static WebCardData Empty()
	{
		return new WebCardData();
	}

	public void ChangeLocation(eLocation loc)
	{
		_Location = loc;
	}

	/// <summary>
	/// Overwrites all four fields from the server reply, using the same keys the dictionary
	/// constructor reads.
	/// </summary>
	public void Enchant(Dictionary<string, object> data)
	{
		_TableIndex = M2Web.INT("CardIndex", data);
		_Location = (eLocation)(int)M2Web.LONG("DeckOrder", data);
		_Number = M2Web.INT("GetNum", data);
		_Exp = M2Web.LONG("CardExp", data);
	}

	public object Clone()
	{
		return MemberwiseClone();
	}

	#region Display

	public bool _IsDeckQue
	{
		get
		{
			// Queue membership is matched by _Number, so a different instance carrying the same
			// number still counts.
			return (_DeckQueue.Find(rhs => rhs._Number == _Number) != null);
		}
	}

	public bool _IsDeck
	{
		get
		{
			return
				(_Location == eLocation.DECK_0
				|| _Location == eLocation.DECK_1
				|| _Location == eLocation.DECK_2
				|| _Location == eLocation.DECK_3
				|| _Location == eLocation.DECK_4
				|| _Location == eLocation.DECK_5);
		}
	}

	public bool _DeckMark
	{
		get
		{
			if (_DeckQueue.Count == 0)
				return _IsDeckQue;
			
			return _IsDeckQue;
		}
	}

	public bool _IsHero { get { return _Location == eLocation.HERO; } }

	#endregion

	#region static function

	public static int _Count
	{
		get
		{
			return _Datas.Count;
		}
	}

	public static WebCardData FindLocation(eLocation loc)
	{
		foreach (KeyValuePair<long, WebCardData> kvp in _Datas)
		{
			if (kvp.Value._Location == loc)
				return kvp.Value;
		}

		// With no card at that location the result is a blank instance rather than null; when
		// several cards share one location, the first found in dictionary order wins.
		return Empty();
	}

	public static WebCardData _HeroCard
	{
		get { return FindLocation(eLocation.HERO); }
	}

	public static void List(out List<WebCardData> lst)
	{
		lst = new List<WebCardData>(_Datas.Values);
	}

	public static void DeckList(out List<WebCardData> lst)
	{
		lst = new List<WebCardData>(_Datas.Values);
		lst = lst.FindAll(rhs => rhs._IsDeck);
		lst.Sort(new DeckComparer());
	}

	public static List<WebCardData> DeckList()
	{
		List<WebCardData> lst = new List<WebCardData>(_Datas.Values);
		lst = lst.FindAll(rhs => rhs._IsDeck);
		lst.Sort(new DeckComparer());
		return lst;
	}

	public class DeckComparer : IComparer<WebCardData>
	{
		public int Compare(WebCardData x, WebCardData y)
		{
			// Compares the numeric enum values, so deck cards come out from DECK_0 first through
			// DECK_5.
			return x._Location.CompareTo(y._Location);
		}
	}

	public static int GetTotalEnchantCost(List<WebCardData> list)
	{
		int result = 0;
		foreach (var item in list)
		{
			// Null cards and cards with no table row add nothing rather than failing the sum.
			if (item == null) continue;

			CardTableRow data = TableManager._CARD.GetRow(item._TableIndex);
			if (data == null) continue;

			result += data.m_EnchantCost;
		}

		return result;
	}

	public static int GetTotalSacrificeExp(List<WebCardData> list, WebCardData target)
	{
		int result = 0;
		foreach (var item in list)
		{
			if (item == null) continue;

			CardTableRow tableCard = TableManager._CARD.GetRow(item._TableIndex);
			if (tableCard == null) continue;

			float add = 0;

			if (target != null)
			{
				CardTableRow tableTarget = TableManager._CARD.GetRow(target._TableIndex);
				if (tableTarget != null)
				{
					// The half bonus applies only when the target has a nonzero element equal to
					// the sacrificed card's; a target with element 0 never earns it.
					if (tableTarget.m_ElementalType != 0)
						if (tableTarget.m_ElementalType == tableCard.m_ElementalType)
							add = 0.5f;
				}
			}

			// The product is truncated to int for each card, e.g. m_SacrificeExp 100 with
			// _CardExpMul 1.0 and the bonus gives 100 * 1.5 = 150.
			result += (int)(tableCard.m_SacrificeExp * (M2Web_Town._CardExpMul + add));
		}

		return result;
	}

	public static int GetTotalSellCost(List<WebCardData> list)
	{
		int result = 0;
		foreach (var item in list)
		{
			if (item == null) continue;

			CardTableRow data = TableManager._CARD.GetRow(item._TableIndex);
			if (data == null) continue;

			result += data.m_SellPrice;
		}

		return result;
	}

	public static int GetTotalExpCardCount()
	{
		int count = 0;
		foreach (var item in _Datas)
		{
			if (item.Value == null) continue;

			CardTableRow data = TableManager._CARD.GetRow(item.Value._TableIndex);
			if (data == null) continue;

			// Counts only cards whose table row has m_Type 11.
			if (data.m_Type == 11)
				++count;
		}

		return count;
	}

	public static eDeckEquipResult IsDeckEquip(WebCardData cd)
	{
		CardTableRow tableHero = TableManager._CARD.GetRow(_HeroCard._TableIndex);
		CardTableRow tableEquip = TableManager._CARD.GetRow(cd._TableIndex);
		// The checks run in order, so a card that cannot go in any deck reports EQUIP_IMPOSSIBLE
		// even if it would also clash with the hero.
		if (tableHero == null || tableEquip == null) return eDeckEquipResult.EQUIP_IMPOSSIBLE;
		if (tableEquip.m_PossibleDeck != 1) return eDeckEquipResult.EQUIP_IMPOSSIBLE;

		// A zero m_DeckUniqueID on the candidate skips both clash checks, so such a card never
		// reports SAME_HERO or SAME_DECK.
		if (tableEquip.m_DeckUniqueID != 0
			&& tableHero.m_DeckUniqueID == tableEquip.m_DeckUniqueID)
			return eDeckEquipResult.SAME_HERO;
		
		bool isSameHand = false;
		for (int i = 0; i < DEFINE.MAX_HAND_CARD_COUNT; ++i)
		{
			// Only queued cards are checked, slot by slot: for i = 0 the match is a queued card at
			// location 2, DECK_0.
			var lhs = _DeckQueue.Find(_lhs => (int)_lhs._Location == (int)eLocation.DECK_0 + i);
			if (lhs == null) continue;

			CardTableRow tableDeck = TableManager._CARD.GetRow(lhs._TableIndex);
			if (tableEquip.m_DeckUniqueID != 0 && tableEquip.m_DeckUniqueID == tableDeck.m_DeckUniqueID)
			{
				isSameHand = true;
				break;
			}
		}

		if (isSameHand)
			return eDeckEquipResult.SAME_DECK;

		return eDeckEquipResult.SUCCESS;
	}

	#endregion
}
