using System;
using System.Collections.Generic;
using StubServer;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

// The battle scene's classes through their callers: pools, hero controls, GameEndAnimation, the wave-clear and result windows.
public class GameClassesTests
{
	// A fresh engine, server and tables, the Player's scene table, and the given hero card (0: none, no hero spawns).
	static GameServer Start(int heroCard)
	{
		GameServer server = TestGame.Server();
		TestGame.LoadTables(server);
		StubPlayer.Scenes.Register();
		WebCardData._Datas.Clear();
		if (heroCard != 0)
			WebCardData._Datas[1] = new WebCardData(heroCard, (long)WebCardData.eLocation.HERO, 1, 0);
		return server;
	}

	// Loads a stage scene; `play` lets the loading screen finish so the stage starts, else it waits before its bases.
	static void LoadStage(SCENE.eScene scene, bool play)
	{
		UILoading._LoadingState = play ? UILoading.eState.WAIT_FADE_IN : UILoading.eState.FINISHED;
		Application.LoadLevel((int)scene);
		EngineLoop.Frames(2);
		UILoading._LoadingState = UILoading.eState.FINISHED;
		EngineLoop.Frames(2);
	}

	static T Find<T>() where T : Object { return (T)Object.FindObjectOfType(typeof(T)); }

	[Fact]
	public void PoolsHandOutReturnedObjectsAgain()
	{
		TestGame.Reset();
		const string key = "Prefabs/Effect/GameEndAnimation";
		GameObject a = GameObjectPool.instance.GetGameObject(key);
		Assert.NotSame(a, GameObjectPool.instance.GetGameObject(key));	// still rented: a second copy
		GameObjectPool.instance.ReturnObject(key, a);
		Assert.False(a.activeSelf);
		Assert.Same(a, GameObjectPool.instance.GetGameObject(key));
		Assert.True(a.activeSelf);

		var tex = new Texture2D(8, 8, TextureFormat.ARGB32, false) { name = "card_1" };
		TexturePool.instance.SetTexture(tex);
		TexturePool.instance.SetTexture(new Texture2D(8, 8, TextureFormat.ARGB32, false) { name = "card_1" });
		TexturePool.instance.ReturnTexture("card_1", tex);
		Assert.Same(tex, TexturePool.instance.GetTexture("card_1"));
	}

	[Fact]
	public void HeldDirectionButtonMovesTheHeroUntilReleased()
	{
		using GameServer server = Start(17001000);
		MainLoopBattleStage.SetStage(1, 1);
		LoadStage(SCENE.eScene.BATTLESTAGE, true);
		HeroController hc = GameManager._MainHero.GetComponent<HeroController>();
		BaseAction act = hc._Act;
		UIControllButtonLeft left = Find<UIControllButtonLeft>();
		UIControllButtonRight right = Find<UIControllButtonRight>();

		right.Press();
		EngineLoop.Frames(2);
		Assert.Equal(HeroController.eTurn.RIGHT, hc._Turn);
		Assert.True(act._IsMove);
		Assert.Equal(Vector3.right, act._Data._MoveDirection);
		Assert.True(act._StateMachine.IsState(State_Move._Name));
		Assert.Equal(UIButton.CONTROL_STATE.DISABLED, right.controlState);

		right.Release();	// the held button was disabled meanwhile; lifting still stops the hero
		EngineLoop.Frames(2);
		Assert.Equal(HeroController.eTurn.STOP, hc._Turn);
		Assert.False(act._IsMove);
		Assert.Equal(UIButton.CONTROL_STATE.NORMAL, right.controlState);

		left.Press();
		EngineLoop.Frames(2);
		Assert.Equal(Vector3.left, act._Data._MoveDirection);
		left.Release();
	}

	[Fact]
	public void WaveClearChoiceReachesTheStageOnceAndRestoresSoul()
	{
		using GameServer server = Start(0);
		TestGame.Login(920001);
		TestGame.Send(new M2Web_User.WebUserInfo(), new M2Web_Battle.WebBattleProgress(), new M2Web_Battle.WebBattleStart(1, 1, 0, 0));
		var sent = new List<long>();
		Page page = server.Pages.Map["Battle/WaveClear.php"];
		server.Pages.Map["Battle/WaveClear.php"] = (m, r) => { sent.Add(Pages.L(r, "Wave")); return page(m, r); };
		MainLoopBattleStage.SetStage(1, 1);
		BattleWaveTableRow wave = TableManager._BATTLE_WAVE.GetRow(1);
		wave.m_WaveBuff = 1;
		LoadStage(SCENE.eScene.BATTLESTAGE, false);
		MainLoopBattleStage main = Find<MainLoopBattleStage>();
		DeckPlayer deck = Find<DeckPlayer>();
		Assert.Null(Find<UIWindowWaveClear>());

		main.waveManager.WaveClear();
		Assert.Null(Find<UIWindowWaveClear>());	// the ending plays first
		UIWindowWaveClear wnd = null;
		Assert.True(EngineLoop.RunUntil(() => (wnd = Find<UIWindowWaveClear>()) != null, 3));
		Assert.True(wnd.btnOK.IsHidden());
		Assert.False(wnd.btnBuff.IsHidden());
		wnd.btnSoul.Tap();
		Assert.False(wnd.gameObject.activeSelf);

		wave.m_WaveBuff = 0;	// no buff: OK only, at once; the same wave is not reported twice
		main.waveManager.WaveClear();
		Assert.True(wnd.gameObject.activeSelf);
		Assert.True(wnd.btnSoul.IsHidden());
		wnd.btnOK.Tap();
		Assert.Equal(0f, deck._Soul);
		Assert.True(EngineLoop.RunUntil(() => GameManager._LastWave == 1, 300));	// the server's next wave reached the stage
		Assert.Equal(new long[] { 0 }, sent);
		Assert.True(deck._MaxSoul > 0);
		Assert.Equal(deck._MaxSoul * wnd._SoulPercent / 100, deck._Soul, 3);	// the soul choice sets that percent of the max
	}

	[Fact]
	public void SpecialStageDefeatShowsTheFailWindowAfterTheEnding()
	{
		using GameServer server = Start(0);
		MainLoopSpecialScenario.SetStage(1, 101);
		LoadStage(SCENE.eScene.SPECIAL_SCENARIO, false);
		UIWindowSpecialScenarioResult wnd = Find<MainLoopSpecialScenario>().wndResult;
		Assert.False(wnd.gameObject.activeSelf);

		GameManager.ChangeGameState(GameManager.eGameState.DEFEAT);
		Assert.False(wnd.gameObject.activeSelf);
		Assert.True(EngineLoop.RunUntil(() => wnd.gameObject.activeSelf, 3));
		Assert.True(wnd.imgVictory.IsHidden());
		Assert.False(wnd.imgDefeat.IsHidden());
		Assert.Equal(M2String.To("SPECIAL_1_1_NAME"), wnd.txtTitle.Text);
		Assert.False(TimeManager._IsGameAlive);

		EngineLoop.RegisterScene((int)SCENE.eScene.TOWN, "Town", new Type[0]);	// an empty town: its requests are not this test's
		wnd.btnOK.Tap();
		Assert.True(TimeManager._IsGameAlive);
		Assert.Equal(UITownMain.eStartScreen.SPECIAL, UITownMain.s_StartScreen);
		UITownMain.s_StartScreen = UITownMain.eStartScreen.TOWN;	// static: a later test's town would open on it
		Assert.True(EngineLoop.RunUntil(() => {
			if (UILoading._LoadingState == UILoading.eState.WAIT_SECOND) Input.FeedTap();
			return Application.loadedLevel == (int)SCENE.eScene.TOWN && !UILoading._IsLoading;
		}, 600));
		StubPlayer.Scenes.Register();
	}
}
