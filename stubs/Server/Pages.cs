// Stand-in for the game's server and CDN: the game's pages (Game/<page>). Each page is a handler
// from the member and the request dictionary to the reply's keys; ReturnCode 1 is added, and a
// PageError answers its code. Groups of pages register themselves from the constructor.
using System.Security.Cryptography;

namespace StubServer;

public delegate Dictionary<string, object> Page(Member m, Dictionary<string, object> req);

public sealed class PageError : Exception
{
	public readonly int Code;
	public PageError(int code, string msg) : base(msg) { Code = code; }
}

public sealed partial class Pages
{
	public const int NotServed = 99999, NoMember = 10104, NotLoggedIn = 90002, SessionTimeout = 90010;
	public readonly Dictionary<string, Page> Map = new();
	/// <summary>Pages answered without a session: the member may be null.</summary>
	public readonly HashSet<string> Open = new() { "System.php", "Auth/SessionReg.php", "Auth/SessionReg_PC.php" };
	public readonly Dictionary<long, Member> Members = new();
	public readonly Tables T;

	public Pages(Tables t)
	{
		T = t;
		Login();
		Town();
		CardPages();
		ShopPages();
		PlayPages();
		SocialPages();
	}

	// The other groups of pages, each in its own file (Pages<Group>.cs).
	partial void CardPages();
	partial void ShopPages();
	partial void PlayPages();
	partial void SocialPages();

	public Dictionary<string, object> Call(string page, Dictionary<string, object> req)
	{
		lock (this) {
			try {
				if (!Map.TryGetValue(page, out var handler)) throw new PageError(NotServed, "page not served: " + page);
				Members.TryGetValue(L(req, "MemberNo"), out var m);
				if (!Open.Contains(page)) {
					if (m == null || m.SessionKey == null) throw new PageError(NotLoggedIn, "not logged in");
					if (S(req, "SessionTicket") != m.SessionKey) throw new PageError(SessionTimeout, "session expired");
				}
				var reply = handler(m, req);
				reply.TryAdd("ReturnCode", 1);
				reply.TryAdd("ReturnMsg", "");
				return reply;
			} catch (PageError e) {
				return new Dictionary<string, object> { ["ReturnCode"] = e.Code, ["ReturnMsg"] = e.Message };
			}
		}
	}

	public static long L(Dictionary<string, object> req, string key) =>
		req.TryGetValue(key, out var v) && v != null && long.TryParse(Convert.ToString(v, System.Globalization.CultureInfo.InvariantCulture), out long l) ? l : 0;
	public static string S(Dictionary<string, object> req, string key) => req.TryGetValue(key, out var v) && v != null ? v.ToString() : "";
	static string NewKey() => Convert.ToHexString(RandomNumberGenerator.GetBytes(16));

	#region Login
	void Login()
	{
		Map["System.php"] = (m, r) => new() {
			["Boss"] = new Dictionary<string, object> { ["SyncTime"] = 10, ["SendTime"] = 5 },
			["Arena"] = new Dictionary<string, object> { ["WaveSkip0_BP"] = T.Rows("ArenaStageTable").FirstOrDefault()?.I("Bpcost") ?? 0 },
		};
		Map["Auth/SessionReg.php"] = Map["Auth/SessionReg_PC.php"] = (m, r) => {
			long no = L(r, "MemberNo");
			if (no == 0) throw new PageError(NoMember, "no MemberNo");
			m ??= Members[no] = new Member(no, S(r, "NickName"), T);
			m.SessionKey = NewKey();
			m.KeyRequest = NewKey();
			m.KeyResponse = NewKey();
			m.LastLogin = DateTime.Now;
			var reply = Session(m);
			reply["NoticeImage"] = NoticeImage;
			if (Flash != null) reply["Notice"] = new Dictionary<string, object> { ["Contents"] = Flash.Contents, ["Delay"] = Flash.Delay, ["Count"] = Flash.Count };
			return reply;
		};
		Map["Auth/SessionExt.php"] = (m, r) => Session(m);
		Map["Auth/SessionDel.php"] = (m, r) => {
			m.SessionKey = null;
			return new();
		};
		Map["User/UserInfo.php"] = (m, r) => m.UI();
	}

	/// <summary>UserLoginDay is 1 while today's login reward (Event/LoginEvent.php) is not taken.</summary>
	static Dictionary<string, object> Session(Member m) => new() {
		["UserLoginDay"] = m.LoginEventDays.Contains(DateTime.Today) ? 0 : 1,
		["SessionKey"] = m.SessionKey, ["Key_Request_Ext"] = m.KeyRequest, ["Key_Response_Ext"] = m.KeyResponse,
	};
	#endregion

	#region Town
	/// <summary>The special booster's sale (BillingTable's SpecialBooster rows): on from today for a week.</summary>
	public (DateTime Start, DateTime End, string Comment) SpecialBooster = (DateTime.Today, DateTime.Today.AddDays(7), "Special booster: this week only");

	void Town()
	{
		Map["Card/UserCard.php"] = (m, r) => new() {
			["CardList"] = m.Cards.Select(c => (object)c.Json()).ToList(), ["MultiplePower"] = 1, ["MultipleCardList"] = new List<object>(),
		};
		Map["Card/UserCardDict.php"] = (m, r) => new() { ["CardDict"] = m.CardDict.Order().Select(i => (object)i).ToList() };
		Map["Card/SpecialBoosterOnOff.php"] = (m, r) => new() {
			["StartTime"] = SpecialBooster.Start.ToString("s"), ["EndTime"] = SpecialBooster.End.ToString("s"), ["Comment"] = SpecialBooster.Comment,
		};
		Map["Scenario/StageProgress.php"] = (m, r) => new() { ["StageIndex"] = m.StageIndex };
		Map["Scenario/SpecialList.php"] = (m, r) => new() { ["OpenScenario"] = T.Rows("SpecialScenarioGroupTable").Select(g => (object)Special(m, g)).ToList() };
		Map["Scenario/ClearBoosterList.php"] = (m, r) => new() {
			["TicketBooster"] = Boosters("Ticket", 1), ["KinaBooster"] = Boosters("Kina", 1), ["KinaBooster10"] = Boosters("Kina", 10),
			["KinaBooster_Sale"] = new List<object>(), ["Sale"] = 0,
		};
		Map["Battle/BattleProgress.php"] = (m, r) => new() {
			["MaxBattleLevel"] = m.MaxBattleLevel, ["PlayBattleLevel"] = m.PlayBattleLevel,
			["MaxLevelClearStage"] = m.BattleClears.Select(c => (object)new Dictionary<string, object> { ["GroupIndex"] = c.Group, ["StageIndex"] = c.Stage }).ToList(),
		};
		Map["Rune/UserRune.php"] = (m, r) => new() { ["Result"] = m.Runes.Select(x => (object)x.Json()).ToList() };
		Map["Town/TownNotifyInfo.php"] = (m, r) => {
			var reply = new Dictionary<string, object> {
				["BossWarning"] = 0, ["BossWarning_Rare"] = 0, ["SpecialBoosterOnOff"] = SpecialBooster.Start <= DateTime.Now && DateTime.Now < SpecialBooster.End ? 1 : 0,
				["FriendRequestCount"] = m.Friends.Values.Count(s => s == "Q"), ["PresentCount"] = m.Presents.Count, ["CardExpMul"] = CardExpMul.ToString(System.Globalization.CultureInfo.InvariantCulture),
				["Bp_Max"] = m.BpMax, ["Bp_MaxTime"] = m.BpMaxTime, ["BPAutoChargeTime"] = Member.BpChargeSec, ["NewNotice"] = Notices.Any(n => !m.ReadNotices.Contains(n.No)) ? 1 : 0, ["WeekNotice"] = WeekNotice,
			};
			for (int i = 0; i < 5; ++i) reply["TownBannerURL" + i] = "";
			return reply;
		};
		// the platform's friends who play: the member and his friends, with their best arena score (the ranking)
		Map["Social/MobageFriendList.php"] = (m, r) => new() {
			["FriendList"] = Related(m, "A").Prepend(m).Select(o => (object)new Dictionary<string, object> {
				["NickName"] = o.NickName, ["MemberNo"] = o.No, ["InstallApp"] = 1, ["ImgUrl"] = "", ["Invite"] = 0, ["ArenaScore"] = o.ArenaScore,
			}).ToList(),
		};
		Map["Social/FriendList.php"] = (m, r) => new() {
			["FriendList"] = Related(m, "A").Select(o => (object)o.FriendRow("A")).ToList(),
		};
		Map["Social/GetLinkWord.php"] = (m, r) => new();
		Map["Order/FreePointChance.php"] = (m, r) => new() { ["FreePoint"] = m.LastFreePoint.Date != DateTime.Today ? 1 : 0 };
		Map["Event/LoginEvent.php"] = (m, r) => {
			var today = DateTime.Today;
			bool reward = m.LoginEventDays.Add(today);
			int days = m.LoginEventDays.Count(d => d.Year == today.Year && d.Month == today.Month);
			var month = T.Rows("LoginEventTable").Where(e => e.I("Month_set") == today.Month).ToList();
			var gift = month.FirstOrDefault(e => e.I("Day_set") == days);
			if (reward && gift != null) m.AddPresent(gift.I("PresentID"), gift.I("PresentCount"), 1);
			return new() {
				["UserLoginDay"] = days, ["Month"] = today.Month, ["CalendarURL"] = month.FirstOrDefault()?.S("Calendar_URL") ?? "", ["RewardFlag"] = reward && gift != null ? 1 : 0,
			};
		};
	}

	/// <summary>One open special scenario: a SpecialScenarioGroupTable row with its stages; it closes at the next Monday.</summary>
	Dictionary<string, object> Special(Member m, Row g)
	{
		int open = int.Parse(g.Key);
		var next = DateTime.Today.AddDays(7 - ((int)DateTime.Today.DayOfWeek + 6) % 7);
		return new() {
			["OpenID"] = open, ["ScenarioGroup"] = g.I("UniqueGroup"), ["LimitLevel"] = g.I("LimitLevel"),
			["AllClearPresentTable"] = g.I("AllClearPresentTable"), ["AllClearPresentValue"] = g.I("AllClearPresentValue"), ["AllClearPresentCount"] = g.I("AllClearPresentCount"),
			["ClearStage"] = m.SpecialClears.GetValueOrDefault(open), ["CloseSec"] = (long)(next - DateTime.Now).TotalSeconds,
			["StageList"] = T.Rows("SpecialScenarioStageTable").Where(s => s.I("UniqueGroup") == g.I("UniqueGroup")).Select(s => (object)new Dictionary<string, object> {
				["StageID"] = int.Parse(s.Key), ["UseBP"] = s.I("UseBP"),
				["RewardPresentTable"] = s.I("RewardPresentTable"), ["RewardPresentValue"] = s.I("RewardPresentValue"), ["RewardPresentCount"] = s.I("RewardPresentCount"),
			}).ToList(),
		};
	}

	/// <summary>The card boosters of BillingTable paid in one currency, drawing count cards, with the stage that unlocks each.</summary>
	List<object> Boosters(string pay, int count) => T.Rows("BillingTable")
		.Where(b => b.S("ItemType") == "CardBooster" && b.S("Type") == pay && b.I("Count") == count)
		.Select(b => (object)new Dictionary<string, object> { ["BillingName"] = b.S("BillingName"), ["ScenarioClear"] = b.I("ScenarioClearActive") }).ToList();
	#endregion
}
