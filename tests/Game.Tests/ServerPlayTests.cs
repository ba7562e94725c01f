using System.Collections.Generic;
using StubServer;
using UnityEngine;
using Xunit;

public class ServerPlayTests
{
	sealed class ArenaRun : ArenaWaveManager
	{
		public static void Set(int rank, int score) { _Rank = rank; _Score_Monster = score; _Score_Boss = 0; _Score_Time = 0; }
	}

	static GameServer Login(long no)
	{
		GameServer server = TestGame.Server();
		TestGame.Login(no);
		return server;
	}

	static Member Other(GameServer server, long no, bool friend)
	{
		server.Pages.Call("Auth/SessionReg_PC.php", new() { ["MemberNo"] = no, ["NickName"] = "Helper" });
		if (friend) server.Pages.Members[no].Friends[M2Web._MemberNo] = server.Pages.Members[M2Web._MemberNo].Friends[no] = "A";
		return server.Pages.Members[no];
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

	[Fact]
	public void BattleWavesFindABossThatIsFoughtAndRewarded()
	{
		using GameServer server = Login(910002);
		Member friend = Other(server, 910003, true);
		var waves = new List<M2Web_Battle.CRewardData>();
		var bosses = new List<WebBossData>();
		M2Web_Boss.WebBossList.CResult list = null;
		M2Web_Boss.WebStartBossWar.CResult start = null;
		M2Web_Boss.WebEndBossWar.CResult end = null;
		WebCardData[] prize = null;
		M2Web_Boss.WebBossBattleLog.CResult[] log = null;
		int hp = -1;
		M2Web_Battle.WebWaveClear._EventSuccess = waves.Add;
		M2Web_Boss.WebBossList._EventSuccess = (r, l) => { list = r; bosses = l; };
		M2Web_Boss.WebStartBossWar._EventSuccess = r => start = r;
		M2Web_Boss.WebEndBossWar._EventSuccess = r => end = r;
		M2Web_Boss.WebRewardBossWarAll._EventSuccess = r => prize = r;
		M2Web_Boss.WebBossBattleLog._EventSuccess = r => log = r;
		M2Web_Boss.WebSendDamage._EventSuccess = M2Web_Boss.WebSyncHP._EventSuccess = h => hp = h;
		try {
			M2Web_User._HelpFriendData._MemberNo = friend.No;
			Run(new M2Web_Battle.WebBattleStart(1, 2, 1, 0));
			Assert.Equal("Helper", M2Web_User._HelpFriendData._NickName);
			Assert.Equal(18, M2Web_User._BP);
			TestGame.Refused(new M2Web_Battle.WebWaveClear(1, 2, 1, 1));	// wave 0 is on
			for (int w = 0; w < 3; ++w)
				Run(new M2Web_Battle.WebWaveClear(1, 2, 1, w));
			Assert.Equal(new[] { false, false, true }, waves.ConvertAll(r => r._Clear));
			Assert.Equal(new[] { false, false, true }, waves.ConvertAll(r => r._Warning));
			Assert.Equal(2, waves[1]._NextWave);
			Assert.All(waves, r => Assert.True(WebCardData._Datas.ContainsKey(r._Card[0]._Number)));
			Assert.Equal(10300, M2Web_User._Coin);
			Assert.Equal(60, M2Web_User._Exp);
			Assert.True(WebBattleData.IsClear(2));
			Assert.NotEqual(0, waves[2]._RewardPresentTable);

			M2Web_Town._EnableBoss = false;
			Run(new M2Web_Town.WebTownNotifyInfo(false));
			Assert.True(M2Web_Town._EnableBoss);
			Run(new M2Web_Boss.WebBossList());
			WebBossData boss = Assert.Single(bosses);
			Assert.True(boss._IsMyBoss && boss._PlayFlag);
			Assert.Equal((10000, 5L), (boss._BossCurrHP, boss._BPCost));
			// the friend's game lists my boss once I call for help
			TestGame.Login(friend.No);
			Run(new M2Web_Boss.WebBossList());
			Assert.Empty(bosses);
			TestGame.Login(910002);
			Run(new M2Web_Boss.WebBossFriendPush());
			TestGame.Login(friend.No);
			Run(new M2Web_Boss.WebBossList());
			Assert.Single(bosses);
			TestGame.Login(910002);

			M2Web_User._HelpFriendData._MemberNo = friend.No;
			TestGame.Refused(new M2Web_Boss.WebStartBossWar(boss));	// the helper rests
			M2Web_User._HelpFriendData.Empty();
			Run(new M2Web_Boss.WebStartBossWar(boss));
			Assert.Equal((10000, 1, 1), (start._CurrHP, start._Rank, start._WarCount));
			Run(new M2Web_Boss.WebSendDamage(boss._BossWarIndex, 4000));
			Assert.Equal(6000, hp);
			Run(new M2Web_Boss.WebEndBossWar(boss._BossWarIndex, 7000));
			Assert.True(end._BossDeadFlag);
			Assert.Equal((0, 10000), (end._BossCurrHP, end._Score));
			Run(new M2Web_Boss.WebSyncHP(boss._BossWarIndex));
			Assert.Equal(0, hp);
			TestGame.Refused(new M2Web_Boss.WebStartBossWar(boss));	// the boss is dead

			Run(new M2Web_Boss.WebBossList());
			Assert.True(list._RewardFlag);
			Assert.Equal(WebBossData.eReward.GET, bosses[0]._Reward);
			Run(new M2Web_Boss.WebRewardBossWarAll());
			Assert.NotEmpty(prize);
			Assert.All(prize, c => Assert.True(WebCardData._Datas.ContainsKey(c._Number)));
			Run(new M2Web_Boss.WebBossList());
			Assert.Equal((WebBossData.eReward.GOTTEN, 1, 1), (bosses[0]._Reward, list._MedalNum, list._MedalRank));
			Assert.False(M2Web_Town._EnableBoss);
			Run(new M2Web_Boss.WebBossBattleLog(boss));
			Assert.True(Assert.Single(log)._Lucky);
			Assert.Equal(10000, log[0]._Score);
		} finally {
			M2Web_Battle.WebWaveClear._EventSuccess = null;
			M2Web_Boss.WebBossList._EventSuccess = null;
			M2Web_Boss.WebStartBossWar._EventSuccess = null;
			M2Web_Boss.WebEndBossWar._EventSuccess = null;
			M2Web_Boss.WebRewardBossWarAll._EventSuccess = null;
			M2Web_Boss.WebBossBattleLog._EventSuccess = null;
			M2Web_Boss.WebSendDamage._EventSuccess = M2Web_Boss.WebSyncHP._EventSuccess = null;
		}
	}

	[Fact]
	public void ArenaRunPaysClearedWavesAndTheHelperRests()
	{
		using GameServer server = Login(910004);
		Other(server, 910005, false);
		M2Web_Arena.WebFriendHeroList.CResult[] heroes = null;
		M2Web_Arena.WebEndArena.CResult end = null;
		M2Web_Arena.WebFriendHeroList._EventSuccess = h => heroes = h;
		M2Web_Arena.WebEndArena._EventSuccess = r => end = r;
		try {
			Run(new M2Web_Arena.WebFriendHeroList());
			var hero = Assert.Single(heroes);
			Assert.True(hero._Enabled && !hero._IsFriend && hero._MemberNo == 910005);
			TestGame.Refused(new M2Web_Arena.WebStartArena(hero._MemberNo, hero._HeroCard, M2Web_Arena.eWaveSkip.SKIP_1));	// no wave cleared to skip to
			Run(new M2Web_Arena.WebStartArena(hero._MemberNo, hero._HeroCard, M2Web_Arena.eWaveSkip.SKIP_NONE));
			Assert.Equal(0, M2Web_Arena._StartArenaWave);
			Assert.Equal(18, M2Web_User._BP);
			Assert.Equal("Helper", M2Web_User._HelpFriendData._NickName);

			ArenaRun.Set(2, 150);
			Run(new M2Web_Arena.WebEndArena());
			Assert.Equal((150L, 100L), (end._Score, end._RewardCoin));
			Assert.Equal(11, Assert.Single(end._PresentList)._PresentTable);
			Assert.Equal(10100, M2Web_User._Coin);
			Assert.Equal(1, M2Web_Arena._ClearArenaWave);
			Run(new M2Web_Arena.WebFriendHeroList());
			Assert.False(heroes[0]._Enabled);
		} finally {
			M2Web_Arena.WebFriendHeroList._EventSuccess = null;
			M2Web_Arena.WebEndArena._EventSuccess = null;
		}
	}
}
