// Stand-in for the game's server and CDN: one player's state, kept in memory by MemberNo.
namespace StubServer;

public sealed class Card
{
	public long GetNum;
	public int CardIndex, DeckOrder;
	public long CardExp;
	public Dictionary<string, object> Json() => new() { ["GetNum"] = GetNum, ["CardIndex"] = CardIndex, ["DeckOrder"] = DeckOrder, ["CardExp"] = CardExp };
}

public sealed class Rune
{
	public long GetNum;
	public int RuneID, EquipOrder;
	public Dictionary<string, object> Json() => new() { ["GetNum"] = GetNum, ["RuneID"] = RuneID, ["EquipOrder"] = EquipOrder };
}

public sealed class Present
{
	public long UID;
	public int ContentsID, Amount, PresentReason, StageID;
}

public sealed partial class Member
{
	public const int BpChargeSec = 300, HeroOrder = 1, LibraryOrder = 100, InvenOrder = 100;
	readonly Tables _t;
	public readonly long No;
	public string NickName, SessionKey, KeyRequest, KeyResponse;
	public int Level = 1, RuneInvenMax = 30;
	public long Exp, Coin = 10000, Kina, Ticket = 1, FriendPoint = 100;
	public long PotionHP, PotionSP, PotionCoolTime, PotionBpMax;
	public DateTime BpFullAt = DateTime.MinValue, LastLogin = DateTime.Now, LastFreePoint = DateTime.MinValue, BlessEnd = DateTime.MinValue;
	public int StageIndex, MaxBattleLevel, PlayBattleLevel;	// battle levels count from 0 (UIWindowBattleLevelChange's lowest)
	public readonly List<Card> Cards = new();
	public readonly List<Rune> Runes = new();
	public readonly List<Present> Presents = new();
	public readonly HashSet<int> CardDict = new();
	public readonly List<(int Group, int Stage)> BattleClears = new();
	public readonly Dictionary<int, int> SpecialClears = new();		// OpenID -> last cleared StageID
	public readonly Dictionary<long, string> Friends = new();		// "A" friends, "R" asked by me, "Q" asking me
	public readonly HashSet<DateTime> LoginEventDays = new();
	long _nextNum = 1;

	/// <summary>
	/// A new player: level 1, balances, no card, no rune and no stage cleared; the tutorial's
	/// Card/DefaultFirstCard.php gives the first card.
	/// </summary>
	public Member(long no, string nick, Tables t)
	{
		_t = t;
		No = no;
		NickName = string.IsNullOrEmpty(nick) ? "T" + no % 100000 : nick;
	}

	public Card AddCard(int index, int order)
	{
		var c = new Card { GetNum = _nextNum++, CardIndex = index, DeckOrder = order };
		Cards.Add(c);
		CardDict.Add(index);
		return c;
	}

	public Rune AddRune(int id, int order)
	{
		var r = new Rune { GetNum = _nextNum++, RuneID = id, EquipOrder = order };
		Runes.Add(r);
		return r;
	}

	public Present AddPresent(int contents, int amount, int reason, int stage = 0)
	{
		var p = new Present { UID = _nextNum++, ContentsID = contents, Amount = amount, PresentReason = reason, StageID = stage };
		Presents.Add(p);
		return p;
	}

	public Card Hero => Cards.FirstOrDefault(c => c.DeckOrder == HeroOrder);
	public int BpMax => _t.Get("AccountTable", Level)?.I("MaxBp") ?? 0;

	/// <summary>Seconds until BP is full; one point comes back every BpChargeSec.</summary>
	public long BpMaxTime => Math.Max(0, (long)Math.Ceiling((BpFullAt - DateTime.Now).TotalSeconds));
	public long Bp => Math.Max(0, BpMax - (BpMaxTime + BpChargeSec - 1) / BpChargeSec);

	/// <summary>Seconds left of the bless buff; a blessing potion adds its hours (UIAccountBuff shows hours:minutes).</summary>
	public long BlessTime => Math.Max(0, (long)Math.Ceiling((BlessEnd - DateTime.Now).TotalSeconds));
	public void Bless(int hours) => BlessEnd = (BlessEnd > DateTime.Now ? BlessEnd : DateTime.Now).AddHours(hours);

	public bool UseBp(int cost)
	{
		if (Bp < cost) return false;
		BpFullAt = (BpFullAt > DateTime.Now ? BpFullAt : DateTime.Now).AddSeconds(cost * BpChargeSec);
		return true;
	}

	/// <summary>The account values a reply carries as UserInfo (the keys M2Web_User.WebUserInfo reads).</summary>
	public Dictionary<string, object> UI() => new() {
		["Level"] = Level, ["Exp"] = Exp, ["Coin"] = Coin, ["Kina"] = Kina, ["Ticket"] = Ticket, ["KakaoFriendPoint"] = FriendPoint,
		["FreePoint"] = LastFreePoint.Date != DateTime.Today ? 1 : 0,
		["Bp_Max"] = BpMax, ["Bp_MaxTime"] = BpMaxTime, ["BPAutoChargeTime"] = BpChargeSec,
		["Potion_HP"] = PotionHP, ["Potion_SP"] = PotionSP, ["Potion_CoolTime"] = PotionCoolTime, ["Potion_BpMax"] = PotionBpMax,
		["BlessTime"] = BlessTime, ["RuneInvenMax"] = RuneInvenMax,
	};

	/// <summary>A friend row as the social pages list it.</summary>
	public Dictionary<string, object> FriendRow(string status) => new() {
		["MemberNo"] = No, ["NickName"] = NickName, ["Level"] = Level, ["HeroCard"] = Hero?.CardIndex ?? 0,
		["LastLogin"] = (int)(DateTime.Today - LastLogin.Date).TotalDays, ["FriendStatus"] = status,
	};
}
