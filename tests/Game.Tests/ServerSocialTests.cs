/*
 * Exercises the friend, notice, invite and medal requests as the game sends them, while other
 * players act by calling the server's pages directly. LogIn signs in Me through the game's login
 * request and gives it the tutorial's first card. Player registers another member, and Act posts
 * one page with that member's session ticket, asserting a ReturnCode of 1. The two Send helpers
 * hook a request's static success event, send, run until it fires and unhook; the generic one
 * returns the value the event passed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using StubServer;
using UnityEngine;
using Xunit;

public class ServerSocialTests
{
	const long Me = 910001;

	// The server in-process, and the game logged in as Me through its own login request, with the tutorial's first card.
	static GameServer LogIn()
	{
		GameServer server = TestGame.Server();
		TestGame.Login(Me, "Meiko");
		TestGame.Send(new M2Web_Card.WebDefaultFirstCard());
		return server;
	}

	// Another player, acting on the server directly.
	static Member Player(GameServer s, long no, string nick)
	{
		s.Pages.Call("Auth/SessionReg_PC.php", new() { ["MemberNo"] = no, ["NickName"] = nick });
		return s.Pages.Members[no];
	}

	static void Act(GameServer s, Member o, string page, string key, long v) =>
		Assert.Equal(1, s.Pages.Call(page, new() { ["MemberNo"] = o.No, ["SessionTicket"] = o.SessionKey, [key] = v })["ReturnCode"]);

	/// <summary>
	/// The event is taken by ref because delegates are immutable: += on a plain parameter would add
	/// the handler to a copy, and the request's own static event would never call it.
	/// </summary>
	static void Send(M2Web.IWebData req, ref Action ev)
	{
		bool done = false;
		Action h = () => done = true;
		ev += h;
		M2Web.SendData(req);
		bool ok = EngineLoop.RunUntil(() => done, 600);
		// The handler comes off before the assert, so a timed-out request doesn't leave it on the
		// shared event.
		ev -= h;
		Assert.True(ok, req.URL());
	}

	static T Send<T>(M2Web.IWebData req, ref Action<T> ev)
	{
		// got stays default until the event fires; on a timeout the assert below fails before that
		// default could be returned.
		T got = default;
		bool done = false;
		Action<T> h = v => { got = v; done = true; };
		ev += h;
		M2Web.SendData(req);
		bool ok = EngineLoop.RunUntil(() => done, 600);
		ev -= h;
		Assert.True(ok, req.URL());
		return got;
	}

	[Fact]
	public void FriendRequestsAgreeDenyCancelRemove()
	{
		using GameServer server = LogIn();
		Member bo = Player(server, 910002, "Bora"), cy = Player(server, 910003, "Cyan"), di = Player(server, 910004, "Dion");
		var found = Send(new M2Web_Social.WebSearchFriend("bor", 1), ref M2Web_Social.WebSearchFriend._EventSuccess);
		Assert.Equal(910002, found._FriendList.Single()._MemberNo);
		// Bora is matched by the search for bor but not yet asked, hence NONE.
		Assert.Equal(M2Web_Social.CFriendData.eFriendState.NONE, found._FriendList[0]._FriendStatus);

		Send(new M2Web_Social.WebFriendRequest(bo.No), ref M2Web_Social.WebFriendRequest._EventSuccess);
		var asked = Send(new M2Web_Social.WebFriendList_Request(1), ref M2Web_Social.WebFriendList_Request._EventSuccess);
		Assert.Equal(M2Web_Social.CFriendData.eFriendState.REQUEST, asked._FriendList.Single()._FriendStatus);
		// Cancel's event passes the member number cancelled, and after it the sent-request list is
		// empty again.
		Assert.Equal(bo.No, Send(new M2Web_Social.WebFriendCancel(bo.No), ref M2Web_Social.WebFriendCancel._EventSuccess));
		Assert.Empty(Send(new M2Web_Social.WebFriendList_Request(1), ref M2Web_Social.WebFriendList_Request._EventSuccess)._FriendList);
		Send(new M2Web_Social.WebFriendRequest(bo.No), ref M2Web_Social.WebFriendRequest._EventSuccess);
		// Asked again, Bora agrees from her side, so she becomes a friend without the game sending
		// anything more.
		Act(server, bo, "Social/FriendAgree.php", "AgreeMemberNo", Me);

		// two ask me: the badge counts them, agree and deny each take one off
		Act(server, cy, "Social/FriendRequest.php", "RequestMemberNo", Me);
		Act(server, di, "Social/FriendRequest.php", "RequestMemberNo", Me);
		var replies = Send(new M2Web_Social.WebFriendList_Reply(1), ref M2Web_Social.WebFriendList_Reply._EventSuccess);
		Assert.Equal(2, replies._FriendCount);
		// The town badge follows the received-request list: 2 now, and 0 once Cyan is agreed and
		// Dion denied.
		Assert.Equal(2, M2Web_Town._FriendRequestCount);
		Assert.Equal(cy.No, Send(new M2Web_Social.WebFriendAgree(cy.No), ref M2Web_Social.WebFriendAgree._EventSuccess));
		Assert.Equal(di.No, Send(new M2Web_Social.WebFriendDeny(di.No), ref M2Web_Social.WebFriendDeny._EventSuccess));
		Assert.Equal(0, M2Web_Town._FriendRequestCount);

		Send(new M2Web_Social.WebFriendList(), ref M2Web_Social.WebFriendList._EventSuccess);
		Assert.Equal(new[] { bo.No, cy.No }, M2Web_Social._FriendDataList.Select(f => f._MemberNo).OrderBy(n => n));
		Assert.All(M2Web_Social._FriendDataList, f => Assert.Equal(M2Web_Social.CFriendData.eFriendState.FRIEND, f._FriendStatus));
		Send(new M2Web_Social.WebRecommendFriend(), ref M2Web_Social.WebRecommendFriend._EventSuccess);
		// Dion, denied and not a friend, is the only member recommended; Bora and Cyan are friends
		// already.
		Assert.Equal(di.No, M2Web_Social._RecommendList.Single()._MemberNo);

		Assert.Equal(bo.No, Send(new M2Web_Social.WebFriendRemove(bo.No), ref M2Web_Social.WebFriendRemove._EventSuccess));
		Send(new M2Web_Social.WebFriendList(), ref M2Web_Social.WebFriendList._EventSuccess);
		Assert.Equal(cy.No, M2Web_Social._FriendDataList.Single()._MemberNo);
		// agreeing with nobody's request is refused with a message, not a success
		bool agreed = false;
		Action<long> onAgree = id => agreed = true;
		M2Web_Social.WebFriendAgree._EventSuccess += onAgree;
		// Dion's request was denied, so there is nothing left to agree with.
		TestGame.Refused(new M2Web_Social.WebFriendAgree(di.No));
		M2Web_Social.WebFriendAgree._EventSuccess -= onAgree;
		Assert.False(agreed);
	}

	[Fact]
	public void NoticesInvitesAndMedalRanking()
	{
		using GameServer server = LogIn();
		Member me = server.Pages.Members[Me], bo = Player(server, 910002, "Bora");
		server.Pages.Notices.Clear();	// the test's own notices in place of data/Notice.json's
		server.Pages.Notices.Add(new Pages.Notice(1, "Maintenance", DateTime.Today, "Down at 3"));
		server.Pages.Notices.Add(new Pages.Notice(2, "Event", DateTime.Today, "Boss week"));
		Send(new M2Web_Town.WebTownNoticeList(), ref M2Web_Town.WebTownNoticeList._EventSuccess);
		Assert.Equal(2, M2Web_Town._NoticeList.Count);
		Assert.Equal(2, Send(new M2Web_Town.WebTownNoticeView(2), ref M2Web_Town.WebTownNoticeView._EventSuccess));
		// _NoticeList is indexed by notice number: with only two notices, index 2 works because
		// the key is the number, not a position.
		Assert.Equal("Boss week", M2Web_Town._NoticeList[2]._Memo);
		Send(new M2Web_Town.WebTownNoticeList(), ref M2Web_Town.WebTownNoticeList._EventSuccess);
		Assert.True(M2Web_Town._NoticeList[2]._Read);
		// Viewing marks only the viewed notice read, as the reloaded list shows.
		Assert.False(M2Web_Town._NoticeList[1]._Read);

		Send(new M2Web_Social.WebMobageInvite(new List<string> { "55-1", "x", "56" }), ref M2Web_Social.WebMobageInvite._EventSuccess);
		Send(new M2Web_Social.WebMobageInviteCount(), ref M2Web_Social.WebMobageInviteCount._EventSuccess);
		// The count reported afterward is 2, not the three ids sent.
		Assert.Equal(2, M2Web_Social._MobageInviteCount);
		Send(new M2Web_Social.WebSNSLink(2), ref M2Web_Social.WebSNSLink._EventSuccess);

		me.Medal = 12;
		bo.Medal = 40;
		var rank = Send(new M2Web_Medal.WebGetMedalRank(), ref M2Web_Medal.WebGetMedalRank._EventSuccess);
		// Ranks follow the medals set on the server's members, highest first: Bora's 40 ranks 1
		// and Me's 12 ranks 2. Me is cast because the tuple compares ints.
		Assert.Equal(new[] { (910002, 1, 40), ((int)Me, 2, 12) }, rank.Select(x => (x._MemberNo, x._Rank, x._Medal)));
		// the boss reward lists name presents the game shows
		TestGame.LoadTables(server);
		var medal = Send(new M2Web_Medal.WebGetMedalRewardList(), ref M2Web_Medal.WebGetMedalRewardList._EventSuccess);
		var ranks = Send(new M2Web_Medal.WebGetRankRewardList(), ref M2Web_Medal.WebGetRankRewardList._EventSuccess);
		Assert.All(medal.Select(x => x._ItemIndex).Concat(ranks.Select(x => x._ItemIndex)), i => Assert.NotEmpty(M2String.ToName(TableManager._PRESENT.GetRow(i))));
	}
}
