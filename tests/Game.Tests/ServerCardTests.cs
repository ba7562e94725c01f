/*
 * Drives the card requests through the game's own request classes against the server. A member
 * gets seven cards, then changes hero and deck, enchants, classes up and sells. After each batch
 * the test checks the game's card cache and coin. The Send helper waits on a trailing UserCardDict
 * reply. InSlot builds deck entries without touching the cached cards, so every location change
 * asserted comes from a server reply.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using StubServer;
using UnityEngine;
using Xunit;
using Loc = WebCardData.eLocation;

public class ServerCardTests
{
	// The server stand-in, its tables in TableManager, and member `no` logged in.
	static GameServer Login(long no)
	{
		GameServer server = TestGame.Server();
		TestGame.LoadTables(server);
		TestGame.Login(no);
		return server;
	}

	// Sends the requests in order and waits for one more (UserCardDict, which only touches the album).
	static void Send(params M2Web.IWebData[] reqs)
	{
		bool done = false;
		// The handler goes on the static event before anything is sent, so a quick reply is not
		// missed. It comes off afterward so a later test can't set this done.
		Action on = () => done = true;
		M2Web_Card.WebUserCardDict._EventSuccess += on;
		foreach (var r in reqs) M2Web.SendData(r);
		M2Web.SendData(new M2Web_Card.WebUserCardDict());
		Assert.True(EngineLoop.RunUntil(() => done, 600));
		M2Web_Card.WebUserCardDict._EventSuccess -= on;
	}

	static WebCardData InSlot(WebCardData c, Loc loc)
	{
		// The location is changed on what Clone returns, not on c, so the cached card moves only
		// when the server's reply says so, as the asserts after the deck change check.
		var q = (WebCardData)c.Clone();
		q.ChangeLocation(loc);
		return q;
	}

	[Fact]
	public void CardPagesMoveEnchantClassUpAndSellCards()
	{
		using GameServer server = Login(910001);
		// The default first card plus six inserts, two of them 12001000, make the seven counted
		// below.
		Send(new M2Web_Card.WebDefaultFirstCard(), new M2Web_Card.WebInsertCard(11001000), new M2Web_Card.WebInsertCard(11002000), new M2Web_Card.WebInsertCard(11003000),
			new M2Web_Card.WebInsertCard(17001000), new M2Web_Card.WebInsertCard(12001000), new M2Web_Card.WebInsertCard(12001000), new M2Web_Card.WebUserCard());
		Assert.Equal(7, WebCardData._Count);
		WebCardData Card(int index) => WebCardData._Datas.Values.First(c => c._TableIndex == index);
		WebCardData oldHero = WebCardData._HeroCard, newHero = WebCardData._Datas.Values.Last(c => c._TableIndex == 17001000);
		WebCardData sword = Card(11001000), archer = Card(11002000), spear = Card(11003000);
		WebCardData[] pair = WebCardData._Datas.Values.Where(c => c._TableIndex == 12001000).ToArray();
		Send(new M2Web_Card.WebChangeDeck(new List<WebCardData> { InSlot(sword, Loc.DECK_0), InSlot(archer, Loc.DECK_1) }));

		// The archer is in neither new deck slot, so it returns to the library; the replaced hero
		// goes there too.
		Send(new M2Web_Card.WebChangeHero(newHero._Number), new M2Web_Card.WebChangeDeck(new List<WebCardData> { InSlot(spear, Loc.DECK_0), InSlot(sword, Loc.DECK_1) }));
		Assert.Equal(newHero._Number, WebCardData._HeroCard._Number);
		Assert.Equal(Loc.LIBRAY, oldHero._Location);
		Assert.Equal(new[] { spear, sword }, WebCardData.DeckList());
		Assert.Equal(Loc.LIBRAY, archer._Location);

		// the old hero's 150 exp takes the swordsman past its 100 to enchant 2 (cost 300);
		// the pair's second card awakens the first (cost 500); the archer sells for 100
		M2Web_Card.WebEnchantCard.CResult enchant = null;
		Action<M2Web_Card.WebEnchantCard.CResult> onEnchant = r => enchant = r;
		M2Web_Card.WebEnchantCard._EventSuccess += onEnchant;
		Send(new M2Web_Card.WebEnchantCard(sword, new List<WebCardData> { oldHero }), new M2Web_Card.WebClassUpCard(pair[0], pair[1]),
			new M2Web_Card.WebSellCard(new List<WebCardData> { archer }));
		M2Web_Card.WebEnchantCard._EventSuccess -= onEnchant;
		Assert.Equal(1, enchant._UpCount);
		// One level up, leaving 50 exp toward the next, which the result reports as a 0.25
		// fraction.
		Assert.Equal((11001001, 50L, 0.25f), (sword._TableIndex, sword._Exp, enchant._EndExpPer));
		Assert.Equal(12001100, pair[0]._TableIndex);
		// Seven cards, less the old hero spent on the enchant, pair[1] spent on the class-up and
		// the sold archer, leave four.
		Assert.Equal(new[] { newHero, sword, spear, pair[0] }.Select(c => c._Number).Order(), WebCardData._Datas.Keys.Select(k => (int)k).Order());
		Assert.Equal(10000 - 300 - 500 + 100, M2Web_User._Coin);

		// refused: selling the hero, enchanting with too little coin; the game keeps its cards
		server.Pages.Members[910001].Coin = 100;
		TestGame.Refused(new M2Web_Card.WebSellCard(new List<WebCardData> { WebCardData._HeroCard }));
		TestGame.Refused(new M2Web_Card.WebEnchantCard(sword, new List<WebCardData> { pair[0] }));
		Assert.Equal((4, 9300L), (WebCardData._Count, M2Web_User._Coin));
		Assert.Equal(11001001, sword._TableIndex);
	}
}
