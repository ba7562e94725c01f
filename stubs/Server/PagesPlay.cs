// Stand-in for the game's server and CDN: the play pages (scenario, special scenario, battle mode,
// boss wars, arena). Each start spends the stage's BP and remembers the run; its end pays the
// rewards of data/CSV and the helper's friend points. A boss found in battle mode is fought by its
// finder and, once asked for help, by the finder's friends; the town notice tells of running boss wars.
namespace StubServer;

public sealed partial class Pages
{
	partial void PlayPages()
	{
		new PlayGroup(this).Register();
	}
}

public sealed partial class Member
{
	public string Playing;		// the run started and not ended: "Scenario/1", "Battle/1/2/1", "Boss/3", "Arena"
	public int PlayWave, ArenaStartWave, ArenaBestWave, BossRank = 1, HelperPoint;	// HelperPoint: paid at the run's end
	public long ArenaScore;
	public readonly Dictionary<long, DateTime> HelpersUsed = new();

	/// <summary>Exp counts within the level; AccountTable's Exp of a level is the amount to the next one.</summary>
	public void GainExp(long exp)
	{
		Exp += exp;
		while (_t.Get("AccountTable", Level + 1) != null && long.TryParse(_t.Get("AccountTable", Level).S("Exp"), out long need) && need > 0 && Exp >= need) {
			Exp -= need;
			++Level;
			BpFullAt = DateTime.MinValue;
		}
	}
}

sealed class PlayGroup
{
	const int NoBp = 30001, Refused = 30002, NotPlaying = 30003, HelperBusy = 30004, BossOver = 30005, RewardReason = 0;
	const int HelperCoolSec = 3600, BossWarSec = 7200, Helpers = 10, FriendHelperPoint = 20, OtherHelperPoint = 5;	// the points UIArenaFriendListItem shows
	readonly Pages P;
	readonly Tables T;
	readonly List<BossWar> _wars = new();

	sealed class Fighter { public int WarCount; public long Score; public bool Claimed; }

	sealed class BossWar
	{
		public long Index, Detector, Lucky;
		public int StageID, Rank, MaxHP, HP;
		public bool Rare, Shared;
		public DateTime EndAt;
		public readonly Dictionary<long, Fighter> Fighters = new();
		public string State => HP <= 0 ? "WIN" : DateTime.Now >= EndAt ? "LOSE" : "BATTLE";
	}

	public PlayGroup(Pages p)
	{
		P = p;
		T = p.T;
	}

	static int I(Dictionary<string, object> r, string key) => (int)Pages.L(r, key);
	Row Need(string table, object key) => T.Get(table, key) ?? throw new PageError(Refused, $"{table} {key} unknown");
	static Dictionary<string, object> D(params object[] kv)
	{
		var d = new Dictionary<string, object>();
		for (int i = 0; i < kv.Length; i += 2) d[(string)kv[i]] = kv[i + 1];
		return d;
	}

	long DisableTime(Member m, long no) =>
		m.HelpersUsed.TryGetValue(no, out var t) ? Math.Max(0, HelperCoolSec - (long)(DateTime.Now - t).TotalSeconds) : 0;

	/// <summary>The helper a start names: none for 0 or oneself; refused when unknown or used within the hour.</summary>
	Member Helper(Member m, long no)
	{
		if (no == 0 || no == m.No) return null;
		if (!P.Members.TryGetValue(no, out var h)) throw new PageError(Refused, "no member " + no);
		if (DisableTime(m, no) > 0) throw new PageError(HelperBusy, "helper rests");
		return h;
	}

	static bool IsFriend(Member m, Member x) => m.Friends.GetValueOrDefault(x.No) == "A";

	/// <summary>Starts a run: BP spent, the helper marked used and its points kept for the end; the reply gets the BP left and the helper as Friend.</summary>
	Dictionary<string, object> Begin(Member m, string run, int bp, Member helper, string timeKey = "UserBp_MaxTime")
	{
		if (!m.UseBp(bp)) throw new PageError(NoBp, "not enough BP");
		m.Playing = run;
		m.HelperPoint = helper == null ? 0 : IsFriend(m, helper) ? FriendHelperPoint : OtherHelperPoint;
		var reply = D("UserBp_Max", m.BpMax, timeKey, m.BpMaxTime, "BPAutoChargeTime", Member.BpChargeSec);
		if (helper != null) {
			m.HelpersUsed[helper.No] = DateTime.Now;
			var f = helper.FriendRow("A");
			f["RuneList"] = helper.Runes.Where(x => x.EquipOrder != Member.InvenOrder).Select(x => (object)x.RuneID).ToList();
			reply["Friend"] = f;
		}
		return reply;
	}

	static void End(Member m, string run)
	{
		if (m.Playing != run) throw new PageError(NotPlaying, "not playing " + run);
		m.Playing = null;
		m.FriendPoint += m.HelperPoint;
		m.HelperPoint = 0;
	}

	static int Chance(Row r, string basic, string perLevel, string max, int steps) =>
		Math.Min(r.I(basic) + r.I(perLevel) * steps, r.I(max));

	/// <summary>count draws from BoosterTable's group given to the member: cards, and runes where a rune list is given.</summary>
	void Booster(Member m, int group, int count, List<object> cards, List<object> runes)
	{
		foreach (var g in P.Draw(group, count))
			if (g.Type == "CARD") cards.Add(m.AddCard(g.Value, Member.LibraryOrder).Json());
			else runes?.Add(m.AddRune(g.Value, Member.InvenOrder).Json());
	}

	/// <summary>A present into the member's box, its keys added to reply under prefix.</summary>
	void Present(Member m, Dictionary<string, object> reply, string prefix, int table, int value, int count, int stage = 0)
	{
		if (table == 0) return;
		m.AddPresent(table, count, RewardReason, stage);
		reply[prefix + "PresentTable"] = table;
		reply[prefix + "PresentValue"] = value;
		reply[prefix + "PresentCount"] = count;
	}

	/// <summary>The reward boxes of a clear: one drawn by Chance is given, two by OtherChance are shown.</summary>
	Dictionary<string, object> Box(Member m, string table, int group, int stage)
	{
		var reply = new Dictionary<string, object>();
		var rows = T.Rows(table).Where(r => r.I("Group") == group).ToList();
		var got = Tables.Pick(rows, "Chance");
		if (got == null) return reply;
		Present(m, reply, "Reward", got.I("PresentTable"), got.I("PresentValue"), got.I("PresentCount"), stage);
		foreach (string other in new[] { "Other1", "Other2" }) {
			var o = Tables.Pick(rows, "OtherChance") ?? got;
			reply[other + "PresentTable"] = o.I("PresentTable");
			reply[other + "PresentValue"] = o.I("PresentValue");
			reply[other + "PresentCount"] = o.I("PresentCount");
		}
		return reply;
	}

	public void Register()
	{
		Scenario();
		Battle();
		Boss();
		Arena();
	}

	#region Scenario
	int SpecialCleared(Member m, Row g) =>
		m.SpecialClears.TryGetValue(int.Parse(g.Key), out int sid) ? T.Get("SpecialScenarioStageTable", sid)?.I("StageNumber") ?? 0 : 0;

	void Scenario()
	{
		var map = P.Map;
		map["Scenario/StageStart.php"] = (m, r) => {
			var s = Need("ScenarioStageTable", I(r, "StageIndex"));
			if (s.I("OpenRule") > (T.Get("ScenarioStageTable", m.StageIndex)?.I("OpenRule") ?? 0) + 1) throw new PageError(Refused, "stage not open");
			return Begin(m, "Scenario/" + s.Key, 0, Helper(m, Pages.L(r, "FriendMemberNo")));
		};
		map["Scenario/StageClear.php"] = (m, r) => {
			var s = Need("ScenarioStageTable", I(r, "StageIndex"));
			End(m, "Scenario/" + s.Key);
			bool repeat = s.I("OpenRule") <= (T.Get("ScenarioStageTable", m.StageIndex)?.I("OpenRule") ?? 0);
			var reward = D("Coin", 0, "Exp", 0, "Ticket", 0);
			if (!repeat) {
				m.StageIndex = int.Parse(s.Key);
				reward = D("Coin", s.I("ClearCoin"), "Exp", s.I("ClearExp"), "Ticket", s.I("ClearTicket"));
				if (s.I("ClearCard") != 0) {
					var c = m.AddCard(s.I("ClearCard"), Member.LibraryOrder);
					reward["Card"] = D("GetNum", c.GetNum, "CardIndex", c.CardIndex);
				}
				m.Coin += s.I("ClearCoin");
				m.Ticket += s.I("ClearTicket");
				m.GainExp(s.I("ClearExp"));
			}
			return D("StageIndex", m.StageIndex, "RepeatStage", repeat ? 1 : 0, "Reward", reward, "UserInfo", m.UI(), "LevelupPresentMessage", "");
		};
		map["Scenario/SpecialStart.php"] = (m, r) => {
			var g = Need("SpecialScenarioGroupTable", I(r, "OpenID"));
			var s = Need("SpecialScenarioStageTable", I(r, "StageID"));
			if (s.I("UniqueGroup") != g.I("UniqueGroup") || m.Level < g.I("LimitLevel") || s.I("StageNumber") > SpecialCleared(m, g) + 1)
				throw new PageError(Refused, "stage not open");
			return Begin(m, $"Special/{g.Key}/{s.Key}", s.I("UseBP"), Helper(m, Pages.L(r, "FriendMemberNo")), "userBp_MaxTime");
		};
		// The stage's present comes with every clear; the group's all-clear present with the first clear of its last stage.
		map["Scenario/SpecialClear.php"] = (m, r) => {
			var g = Need("SpecialScenarioGroupTable", I(r, "OpenID"));
			var s = Need("SpecialScenarioStageTable", I(r, "StageID"));
			End(m, $"Special/{g.Key}/{s.Key}");
			bool repeat = s.I("StageNumber") <= SpecialCleared(m, g);
			var reward = new Dictionary<string, object>();
			Present(m, reward, "", s.I("RewardPresentTable"), s.I("RewardPresentValue"), s.I("RewardPresentCount"));
			var clear = new Dictionary<string, object>();
			if (!repeat) {
				m.SpecialClears[int.Parse(g.Key)] = int.Parse(s.Key);
				if (s.I("StageNumber") == T.Rows("SpecialScenarioStageTable").Where(x => x.I("UniqueGroup") == g.I("UniqueGroup")).Max(x => x.I("StageNumber")))
					Present(m, reward, "AllClear", g.I("AllClearPresentTable"), g.I("AllClearPresentValue"), g.I("AllClearPresentCount"));
				clear = Box(m, "SpecialRewardTable", s.I("ClearReward"), 0);
			}
			return D("OpenID", int.Parse(g.Key), "StageID", int.Parse(s.Key), "UserInfo", m.UI(), "RepeatStage", repeat ? 1 : 0, "Reward", reward, "ClearReward", clear);
		};
	}
	#endregion

	#region Battle
	/// <summary>
	/// Waves of a stage are the BattleWaveTable rows of its wave group. Each cleared wave pays coin, exp
	/// and the default booster's card (more by level), and may find a boss. Clearing every stage of a
	/// group at the top level gives its all-clear present; clearing every stage opens the next level.
	/// </summary>
	void Battle()
	{
		var map = P.Map;
		map["Battle/BattleStart.php"] = (m, r) => {
			var (g, s) = Stage(r);
			int lv = I(r, "Level");
			if (lv < 0 || lv > m.MaxBattleLevel || I(r, "Wave") != 0) throw new PageError(Refused, "level or wave not open");
			var reply = Begin(m, $"Battle/{g.Key}/{s.Key}/{lv}", s.I("Bpcost"), Helper(m, Pages.L(r, "FriendMemberNo")));
			m.PlayBattleLevel = lv;
			m.PlayWave = 0;
			return reply;
		};
		map["Battle/WaveClear.php"] = (m, r) => {
			var (g, s) = Stage(r);
			int lv = I(r, "Level"), wave = I(r, "Wave");
			string run = $"Battle/{g.Key}/{s.Key}/{lv}";
			if (m.Playing != run || wave != m.PlayWave) throw new PageError(NotPlaying, "not playing wave " + wave);
			var waves = T.Rows("BattleWaveTable").Where(w => w.I("GroupID") == s.I("BattleWaveGroup")).ToList();
			if (wave >= waves.Count) throw new PageError(Refused, "no wave " + wave);
			var row = waves[wave];
			long coin = row.I("WaveClearCoin") + row.I("LevelWaveClearCoin") * lv, exp = row.I("ClearExp") + row.I("LevelClearExp") * lv;
			m.Coin += coin;
			m.GainExp(exp);
			List<object> cards = new(), runes = new(), groupClear = new();
			Booster(m, row.I("DefaultBoosterID"), 1, cards, runes);
			if (Random.Shared.Next(100) < Chance(row, "BonusBoosterChance", "LevelBonusBoosterChance", "MaxBonusBoosterChance", lv)) Booster(m, row.I("BonusBoosterID"), 1, cards, runes);
			bool boss = FindBoss(m, row, lv);
			bool cleared = wave + 1 >= waves.Count;
			var clearReward = new Dictionary<string, object>();
			if (cleared) {
				End(m, run);
				clearReward = Box(m, "BattleRewardTable", s.I("ClearReward"), int.Parse(s.Key));
				var stage = (int.Parse(g.Key), int.Parse(s.Key));
				if (lv == m.MaxBattleLevel && !m.BattleClears.Contains(stage)) {
					m.BattleClears.Add(stage);
					if (StageList(g).All(x => m.BattleClears.Contains((stage.Item1, x))))
						foreach (var c in T.Rows("BattleStageGroupClearRewardTable").Where(c => c.I("GroupIndex") == g.I("BattleStageClearRewardGroup") && c.I("Level") == lv)) {
							var gift = new Dictionary<string, object>();
							Present(m, gift, "AllClear", c.I("AllClearPresentTable"), c.I("AllClearPresentValue"), c.I("AllClearPresentCount"));
							groupClear.Add(gift);
						}
					if (T.Rows("BattleStageGroupTable").All(x => StageList(x).All(y => m.BattleClears.Contains((int.Parse(x.Key), y))))) {
						m.PlayBattleLevel = ++m.MaxBattleLevel;
						m.BattleClears.Clear();
					}
				}
			} else
				m.PlayWave = wave + 1;
			return D("GroupIndex", int.Parse(g.Key), "StageIndex", int.Parse(s.Key), "Wave", wave,
				"Reward", D("CardList", cards, "RuneList", runes, "Coin", coin, "Exp", exp), "ClearReward", clearReward, "GroupClearReward", groupClear,
				"NextWave", D("StageCleared", cleared ? 1 : 0, "Wave", wave + 1, "LastLevel", m.MaxBattleLevel, "NextLevel", m.PlayBattleLevel),
				"UserInfo", m.UI(), "LevelupPresentMessage", "", "BossWarning", boss ? 1 : 0);
		};
	}

	static IEnumerable<int> StageList(Row group) => group.S("BattleStageList").Split('/').Select(x => int.TryParse(x, out int v) ? v : 0);

	(Row, Row) Stage(Dictionary<string, object> r)
	{
		var g = Need("BattleStageGroupTable", I(r, "GroupIndex"));
		if (!StageList(g).Contains(I(r, "StageIndex"))) throw new PageError(Refused, "stage not in group");
		return (g, Need("BattleStageTable", I(r, "StageIndex")));
	}
	#endregion

	#region Boss
	/// <summary>A wave's boss chance finds a boss of the highest BossStageTable row open at the member's level, unless one of his is still up.</summary>
	bool FindBoss(Member m, Row wave, int lv)
	{
		var st = T.Rows("BossStageTable").LastOrDefault(b => b.I("OpenLevel") <= m.Level);
		if (st == null || _wars.Any(w => w.Detector == m.No && w.State == "BATTLE") || Random.Shared.Next(100) >= Chance(wave, "BossChance", "LevelBossChance", "MaxBossChance", lv)) return false;
		int rank = Math.Min(m.BossRank, Math.Max(1, st.I("MaxRank")));
		int hp = st.I("BossDefaultHp") + st.I("BossRankHp") * (rank - 1);
		_wars.Add(new BossWar {
			Index = _wars.Count + 1, Detector = m.No, StageID = int.Parse(st.Key), Rank = rank, MaxHP = hp, HP = hp,
			EndAt = DateTime.Now.AddSeconds(BossWarSec), Rare = Random.Shared.Next(100) < wave.I("RareBossChance") + wave.I("LevelRareBossChance") * lv,
		});
		return true;
	}

	IEnumerable<BossWar> Visible(Member m) => _wars.Where(w => w.Detector == m.No || w.Fighters.ContainsKey(m.No) || w.Shared && m.Friends.GetValueOrDefault(w.Detector) == "A");

	BossWar War(Member m, Dictionary<string, object> r) =>
		Visible(m).FirstOrDefault(w => w.Index == Pages.L(r, "BossWarIndex")) ?? throw new PageError(Refused, "no boss war " + Pages.L(r, "BossWarIndex"));

	static string Reward(Member m, BossWar w)
	{
		if (!w.Fighters.TryGetValue(m.No, out var f)) return "NONE";
		return w.State switch { "WIN" => f.Claimed ? "GOTTEN" : "GET", "LOSE" => "FAIL", _ => "NONE" };
	}

	int BpCost(Member m, BossWar w) => T.Get("BossStageTable", w.StageID)?.I(w.Detector == m.No ? "Bpcost" : "Bphelpcost") ?? 0;

	/// <summary>Damage dealt by a fighter of a running war; the blow that kills marks him lucky and raises the finder's next rank.</summary>
	void Hit(Member m, BossWar w, long damage)
	{
		if (w.State != "BATTLE" || damage <= 0) return;
		int d = (int)Math.Min(damage, w.HP);
		w.HP -= d;
		w.Fighters[m.No].Score += d;
		if (w.HP > 0) return;
		w.Lucky = m.No;
		if (P.Members.TryGetValue(w.Detector, out var finder)) finder.BossRank = Math.Min(w.Rank + 1, Math.Max(1, T.Get("BossStageTable", w.StageID)?.I("MaxRank") ?? 1));
	}

	Dictionary<string, object> Fought(Member m, Dictionary<string, object> r)
	{
		var w = War(m, r);
		if (m.Playing != "Boss/" + w.Index) throw new PageError(NotPlaying, "not fighting this boss");
		Hit(m, w, Pages.L(r, "DamageHP"));
		return D("BossCurrHP", w.HP);
	}

	void Boss()
	{
		var map = P.Map;
		var town = map["Town/TownNotifyInfo.php"];
		map["Town/TownNotifyInfo.php"] = (m, r) => {
			var reply = town(m, r);
			var up = Visible(m).Where(w => w.State == "BATTLE").ToList();
			reply["BossWarning"] = up.Count > 0 ? 1 : 0;
			reply["BossWarning_Rare"] = up.Any(w => w.Rare) ? 1 : 0;
			return reply;
		};
		map["Boss/BossList.php"] = (m, r) => {
			return D("BossList", Visible(m).Select(w => (object)BossJson(m, w)).ToList(), "RewardFlag", Visible(m).Any(w => Reward(m, w) == "GET") ? 1 : 0,
				"MedalNum", m.Medal, "MedalRank", P.MedalRank(m),
				"CurrentBoss", int.Parse(T.Rows("BossStageTable").LastOrDefault(b => b.I("OpenLevel") <= m.Level)?.Key ?? "0"));
		};
		map["Boss/StartBossWar.php"] = (m, r) => {
			var w = War(m, r);
			if (w.State != "BATTLE") throw new PageError(BossOver, "the boss war is over");
			var reply = Begin(m, "Boss/" + w.Index, BpCost(m, w), Helper(m, Pages.L(r, "FriendMemberNo")));
			if (!w.Fighters.TryGetValue(m.No, out var f)) w.Fighters[m.No] = f = new Fighter();
			++f.WarCount;
			foreach (var kv in D("BossWarIndex", w.Index, "BossStageID", w.StageID, "CurrHP", w.HP, "MaxHP", w.MaxHP,
				"RemainTime", (long)Math.Max(0, (w.EndAt - DateTime.Now).TotalSeconds), "BossRank", w.Rank, "WarCount", f.WarCount))
				reply[kv.Key] = kv.Value;
			return reply;
		};
		map["Boss/SendDamage.php"] = Fought;
		map["Boss/SyncHP.php"] = (m, r) => D("BossCurrHP", War(m, r).HP);
		map["Boss/EndBossWar.php"] = (m, r) => {
			var w = War(m, r);
			Fought(m, r);
			End(m, "Boss/" + w.Index);
			return D("BossCurrHP", w.HP, "BossMaxHP", w.MaxHP, "Score", w.Fighters[m.No].Score, "BossDeadFlag", w.HP <= 0 ? 1 : 0, "UserInfo", m.UI());
		};
		// Each won war not yet claimed: a medal, BoosterCount cards of the stage's clear booster and, by the rank's chance, one of its bonus booster.
		map["Boss/RewardBossWarAll.php"] = (m, r) => {
			var cards = new List<object>();
			foreach (var w in Visible(m).Where(w => Reward(m, w) == "GET").ToList()) {
				w.Fighters[m.No].Claimed = true;
				++m.Medal;
				var st = T.Get("BossStageTable", w.StageID);
				if (st == null) continue;
				Booster(m, st.I("ClearBooster"), Math.Max(1, st.I("BoosterCount")), cards, null);
				if (Random.Shared.Next(100) < Chance(st, "BoosterChance", "Rank_BoosterChance", "BoosterChanceMax", w.Rank - 1))
					Booster(m, st.I("BonusBooster"), 1, cards, null);
			}
			return D("Reward", D("CardList", cards));
		};
		map["Boss/BossBattleLog.php"] = (m, r) => {
			var w = War(m, r);
			return D("BattleUserList", w.Fighters.OrderByDescending(f => f.Value.Score).Where(f => P.Members.ContainsKey(f.Key)).Select(f => {
				var x = P.Members[f.Key];
				return (object)D("MemberNo", x.No, "Level", x.Level, "Nick", x.NickName, "HeroCard", x.Hero?.CardIndex ?? 0,
					"WarCount", f.Value.WarCount, "Score", f.Value.Score, "Lucky", w.Lucky == x.No ? 1 : 0);
			}).ToList());
		};
		// Asks the finder's friends for help: his running wars show in their lists.
		map["Boss/BossFriendPush.php"] = (m, r) => {
			foreach (var w in _wars.Where(w => w.Detector == m.No && w.State == "BATTLE")) w.Shared = true;
			return new();
		};
	}

	Dictionary<string, object> BossJson(Member m, BossWar w)
	{
		P.Members.TryGetValue(w.Detector, out var d);
		return D("Detector", D("MemberNo", w.Detector, "Level", d?.Level ?? 0, "Nick", d?.NickName ?? "", "HeroCard", d?.Hero?.CardIndex ?? 0),
			"Stage", D("BossWarIndex", w.Index, "BossStageID", w.StageID, "RemainTime", (long)Math.Max(0, (w.EndAt - DateTime.Now).TotalSeconds),
				"BossCurrHP", w.HP, "BossMaxHP", w.MaxHP, "Rank", w.Rank, "WarCount", w.Fighters.GetValueOrDefault(m.No)?.WarCount ?? 0,
				"Score", w.Fighters.GetValueOrDefault(m.No)?.Score ?? 0, "State", w.State, "Reward", Reward(m, w),
				"PlayFlag", w.State == "BATTLE" ? 1 : 0, "BPCost", BpCost(m, w), "RareBoss", w.Rare ? 1 : 0));
	}
	#endregion

	#region Arena
	/// <summary>
	/// A run starts at wave 1, or further by WaveSkip up to the best wave cleared. Its end pays, for each
	/// wave cleared in the run, ArenaCoinTable's coin and a present of the wave's ArenaRewardTable group.
	/// </summary>
	void Arena()
	{
		var map = P.Map;
		map["Arena/FriendHeroList.php"] = (m, r) => {
			bool Friend(Member x) => IsFriend(m, x);
			Dictionary<string, object> Hero(Member x)
			{
				var row = x.FriendRow(Friend(x) ? "A" : "");
				long wait = DisableTime(m, x.No);
				row["Enabled"] = wait == 0 ? 1 : 0;
				row["DisableTime"] = wait;
				return row;
			}
			var others = P.Members.Values.Where(x => x.No != m.No).ToList();
			return D("NoFriendHero", others.Where(x => !Friend(x)).Take(Helpers).Select(x => (object)Hero(x)).ToList(),
				"FriendHero", others.Where(Friend).Select(x => (object)Hero(x)).ToList());
		};
		map["Arena/StartArena.php"] = (m, r) => {
			var st = Need("ArenaStageTable", 1);
			int skip = I(r, "WaveSkip");
			if (skip < 0 || skip > m.ArenaBestWave) throw new PageError(Refused, "wave skip not open");
			var friend = r.GetValueOrDefault("Friend") as Dictionary<string, object> ?? new();
			var reply = Begin(m, "Arena", st.I("Bpcost"), Helper(m, Pages.L(friend, "MemberNo")));
			m.ArenaStartWave = 1 + skip;
			reply["StartWave"] = m.ArenaStartWave - 1;	// the rank the client starts from; its first NextWave plays the next one
			reply["Coin"] = m.Coin;
			return reply;
		};
		map["Arena/EndArena.php"] = (m, r) => {
			int clear = I(r, "ClearWave");
			if (m.Playing == "Arena" && (clear < m.ArenaStartWave - 1 || clear > T.Rows("ArenaWaveManagerTable").Select(x => x.I("RankGroupID")).Distinct().Count()))
				throw new PageError(Refused, "bad clear wave " + clear);
			End(m, "Arena");
			m.ArenaBestWave = Math.Max(m.ArenaBestWave, clear);
			m.ArenaScore = Math.Max(m.ArenaScore, Pages.L(r, "Score"));
			long coin = 0;
			var presents = new List<object>();
			for (int w = m.ArenaStartWave; w <= clear; ++w) {
				coin += T.Rows("ArenaCoinTable").FirstOrDefault(x => x.I("WaveNumber") == w)?.I("WaveCoin") ?? 0;
				var group = T.Rows("ArenaWaveManagerTable").FirstOrDefault(x => x.I("RankGroupID") == w)?.I("ArenaReward") ?? 0;
				var got = Tables.Pick(T.Rows("ArenaRewardTable").Where(x => x.I("Group") == group), "Chance");
				if (got == null) continue;
				var p = new Dictionary<string, object>();
				Present(m, p, "", got.I("PresentTable"), got.I("PresentValue"), got.I("PresentCount"));
				presents.Add(p);
			}
			m.Coin += coin;
			var items = r.GetValueOrDefault("UserItem") as Dictionary<string, object> ?? new();
			if (items.ContainsKey("Potion_SP")) m.PotionSP = Math.Min(m.PotionSP, Pages.L(items, "Potion_SP"));
			if (items.ContainsKey("Potion_HP")) m.PotionHP = Math.Min(m.PotionHP, Pages.L(items, "Potion_HP"));
			if (items.ContainsKey("Potion_CoolTime")) m.PotionCoolTime = Math.Min(m.PotionCoolTime, Pages.L(items, "Potion_CoolTime"));
			return D("Score", m.ArenaScore, "ClearWave", clear, "RewardCoin", coin, "UserInfo", m.UI(), "PresentList", presents);
		};
	}
	#endregion
}
