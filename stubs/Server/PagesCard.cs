// Stand-in for the game's server and CDN: the card and rune pages (Card/, Rune/, Cheat/), computed
// from the member's cards, runes and balances; prices, exp and chances from CardTable, ItemTable,
// BillingTable and BoosterTable.
namespace StubServer;

public sealed partial class Pages
{
	/// <summary>Refusals the client shows as a plain message (M2Web.Error default branch).</summary>
	public const int CardErrState = 20001, CardErrBalance = 20002, RuneSlots = 6;
	/// <summary>Base multiplier of a sacrifice's exp (the client's M2Web_Town._CardExpMul).</summary>
	public const double CardExpMul = 1;

	partial void CardPages()
	{
		Map["Card/DefaultFirstCard.php"] = (m, r) => {
			string[] ids = (T.Get("TutorialTable", 1)?.S("StartHeroCardID") ?? "").Split('/');
			long pick = L(r, "DefaultCard");
			if (pick < 1 || pick > ids.Length || T.Get("CardTable", ids[pick - 1]) == null) throw new PageError(CardErrState, "no default card " + pick);
			int index = int.Parse(ids[pick - 1]);
			var c = m.Cards.FirstOrDefault(x => x.CardIndex == index) ?? m.AddCard(index, m.Hero == null ? Member.HeroOrder : Member.LibraryOrder);
			return new() { ["Result"] = c.Json() };
		};
		Map["Card/ChangeHero.php"] = (m, r) => {
			var c = CardOf(m, L(r, "GetNum"));
			if (CardRow(c).I("PossibleHero") != 1) throw new PageError(CardErrState, "not a hero card");
			var prev = m.Cards.Where(x => x.DeckOrder == Member.HeroOrder && x != c).ToList();
			prev.ForEach(x => x.DeckOrder = Member.LibraryOrder);
			c.DeckOrder = Member.HeroOrder;
			return new() { ["Prev"] = prev.Select(x => (object)x.GetNum).ToList(), ["GetNum"] = c.GetNum, ["DeckOrder"] = c.DeckOrder };
		};
		Map["Card/ChangeDeck.php"] = (m, r) => {
			int slots = T.Get("AccountTable", m.Level)?.I("DeckSlot") ?? 0;
			var want = new List<(Card C, int Order)>();
			var uids = new List<int> { m.Hero == null ? 0 : CardRow(m.Hero).I("DeckUniqueID") };
			foreach (var o in r.GetValueOrDefault("CardList") as List<object> ?? new()) {
				var d = o as Dictionary<string, object> ?? new();
				var c = CardOf(m, L(d, "GetNum"));
				int order = (int)L(d, "DeckOrder"), uid = CardRow(c).I("DeckUniqueID");
				if (order <= Member.HeroOrder || order > Member.HeroOrder + slots || CardRow(c).I("PossibleDeck") != 1
					|| want.Any(w => w.C == c || w.Order == order) || uid != 0 && uids.Contains(uid))
					throw new PageError(CardErrState, "card " + c.GetNum + " can't take deck slot " + order);
				uids.Add(uid);
				want.Add((c, order));
			}
			var prev = m.Cards.Where(c => c.DeckOrder > Member.HeroOrder && c.DeckOrder < Member.LibraryOrder).ToList();
			prev.ForEach(c => c.DeckOrder = Member.LibraryOrder);
			want.ForEach(w => w.C.DeckOrder = w.Order);
			return new() {
				["Prev"] = prev.Select(c => (object)c.GetNum).ToList(),
				["Result"] = want.Select(w => (object)new Dictionary<string, object> { ["GetNum"] = w.C.GetNum, ["DeckOrder"] = w.Order }).ToList(),
			};
		};
		// The offered library cards give their SacrificeExp (half again for the target's element) and
		// cost their EnchantCost; each full EnchantExp moves the card to the row of the next Enchant.
		Map["Card/EnchantCard.php"] = (m, r) => {
			var t = CardOf(m, L(r, "GetNum"));
			var row = CardRow(t);
			if (row.I("Enchant") >= row.I("MaxEnchant") || row.I("RevolutionUse") != 0) throw new PageError(CardErrState, "card can't be enchanted");
			var offers = (r.GetValueOrDefault("OfferGetNums") as List<object> ?? new()).Select(o => CardOffer(m, Convert.ToInt64(o), t)).ToList();
			if (offers.Count == 0 || offers.Distinct().Count() != offers.Count) throw new PageError(CardErrState, "bad offer");
			Pay(m, Billing(r).S("Type"), offers.Sum(c => CardRow(c).I("EnchantCost")));
			int prevIndex = t.CardIndex, element = row.I("ElementalType");
			long prevExp = t.CardExp;
			t.CardExp += offers.Sum(c => (long)(CardRow(c).I("SacrificeExp") * (CardExpMul + (element != 0 && CardRow(c).I("ElementalType") == element ? 0.5 : 0))));
			for (Row next; ; t.CardIndex = int.Parse(next.Key)) {
				row = CardRow(t);
				next = T.Rows("CardTable").FirstOrDefault(x => x.I("UniqueGroup") == row.I("UniqueGroup") && x.I("Limit") == row.I("Limit") && x.I("Enchant") == row.I("Enchant") + 1);
				if (next == null) t.CardExp = Math.Min(t.CardExp, row.I("EnchantExp"));
				if (next == null || t.CardExp < row.I("EnchantExp")) break;
				t.CardExp -= row.I("EnchantExp");
				m.CardDict.Add(int.Parse(next.Key));
			}
			offers.ForEach(c => m.Cards.Remove(c));
			return new() { ["Result"] = new Dictionary<string, object> {
				["Enchanted"] = t.Json(), ["Discarded"] = offers.Select(c => (object)c.GetNum).ToList(), ["PrevCardIndex"] = prevIndex, ["PrevExp"] = prevExp, ["Coin"] = m.Coin,
			} };
		};
		// Awakening and refining: a fully enchanted card becomes its NextID row for RevolutionCost,
		// consuming one library card of its group (or a RevolutionUse card at least as rare).
		Map["Card/ClassUpCard.php"] = (m, r) => {
			var t = CardOf(m, L(r, "GetNum"));
			Row row = CardRow(t), next = T.Get("CardTable", row.I("NextID"));
			if (next == null || row.I("Enchant") != row.I("MaxEnchant")) throw new PageError(CardErrState, "card can't class up");
			var s = CardOffer(m, L(r, "OfferGetNums"), t);
			Row sr = CardRow(s);
			if (sr.I("UniqueGroup") != row.I("UniqueGroup") && (sr.I("RevolutionUse") == 0 || sr.I("Rare") < row.I("Rare"))) throw new PageError(CardErrState, "card can't be used for class up");
			Pay(m, Billing(r).S("Type"), row.I("RevolutionCost"));
			int prev = t.CardIndex;
			t.CardIndex = int.Parse(next.Key);
			t.CardExp = 0;
			m.CardDict.Add(t.CardIndex);
			m.Cards.Remove(s);
			return new() { ["Result"] = new Dictionary<string, object> { ["Enchanted"] = t.Json(), ["Discarded"] = s.GetNum, ["Coin"] = m.Coin, ["PrevIndex"] = prev } };
		};
		Map["Card/SellCard.php"] = (m, r) => {
			var sold = (r.GetValueOrDefault("SellCard") as List<object> ?? new()).Select(o => CardOffer(m, Convert.ToInt64(o), null)).ToList();
			if (sold.Distinct().Count() != sold.Count) throw new PageError(CardErrState, "card sold twice");
			m.Coin += sold.Sum(c => CardRow(c).I("SellPrice"));
			sold.ForEach(c => m.Cards.Remove(c));
			return new() { ["Coin"] = m.Coin, ["SellNum"] = sold.Select(c => (object)c.GetNum).ToList() };
		};
		Map["Cheat/InsertCard.php"] = (m, r) => {
			if (T.Get("CardTable", L(r, "CardIndex")) == null) throw new PageError(CardErrState, "no card " + L(r, "CardIndex"));
			m.AddCard((int)L(r, "CardIndex"), Member.LibraryOrder);
			return new();
		};

		Map["Rune/SellRune.php"] = (m, r) => {
			var x = RuneOf(m, L(r, "GetNum"), Member.InvenOrder);
			m.Coin += T.Get("ItemTable", x.RuneID)?.I("Sell") ?? 0;
			m.Runes.Remove(x);
			return new() { ["Coin"] = m.Coin };
		};
		Map["Rune/EquipRune.php"] = (m, r) => {
			int slot = (int)L(r, "EquipOrder");
			if (slot < 1 || slot > RuneSlots) throw new PageError(CardErrState, "no rune slot " + slot);
			var x = RuneOf(m, L(r, "GetNum"), Member.InvenOrder);
			var prev = m.Runes.FirstOrDefault(p => p.EquipOrder == slot);
			if (prev != null) prev.EquipOrder = Member.InvenOrder;
			x.EquipOrder = slot;
			return new() { ["Result"] = x.Json(), ["Prev"] = prev?.GetNum ?? 0 };
		};
		Map["Rune/UnEquipRune.php"] = (m, r) => {
			var x = RuneOf(m, L(r, "GetNum"), (int)L(r, "EquipOrder"));
			x.EquipOrder = Member.InvenOrder;
			return new() { ["Result"] = x.Json() };
		};
		// The runes offered are consumed; the new one is drawn from the BoosterTable group named by
		// the first rune's MixBoosterID.
		Map["Rune/RuneComposition.php"] = (m, r) => {
			var runes = (r.GetValueOrDefault("RuneList") as List<object> ?? new()).Select(o => RuneOf(m, Convert.ToInt64(o), Member.InvenOrder)).ToList();
			if (runes.Count < 2 || runes.Distinct().Count() != runes.Count) throw new PageError(CardErrState, "mix needs two or more runes");
			int group = T.Get("ItemTable", runes[0].RuneID)?.I("MixBoosterID") ?? 0;
			var pick = Tables.Pick(T.Rows("BoosterTable").Where(b => group != 0 && b.I("ChanceGroup") == group), "Chance")
				?? throw new PageError(CardErrState, "rune can't be mixed");
			runes.ForEach(x => m.Runes.Remove(x));
			var made = m.AddRune(pick.I("ResultID"), Member.InvenOrder);
			return new() { ["ResultID"] = made.RuneID, ["GetNum"] = made.GetNum, ["Discarded"] = runes.Select(x => (object)x.GetNum).ToList() };
		};
		Map["Rune/EnchantCoinRune.php"] = (m, r) => RuneEnchant(m, r, "Coin", "EnchantPriceCoin", "EnchantCoinChance");
		Map["Rune/EnchantKinaRune.php"] = Map["Rune/EnchantKinaRune_CommitTrans.php"] = (m, r) => RuneEnchant(m, r, "Kina", "EnchantPriceCash", "EnchantCashChance");
		Map["Cheat/InsertRune.php"] = (m, r) => {
			if (T.Get("ItemTable", L(r, "RuneID")) == null) throw new PageError(CardErrState, "no rune " + L(r, "RuneID"));
			m.AddRune((int)L(r, "RuneID"), Member.InvenOrder);
			return new();
		};

		Card CardOf(Member m, long num) => m.Cards.FirstOrDefault(c => c.GetNum == num) ?? throw new PageError(CardErrState, "no card " + num);
		Row CardRow(Card c) => T.Get("CardTable", c.CardIndex) ?? throw new PageError(CardErrState, "no CardTable row " + c.CardIndex);

		// A card that may be given up: held, in the library, not the target.
		Card CardOffer(Member m, long num, Card target)
		{
			var c = CardOf(m, num);
			if (c == target || c.DeckOrder != Member.LibraryOrder) throw new PageError(CardErrState, "card " + num + " is not a free library card");
			return c;
		}

		Rune RuneOf(Member m, long num, int order) =>
			m.Runes.FirstOrDefault(x => x.GetNum == num && x.EquipOrder == order) ?? throw new PageError(CardErrState, "no rune " + num + " at " + order);

		Row Billing(Dictionary<string, object> r) =>
			T.Rows("BillingTable").FirstOrDefault(b => b.S("BillingName") == S(r, "BillingName")) ?? throw new PageError(CardErrState, "no billing " + S(r, "BillingName"));

		// Spends a balance named as BillingTable's Type, or refuses.
		static void Pay(Member m, string type, long price)
		{
			ref long balance = ref Balance(m, type.ToUpperInvariant());
			if (balance < price) throw new PageError(CardErrBalance, "not enough " + type);
			balance -= price;
		}

		// An enchant try paid in coin or Kina; it succeeds with the row's chance out of 10000.
		Dictionary<string, object> RuneEnchant(Member m, Dictionary<string, object> r, string pay, string price, string chance)
		{
			var x = m.Runes.FirstOrDefault(p => p.GetNum == L(r, "GetNum")) ?? throw new PageError(CardErrState, "no rune " + L(r, "GetNum"));
			var row = T.Get("ItemTable", x.RuneID);
			var next = T.Get("ItemTable", row?.I("EnchantNext") ?? 0);
			if (next == null) throw new PageError(CardErrState, "rune can't be enchanted");
			Billing(r);
			Pay(m, pay, row.I(price));
			bool ok = Random.Shared.Next(10000) < row.I(chance);
			if (ok) x.RuneID = int.Parse(next.Key);
			var res = x.Json();
			res["EnchantResult"] = ok ? 1 : 0;
			return new() { ["Result"] = res, ["Kina"] = m.Kina, ["Coin"] = m.Coin };
		}
	}
}
