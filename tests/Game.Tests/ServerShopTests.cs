using System;
using System.Collections.Generic;
using System.Linq;
using StubServer;
using UnityEngine;
using Xunit;

public class ServerShopTests
{
	// The server stand-in, its tables in TableManager, member `no` logged in and its caches filled.
	static Member Login(out GameServer server, long no)
	{
		server = TestGame.Server();
		TestGame.LoadTables(server);
		TestGame.Login(no);
		Send(new M2Web_User.WebUserInfo(), new M2Web_Card.WebUserCard(), new M2Web_Rune.WebUserRune());
		return server.Pages.Members[no];
	}

	// Sends the requests in order and runs frames until every reply is handled.
	static void Send(params M2Web.IWebData[] reqs) { TestGame.Send(reqs); }

	static M2Web_Order.WebOrder Order(int billing) => new M2Web_Order.WebOrder(TableManager._BILLING.GetRow(billing));

	[Fact]
	public void OrdersSpendTheirCurrencyAndDrawFromTheBillingGroup()
	{
		Member m = Login(out GameServer server, 920001);
		using var _ = server;
		var got = new List<WebCardData>();
		var names = new List<string>();
		Action<WebCardData[]> onCards = c => got.AddRange(c);
		Action<string> onOrder = names.Add;
		M2Web_Order._EventSuccess_CardList += onCards;
		M2Web_Order._EventOrderSuccess += onOrder;
		M2Web_User.WebTutorialTicket._EventSuccess += onCards;
		try {
			Send(Order(6));									// rune box, 2000 coin
			TestGame.Refused(Order(2));						// 10 cards for 9000 coin
			Send(Order(1), Order(100));						// 1 card for 1000 coin; today's free point card
			TestGame.Refused(Order(100));					// 200 points, 100 held
			TestGame.Refused(Order(3));						// the Kina booster needs the first stage
			TestGame.Refused(Order(12));					// a Kina potion, and no Kina bought
			Assert.Equal((0, 0), (M2Web_User._MCoin, M2Web_User._Potion_HP));
			m.Kina = 100;
			Send(Order(12), new M2Web_Item.WebUseItem("POTIONHP_KINA_1"));
			Assert.Equal(0, M2Web_User._Potion_HP);
			TestGame.Refused(new M2Web_Item.WebUseItem("POTIONHP_KINA_1"));		// none left
			Send(new M2Web_User.WebTutorialTicket());
			TestGame.Refused(new M2Web_User.WebTutorialTicket());		// the one ticket is spent
		} finally {
			M2Web_Order._EventSuccess_CardList -= onCards;
			M2Web_Order._EventOrderSuccess -= onOrder;
			M2Web_User.WebTutorialTicket._EventSuccess -= onCards;
		}
		Assert.Equal(new[] { "RUNEBOX_COIN_1", "CARDBOOSTER_COIN_1", "CARDBOOSTER_POINT_1", "POTIONHP_KINA_1" }, names);
		Assert.Equal(3, got.Count);
		Assert.All(got, c => Assert.Contains(c._TableIndex, new[] { 11001000, 11002000, 11003000, 17002000 }));
		Assert.Equal(3, WebCardData._Count);
		Assert.Equal(1, WebRuneData._Count);
		Assert.Equal(7000, M2Web_User._Coin);
		Assert.Equal(100, M2Web_User._FriendPoint);
		Assert.Equal(95, M2Web_User._MCoin);
		Assert.Equal(0, M2Web_User._Ticket);
	}

	[Fact]
	public void PackagesSellOutAndPaidTradesCreditKina()
	{
		Member m = Login(out GameServer server, 920002);
		using var _ = server;
		m.Kina = 100;
		Send(new M2Web_User.WebUserInfo(), new M2Web_Order.WebShopItemList());
		Assert.Equal(new[] { "PACKAGE_SP", "PACKAGE_MO" }, M2Web_Order._PackageList.Select(p => p._BillingName));
		Assert.All(M2Web_Order._PackageList, p => Assert.Equal((1, 0), (p._BuyLimit, p._BuyCount)));

		// PACKAGE_SP: 5 tickets and 10 x 1000 coin for 100 Kina, once
		Send(Order(1000), new M2Web_Order.WebShopItemList());
		Assert.Equal((0, 6, 20000), (M2Web_User._MCoin, M2Web_User._Ticket, M2Web_User._Coin));
		Assert.Equal(1, M2Web_Order._PackageList[0]._BuyCount);
		m.Kina = 100;
		TestGame.Refused(Order(1000));		// bought up to its limit
		Assert.Equal((6, 20000), (M2Web_User._Ticket, M2Web_User._Coin));
		m.Kina = 0;

		var checks = new List<(bool, string)>();
		Action<bool, string> onTrans = (ok, id) => checks.Add((ok, id));
		M2Web_Order.WebGetBillingTrans._EventSuccess += onTrans;
		m.PaidTrades["T-2"] = 300;
		Send(new M2Web_Order.WebGetBillingTrans("T-1"), new M2Web_Order.WebGetBillingTrans("T-2"), new M2Web_Order.WebGetBillingTrans("T-2"));
		M2Web_Order.WebGetBillingTrans._EventSuccess -= onTrans;
		Assert.Equal(new[] { (false, "T-1"), (true, "T-2"), (false, "T-2") }, checks);
		Assert.Equal(300, M2Web_User._MCoin);
	}

	[Fact]
	public void CouponsAndGiftsFillTheGiftBoxAndAreReceived()
	{
		Member m = Login(out GameServer server, 920003);
		using var _ = server;
		int used = 0;
		Action onCoupon = () => ++used;
		M2Web_Coupon.WebUseCoupon._EventSuccess += onCoupon;
		TestGame.Refused(new M2Web_Coupon.WebUseCoupon("NOPE"));
		Send(new M2Web_Coupon.WebUseCoupon("welcome"));
		TestGame.Refused(new M2Web_Coupon.WebUseCoupon("WELCOME"));		// used once already
		M2Web_Coupon.WebUseCoupon._EventSuccess -= onCoupon;
		Assert.Equal(1, used);

		m.AddPresent(15, 2, 0);			// two swordsman cards
		m.AddPresent(16, 1, 0, 1);		// a rune, for battle stage 1
		Send(new M2Web_Present.WebViewPresent());
		Assert.Equal(3, M2Web_Town._PresentCount);
		WebPresentData[] gifts = WebPresentData._Datas.Values.ToArray();
		Assert.Equal("Battlefield 1 reward", gifts[2]._PresentReason);

		Send(new M2Web_Present.WebReceivePresent(gifts[0]));
		Assert.Equal(2, M2Web_User._Ticket);
		Assert.Equal(2, M2Web_Town._PresentCount);

		// the rune doesn't fit and stays in the box
		m.RuneInvenMax = 0;
		Send(new M2Web_Present.WebReceivePresentAll());
		Assert.Equal(2, WebCardData._Count);
		Assert.Equal(2, WebCardData._Datas.Values.Count(c => c._TableIndex == 11001000 && c._Location == WebCardData.eLocation.LIBRAY));
		Assert.DoesNotContain(gifts[1]._Number, WebPresentData._Datas.Keys);
		Assert.Contains(gifts[2]._Number, WebPresentData._Datas.Keys);
		Assert.True(UIMessageBox._IsSafeShow);

		// a blessing potion (PresentTable 5, Value 1): an hour of bless time, and the gift leaves the box
		m.AddPresent(5, 1, 0);
		Send(new M2Web_Present.WebViewPresent());
		Send(new M2Web_Present.WebReceivePresent(WebPresentData._Datas.Values.Single(g => g._TableIndex == 5)));
		Assert.Equal(1, M2Web_Town._PresentCount);
		Assert.InRange(M2Web_User._RemainBless, 3590, 3600);
	}
}
