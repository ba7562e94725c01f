using System.Linq;
using StubPlayer;
using StubServer;
using UnityEngine;
using Xunit;

public class ScenarioTests
{
	static void Do(params string[] lines) { foreach (string l in lines) Script.Do(l); }

	// A new member's town → scenario → area 1 → stage 1 → join → a helper → the battle by the buttons and a card → the result → the town.
	[Fact]
	public void StageOneIsWonFromTheTownAndCountsAsCleared()
	{
		using (GameServer server = TestGame.Player()) {
			TestGame.Member(server, 940001, "Helper");
			TestGame.IntoTown();
			Do("tap ScreenTown.btnGameStart", "tap UITownMenuStart.btnMode0.btnBG", "tap ScreenScenario.btnArea[0].btnBG",
				"tap UIWindowScenarioStageList.scrList[0].btnJoin", "tap UIWindowScenarioInfo.btnJoin",
				"tap UIPopupFriendList.scrFrinedList[0].btnBG", "tap UIPopupFriendList.btnStart", "tap", "tap");	// the begin event's two lines
			Assert.Equal("Helper", M2Web_User._HelpFriendData._NickName);
			Assert.Equal(GameManager.eGameState.INPLAY, GameManager._GameState);

			float x = GameManager._MainHero._PosX;
			Do("press UIControllButtonRight", "wait 30", "release UIControllButtonRight");
			Assert.True(GameManager._MainHero._PosX < x - 100, "the hero walks toward the enemy's side");
			int units = BaseAction._TARGET_LIST.Count;
			Do("drag UICardBase.m_CardUI._BTN UISummonZone", "tap UIControllButtonStop");
			BaseAction unit = BaseAction._TARGET_LIST[units];
			Assert.Equal(11001000, unit._CardIndex);

			bool struck = false;
			UIWindowScenarioResult result = ((MainLoopStageScenario)Object.FindObjectOfType(typeof(MainLoopStageScenario))).wndResult;
			Assert.True(EngineLoop.RunUntil(() => {
				struck |= unit._StateMachine.IsState(State_Attack._Name);
				return result.gameObject.activeSelf && !M2Web._IsConnect;
			}, 4000), "no result, game state " + GameManager._GameState);
			Assert.True(struck);
			Assert.Equal(GameManager.eGameState.VICTORY, GameManager._GameState);
			Assert.Equal(0, GameManager._EnemyBase._HP);
			Assert.Equal("Plains 1", result.txtTitle.Text);
			Assert.Equal(11002000, ((UICardContainer)result.scrCardList.GetItem(0))._Table.m_UniqueIndex);	// the stage's ClearCard

			Do("wait 30", "tap UIMessagePopup.btnOK_One", "tap UIWindowScenarioResult.btnOK");	// the result window up a moment, as the user sees it; the ticket message's OK
			Assert.Equal((int)SCENE.eScene.TOWN, Application.loadedLevel);
			Assert.Equal(ScreenTown._Name, ScreenManager._ScreenName);	// the town's tutorial goes on there
			Assert.Equal(1, M2Web_Scenario._ClearStageIndex);
			Assert.Contains(WebCardData._Datas.Values, c => c._TableIndex == 11002000);
			Assert.Equal("50%", Script.Resolve("ScreenScenario.btnArea[0].barProgress.Text"));	// one of area 1's two stages
			Assert.Null(EngineLoop.LastException);
		}
	}

	// The helper list's sort wheel turned to its second key: a tap closes it and the helpers stand highest level first.
	[Fact]
	public void TheHelperListSortsByTheKeyItsWheelStopsAt()
	{
		using (GameServer server = TestGame.Town()) {
			foreach (long no in new long[] { 940001, 940002 }) {
				server.Pages.Call("Auth/SessionReg_PC.php", new() { ["MemberNo"] = no, ["NickName"] = "H" + no });
				server.Pages.Call("Card/DefaultFirstCard.php", new() { ["MemberNo"] = no, ["SessionTicket"] = server.Pages.Members[no].SessionKey, ["DefaultCard"] = 1 });
			}
			server.Pages.Members[940002].Level = 5;
			Do("tap ScreenTown.btnGameStart", "tap UITownMenuStart.btnMode0.btnBG", "tap ScreenScenario.btnArea[0].btnBG",
				"tap UIWindowScenarioStageList.scrList[0].btnJoin", "tap UIWindowScenarioInfo.btnJoin",
				"tap UIPopupFriendList.btnSort", "scroll UIPopupSortFriend.scrList 1", "tap");
			UIScrollList list = UIPopupFriendList.instance.scrFrinedList;
			Assert.Equal(1, UIPopupSortFriend._SortIndex);
			Assert.Equal(new long[] { 940002, 940001 }, new[] { 0, 1 }.Select(i => ((UIArenaFriendListItem)list.GetItem(i))._Data._MemberNo));
		}
	}
}
