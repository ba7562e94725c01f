/*
 * Checks, for a member who has been through the tutorial, that each of the town's buttons brings
 * in its screen or popup and that its way back returns to the town. It also checks that the main
 * menu's FAQ, the potion popup and the rune screen list what the tables and the member's data
 * hold. Each test starts its own server through TestGame.Town and drives the game only by taps,
 * which run frames until every request is answered.
 */
using StubPlayer;
using StubServer;
using UnityEngine;
using Xunit;
using static TestGame;

public class TownTests
{
	/// <summary>
	/// Asserts the screen name on both sides of the round trip. back is called only after the open
	/// tap, so the screen whose return button it finds is the one just shown.
	/// </summary>
	static void Visit(UIButton open, string screen, System.Func<UIButton> back)
	{
		Tap(open);
		Assert.Equal(screen, ScreenManager._ScreenName);
		Tap(back());
		Assert.Equal(ScreenTown._Name, ScreenManager._ScreenName);
	}

	[Fact]
	public void TownButtonsBringInTheirScreensAndPopupsAndComeBack()
	{
		using (GameServer server = TestGame.Town()) {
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
			// The start menu found here is kept for the later visits, so each game mode's visit
			// starts with another tap on btnGameStart to show it again.
			var menu = Find<UITownMenuStart>();
			Visit(menu.btnMode0.btnBG, ScreenScenario._Name, () => Find<ScreenScenario>().btnReturn);
			Tap(town.btnGameStart);
			Visit(menu.btnMode2.btnBG, ScreenBattle._Name, () => Find<ScreenBattle>().btnReturn);
			Tap(town.btnGameStart);
			Visit(menu.btnMode3.btnBG, ScreenArena._Name, () => Find<ScreenArena>().btnReturn);
			Tap(town.btnGameStart);
			// With no mode picked, the menu's close button hides it without leaving the town.
			Assert.True(menu.gameObject.activeSelf);
			Tap(menu.btnClose);
			Assert.False(menu.gameObject.activeSelf);
		}
	}

	// The menu's buttons, the potion popup's and the rune screen's list items come from the screens' inspector data.
	[Fact]
	public void MenuPotionAndRuneButtonsOpenWithTheirItems()
	{
		using (GameServer server = TestGame.Town()) {
			var town = Find<ScreenTown>();
			Tap(Find<UIGlobalInfo>().btnReturn);
			UIPopupMainMenu menu = UIPopupMainMenu.instance;
			Assert.True(menu.gameObject.activeSelf);
			// Index 8 of the main menu's buttons opens the FAQ popup, as the assertions that
			// follow show.
			Tap(menu.btnMenu[8]);
			UIScrollList faq = UIPopupFAQ.instance.scrList;
			Assert.Equal(TableManager._FAQ.m_Data.Count, faq.Count);
			// The first list item is checked against the table's row with key 1.
			Assert.Equal(TableManager._FAQ.m_Data[1].m_Title, ((UIFAQItem)faq.GetItem(0)).txtTitle.Text);
			Tap(UIPopupFAQ.instance.btnClose);
			Tap(menu.btnReturn);
			Assert.False(menu.gameObject.activeSelf);

			Tap(town.btnPotion);
			UIScrollList potions = UIPopupInventory.instance.scrItemList;
			Assert.Equal(5, potions.Count);	// the package, then HP, SP, cool time and BP
			Assert.IsType<UIPackageItem>(potions.GetItem(0));
			Assert.Equal("X" + M2Web_User._Potion_HP, ((UIPotionCountListItem)potions.GetItem(1)).txtCount.Text);
			Tap(UIPopupInventory.instance.btnClose);

			TestGame.Send(new M2Web_Order.WebOrder(TableManager._BILLING.GetRow(6)));	// a rune box, bought for coin
			Tap(town.btnRune);
			Assert.Equal(ScreenRune._Name, ScreenManager._ScreenName);
			UIScrollList runes = Find<UIRuneInven>().scrInven;
			// The count is checked to be non-zero first, so the equality below can't pass on two
			// empty lists.
			Assert.NotEqual(0, runes.Count);
			Assert.Equal(WebRuneData._Datas.Count, runes.Count);
			Assert.Contains(((UIRuneInvenListItem)runes.GetItem(0))._RuneData, WebRuneData._Datas.Values);
		}
	}
}
