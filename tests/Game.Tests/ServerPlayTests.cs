using StubServer;
using UnityEngine;
using Xunit;

public class ServerPlayTests
{
	static GameServer Login(long no)
	{
		GameServer server = TestGame.Server();
		TestGame.Login(no);
		return server;
	}

	static void Run(M2Web.IWebData d)
	{
		TestGame.Send(d);
		Assert.Null(EngineLoop.LastException);
	}

	[Fact]
	public void ScenarioAndSpecialClearsPayOnceAndProgress()
	{
		using GameServer server = Login(910001);
		TestGame.LoadTables(server);	// the gift box names its stage presents
		M2Web_Scenario.WebRewardData got = null;
		M2Web_Scenario.WebSpecialClear.CResult special = null;
		// handlers are set, not added: a scene object of an earlier test may still listen
		M2Web_Scenario.WebStageClear._EventSuccess = d => got = d;
		M2Web_Scenario.WebSpecialClear._EventSuccess = d => special = d;
		try {
			TestGame.Refused(new M2Web_Scenario.WebStageClear(1));	// not started
			TestGame.Refused(new M2Web_Scenario.WebStageStart(2));	// stage 1 not cleared
			Run(new M2Web_Scenario.WebStageStart(1));
			Run(new M2Web_Scenario.WebStageClear(1));
			Assert.Equal(1, M2Web_Scenario._ClearStageIndex);
			Assert.False(got._Repeat);
			Assert.Equal((500, 50, 1), (got._Coin, got._Exp, got._Ticket));
			Assert.Equal((10500, 50, 2), (M2Web_User._Coin, M2Web_User._Exp, M2Web_User._Ticket));
			Run(new M2Web_Scenario.WebStageStart(1));
			Run(new M2Web_Scenario.WebStageClear(1));
			Assert.True(got._Repeat);
			Assert.Equal(10500, M2Web_User._Coin);

			Run(new M2Web_Scenario.WebSpecialList());
			TestGame.Refused(new M2Web_Scenario.WebSpecialStart(1, 102));	// 101 not cleared
			Run(new M2Web_Scenario.WebSpecialStart(1, 101));
			Assert.Equal(16, M2Web_User._BP);
			Run(new M2Web_Scenario.WebSpecialClear(1, 101));
			Assert.Equal(101, WebSpecialScenarioData._Datas[1]._ClearStage);
			Assert.Equal((11, 1000, 1, 0), (special._PresentTable, special._PresentValue, special._PresentCount, special._AllClearPresentTable));
			int box = special._RewardPresentTable;		// the first clear's reward box
			Assert.NotEqual(0, box);
			Run(new M2Web_Scenario.WebSpecialStart(1, 102));
			Run(new M2Web_Scenario.WebSpecialClear(1, 102));
			Assert.Equal(TableManager._SPECIAL_SCENARIO_GROUP.GetRow(1).m_AllClearPresentTable, special._AllClearPresentTable);
			Run(new M2Web_Scenario.WebSpecialStart(1, 101));
			Run(new M2Web_Scenario.WebSpecialClear(1, 101));
			Assert.True(special._Repeat);
			Assert.Equal((11, 0), (special._PresentTable, special._RewardPresentTable));
			// the gift box: three stage presents, the all-clear present and two reward boxes
			Run(new M2Web_Present.WebViewPresent());
			Assert.Equal(6, M2Web_Town._PresentCount);
			Assert.Contains(WebPresentData._Datas.Values, g => g._TableIndex == box);
		} finally {
			M2Web_Scenario.WebStageClear._EventSuccess = null;
			M2Web_Scenario.WebSpecialClear._EventSuccess = null;
		}
	}

	// A run with a helper pays at its end the points the helper list shows: a friend's 20 (a scenario stage), another
	// member's 5 (a battle stage); the end's UserInfo carries the total.
	[Fact]
	public void AHelpersPointsArePaidAtTheRunsEnd()
	{
		using GameServer server = Login(910002);
		Pages p = server.Pages;
		foreach (long no in new long[] { 910003, 910004 }) p.Call("Auth/SessionReg_PC.php", new() { ["MemberNo"] = no });
		Member ann = p.Members[910003];
		p.Call("Social/FriendRequest.php", new() { ["MemberNo"] = ann.No, ["SessionTicket"] = ann.SessionKey, ["RequestMemberNo"] = 910002L });
		Run(new M2Web_Social.WebFriendAgree(ann.No));
		M2Web_User._HelpFriendData._MemberNo = ann.No;
		Run(new M2Web_Scenario.WebStageStart(1));
		Run(new M2Web_Scenario.WebStageClear(1));
		Assert.Equal(120, M2Web_User._FriendPoint);
		M2Web_User._HelpFriendData._MemberNo = 910004;
		Run(new M2Web_Battle.WebBattleStart(1, 1, 0, 0));
		Run(new M2Web_Battle.WebWaveClear(1, 1, 0, 0));
		Assert.Equal(120, M2Web_User._FriendPoint);		// the stage goes on
		Run(new M2Web_Battle.WebWaveClear(1, 1, 0, 1));
		Assert.Equal(125, M2Web_User._FriendPoint);
	}
}
