using System.Collections.Generic;
using StubPlayer;
using StubServer;
using UnityEngine;
using Xunit;

// The battle modes by taps from the town: battle stages, the boss raid, the arena and special scenarios, each ending
// back in the town; and the pause window, a potion and a friend's help unit in a battle.
public class BattleModeTests
{
	static T Find<T>() where T : Object { return (T)Script.Resolve(typeof(T).Name); }	// an active one first
	static void Do(params string[] lines) { foreach (string l in lines) Script.Do(l); }

	/// <summary>Frames until the condition holds with no request in flight, then a moment as the user sees it; no exception on the way.</summary>
	static void Until(System.Func<bool> done, string what, int frames = 6000)
	{
		Assert.True(EngineLoop.RunUntil(() => done() && !M2Web._IsConnect, frames), what + ", game state " + GameManager._GameState);
		Do("wait 30");
		Assert.Null(EngineLoop.LastException);
	}

	// The message the game shows in its message box; a tap on the screen closes it.
	static string Message()
	{
		Assert.True(UIMessageBox._IsSafeShow, "no message shown");
		string text = UIMessageBox.instance.txtMessage.Text;
		Do("tap");
		return text;
	}

	static string Text(string key) { return TableManager._MESSAGEBOX.GetRow(key).m_MessageJp; }

	// Town → battle → the level window (a new member's only level) → area 1 → stage 1 → start; wave 1's window offers the
	// soul or its buff, wave 2's an OK; the result with its cards and reward box → the town's battle screen.
	[Fact]
	public void BattleStageIsPlayedWaveByWaveAndClearedFromTheTown()
	{
		using (GameServer server = TestGame.Town()) {
			long bp = M2Web_User._BP;
			Do("tap ScreenTown.btnGameStart", "tap UITownMenuStart.btnMode2.btnBG", "tap ScreenBattle.btnLevelChange");
			Assert.Equal("0", Find<UIWindowBattleLevelChange>().txtLevel.Text);
			Do("tap UIWindowBattleLevelChange.btnUp");
			Assert.Equal(Text("MSG_BATTLE_LEVEL_CHANGED_MAX"), Message());
			Do("tap UIWindowBattleLevelChange.btnSet");
			Assert.Equal(Text("MSG_BATTLE_LEVEL_NON_CHANGED"), Message());

			Do("tap ScreenBattle.btnBattleArea[0].btnBG");
			var list = Find<UIWindowBattleStageList>();
			Assert.Equal(2, list.scrList.Count);
			Assert.Equal("Battlefield 1", ((UIBattleListItem)list.scrList.GetItem(0)).txtName.Text);
			Do("tap UIWindowBattleStageList.scrList[0].btnJoin", "tap UIPopupFriendList.btnStart");
			Assert.Equal((int)SCENE.eScene.BATTLESTAGE, Application.loadedLevel);
			Assert.Equal(bp - 3, M2Web_User._BP);

			Do("tap UIControllButtonStop");	// the hero goes forward and fights
			var wave = Find<UIWindowWaveClear>();
			Until(() => wave.gameObject.activeSelf, "no wave-clear window");
			Assert.True(wave.btnOK.IsHidden() && !wave.btnBuff.IsHidden() && !wave.btnSoul.IsHidden());
			int power = GameManager._MainHero._Data._Power;
			Do("tap UIWindowWaveClear.btnBuff");
			Assert.Equal(1, GameManager._LastWave);
			Assert.NotEqual(0f, GameManager._MainHero._Buff.Get(DEFINE.eBuffType.DAMAGE));	// wave 1's buff (BuffTable 2: damage 150 %)
			Assert.Equal(power * 3 / 2, GameManager._MainHero._Data._Power);
			Until(() => wave.gameObject.activeSelf, "no second wave-clear window");
			Assert.False(wave.btnOK.IsHidden());
			Do("tap UIWindowWaveClear.btnOK");

			var main = Find<MainLoopBattleStage>();
			Until(() => main.wndResult.gameObject.activeSelf, "no result");
			Assert.Equal(GameManager.eGameState.VICTORY, GameManager._GameState);
			Assert.Equal(2, main.wndResult.scrCardList.Count);	// a card a wave
			Do("tap UIWindowResult_battle_Box.btnBox[1]");
			Assert.False(main.wndResultBox.btnSlot[1].IsHidden());
			Do("tap UIWindowResult_battle_Box.btnOK", "tap UIWindowResult_battle.btnOK");
			Assert.Equal(ScreenBattle._Name, ScreenManager._ScreenName);
			Assert.True(WebBattleData.IsClear(1));
			Do("tap ScreenBattle.btnBattleArea[0].btnBG");
			Assert.Equal("50%", Find<ScreenBattle>().btnBattleArea[0].barProgress.Text);
			Assert.Null(EngineLoop.LastException);
		}
	}

	// A battle stage's wave clears, each its window's OK, to the result; its reward box picked and both closed.
	static void WinBattleStage(int item)
	{
		Do("tap ScreenTown.btnGameStart", "tap UITownMenuStart.btnMode2.btnBG", "tap ScreenBattle.btnBattleArea[0].btnBG",
			"tap UIWindowBattleStageList.scrList[" + item + "].btnJoin", "tap UIPopupFriendList.btnStart", "tap UIControllButtonStop");
		var wave = Find<UIWindowWaveClear>();
		var main = Find<MainLoopBattleStage>();
		while (!main.wndResult.gameObject.activeSelf) {
			Until(() => wave.gameObject.activeSelf || main.wndResult.gameObject.activeSelf, "no wave-clear window or result");
			if (wave.gameObject.activeSelf) Do(wave.btnOK.IsHidden() ? "tap UIWindowWaveClear.btnSoul" : "tap UIWindowWaveClear.btnOK");
		}
		Do("tap UIWindowResult_battle_Box.btnBox[0]", "tap UIWindowResult_battle_Box.btnOK", "tap UIWindowResult_battle.btnOK", "tap ScreenBattle.btnReturn");
	}

	// A boss found in battle stage 2's last wave shows in the boss popup, with its log, the medal ranking and the reward
	// lists; its first war is lost (the boss breaks the castle), help is asked and a retry kills it; the won war's
	// reward is taken by the all-rewards button, which brings a medal and the medal ranking's first place.
	[Fact]
	public void ABossFoundInABattleIsFoughtTwiceAndItsRewardTaken()
	{
		using (GameServer server = TestGame.Town()) {
			WinBattleStage(1);
			Assert.False(Find<ScreenTown>().imgNormalBoss.IsHidden());	// the town shows the boss found
			Do("tap ScreenTown.btnBoss");
			var popup = UIPopupBoss.instance;
			Assert.Equal(1, popup.scrList.Count);
			var boss = (UIBossListItem)popup.scrList.GetItem(0);
			Assert.Equal("Troll King", boss.txtBossName.Text);
			Assert.Equal(Vector3.one, boss.btnJoin.transform.localScale);	// a war that runs can be joined
			Do("tap UIPopupBoss.btnShowReward", "tap UIPopupBossRewardMenu.btnMenu2");
			Assert.Equal(Pages.MedalRewards.Length, UIPopupBossRewardMenu.instance.scrList.Count);
			Do("tap UIPopupBossRewardMenu.btnClose", "tap UIPopupBoss.btnShowReward", "tap UIPopupBossRewardMenu.btnMenu3");
			Assert.Equal(Pages.RankRewards.Length, UIPopupBossRewardMenu.instance.scrList.Count);
			Do("tap UIPopupBossRewardMenu.btnClose");

			long bp = M2Web_User._BP;
			Do("tap UIPopupBoss.scrList[0].btnJoin", "tap UIPopupFriendList.btnStart");
			Assert.Equal((int)SCENE.eScene.BOSS, Application.loadedLevel);
			Assert.Equal(bp - 5, M2Web_User._BP);
			int hp = MainLoopBossStage._BossData._BossMaxHP;
			Do("tap UIControllButtonStop");
			var result = Find<UIWindowResult_boss>();
			Until(() => result.gameObject.activeSelf, "no boss result", 20000);
			Assert.Equal(GameManager.eGameState.DEFEAT, GameManager._GameState);
			int left = MainLoopBossStage._BossData._BossCurrHP;
			Assert.InRange(left, 1, hp - 1);		// the damage sent by the war
			Assert.Equal((100f * left / hp).ToString("f0") + "%", result.barHp.Text);
			Assert.False(result.btnHelpPush.IsHidden());
			Do("tap UIWindowResult_boss.btnHelpPush");
			Assert.Equal(Text("MSG_FRIEND_PUSH_SUCCESS"), Message());
			Do("tap UIWindowResult_boss.btnRetry", "tap UIControllButtonStop");
			Until(() => Find<UIWindowResult_boss>().gameObject.activeSelf, "no second boss result", 20000);
			Assert.Equal(GameManager.eGameState.VICTORY, GameManager._GameState);
			Assert.False(Find<UIWindowResult_boss>().imgVictory.IsHidden());
			int reports = 0;
			foreach (string page in new[] { "Boss/SendDamage.php", "Boss/SyncHP.php" }) {
				var served = server.Pages.Map[page];
				server.Pages.Map[page] = (m, r) => { reports++; return served(m, r); };
			}
			Do("wait 330");
			Assert.Equal(0, reports);	// the war's damage and HP reports stop with its end
			Do("tap UIWindowResult_boss.btnOK");
			Assert.Equal(ScreenTown._Name, ScreenManager._ScreenName);

			Do("tap ScreenTown.btnBoss", "tap UIPopupBoss.scrList[0].btnLog");
			popup = UIPopupBoss.instance;	// the town's new popup
			Assert.Equal(UIButton.CONTROL_STATE.NORMAL, popup.btnRewardGet.controlState);
			var log = (UIBattleLogItem)UIPopupBattleLog.instance.scrList.GetItem(0);
			Assert.Equal(((UIBossListItem)popup.scrList.GetItem(0)).txtUserName.Text, log.txtUserName.Text);	// the finder
			Assert.Equal("2", log.txtCount.Text);
			Assert.Equal(Vector3.one, log.imgLucky.transform.localScale);	// the killing blow
			Do("tap UIPopupBattleLog.btnClose", "tap UIPopupBoss.btnRewardGet", "tap UIMessagePopup.btnYes");
			Assert.Equal(UIButton.CONTROL_STATE.DISABLED, popup.btnRewardGet.controlState);
			Do("tap UIPopupBoss.btnShowRanking");
			Assert.Equal(1, UIPopupMedalRank.instance.scrList.Count);
			Assert.Equal(log.txtUserName.Text, ((UIMedalRankItem)UIPopupMedalRank.instance.scrList.GetItem(0)).txtUserName.Text);
			Assert.Equal("x1", popup.txtMedalCount.Text);
			Assert.Null(EngineLoop.LastException);
		}
	}

	// Another member who has played the tutorial and is my friend, through the server's own pages: his login and first
	// card, his request and my agreement.
	static Member Friend(GameServer server, long no, string nick)
	{
		Pages p = server.Pages;
		p.Call("Auth/SessionReg_PC.php", new() { ["MemberNo"] = no, ["NickName"] = nick });
		Member friend = p.Members[no];
		Call(p, friend, "Card/DefaultFirstCard.php", "DefaultCard", 1);
		Call(p, friend, "Social/FriendRequest.php", "RequestMemberNo", M2Web._MemberNo);
		Call(p, p.Members[M2Web._MemberNo], "Social/FriendAgree.php", "AgreeMemberNo", no);
		return friend;
	}

	static void Call(Pages p, Member m, string page, string key, long value)
	{
		Assert.Equal(1, p.Call(page, new() { ["MemberNo"] = m.No, ["SessionTicket"] = m.SessionKey, [key] = value })["ReturnCode"]);
	}

	// Until the battle's end, the user sends the hero forward whenever it stands (at the start, or back from the dead).
	static void Fight(System.Func<bool> end)
	{
		Until(() => {
			var hero = GameManager._MainHero;
			if (hero && !hero._Data._IsDead && hero._Controller._Turn != HeroController.eTurn.ATTACK && GameManager._IsPlayAlive)
				Find<UIControllButtonStop>().Tap();
			return end();
		}, "the battle did not end", 30000);
	}

	// Town → arena → a friend's hero picked → the arena: rank 1's fort broken, then the troll king of rank 2 wins; the kills
	// and score on the result → the town, where the ranking lists the friends by score and the friend's hero rests.
	[Fact]
	public void AnArenaRunWithAFriendsHeroEndsWithItsScoreInTheRanking()
	{
		using (GameServer server = TestGame.Town()) {
			Member friend = Friend(server, 940001, "Ann");
			Call(server.Pages, friend, "Arena/StartArena.php", "WaveSkip", 0);	// Ann's own run
			Call(server.Pages, friend, "Arena/EndArena.php", "Score", 50);
			Do("tap ScreenTown.btnGameStart", "tap UITownMenuStart.btnMode3.btnBG", "tap ScreenArena.btnNormalJoin");
			var pick = UIPopupFriendList.instance;
			Assert.Equal(1, pick.scrFrinedList.Count);
			var ann = (UIArenaFriendListItem)pick.scrFrinedList.GetItem(0);
			Assert.Equal("[#FFFFFF]Ann", ann.txtUserName.Text);
			Assert.Equal("+20 Point", ann.txtPoint.Text);
			Do("tap UIPopupFriendList.scrFrinedList[0].btnBG", "tap UIPopupFriendList.btnStart");
			Assert.Equal((int)SCENE.eScene.ARENA, Application.loadedLevel);
			Assert.Equal("Ann", M2Web_User._HelpFriendData._NickName);

			var result = Find<UIWindowAreanResult>();
			Fight(() => result.gameObject.activeSelf);
			Assert.Equal(GameManager.eGameState.DEFEAT, GameManager._GameState);
			Assert.Equal(2, ArenaWaveManager._Rank);	// rank 1's fort fell
			Assert.Equal(1, M2Web_Arena._ClearArenaWave);
			Assert.True(ArenaWaveManager._KillCountMosnter > 0);
			Do("wait 180");	// the scores count up
			Assert.Equal(ArenaWaveManager._Score_Monster.ToString("N0"), result.txtMonsterBonus.Text);
			Assert.Equal(ArenaWaveManager._TotalScore.ToString("N0"), result.txtTotalScore.Text);
			Do("tap UIWindowAreanResult.btnTown", "tap ScreenTown.btnGameStart", "tap UITownMenuStart.btnMode3.btnBG", "tap ScreenArena.btnShowRanking");
			UIScrollList ranking = Find<UIPopupRanking>().scrRankList;
			Assert.Equal(2, ranking.Count);
			var first = (UIRankingItem)ranking.GetItem(0);
			Assert.Equal((M2Web._MemberNo, ArenaWaveManager._TotalScore.ToString("N0")), (first._Data._MemberNo, first.txtScore.Text));
			Assert.Equal("Ann", ((UIRankingItem)ranking.GetItem(1)).txtUserName.Text);
			Do("tap UIPopupRanking.btnClose", "tap ScreenArena.btnNormalJoin");
			Assert.Equal("", ((UIArenaFriendListItem)UIPopupFriendList.instance.scrFrinedList.GetItem(0)).txtPoint.Text);	// Ann's hero rests
			Assert.Null(EngineLoop.LastException);
		}
	}

	// Town → special → the group → its first stage → the info → start; the battle to the fort's fall; the result with the
	// stage's present and its reward box → the town's special screen, where the next stage opens.
	[Fact]
	public void ASpecialStageIsClearedFromTheTownAndOpensTheNext()
	{
		using (GameServer server = TestGame.Town()) {
			long bp = M2Web_User._BP;
			Do("tap ScreenTown.btnGameStart", "tap UITownMenuStart.btnMode1.btnBG", "tap ScreenSpecial.scrGroupList[0].btnBG");
			var special = Find<ScreenSpecial>();
			Assert.Equal("Goblin hunt", special.txtStageTitle.Text);
			Assert.Equal(1, special.scrStageList.Count);
			Do("tap ScreenSpecial.scrStageList[0].btnJoin");
			Assert.Equal("Goblin camp 1", special.wndInfo.txtTitle.Text);
			Do("tap UIWindowSpecialScenarioInfo.btnJoin", "tap UIPopupFriendList.btnStart", "tap", "tap");	// the begin event's two lines
			Assert.Equal((int)SCENE.eScene.SPECIAL_SCENARIO, Application.loadedLevel);
			Assert.Equal(bp - 5, M2Web_User._BP);

			var main = Find<MainLoopSpecialScenario>();
			Fight(() => main.wndResult.gameObject.activeSelf);
			Assert.Equal(GameManager.eGameState.VICTORY, GameManager._GameState);
			Assert.Equal(0, GameManager._EnemyBase._HP);
			Assert.False(main.wndResult.imgVictory.IsHidden());
			Assert.Equal(M2String.ToName(TableManager._PRESENT.GetRow(11)) + " x1", main.wndResult.txtReward.Text);	// the stage's present
			Do("tap UIWindowResult_special_Box.btnBox[0]");
			Assert.False(main.wndBox.btnSlot[0].IsHidden());
			Do("tap UIWindowResult_special_Box.btnOK", "tap UIWindowSpecialScenarioResult.btnOK");
			Assert.Equal(ScreenSpecial._Name, ScreenManager._ScreenName);
			Assert.Equal(101, WebSpecialScenarioData._Datas[1]._ClearStage);
			Do("tap ScreenSpecial.scrGroupList[0].btnBG");
			special = Find<ScreenSpecial>();
			Assert.Equal(2, special.scrStageList.Count);
			Assert.Equal("Goblin camp 2", ((UISpecialScenarioStageItem)special.scrStageList.GetItem(0)).txtName.Text);	// the newest on top
			Assert.Null(EngineLoop.LastException);
		}
	}

	// Both battle stages of area 1 won: the area's all-clear present (HP potions) goes to the gift box and is taken. A battle
	// with a friend's hero picked: the pause window resumes; a potion heals the hero; the friend's hero joins by the help
	// button; the pause window gives up, and the result leads back to the town.
	[Fact]
	public void InABattleThePauseWindowAPotionAndAFriendsHelpWork()
	{
		using (GameServer server = TestGame.Town()) {
			Friend(server, 940001, "Ann");
			WinBattleStage(0);
			WinBattleStage(1);
			Assert.True(UIMessagePopup._IsSafeShow);	// the area's all-clear
			Do("tap UIMessagePopup.btnOK_One", "tap ScreenTown.btnGiftBox", "tap UIPopupGiftBox.btnRewardGetAll", "tap", "tap UIPopupGiftBox.btnClose");
			Assert.Equal(3, M2Web_User._Potion_HP);

			Do("tap ScreenTown.btnGameStart", "tap UITownMenuStart.btnMode2.btnBG", "tap ScreenBattle.btnBattleArea[0].btnBG", "tap UIWindowBattleStageList.scrList[0].btnJoin",
				"tap UIPopupFriendList.scrFrinedList[0].btnBG", "tap UIPopupFriendList.btnStart", "tap UITopBar.btnPause");
			Assert.True(UIWindowPause._IsShow);
			Assert.Equal(0f, Time.timeScale);
			Do("tap UIWindowPause.btnCancel");
			Assert.False(UIWindowPause._IsShow);
			Assert.Equal(1f, Time.timeScale);

			var hero = GameManager._MainHero;
			Fight(() => hero._Data._HP < hero._Data._MaxHP);
			Find<UIPotion>().btnPotion_Hp.Tap();
			Assert.Equal(hero._Data._MaxHP, hero._Data._HP);	// healed at the tap
			Until(() => M2Web_User._Potion_HP == 2, "the potion's use was not answered", 600);
			Assert.Equal(1, GameManager._ItemUseCount_HP);
			Assert.Equal("2", Find<UIPotion>().btnPotion_Hp.Text);
			for (int i = 0; i < 3; i++) Find<UIPotion>().btnPotion_Hp.Tap();	// three taps before any answer: the two potions left are used
			Assert.Equal((3, "0"), (GameManager._ItemUseCount_HP, Find<UIPotion>().btnPotion_Hp.Text));

			if (Find<UIWindowWaveClear>().gameObject.activeSelf) Do("tap UIWindowWaveClear.btnSoul");	// the first wave fell meanwhile
			Do("tap UIFriendHelp.btnHelp");
			Assert.Contains(BaseAction._TARGET_LIST, u => u._Data._IsFriend && u._CardIndex == M2Web_User._HelpFriendData._HeroCard);
			Assert.False(Find<UIFriendHelp>().btnHelp.controlIsEnabled);	// until the friend's hero falls

			Do("tap UITopBar.btnPause", "tap UIWindowPause.btnOK");
			Assert.Equal(GameManager.eGameState.GIVE_UP, GameManager._GameState);
			var main = Find<MainLoopBattleStage>();
			Assert.True(main.wndResult.gameObject.activeSelf);
			Do("tap UIWindowResult_battle.btnOK");
			Assert.Equal(ScreenBattle._Name, ScreenManager._ScreenName);
			Assert.Null(EngineLoop.LastException);
		}
	}

	// The rules the boss raid rests on, by the game's requests: a stage's waves are reported in order; the boss its last
	// wave finds shows in a friend's list once help is asked, at the helper's BP; a war whose boss fell takes no one more.
	[Fact]
	public void ABossWarIsSharedWithFriendsByThePushAndClosedByItsFall()
	{
		using (GameServer server = TestGame.Server()) {
			TestGame.LoadTables(server);
			TestGame.Login(950001);
			Member friend = Friend(server, 950002, "Ann");
			var bosses = new List<WebBossData>();
			M2Web_Boss.WebBossList._EventSuccess = (r, l) => bosses = l;	// set, not added: a scene object of an earlier test may still listen
			try {
				TestGame.Send(new M2Web_Battle.WebBattleStart(1, 2, 0, 0));
				TestGame.Refused(new M2Web_Battle.WebWaveClear(1, 2, 0, 1));	// wave 0 is on
				for (int w = 0; w < 3; ++w) TestGame.Send(new M2Web_Battle.WebWaveClear(1, 2, 0, w));
				TestGame.Login(friend.No);
				TestGame.Send(new M2Web_Boss.WebBossList());
				Assert.Empty(bosses);
				TestGame.Login(950001);
				TestGame.Send(new M2Web_Boss.WebBossFriendPush());
				TestGame.Login(friend.No);
				TestGame.Send(new M2Web_Boss.WebBossList());
				WebBossData boss = Assert.Single(bosses);
				Assert.False(boss._IsMyBoss);
				Assert.Equal(TableManager._BOSS_STAGE.GetRow(boss._BossStageID).m_Bphelpcost, boss._BPCost);
				TestGame.Send(new M2Web_Boss.WebStartBossWar(boss), new M2Web_Boss.WebEndBossWar(boss._BossWarIndex, boss._BossMaxHP));
				TestGame.Refused(new M2Web_Boss.WebStartBossWar(boss));	// the boss has fallen
			} finally {
				M2Web_Boss.WebBossList._EventSuccess = null;
			}
		}
	}
}
