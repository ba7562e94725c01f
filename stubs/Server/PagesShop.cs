// Stand-in for the game's server and CDN: the shop, item, gift and coupon pages (Order/, Item/,
// Present/, Coupon/, User/TutorialTicket.php), computed from the member's balances, cards, runes and
// gifts; prices and contents from BillingTable, BoosterTable, PackageTable and PresentTable.
namespace StubServer;

public sealed partial class Member
{
	public readonly Dictionary<string, int> ShopBought = new();		// BillingName -> times bought
	public readonly HashSet<string> UsedCoupons = new();
	public readonly Dictionary<string, long> PaidTrades = new();	// paid trade id -> Kina, credited at its first check
}

public sealed partial class Pages
{
	/// <summary>Refusals the client shows as a plain message (M2Web.Error default branch).</summary>
	public const int ShopErrState = 20101, ShopErrBalance = 20102, ShopErrCoupon = 20103, CardMax = 200, PresentCoupon = 3;
	/// <summary>The blessing potion's gift type: its Value is hours of bless time, not a balance.</summary>
	const string Bless = "POTION_BUFF";
	/// <summary>Coupon code -> the gift it puts in the gift box (PresentTable row, amount).</summary>
	public readonly Dictionary<string, (int Present, int Amount)> Coupons = new(StringComparer.OrdinalIgnoreCase) { ["WELCOME"] = (13, 1) };

	partial void ShopPages()
	{
		// A billing row paid in the page's currency: its booster group drawn, its package's gifts,
		// or Count of its ItemType (coin, potions). The Point booster of one card is free once a day.
		foreach (var (page, pay) in new[] { ("UseCoin", "Coin"), ("UseKina_CommitTrans", "Kina"), ("UseTicket", "Ticket"), ("UseFriendPoint", "Point") })
			Map["Order/" + page + ".php"] = (m, r) => Order(m, S(r, "BillingName"), pay, null);
		// The tutorial's free draw: a ticket booster paid with a ticket, drawing from its hero cards, as the tutorial's
		// next step has the user make the drawn card the hero.
		Map["User/TutorialTicket.php"] = (m, r) => Order(m, T.Rows("BillingTable").FirstOrDefault(b => b.S("Type") == "Ticket" && b.S("ItemType") == "CardBooster")?.S("BillingName"),
			"Ticket", x => x.I("Type") == 1 && T.Get("CardTable", x.I("ResultID"))?.I("PossibleHero") == 1);
		Dictionary<string, object> Order(Member m, string billing, string pay, Func<Row, bool> only)
		{
			var b = T.Rows("BillingTable").FirstOrDefault(x => x.S("BillingName") == billing && x.S("Type") == pay)
				?? throw new PageError(ShopErrState, "no " + pay + " item " + billing);
			string name = b.S("BillingName"), item = b.S("ItemType");
			int need = b.I("ScenarioClearActive");
			if (b.I("Limit") > 0 && m.ShopBought.GetValueOrDefault(name) >= b.I("Limit")) throw new PageError(ShopErrState, name + " is sold out");
			if (need != 0 && (T.Get("ScenarioStageTable", m.StageIndex)?.I("OpenRule") ?? -1) < (T.Get("ScenarioStageTable", need)?.I("OpenRule") ?? 0))
				throw new PageError(ShopErrState, name + " opens after stage " + need);
			var gifts = item is "CardBooster" or "SpecialBooster" or "RuneBox" ? Draw(b.I("Group"), b.I("Count"), only)
				: item == "Package" ? T.Rows("PackageTable").Where(p => p.S("BillingName") == name).Select(p => Gift(p.I("PresentIndex"), p.I("Value") * p.I("EA"))).ToList()
				: new() { (Kind(item), b.I("Count"), 1) };
			if (gifts.Count == 0) throw new PageError(ShopErrState, name + " holds nothing");
			bool free = pay == "Point" && b.I("Count") == 1 && m.LastFreePoint.Date != DateTime.Today;
			var (cards, runes) = Give(m, gifts, () => {
				ref long balance = ref Balance(m, pay.ToUpperInvariant());
				if (free) m.LastFreePoint = DateTime.Now;
				else if (balance < b.I("Price")) throw new PageError(ShopErrBalance, "not enough " + pay);
				else balance -= b.I("Price");
			});
			m.ShopBought[name] = m.ShopBought.GetValueOrDefault(name) + 1;
			var reply = Gained(m, cards, runes);
			reply["BillingName"] = name;
			return reply;
		}
		Map["Order/ShopItemList.php"] = (m, r) => new() {
			["PackageList"] = T.Rows("BillingTable").Where(b => b.S("ItemType") == "Package").Select(b => (object)new Dictionary<string, object> {
				["UniqueIndex"] = b.I("UniqueIndex"), ["BuyLimit"] = b.I("Limit"), ["BuyCount"] = m.ShopBought.GetValueOrDefault(b.S("BillingName")), ["BillingName"] = b.S("BillingName"),
			}).ToList(),
		};
		Map["Order/GetBillingTrans.php"] = (m, r) => {
			bool paid = m.PaidTrades.Remove(S(r, "tradeId"), out long kina);
			m.Kina += kina;
			return new() { ["OnOff"] = paid ? 1 : 0, ["Kina"] = m.Kina };
		};
		// A potion named by its billing row; a BP potion fills BP and is refused while BP is full.
		Map["Item/UseItem.php"] = (m, r) => {
			string item = T.Rows("BillingTable").FirstOrDefault(b => b.S("BillingName") == S(r, "ItemType"))?.S("ItemType") ?? "";
			if (!item.StartsWith("Potion_")) throw new PageError(ShopErrState, "not a potion: " + S(r, "ItemType"));
			string type = Kind(item);
			ref long count = ref Balance(m, type);
			if (count < 1) throw new PageError(ShopErrBalance, "no " + item + " left");
			if (type == "POTION_BP") {
				if (m.Bp >= m.BpMax) throw new PageError(ShopErrState, "BP is full");
				m.BpFullAt = DateTime.Now;
			}
			--count;
			var ui = m.UI();
			return new() {
				["Potion_HP"] = m.PotionHP, ["Potion_SP"] = m.PotionSP, ["Potion_CoolTime"] = m.PotionCoolTime, ["Potion_BpMax"] = m.PotionBpMax,
				["UserBp_Max"] = ui["Bp_Max"], ["UserBp_MaxTime"] = ui["Bp_MaxTime"], ["BPAutoChargeTime"] = ui["BPAutoChargeTime"],
			};
		};

		Map["Present/ViewPresent.php"] = (m, r) => new() {
			["PresentList"] = m.Presents.Select(p => (object)new Dictionary<string, object> {
				["UID"] = p.UID, ["ContentsID"] = p.ContentsID, ["Amount"] = p.Amount, ["StageID"] = p.StageID,
				["PresentReason"] = p.PresentReason switch { 1 => "Login bonus", PresentCoupon => "Coupon", _ => p.StageID != 0 ? "[#STAGE_NAME] reward" : "Gift" },
			}).ToList(),
		};
		Map["Present/ReceivePresent.php"] = (m, r) => {
			var p = m.Presents.FirstOrDefault(x => x.UID == L(r, "ReceiveID")) ?? throw new PageError(ShopErrState, "no gift " + L(r, "ReceiveID"));
			var (cards, runes) = Give(m, new() { Gift(p.ContentsID, p.Amount) }, () => m.Presents.Remove(p));
			return Gained(m, cards, runes);
		};
		// Every gift that fits is taken; the others stay, and ShowMsg tells why.
		Map["Present/ReceivePresentAll.php"] = (m, r) => {
			List<Card> cards = new();
			List<Rune> runes = new();
			var taken = new List<object>();
			string msg = "";
			foreach (var p in m.Presents.ToList()) {
				try {
					var (c, x) = Give(m, new() { Gift(p.ContentsID, p.Amount) }, () => m.Presents.Remove(p));
					cards.AddRange(c);
					runes.AddRange(x);
					taken.Add(p.UID);
				} catch (PageError e) {
					msg = e.Message;
				}
			}
			var reply = Gained(m, cards, runes);
			reply["ReceiveList"] = taken;
			reply["ShowMsg"] = msg != "" ? 1 : 0;
			reply["ReturnMsg"] = msg;
			return reply;
		};
		Map["Coupon/UseCoupon.php"] = (m, r) => {
			string code = S(r, "Coupon").Trim();
			if (!Coupons.TryGetValue(code, out var gift)) throw new PageError(ShopErrCoupon, "unknown coupon " + code);
			if (!m.UsedCoupons.Add(code.ToUpperInvariant())) throw new PageError(ShopErrCoupon, "coupon already used");
			m.AddPresent(gift.Present, gift.Amount, PresentCoupon);
			return new();
		};

		// A BillingTable ItemType as the balance it fills: Potion_CoolTime -> POTION_CT.
		static string Kind(string item) => item.ToUpperInvariant().Replace("COOLTIME", "CT").Replace("BPMAX", "BP");

		// A PresentTable row given amount times: its Type, and its Value (card, rune or sum per unit).
		(string Type, int Value, int Amount) Gift(int present, int amount)
		{
			var row = T.Get("PresentTable", present) ?? throw new PageError(ShopErrState, "no gift row " + present);
			return (row.S("Type"), row.I("Value"), amount);
		}

		// Checks room for the cards and runes and the gift types, runs pay (which may refuse), then gives.
		(List<Card>, List<Rune>) Give(Member m, List<(string Type, int Value, int Amount)> gifts, Action pay)
		{
			int Sum(string type) => gifts.Where(g => g.Type == type).Sum(g => g.Amount);
			if (m.Cards.Count + Sum("CARD") > CardMax) throw new PageError(ShopErrState, "card slots full");
			if (m.Runes.Count + Sum("RUNE") > m.RuneInvenMax) throw new PageError(ShopErrState, "rune slots full");
			foreach (var g in gifts.Where(g => g.Type != Bless))
				if (g.Type is not ("CARD" or "RUNE")) Balance(m, g.Type);
				else if (T.Get(g.Type == "CARD" ? "CardTable" : "ItemTable", g.Value) == null) throw new PageError(ShopErrState, "no " + g.Type + " " + g.Value);
			pay();
			var cards = new List<Card>();
			var runes = new List<Rune>();
			foreach (var g in gifts)
				for (int i = 0; i < (g.Type is "CARD" or "RUNE" ? g.Amount : 0); ++i)
					if (g.Type == "CARD") cards.Add(m.AddCard(g.Value, Member.LibraryOrder));
					else runes.Add(m.AddRune(g.Value, Member.InvenOrder));
			foreach (var g in gifts.Where(g => g.Type is not ("CARD" or "RUNE")))
				if (g.Type == Bless) m.Bless(g.Value * g.Amount);
				else Balance(m, g.Type) += (long)g.Value * g.Amount;
			return (cards, runes);
		}

		// The balances and the cards and runes just gained, as the order and gift replies carry them.
		static Dictionary<string, object> Gained(Member m, List<Card> cards, List<Rune> runes)
		{
			var reply = m.UI();
			reply["CardList"] = cards.Select(c => (object)c.Json()).ToList();
			reply["RuneList"] = runes.Select(x => (object)x.Json()).ToList();
			return reply;
		}
	}

	/// <summary>count draws from BoosterTable's ChanceGroup by Chance: Type 2 a rune, else a card.</summary>
	internal List<(string Type, int Value, int Amount)> Draw(int group, int count, Func<Row, bool> only = null)
	{
		var rows = T.Rows("BoosterTable").Where(b => b.I("ChanceGroup") == group && (only == null || only(b))).ToList();
		var drawn = new List<(string, int, int)>();
		for (Row pick; drawn.Count < count && (pick = Tables.Pick(rows, "Chance")) != null; )
			drawn.Add((pick.I("Type") == 2 ? "RUNE" : "CARD", pick.I("ResultID"), 1));
		return drawn;
	}

	/// <summary>The balance a gift or price type names (upper case: COIN, KINA, TICKET, POINT, POTION_*).</summary>
	static ref long Balance(Member m, string type)
	{
		switch (type) {
		case "COIN": return ref m.Coin;
		case "KINA": return ref m.Kina;
		case "TICKET": return ref m.Ticket;
		case "POINT": return ref m.FriendPoint;
		case "POTION_SP": return ref m.PotionSP;
		case "POTION_HP": return ref m.PotionHP;
		case "POTION_CT": return ref m.PotionCoolTime;
		case "POTION_BP": return ref m.PotionBpMax;
		}
		throw new PageError(ShopErrState, "unknown balance " + type);
	}
}
