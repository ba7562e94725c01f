using System.Linq;
using StubServer;
using UnityEngine;
using Xunit;
using static TestGame;

// The shop's jobs by taps from the town: booster draws and the card-get list, potions and packages, a potion used,
// the gift box and the coupon. Premium currency (Kina) is set by the test's own call on the server's member.
public class ShopTests
{
	// The message the game shows in its message box; a tap on the screen closes it.
	static string Message()
	{
		Assert.True(UIMessageBox._IsSafeShow, "no message shown");
		string text = UIMessageBox.instance.txtMessage.Text;
		Input.FeedTap();
		EngineLoop.Frames(2);
		return text;
	}

	static string Text(string key) { return TableManager._MESSAGEBOX.GetRow(key).m_MessageJp; }

	// In the town, the day's login bonus board shown and tapped away (its gift goes to the gift box).
	static GameServer Town(out Member m)
	{
		GameServer server = TestGame.Town();
		m = server.Pages.Members[M2Web._MemberNo];
		Assert.True(EngineLoop.RunUntil(() => UIPopupLogInEvent._IsSafeShow, 300));
		for (int i = 0; i < 20 && (UIPopupLogInEvent._IsSafeShow || UIMessageBox._IsSafeShow); i++) {
			Input.FeedTap();
			EngineLoop.Frames(60);
		}
		Assert.False(UIPopupLogInEvent._IsSafeShow || UIMessageBox._IsSafeShow);
		return server;
	}

	// Scenario stages cleared by the game's own requests, as their battles would end.
	static void Clear(params int[] stages)
	{
		foreach (int s in stages) TestGame.Send(new M2Web_Scenario.WebStageStart(s), new M2Web_Scenario.WebStageClear(s));
	}

	[Fact]
	public void DrawsShowTheirCardsAndTheCardGetListSellsAndDrawsOnceMore()
	{
		using (GameServer server = Town(out Member m)) {
			Tap(Find<ScreenTown>().btnShop);
			var shop = Find<ScreenBoosterShop>();
			int cards = WebCardData._Count;
			Tap(shop.btnTicket);
			Assert.Equal((cards + 1, 0L), (WebCardData._Count, M2Web_User._Ticket));
			var dir = Find<DirectionCardGet>();
			Assert.True(dir.objTouchScreen.activeSelf);
			Tap(dir.btnNext);
			Assert.True(UICardViewer.instance.gameObject.activeSelf);

			Tap(shop.btnCash1);		// a new member: the Kina booster is refused
			Assert.NotEqual("", Message());
			Assert.Equal(cards + 1, WebCardData._Count);

			Clear(1);
			cards = WebCardData._Count - 1;	// with the stage's clear card
			m.Kina = 30 + 270 + 270;
			Tap(shop.btnReturn);
			Tap(Find<ScreenTown>().btnShop);
			Tap(shop.btnCash1);
			Tap(shop.btnCash10);
			Assert.Equal(cards + 12, WebCardData._Count);
			Tap(dir.btnNext, 1);
			Assert.False(dir.objTouchScreen.activeSelf);	// the next card's reveal takes no tap until it ends
			Tap(dir.btnSkip);
			UIPopupCardGetList list = UIPopupCardGetList.instance;
			Assert.True(list.gameObject.activeSelf);
			Assert.Equal(WebCardData._Count.ToString(), list.txtCardCount.Text);

			// two cards of no rare grade (a rare one asks first) marked and sold; then one more draw of the same booster
			UICardContainer[] containers = list.trCardPosition.GetComponentsInChildren<UICardContainer>();
			Assert.Equal(10, containers.Length);
			containers = containers.Where(c => c._Table.m_Rare < 3000).ToArray();
			long coin = M2Web_User._Coin;
			int price = containers[0]._Table.m_SellPrice + containers[1]._Table.m_SellPrice;
			Tap(containers[0]._UI._BTN);
			Tap(containers[1]._UI._BTN);
			Assert.Equal(("2", price.ToString("N0")), (list.txtSellCount.Text, list.txtSellPrice.Text));
			Tap(list.btnSell);
			Assert.Equal(cards + 10, WebCardData._Count);
			Assert.Equal(coin + price, M2Web_User._Coin);
			Assert.Equal(WebCardData._Count.ToString(), list.txtCardCount.Text);
			Tap(list.btnOneMore);
			Assert.Equal(cards + 20, WebCardData._Count);
			Assert.Equal(0, M2Web_User._MCoin);
		}
	}

	// A stage booster's tab opens with its stage: the arrows and tabs stop at a locked one; the buttons order the
	// selected tab's booster. The special booster's tab shows while the server's data has it on sale.
	[Fact]
	public void StageTabsAndArrowsPickTheBoosterAndTheSpecialBoosterDrawsWhileOnSale()
	{
		using (GameServer server = Town(out Member m)) {
			Clear(1);
			Tap(Find<ScreenTown>().btnShop);
			var shop = Find<ScreenBoosterShop>();
			System.Func<Transform> selected = () => shop.imgStageGroupSelector.transform.parent;
			Assert.Equal(shop.btnStageGroup[0].transform, selected());
			Assert.False(shop.btnStageGroup[1].controlIsEnabled);
			Tap(shop.btnStageGroupMoveR);
			Assert.Equal(shop.btnStageGroup[0].transform, selected());

			Clear(2);
			Tap(shop.btnReturn);
			Tap(Find<ScreenTown>().btnShop);
			Tap(shop.btnStageGroupMoveR);
			Assert.Equal(shop.btnStageGroup[1].transform, selected());
			Assert.Equal((Vector3.zero, Vector3.one), (shop.imgLogo[0].transform.localScale, shop.imgLogo[1].transform.localScale));
			m.Kina = 30;
			int cards = WebCardData._Count;
			Tap(shop.btnCash1);
			Assert.Equal(cards + 1, WebCardData._Count);
			Assert.Equal(WebBoosterData._KinaBooster1[1]._BillingName, ScreenBoosterShop.m_BillingTable.m_BillingName);
			Tap(shop.btnStageGroupMoveL);
			Assert.Equal(shop.btnStageGroup[0].transform, selected());
			Tap(shop.btnStageGroup[1]);
			Assert.Equal(shop.btnStageGroup[1].transform, selected());

			Assert.False(shop.btnSpecialBooster.IsHidden());
			Tap(shop.btnSpecialBooster);
			Assert.True(shop.tabSpecialBooster.activeSelf && !shop.tabNormalBooster.activeSelf);
			Assert.Equal(M2Web_Card.SpecialBoosterData.Comment, shop.txtSpecialText.Text);
			Tap(shop.btnSp_Cash1);
			Assert.NotEqual("", Message());		// no Kina left
			m.Kina = 450;
			Tap(shop.btnSp_Cash10);
			Assert.Equal(cards + 11, WebCardData._Count);
		}
	}

	// With the card box full every draw stops at the shop's message, and no request is sent.
	[Fact]
	public void AFullCardBoxStopsTheDrawsWithTheShopsMessage()
	{
		using (GameServer server = Town(out Member m)) {
			Clear(1);
			m.Kina = 100000;
			foreach (var (booster, n) in new[] { (WebBoosterData._KinaBooster10[0], 10), (WebBoosterData._KinaBooster1[0], 1) })
				while (WebCardData._Count + n <= DEFINE.MAX_CARD_LIMIT)
					TestGame.Send(new M2Web_Order.WebOrder(TableManager._BILLING.m_Data.Values.First(b => b.m_BillingName == booster._BillingName)));
			Assert.Equal(DEFINE.MAX_CARD_LIMIT, WebCardData._Count);
			long kina = M2Web_User._MCoin;
			Tap(Find<ScreenTown>().btnShop);
			var shop = Find<ScreenBoosterShop>();
			Tap(shop.btnCash10);
			Assert.Equal(Text("MSG_CARDSHOP_SLOT_MAX"), Message());
			Tap(shop.btnFriendBooster);
			Tap(shop.btnFP1);
			Assert.Equal(Text("MSG_CARDSHOP_SLOT_MAX"), Message());
			Assert.Equal((DEFINE.MAX_CARD_LIMIT, kina), (WebCardData._Count, M2Web_User._MCoin));
		}
	}

	// While the card-get step of the tutorial is on and a ticket is held, the shop shows only the free ticket.
	[Fact]
	public void TheTutorialsFreeTicketDrawsWhileItsStepIsOn()
	{
		using (GameServer server = Town(out Member m)) {
			try {
				TutorialManager.StartTutorial(TutorialManager.eTutorial.S2_TOWN_START_CARD_GET);	// as the first scenario's clear starts it
				Tap(Find<ScreenTown>().btnShop);
				var shop = Find<ScreenBoosterShop>();
				Assert.True(shop.scrTuto.gameObject.activeSelf && !shop.scrMain.gameObject.activeSelf);
				Assert.True(shop.btnFriendBooster.IsHidden() && shop.btnNormalBooster.IsHidden());
				var held = new System.Collections.Generic.List<long>(WebCardData._Datas.Keys);
				Tap(shop.btnFreeTicket_Tutorial);
				Assert.Equal((held.Count + 1, 0L), (WebCardData._Count, M2Web_User._Ticket));
				WebCardData drawn = WebCardData._Datas.Values.Single(c => !held.Contains(c._Number));
				Assert.Equal(1, TableManager._CARD.GetRow(drawn._TableIndex).m_PossibleHero);	// the hero the next step equips
				Assert.True(TutorialManager.IsTutorial(TutorialManager.eTutorial.S2_TOWN_GET_FIRST_HERO_CARD));
				Tap(Find<DirectionCardGet>().btnNext);
				Assert.True(UICardViewer.instance.gameObject.activeSelf);
			} finally {
				TutorialManager.DeleteAllTutorial();
			}
		}
	}

	[Fact]
	public void APotionAndAPackageAreBoughtAndTheirCountsRise()
	{
		using (GameServer server = Town(out Member m)) {
			Tap(Find<ScreenTown>().btnPotion);
			UIPopupInventory inv = UIPopupInventory.instance;
			UIScrollList list = inv.scrItemList;
			System.Func<int, string> count = i => ((UIPotionCountListItem)list.GetItem(i)).txtCount.Text;
			long hp = M2Web_User._Potion_HP, bp = M2Web_User._Potion_BpMax;
			Assert.Equal("X" + hp, count(1));	// after the package: HP, soul, cool time, BP
			Tap(((UIPotionCountListItem)list.GetItem(1)).btnBuy);
			Assert.Equal(3, list.Count);		// packs of 1, 5 and 10
			var pack5 = (UIPotionBuyListItem)list.GetItem(1);
			Tap(pack5.btnBuy);
			Assert.NotEqual("", Message());		// no Kina: the server refuses
			m.Kina = 20 + 300;
			Tap(pack5.btnBuy);
			Assert.Equal(Text("MSG_BUY_ITEM_SUCCESS"), Message());
			Tap(inv.btnBack);
			Assert.Equal("X" + (hp + 5), count(1));

			Tap(((UIPackageItem)list.GetItem(0)).btnBG);
			Assert.Equal(M2Web_Order._PackageList.Count, list.Count);
			int mo = M2Web_Order._PackageList.FindIndex(p => p._BillingName == TableManager._BILLING.GetRow((int)DEFINE.eBillingIndex.PACKAGE_MO).m_BillingName);
			int cards = WebCardData._Count;
			Tap(((UIPackageListItem)list.GetItem(mo)).btnBuy);
			Assert.Equal(Text("MSG_BUY_ITEM_SUCCESS"), Message());
			var bought = (UIPackageListItem)list.GetItem(mo);
			Assert.Equal(M2String.To("TXT_UI_SOLD_OUT"), bought.btnBuy_text.Text);
			Assert.False(bought.btnBuy.controlIsEnabled);
			Assert.True(WebCardData._Count > cards);
			Tap(inv.btnBack);
			Assert.NotEqual("X" + bp, count(4));
			Assert.Equal("X" + M2Web_User._Potion_BpMax, count(4));
		}
	}

	// UIGlobalInfo's BP button: without a potion its use offers the BP potions' shop; with one, a full BP is kept
	// by the game's own message and a spent BP is refilled.
	[Fact]
	public void TheBpButtonsPotionRefillsBpAndWithoutOneOffersTheShop()
	{
		using (GameServer server = Town(out Member m)) {
			Tap(Find<UIGlobalInfo>().btnBP);
			UIPopupUsePotion use = UIPopupUsePotion.instance;
			Assert.Equal("0", use.txtCount.Text);
			Tap(use.btnUse);
			UIPopupInventory inv = UIPopupInventory.instance;
			Assert.True(inv.gameObject.activeSelf);
			Assert.Equal(3, inv.scrItemList.Count);
			Assert.Equal(M2String.To("TXT_UI_POTION_NAME_" + (int)M2Web_Item.eItemType.POTION_BP), ((UIPotionBuyListItem)inv.scrItemList.GetItem(0)).txtName.Text);
			m.Kina = 5;
			Tap(((UIPotionBuyListItem)inv.scrItemList.GetItem(0)).btnBuy);
			Assert.Equal(Text("MSG_BUY_ITEM_SUCCESS"), Message());
			Tap(inv.btnClose);
			Assert.Equal("1", use.txtCount.Text);
			Tap(use.btnUse);
			Assert.Equal(Text("MSG_BPPOTION_BPFULL"), Message());

			TestGame.Send(new M2Web_Battle.WebBattleStart(1, 1, 0, 0));	// a battle's BP spent
			Assert.True(M2Web_User._BP < M2Web_User._MaxBP);
			Tap(use.btnUse);
			Assert.Equal((M2Web_User._MaxBP, 0L), (M2Web_User._BP, M2Web_User._Potion_BpMax));
			Assert.False(use.gameObject.activeSelf);
		}
	}

	// The main menu's coupon popup sends what is typed: an empty field and an unknown code get the server's refusal
	// and the popup stays; a code the server knows puts its gift in the gift box.
	[Fact]
	public void TheCouponPopupSendsTheCodeAndAKnownCodesGiftIsInTheGiftBox()
	{
		using (GameServer server = Town(out Member m)) {
			Tap(Find<UIGlobalInfo>().btnReturn);
			Tap(UIPopupMainMenu.instance.btnMenu[7]);
			UIPopupSerialCode popup = UIPopupSerialCode.instance;
			string code = server.Pages.Coupons.Keys.First();
			foreach (string typed in new[] { "", code + "-X" }) {
				popup.textField.Text = typed;
				Tap(popup.btnSend);
				Assert.NotEqual("", Message());
				Assert.True(popup.gameObject.activeSelf);
			}
			popup.textField.Text = code;
			Tap(popup.btnSend);
			Assert.Equal(Text("MSG_SERIAL_CODE_SUCCESS"), Message());
			Assert.False(popup.gameObject.activeSelf);
			Tap(UIPopupMainMenu.instance.btnReturn);
			Tap(Find<ScreenTown>().btnGiftBox);
			Assert.Equal(2, UIPopupGiftBox.instance.scrList.Count);		// the day's login bonus and the coupon's gift
		}
	}

	[Fact]
	public void TheGiftBoxListsTheGiftsAndReceivesOneThenAll()
	{
		using (GameServer server = Town(out Member m)) {
			TestGame.Send(new M2Web_Coupon.WebUseCoupon(server.Pages.Coupons.Keys.First()));	// a second gift, besides the login bonus
			var town = Find<ScreenTown>();
			Tap(town.btnGiftBox);
			UIPopupGiftBox box = UIPopupGiftBox.instance;
			Assert.Equal(2, box.scrList.Count);
			var first = (UIGiftListItem)box.scrList.GetItem(0);
			PresentTableRow gift = TableManager._PRESENT.GetRow(first._Data._TableIndex);
			Assert.Equal(M2String.ToName(gift), first.txtName.Text);
			long coin = M2Web_User._Coin, ticket = M2Web_User._Ticket;
			Tap(first.btnGet);
			Assert.Contains(M2String.ToName(gift), Message());
			Assert.Equal(1, box.scrList.Count);
			Assert.True(M2Web_User._Coin + M2Web_User._Ticket > coin + ticket);

			coin = M2Web_User._Coin;
			ticket = M2Web_User._Ticket;
			Tap(box.btnRewardGetAll);
			Assert.Equal(Text("MSG_GIFT_GET"), Message());
			Assert.Equal(0, box.scrList.Count);
			Assert.True(M2Web_User._Coin + M2Web_User._Ticket > coin + ticket);
			Assert.False(box.btnRewardGetAll.controlIsEnabled);
			Assert.True(town.imgNewGift.IsHidden());
		}
	}
}
