/*
 * Checks the start-up path against the in-process server. It covers the patch download of the
 * table bundle and the tables it holds, the login followed by the download scene that fills the
 * game's caches, and the town requests up to logout. NewPatchManager creates the PatchManager and
 * aims it at the server's Patch/ path. The login test also points BuildInfo's connect URL at the
 * server and restores it afterward.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using StubServer;
using UnityEngine;
using Xunit;

public class ServerTests
{
	static GameServer Start() { return TestGame.Server(); }

	static PatchManager NewPatchManager(GameServer server)
	{
		var pm = new GameObject("PatchManager").AddComponent<PatchManager>();
		EngineLoop.Frame();
		PatchManager.PatchRootURL = server.BaseUrl + "Patch/";
		return pm;
	}

	[Fact]
	public void PatchManagerLoadsEveryTableFromTheServedBundle()
	{
		using GameServer server = Start();
		PatchManager pm = NewPatchManager(server);
		pm.GetCurrentPatchVer();
		Assert.True(EngineLoop.RunUntil(() => pm.PatchProgress == PatchProgressState.readytostart, 600));
		// The local patch version is kept in PlayerPrefs as two ints; joined with an underscore
		// they must equal the server's version string.
		Assert.Equal(GameServer.PatchVer, PlayerPrefs.GetInt("LocalMajorPatchVer") + "_" + PlayerPrefs.GetInt("LocalMinorPatchVer"));
		Assert.Contains("CSV.unity3d", pm.PatchedBundlesList);

		// on a phone whose decimal separator is a comma, the tables' decimals read as written
		bool loaded = false;
		var culture = System.Globalization.CultureInfo.CurrentCulture;
		// Under de-DE the decimal separator is a comma, so a parser using the current culture
		// would misread 1.2. The finally restores the culture even if the load fails, so later
		// tests aren't affected.
		System.Globalization.CultureInfo.CurrentCulture = new System.Globalization.CultureInfo("de-DE");
		try {
			pm.RunLoadBundle("CSV.unity3d", (name, bundle) => { TableManager.instance.AllLoadTable(bundle); loaded = true; });
			Assert.True(EngineLoop.RunUntil(() => loaded, 600));
		} finally { System.Globalization.CultureInfo.CurrentCulture = culture; }
		Assert.Equal((1.2f, 0.3f), (TableManager._DATA.GetRow(17001000).m_UnitSize, TableManager._DATA.GetRow(17001000).m_AttackDelay));
		Assert.Equal((1.5f, 1.5f), (TableManager._BOSS_STAGE.GetRow(1).m_BossRank, TableManager._ABILITY.GetRow(2).m_Damage));

		// every table of data/CSV has rows, and the rows refer to each other
		foreach (PropertyInfo p in typeof(TableManager).GetProperties(BindingFlags.Public | BindingFlags.Instance).Where(p => p.Name.StartsWith("m_"))) {
			// Each public instance property named m_ is taken as a table whose m_Data field holds
			// its rows. A property without that field gives null and fails with its name.
			var data = p.PropertyType.GetField("m_Data")?.GetValue(p.GetValue(TableManager.instance)) as System.Collections.ICollection;
			Assert.True(data != null && data.Count > 0, p.Name);
		}
		Assert.Equal("FX_PRC01_Win", TableManager._SOUND_MANAGER.m_ScenarioVictory);
		// Every card's data, resource and illustration rows must resolve, and DataManager.Sum must
		// give a value for it.
		foreach (CardTableRow c in TableManager._CARD.m_Data.Values) {
			Assert.NotNull(TableManager._DATA.GetRow(c.m_DataTable));
			Assert.NotNull(DataManager.Sum(c));
			Assert.NotNull(TableManager._RESOURCE.GetRow(c.m_ResourceTable));
			Assert.NotNull(TableManager._ILLUST.GetRow(c.m_illustTable));
		}
		foreach (ScenarioStageTableRow s in TableManager._SCENARIO_STAGE.m_Data.Values) {
			Assert.NotNull(TableManager._CARD.GetRow(s.m_HomeBaseCardID));
			Assert.True(TableManager._WAVE.ContainsKey(s.m_WaveGroup), "wave group " + s.m_WaveGroup);
		}
		Assert.NotNull(TableManager._SCENARIO_STAGE.GetRow(999));
		Assert.NotNull(TableManager._CARD.GetRow(100));
	}

	[Fact]
	public void LoginThenDownloadSceneFillsCaches()
	{
		using GameServer server = Start();
		// BuildInfo keeps its settings in a private static dictionary, so the connect URL is
		// swapped by reflection and put back in the finally.
		var build = (Dictionary<string, object>)typeof(BuildInfo).GetField("m_Data", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
		object connect = build["CONNECT_URL"];
		build["CONNECT_URL"] = server.BaseUrl;
		bool loggedIn = false, done = false;
		Action onLogin = () => loggedIn = true, onDict = () => done = true;
		M2Web_Auth.WebLogin._LoginSuc += onLogin;
		M2Web_Card.WebUserCardDict._EventSuccess += onDict;
		try {
			M2Web._MemberNo = 900001;
			M2Web._NickName = "T900001";
			M2Web._SessionTicket = "900001_ST";
			M2Web.SendData(new M2Web_Auth.WebLogin(), true);
			Assert.True(EngineLoop.RunUntil(() => loggedIn, 600));

			NewPatchManager(server);
			EngineLoop.RegisterScene(2, "DownloadFile", typeof(MainLoopDownloadFile));
			// The download scene is registered as level 2 and loaded. The wait ends when the
			// UserCardDict reply sets done, and on a timeout the message reports the patch
			// progress.
			Application.LoadLevel(2);
			Assert.True(EngineLoop.RunUntil(() => done, 3000), "login batch did not finish: " + PatchManager.instance.PatchProgress);
		} finally {
			build["CONNECT_URL"] = connect;
			M2Web_Auth.WebLogin._LoginSuc -= onLogin;
			M2Web_Card.WebUserCardDict._EventSuccess -= onDict;
		}
		Assert.Contains("CSV.unity3d", PatchManager.instance.PatchedBundlesList);
		Assert.Equal(server.Pages.Members[900001].SessionKey, M2_WebInfo.INSTANCE.SessionKey);
		Assert.Equal(0, WebCardData._Count);	// a new member: no card, no rune, no stage cleared
		Assert.Empty(WebCardData._AlbumList);
		// A new member starts at level 1 with 10000 coin and the first account row's max BP.
		Assert.Equal(1, M2Web_User._Level);
		Assert.Equal(10000, M2Web_User._Coin);
		Assert.Equal(TableManager._ACCOUNT.GetRow(1).m_MaxBp, M2Web_User._MaxBP);
		Assert.Equal(0, WebRuneData._Count);
		Assert.Equal(0, M2Web_Scenario._ClearStageIndex);
		Assert.Single(WebSpecialScenarioData._Datas);
		Assert.Single(WebBoosterData._TicketBooster);
		Assert.NotNull(TableManager._BILLING.m_Data.Values.FirstOrDefault(b => b.m_BillingName == WebBoosterData._KinaBooster1[0]._BillingName));
	}

	[Fact]
	public void TownRequestsThenSessionUpkeepAndLogout()
	{
		using GameServer server = TestGame.Server();
		TestGame.Login(900002);
		// Four town requests are sent in one batch; the free point flag, the login day and the
		// session key matching the server's show their replies were handled.
		TestGame.Send(new M2Web_Order.WebFreePointChance(), new M2Web_Card.WebSpecialBoosterOnOff(), new M2Web_Event.WebLoginEvent(), new M2Web_Auth.WebSessionExt());
		Assert.True(M2Web_User._FreePoint);
		Assert.Equal(1, M2Web_Event._UserLoginDay);
		Assert.Equal(server.Pages.Members[900002].SessionKey, M2_WebInfo.INSTANCE.SessionKey);

		// logged out, a request is refused: the game's popup takes the player back to the title
		TestGame.Send(new M2Web_Auth.WebSessionDelete(), new M2Web_User.WebUserInfo());
		// After the session is deleted the user info request is refused, and one more frame lets
		// the game's popup show.
		EngineLoop.Frame();
		UIMessagePopup p = UIMessagePopup.instance;
		Assert.True(UIMessagePopup._IsSafeShow);
		// Level 1 is registered as the title with no components, so tapping OK can load it.
		EngineLoop.RegisterScene(1, "Title", new Type[0]);
		p.btnOK_One.Tap();
		EngineLoop.Frame();
		StubPlayer.Scenes.Register();
		Assert.Equal(1, Application.loadedLevel);
	}
}
