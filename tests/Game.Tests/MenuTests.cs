using System;
using System.Linq;
using StubPlayer;
using StubServer;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;
using static TestGame;

// The town's menus by taps: the main menu and the info bar, notices, friends between two members, the login bonus, quit.
public class MenuTests
{
	const long Ann = 950001, Bob = 950002;

	static void Key(KeyCode k) { Input.FeedKey(k); Settle(); }
	static void Type(string text) { Assert.True(TouchScreenKeyboard.FeedText(text)); Settle(); }

	static string Message() { return UIMessageBox._IsSafeShow ? UIMessageBox.instance.txtMessage.Text : null; }
	static string Msg(string key) { return TableManager._MESSAGEBOX.GetRow(key).m_MessageJp; }

	/// <summary>The member's install on this phone (its debug login id in PlayerPrefs) boots into the town again; the
	/// first time, its first card comes from the tutorial's request. A new process starts with no recommended list.</summary>
	static void Boot(long no, bool first = false)
	{
		if (first) {
			TestGame.Login(no);
			TestGame.Send(new M2Web_Card.WebDefaultFirstCard());
		}
		TestGame.Reset();
		M2Web_Social._RecommendList.Clear();
		PlayerPrefs.SetString("ID", no.ToString());
		Assert.True(Program.Run(3000, 0), "the town was not reached");
	}

	[Fact]
	public void MainMenuButtonsOpenTheirPopupsAndComeBackAndTheInfoBarShowsMyInfoButNoPurchase()
	{
		using (GameServer server = TestGame.Town(Ann)) {
			var bar = Find<UIGlobalInfo>();
			Tap(bar.btnReturn);
			UIPopupMainMenu menu = UIPopupMainMenu.instance;
			// a shown button of the menu opens its popup, whose close button comes back to the menu
			void Visit(int i, Func<MonoBehaviour> popup, Func<UIButton> close, Action inside = null)
			{
				Tap(menu.btnMenu[i]);
				Assert.True(popup().gameObject.activeSelf);
				inside?.Invoke();
				Tap(close());
				Assert.False(popup().gameObject.activeSelf);
			}
			Visit(0, () => UIPopupNotice.instance, () => UIPopupNotice.instance.btnClose);
			Visit(3, () => UIPopupCommunity.instance, () => UIPopupCommunity.instance.btnReturn, () => Assert.Equal("0 / 30", UIPopupCommunity.instance.txtCount.Text));
			// the album's tab 3 (Rare 3000-3999, the hero's grade) counts the cards met among its own
			Visit(5, () => UIPopupAlbum.instance, () => UIPopupAlbum.instance.btnReturn, () => {
				Tap(UIPopupAlbum.instance.btnTab[3]);
				var tab = TableManager._ALBUM.m_Data.Values.Where(a => TableManager._CARD.GetRow(a.m_CardIndex).m_Rare / 1000 == 3).ToList();
				int all = tab.Count, met = tab.Count(a => WebCardData._Datas.Values.Any(c => c._TableIndex == a.m_CardIndex));
				Assert.NotEqual(0, met);
				Assert.Equal(met + "/" + all + "(" + met * 100 / all + "%)", UIPopupAlbum.instance.txtCount.Text);
			});
			Visit(7, () => UIPopupSerialCode.instance, () => UIPopupSerialCode.instance.btnClose);
			Visit(8, () => UIPopupFAQ.instance, () => UIPopupFAQ.instance.btnClose, () => {
				var faq = (UIFAQItem)UIPopupFAQ.instance.scrList.GetItem(1);
				Tap(faq.btnBG);
				Assert.Equal((TableManager._FAQ.m_Data[2].m_Title, TableManager._FAQ.m_Data[2].m_Message), (faq.txtTitle.Text, faq.txtContent.Text));
			});
			Visit(10, () => UIPopupOption.instance, () => UIPopupOption.instance.btnReturn);
			Tap(menu.btnMenu[11]);	// about: a page outside the game
			Assert.True(menu.gameObject.activeSelf);
			Tap(menu.btnReturn);
			Assert.False(menu.gameObject.activeSelf);

			Tap(bar.btnEdit);
			Assert.Equal((Ann.ToString(), "T" + Ann % 100000), (UIPopupMyInfo.instance.txtUID.Text, UIPopupMyInfo.instance.txtNickName.Text));
			Tap(UIPopupMyInfo.instance.btnOK);
			// a development build stops at the check: no purchase window
			Tap(bar.btnCash);
			Assert.Null(Find<UIPopupPurchase>());
		}
	}

	[Fact]
	public void TheServersNoticesShowAtLoginInTheTownAndInTheList()
	{
		using (GameServer server = TestGame.Town(Ann)) {
			server.Pages.Notices.Clear();	// the test's own notices in place of data/Notice.json's
			server.Pages.Notices.Add(new Pages.Notice(1, "Welcome", DateTime.Today.AddDays(-3), "Read the FAQ."));
			server.Pages.Notices.Add(new Pages.Notice(2, "Maintenance", DateTime.Today, "Down at three."));
			server.Pages.WeekNotice = "Boss week";
			server.Pages.NoticeImage = server.BaseUrl + "Patch/Notice/boss.png";
			server.Pages.Flash = new Pages.LoginNotice("Thanks for playing", 3, 2);
			Boot(Ann);
			Assert.Equal("Thanks for playing", Find<UIInformationNoti>().txtInfo.Text);
			Assert.Equal("Boss week", Find<UITownMain>().txtRollingText.Text);
			Assert.True(UIPopupNoticeImage._IsSafeShow);
			Assert.Null(Find<UIPopupNotice>());	// the image comes first

			// a tap closes the image; the new notices open, the newest one read
			Tap();
			Assert.False(UIPopupNoticeImage._IsSafeShow);
			UIScrollList list = Find<UIPopupNotice>().scrList;
			UINoticeItem newest = (UINoticeItem)list.GetItem(0), older = (UINoticeItem)list.GetItem(1);
			Assert.Equal(("Maintenance", "Down at three."), (newest.txtTitle.Text, newest.txtContent.Text));
			Assert.NotEqual("Welcome", older.txtTitle.Text);	// marked new
			Tap(older.btnBG);
			Assert.Equal(("Welcome", "Read the FAQ."), (older.txtTitle.Text, older.txtContent.Text));
			Assert.Equal("", newest.txtContent.Text);
			Tap(UIPopupNotice.instance.btnClose);
		}
	}

	[Fact]
	public void TwoMembersFindAskAgreeCancelDenyAndRemoveEachOtherAndPickAFriendsHero()
	{
		using (GameServer server = TestGame.Town(Ann)) {
			Boot(Bob, true);
			int bobHero = WebCardData._Datas.Values.Single(c => c._Location == WebCardData.eLocation.HERO)._TableIndex;
			Tap(Find<ScreenTown>().btnFriend);
			UIPopupCommunity pop = UIPopupCommunity.instance;
			Func<int, UIFriendListItem> item = i => (UIFriendListItem)pop.scrFirendList.GetItem(i);
			Tap(pop.btnTab[(int)UIPopupCommunity.eTab.SEARCH]);
			Assert.Equal(Ann, item(0)._Data._MemberNo);	// recommended

			// searching: an empty field, an id nobody has, then Ann's id; asking her
			Tap(pop.btnSearch);
			Assert.Equal(Msg("MSG_FRIEND_SEARCH_ERROR_LENGTH"), Message());
			Tap(pop.imgSearchField);
			Type("4242424242");
			Tap(pop.btnSearch);
			Assert.Equal(0, pop.scrFirendList.Count);
			Assert.NotEqual(Msg("MSG_FRIEND_SEARCH_ERROR_LENGTH"), Message());
			Type(Ann.ToString());
			Tap(pop.btnSearch);
			Assert.Equal(Ann, item(0)._Data._MemberNo);
			Tap(item(0).btnAddFriend);
			Assert.Equal(Msg("MSG_FRIEND_REQUEST_SUCCESS"), Message());

			// Ann sees the request, agrees, and has Bob as friend and helper
			Boot(Ann);
			var town = Find<ScreenTown>();
			Assert.Equal("1", town.imgNewFriend.Text);
			Tap(town.btnFriend);	// opens on the requests received
			pop = UIPopupCommunity.instance;
			Assert.Equal(Bob, item(0)._Data._MemberNo);
			Tap(item(0).btnAccept);
			Assert.Equal((Msg("MSG_FRIEND_AGREE_SUCCESS"), 0), (Message(), pop.scrFirendList.Count));
			Tap(pop.btnTab[(int)UIPopupCommunity.eTab.INFO]);
			Assert.Equal(("1 / 30", Bob), (pop.txtCount.Text, item(0)._Data._MemberNo));
			Tap(pop.btnReturn);
			Tap(town.btnGameStart);
			Tap(Find<UITownMenuStart>().btnMode3.btnBG);
			Tap(Find<ScreenArena>().btnNormalJoin);
			UIPopupFriendList pick = UIPopupFriendList.instance;
			var helper = (UIArenaFriendListItem)pick.scrFrinedList.GetItem(0);
			Assert.Equal(("1 / 30", 1, bobHero), (pick.txtFriedCount.Text, pick.scrFrinedList.Count, helper._Data._HeroCard));
			Assert.EndsWith(M2String.To(TableManager._CARD.GetRow(bobHero).m_Name), helper.txtHeroName.Text);
			Tap(pick.btnSort);
			Tap();
			Assert.False(UIPopupSortFriend.instance.gameObject.activeSelf);
			Assert.Equal(bobHero, ((UIArenaFriendListItem)pick.scrFrinedList.GetItem(0))._Data._HeroCard);
			Tap(pick.btnClose);
			Tap(Find<ScreenArena>().btnReturn);

			// Ann removes Bob, asks again and takes it back, then asks once more
			Tap(town.btnFriend);
			Tap(item(0).btnDelete);
			Tap(UIMessageBoxCommunty.instance.btnYes);
			Assert.Equal((Msg("MSG_FRIEND_REMOVE_SUCCESS"), 0), (Message(), pop.scrFirendList.Count));
			Tap(pop.btnTab[(int)UIPopupCommunity.eTab.SEARCH]);
			Tap(pop.imgSearchField);
			Type(Bob.ToString());
			Tap(pop.btnSearch);
			Tap(item(0).btnAddFriend);
			Tap(pop.btnTab[(int)UIPopupCommunity.eTab.REQUEST]);
			Tap(pop.btnTabSend);
			Assert.Equal(Bob, item(0)._Data._MemberNo);
			Tap(item(0).btnRequestCancel);
			Assert.Equal((Msg("MSG_FRIEND_CANCEL_SUCCESS"), 0), (Message(), pop.scrFirendList.Count));
			Tap(pop.btnTab[(int)UIPopupCommunity.eTab.SEARCH]);
			Tap(pop.btnSearch);
			Tap(item(0).btnAddFriend);

			// Bob, with a request, comes to the requests received: denies it and has no friend
			Boot(Bob);
			Tap(Find<ScreenTown>().btnFriend);
			pop = UIPopupCommunity.instance;
			Assert.Equal(Ann, item(0)._Data._MemberNo);
			Tap(item(0).btnReject);
			Assert.Equal((Msg("MSG_FRIEND_DEND_SUCCESS"), 0), (Message(), pop.scrFirendList.Count));
			Tap(pop.btnTab[(int)UIPopupCommunity.eTab.INFO]);
			Assert.Equal(("0 / 30", 0), (pop.txtCount.Text, pop.scrFirendList.Count));
		}
	}

	[Fact]
	public void TheFirstTownOfADayShowsTheLoginBonusAndTheNextEntryNot()
	{
		using (GameServer server = TestGame.Town(Ann)) {
			Assert.True(EngineLoop.RunUntil(() => UIPopupLogInEvent._IsSafeShow, 600));
			Settle();
			Assert.Equal(1, M2Web_Event._UserLoginDay);
			var today = TableManager._LOGIN_EVENT.m_Data.Values.Single(r => r.m_Month_set == DateTime.Now.Month && r.m_Day_set == 1);
			var slot = Object.FindObjectsOfType(typeof(UILoginEventSlot)).Cast<UILoginEventSlot>().Single(s => s.txtIndex.Text == "1");
			Assert.Equal(M2String.ToName(TableManager._PRESENT.GetRow(today.m_PresentID)), slot.txtName.Text);
			Tap();	// past the calendar's picture, the stamp and the gift message
			EngineLoop.RunUntil(() => UIMessageBox._IsSafeShow, 600);
			Assert.Equal(Msg("MSG_LOGIN_EVENT_GIFT"), Message());

			Boot(Ann);
			Settle();
			Assert.False(UIPopupLogInEvent._IsSafeShow);

			// the server's date moves on a day: the next town shows the board again, one stamp more
			var days = server.Pages.Members[Ann].LoginEventDays;
			days.Remove(DateTime.Today);
			days.Add(DateTime.Today.AddDays(-1));
			Boot(Ann);
			Assert.True(EngineLoop.RunUntil(() => UIPopupLogInEvent._IsSafeShow, 600));
			Assert.Equal(DateTime.Today.Day > 1 ? 2 : 1, M2Web_Event._UserLoginDay);
		}
	}

	[Fact]
	public void TheBackKeyInTheTownAsksToQuitNoStaysYesQuits()
	{
		using (GameServer server = TestGame.Town()) {
			Key(KeyCode.Escape);
			Assert.Null(Find<UIPopupPurchase>());
			UIMessagePopup ask = UIMessagePopup.instance;
			Assert.Equal((M2String.To("POPUP_TITLE_GAME_EXIT"), M2String.To("POPUP_MESSAGE_GAME_EXIT")), (ask.txtTitle.Text, ask.txtMessage.Text));
			Tap(ask.btnNo);
			Assert.False(ask.gameObject.activeSelf);
			Assert.True(Program.InTown());
			Key(KeyCode.Escape);
			Assert.True(ask.gameObject.activeSelf);
			ask.btnYes.Tap();
			Assert.True(EngineLoop.RunUntil(() => EngineLoop.QuitRequested, 600));
			Assert.Equal("finalsplash", Application.loadedLevelName);
		}
	}
}
