using StubPlayer;
using StubServer;
using UnityEngine;
using Xunit;

public class TownTests
{
	static T Find<T>() where T : Object { return (T)Object.FindObjectOfType(typeof(T)); }

	// A user's tap, then frames until its requests are answered and transitions are over; no exception on the way.
	static void Tap(UIButton b)
	{
		b.Tap();
		Assert.True(EngineLoop.RunUntil(() => !M2Web._IsConnect, 600));
		EngineLoop.RunUntil(() => false, 30);
		Assert.Null(EngineLoop.LastException);
	}

	static void Visit(UIButton open, string screen, System.Func<UIButton> back)
	{
		Tap(open);
		Assert.Equal(screen, ScreenManager._ScreenName);
		Tap(back());
		Assert.Equal(ScreenTown._Name, ScreenManager._ScreenName);
	}

	// Gift box, potions, runes and special scenarios fill lists from prefab fields (README "Limits"); they are left out.
	[Fact]
	public void TownButtonsBringInTheirScreensAndPopupsAndComeBack()
	{
		using (GameServer server = TestGame.Player()) {
			TestGame.Member(server, 950001, "Back");
			PlayerPrefs.SetString("ID", "950001");	// the phone keeps the ID of a member who has played: no tutorial in the town
			Assert.True(Program.Run(3000, 0));
			var town = Find<ScreenTown>();
			Visit(town.btnShop, ScreenBoosterShop._Name, () => Find<ScreenBoosterShop>().btnReturn);
			Visit(town.btnDeck, ScreenDeck._Name, () => Find<ScreenDeck>().btnReturn);
			Tap(town.btnBoss);
			Assert.True(UIPopupBoss.instance.gameObject.activeSelf);
			Assert.NotEqual("", UIPopupBoss.instance.txtBossName.Text);
			Tap(UIPopupBoss.instance.btnClose);
			Tap(town.btnFriend);
			Assert.True(UIPopupCommunity.instance.gameObject.activeSelf);
			Tap(UIPopupCommunity.instance.btnReturn);
			Assert.False(UIPopupBoss.instance.gameObject.activeSelf || UIPopupCommunity.instance.gameObject.activeSelf);
			Tap(town.btnGameStart);
			var menu = Find<UITownMenuStart>();
			Visit(menu.btnMode0.btnBG, ScreenScenario._Name, () => Find<ScreenScenario>().btnReturn);
			Tap(town.btnGameStart);
			Visit(menu.btnMode2.btnBG, ScreenBattle._Name, () => Find<ScreenBattle>().btnReturn);
			Tap(town.btnGameStart);
			Visit(menu.btnMode3.btnBG, ScreenArena._Name, () => Find<ScreenArena>().btnReturn);
			Tap(town.btnGameStart);
			Assert.True(menu.gameObject.activeSelf);
			Tap(menu.btnClose);
			Assert.False(menu.gameObject.activeSelf);
		}
	}
}
