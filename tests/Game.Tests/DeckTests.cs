using System;
using System.Collections.Generic;
using System.Linq;
using CardCompare;
using StubServer;
using UnityEngine;
using Xunit;
using Loc = WebCardData.eLocation;
using static TestGame;

// The deck screen's jobs, each started by taps from the town; the cards a job needs come from the special booster
// (BillingTable 5106, ten cards of BoosterTable group 3) bought with Kina the test gives.
public class DeckTests
{
	// A finger on the control, then frames until its requests are answered and the card list is built.
	static void Tap(AutoSpriteControlBase c) { TestGame.Tap(c, 30 + WebCardData._Count); }

	// A finger on the screen (the direction scenes close on it), once their touch screen is up.
	static void TapScreen(Func<GameObject> touchScreen)
	{
		Assert.True(EngineLoop.RunUntil(() => touchScreen().activeSelf, 300));
		Input.FeedTap();
		EngineLoop.RunUntil(() => false, 30);
	}

	static List<UICardContainer> Items { get { var s = UICardList.instance.scroll; return Enumerable.Range(0, s.Count).Select(i => (UICardContainer)s.GetItem(i)).ToList(); } }
	static void Pick(params WebCardData[] cards) { foreach (var c in cards) Tap(Items.Single(i => i._CD._Number == c._Number)._UI._BTN); }
	static List<WebCardData> Library(int index) { return WebCardData._Datas.Values.Where(c => c._TableIndex == index && c._Location == Loc.LIBRAY).ToList(); }
	static bool Rare(WebCardData c) { return TableManager._CARD.GetRow(c._TableIndex).m_Rare >= 3000; }

	// The game's order of the ten-card special booster, sent until the member holds enough; the Kina is the test's own grant.
	static void Draw(GameServer server, Func<bool> enough)
	{
		server.Pages.Members[M2Web._MemberNo].Kina = 10000;
		for (int i = 0; i < 20 && !enough(); i++) TestGame.Send(new M2Web_Order.WebOrder(TableManager._BILLING.GetRow(5106)));
		Assert.True(enough());
	}

	static UICardSlot[] Slots(ScreenDeck deck) { return (UICardSlot[])typeof(ScreenDeck).GetField("uiDeckSlot", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(deck); }

	[Fact]
	public void DeckEditPutsCardsOnSlotsTakesThemOffAndTheServerKeepsTheDeck()
	{
		using (GameServer server = TestGame.Town()) {
			Draw(server, () => Library(11003000).Count > 0 && Library(11001000).Count > 1);
			WebCardData spear = Library(11003000)[0], sword = Library(11001000)[0], sword2 = Library(11001000)[1];
			var town = Find<ScreenTown>();
			Tap(town.btnDeck);
			var deck = Find<ScreenDeck>();
			UICardSlot[] slots = Slots(deck);
			Tap(deck.btnDeckChange);
			Assert.True(UICardList._IsShow);
			Assert.Equal(WebCardData._Datas.Values.Count(c => TableManager._CARD.GetRow(c._TableIndex).m_PossibleDeck == 1), Items.Count);
			foreach (UICardSlot s in slots.Where(s => s._CD != null)) Tap(s.btnFrame);	// what the deck held goes off
			Pick(spear, sword);
			Assert.Equal(new[] { spear._Number, sword._Number }, slots.Take(2).Select(s => s._CD._Number));
			Tap(slots[0].btnFrame);
			Assert.Null(slots[0]._CD);
			Pick(sword2);	// a second swordsman is refused
			Assert.Equal(TableManager._MESSAGEBOX.GetRow("MSG_DECK_EQUIP_DECK_UNIQUE_ID").m_MessageJp, UIMessageBox.instance.txtMessage.Text);
			Assert.Null(slots[0]._CD);
			Tap(UICardList.instance.btnOK);
			Assert.False(UICardList._IsShow);

			Tap(deck.btnReturn);
			Tap(town.btnDeck);
			Assert.Null(slots[0]._CD);
			Assert.Equal(sword._Number, slots[1]._CD._Number);
			Assert.Equal(new[] { sword._Number }, WebCardData.DeckList().Select(c => c._Number));

			// recommend: each open slot takes the card with the highest value in its Recommend column (spearman 1, swordsman 2)
			Tap(deck.btnRecommend);
			Assert.Equal(new[] { 11003000, 11001000 }, slots.Take(2).Select(s => s._CD._TableIndex));
			Assert.Equal(new[] { 11003000, 11001000 }, WebCardData.DeckList().Select(c => c._TableIndex));
		}
	}

	[Fact]
	public void HeroChangeShowsTheNewHeroInTheDeck()
	{
		using (GameServer server = TestGame.Town()) {
			Draw(server, () => Library(17002000).Count > 0);
			WebCardData hero = Library(17002000)[0], old = WebCardData._HeroCard;
			var town = Find<ScreenTown>();
			Tap(town.btnDeck);
			var deck = Find<ScreenDeck>();
			Tap(deck.btnHeroChange);
			Assert.Equal(WebCardData._Datas.Values.Count(c => TableManager._CARD.GetRow(c._TableIndex).m_PossibleHero == 1), Items.Count);
			Pick(hero);
			Tap(UICardList.instance.btnOK);
			Assert.False(UICardList._IsShow);
			Tap(deck.btnReturn);
			Tap(town.btnDeck);
			Assert.Equal(hero._Number, deck.uiHeroSlot._CD._Number);
			Tap(deck.uiHeroSlot.btnFrame);	// the hero's slot shows the hero in the viewer
			Assert.True(UICardViewer.instance.gameObject.activeSelf);
			Assert.Equal(M2String.To(TableManager._CARD.GetRow(hero._TableIndex).m_Name), UICardViewer.instance.txtName.Text);
			Tap(UICardViewer.instance.btnHide);
			Assert.Equal(Loc.HERO, WebCardData._Datas[hero._Number]._Location);
			Assert.Equal(Loc.LIBRAY, WebCardData._Datas[old._Number]._Location);
		}
	}

	[Fact]
	public void EnchantSpendsTheSacrificesAndShowsTheLevelBeforeAndAfter()
	{
		using (GameServer server = TestGame.Town()) {
			// two sacrifices of no rare grade (a rare one asks first) give 100 to 200 exp: one level; four more the next
			Draw(server, () => Library(11001000).Count > 0 && WebCardData._Datas.Values.Count(c => c._Location == Loc.LIBRAY && !Rare(c)) > 6);
			WebCardData target = Library(11001000)[0];
			WebCardData[] offer = WebCardData._Datas.Values.Where(c => c._Location == Loc.LIBRAY && c != target && !Rare(c)).Take(2).ToArray();
			Tap(Find<ScreenTown>().btnDeck);
			var deck = Find<ScreenDeck>();
			UIDeckEnchant enchant = deck.mainEnchant;
			Tap(deck.btnEnchant);
			Tap(enchant.wndTarget.btnTarget);
			Pick(target);
			Tap(UICardList.instance.btnOK);
			Assert.Equal(target._Number, enchant.wndTarget._CardData._Number);

			Tap(enchant.btnEnchantStart);	// no sacrifice yet: the message, and the sacrifice list opens
			Assert.Equal(TableManager._MESSAGEBOX.GetRow("MSG_CARD_ENCHANT_SELECT_SACRIFICE").m_MessageJp, UIMessageBox.instance.txtMessage.Text);
			Assert.Equal(UICardList.eState.SHOW_ENCHANT_SACRIFICE, UICardList.instance.m_eState);
			Pick(offer);
			Tap(UICardList.instance.btnOK);
			Assert.Equal(2, enchant.scrSacrificeList.Count);
			Assert.Equal("2", enchant.txtNextLevel.Text);

			long coin = M2Web_User._Coin;
			Tap(enchant.btnEnchantStart);
			var dir = Find<DirectionCardEnchant>();
			TapScreen(() => dir.objTouchScreen);
			Assert.Equal(("1", "2"), (dir.txtPrev[0].Text, dir.txtNext[0].Text));
			Assert.False(dir.gameObject.activeSelf);
			Assert.Equal(11001001, enchant.wndTarget._CardData._TableIndex);
			Assert.Equal(coin - WebCardData.GetTotalEnchantCost(offer.ToList()), M2Web_User._Coin);
			Tap(enchant.btnSelectSacrifice);
			Assert.DoesNotContain(Items, i => offer.Any(o => o._Number == i._CD._Number));

			// a second enchant takes it to its top level, 11001002, whose awakening still follows: the direction's close says so
			Pick(WebCardData._Datas.Values.Where(c => c._Location == Loc.LIBRAY && c != target && !Rare(c)).Take(4).ToArray());
			Tap(UICardList.instance.btnOK);
			Tap(enchant.btnEnchantStart);
			TapScreen(() => dir.objTouchScreen);
			Assert.Equal(11001002, enchant.wndTarget._CardData._TableIndex);
			Assert.Equal(TableManager._MESSAGEBOX.GetRow("MSG_CARD_ENCHANT_LIMIT_NOTIFY").m_MessageJp, UIMessageBox.instance.txtMessage.Text);
		}
	}

	// The tab, the target from its list, a sacrifice from its list, changed for the offer by a tap on its slot, start.
	static void ClassUp(UIButton tab, UIWindowDeckTarget wnd, UIButton sacrifice, UICardSlot slot, UIButton start, WebCardData target, WebCardData first, WebCardData offer)
	{
		Tap(tab);
		Tap(wnd.btnTarget);
		Pick(target);
		Tap(UICardList.instance.btnOK);
		Tap(sacrifice);
		Pick(first);
		Tap(UICardList.instance.btnOK);
		Assert.Equal(first._Number, slot._CD._Number);
		Tap(slot.btnFrame);		// the list opened again holds the sacrifice chosen, so OK without a pick keeps it
		Tap(UICardList.instance.btnOK);
		Assert.Equal(first._Number, slot._CD._Number);
		Tap(slot.btnFrame);
		Pick(offer);
		Tap(UICardList.instance.btnOK);
		Assert.Equal(offer._Number, slot._CD._Number);
		Tap(start);
	}

	[Fact]
	public void ArousalThenRefineClassUpTheCardThroughTheirDirections()
	{
		using (GameServer server = TestGame.Town()) {
			Draw(server, () => Library(12001000).Count > 3);
			WebCardData[] c = Library(12001000).Take(4).ToArray();
			long coin = M2Web_User._Coin;
			Tap(Find<ScreenTown>().btnDeck);
			var deck = Find<ScreenDeck>();

			ClassUp(deck.btnArousal, deck.mainArousal.wndTarget, deck.mainArousal.btnSacrificeSelect, deck.mainArousal.slotSacrifice, deck.mainArousal.btnStart, c[0], c[3], c[1]);
			var arousal = Find<DirectionCardArousal>();
			TapScreen(() => arousal.objTouchScreen);
			Assert.Equal(12001100, arousal.mainSlot._CD._TableIndex);
			Assert.False(arousal.gameObject.activeSelf);
			Tap(UICardViewer.instance.btnHide);

			ClassUp(deck.btnRefine, deck.mainRefine.wndTarget, deck.mainRefine.btnSacrificeSelect, deck.mainRefine.slotSacrifice, deck.mainRefine.btnStart, c[0], c[3], c[2]);
			var refine = Find<DirectionCardRefine>();
			TapScreen(() => refine.objTouchScreen);
			Assert.Equal(12001200, refine.nextSlot._CD._TableIndex);
			Assert.False(refine.gameObject.activeSelf);
			Assert.Equal(12001200, WebCardData._Datas[c[0]._Number]._TableIndex);
			Assert.False(WebCardData._Datas.ContainsKey(c[1]._Number) || WebCardData._Datas.ContainsKey(c[2]._Number));
			Assert.True(WebCardData._Datas.ContainsKey(c[3]._Number));	// the sacrifice changed for another stays
			Assert.Equal(coin - 500 - 1000, M2Web_User._Coin);	// the RevolutionCost of 12001000 and of 12001100
		}
	}

	[Fact]
	public void SellRaisesCoinByThePriceAndTheCardsAreGone()
	{
		using (GameServer server = TestGame.Town()) {
			Draw(server, () => Library(17002000).Count > 0 && WebCardData._Datas.Values.Count(c => c._Location == Loc.LIBRAY) > 1);
			WebCardData hero = Library(17002000)[0];
			WebCardData[] sold = { hero, WebCardData._Datas.Values.First(c => c._Location == Loc.LIBRAY && c != hero) };
			int price = WebCardData.GetTotalSellCost(sold.ToList());
			long coin = M2Web_User._Coin;
			Tap(Find<ScreenTown>().btnDeck);
			var deck = Find<ScreenDeck>();
			Tap(deck.btnSell);
			Tap(deck.mainSell.btnSelect);
			Pick(sold);
			Tap(UICardList.instance.btnOK);
			Assert.Equal(("2", price.ToString("N0")), (deck.mainSell.txtCardCount.Text, deck.mainSell.txtSellPrice.Text));
			Tap(deck.mainSell.btnSell);	// a rare card among them (the hero, Rare 3000): the game asks first
			Assert.Equal(M2String.To("POPUP_MESSAGE_RARE_SELL"), UIMessagePopup.instance.txtMessage.Text);
			Assert.Equal(coin, M2Web_User._Coin);
			Tap(UIMessagePopup.instance.btnYes);
			Assert.Equal(coin + price, M2Web_User._Coin);
			Assert.Equal(TableManager._MESSAGEBOX.GetRow("MSG_CARD_SELL_SUCCESS").m_MessageJp, UIMessageBox.instance.txtMessage.Text);
			Tap(deck.mainSell.btnSelect);
			Assert.DoesNotContain(Items, i => sold.Any(s => s._Number == i._CD._Number));
			Assert.DoesNotContain(sold[0]._Number, WebCardData._Datas.Keys);
		}
	}

	[Fact]
	public void CardViewerShowsACardsValuesAndTheSortPopupReordersTheList()
	{
		using (GameServer server = TestGame.Town()) {
			Draw(server, () => Library(17002000).Count > 0 && Library(11003000).Count > 0);	// costs 0 and 3
			Tap(Find<ScreenTown>().btnDeck);
			var deck = Find<ScreenDeck>();
			Tap(deck.btnSell);
			Tap(deck.mainSell.btnSelect);
			UICardContainer first = Items[0];
			CardTableRow row = TableManager._CARD.GetRow(first._CD._TableIndex);
			Tap(first.btnView);
			UICardViewer viewer = UICardViewer.instance;
			Assert.True(viewer.gameObject.activeSelf);
			Assert.Equal(M2String.To(row.m_Name), viewer.txtName.Text);
			Assert.Equal(row.m_Enchant + " / " + row.m_MaxEnchant, viewer.txtMaxLevel.Text);
			Assert.Equal(row.m_MaxLimit - row.m_Limit + M2String.To("TXT_TIME"), viewer.txtItem[1].Text);
			Tap(viewer.btnHide);
			Assert.False(viewer.gameObject.activeSelf);

			// the wheel turned to the fifth key (cost, lowest first), then a tap on the screen closes it
			Tap(UICardList.instance.btnSort);
			UIPopupSort.instance.scrList.ScrollToItem(4, 0f);
			EngineLoop.RunUntil(() => false, 2);
			Input.FeedTap();
			EngineLoop.RunUntil(() => false, 30 + WebCardData._Count);
			Assert.False(UIPopupSort.instance.gameObject.activeSelf);
			Assert.Equal(M2String.To("TXT_SORT_4"), UICardList.instance.txtSortButton.Text);
			List<int> cost = Items.Select(i => TableManager._CARD.GetRow(i._CD._TableIndex).m_SC).ToList();
			Assert.Equal(WebCardData._Datas.Values.Count(c => c._Location == Loc.LIBRAY), cost.Count);
			Assert.Equal(cost.OrderBy(x => x), cost);
		}
	}

	// The orders the sort keys and the deck's recommend rest on: hero and deck cards ahead of the library by their
	// place, the library by each key.
	[Fact]
	public void CardOrdersPutHeroAndDeckFirstThenTheLibraryByTheirKey()
	{
		using (GameServer server = TestGame.Server()) {
			TestGame.LoadTables(server);
			int n = 0;
			Func<int, Loc, WebCardData> card = (index, loc) => new WebCardData(index, (long)loc, ++n, 0);
			WebCardData deck = card(11002000, Loc.DECK_0), hero = card(17001000, Loc.HERO);
			var all = new List<WebCardData> { deck, hero };
			foreach (int index in new[] { 11001000, 11003000, 17002000, 11001001, 11103000, 19001000 }) all.Add(card(index, Loc.LIBRAY));
			Func<WebCardData, CardTableRow> row = c => TableManager._CARD.GetRow(c._TableIndex);

			// each key, and the library's expected order highest first
			var keys = new (IComparer<WebCardData> Order, Func<WebCardData, long> Key)[] {
				(new CardCompareTime(), c => c._Number),
				(new CardCompareRareUp(), c => row(c).m_Rare * 100000000L + row(c).m_UniqueIndex),
				(new CardCompareRareDown(), c => -(row(c).m_Rare * 100000000L + row(c).m_UniqueIndex)),
				(new CardCompareCostUp(), c => row(c).m_SC),
				(new CardCompareCostDown(), c => -row(c).m_SC),
				(new CardCompareHpUp(), c => DataManager.Sum(row(c)).m_MaxHP),
				(new CardCompareAtkUp(), c => DataManager.Sum(row(c)).m_Power),
				(new CardCompareLevelUp(), c => row(c).m_Enchant),
				(new CardCompareElemental(), c => row(c).m_ElementalType),
			};
			foreach (var k in keys) {
				var list = Enumerable.Reverse(all).ToList();
				list.Sort(k.Order);
				Assert.Equal(new[] { hero, deck }, list.Take(2));
				List<long> got = list.Skip(2).Select(k.Key).ToList();
				Assert.Equal(got.OrderByDescending(x => x), got);
				Assert.True(got.Distinct().Count() > 1, k.Order.GetType().Name + " puts no two library cards apart");
			}

			// recommend ignores the place: slot i by the Recommend(i+1) column; CardType puts the higher type first, the inner order within it
			var rec = new List<WebCardData>(all);
			rec.Sort(new CardRecommend(0));
			Assert.Equal(11003000, rec[0]._TableIndex);
			rec.Sort(new CardRecommend(1));
			Assert.Equal(11001000, rec[0]._TableIndex);
			var typed = all.Skip(2).ToList();
			typed.Sort(new CardType(new CardCompareCostUp()));
			Assert.Equal(19001000, typed[0]._TableIndex);
			Assert.Equal(typed.Skip(1).Select(c => row(c).m_SC).OrderByDescending(x => x), typed.Skip(1).Select(c => row(c).m_SC));
		}
	}
}
