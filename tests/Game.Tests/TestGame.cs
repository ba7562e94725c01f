using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Runtime.CompilerServices;
using StubServer;
using UnityEngine;
using Xunit;

// The tests' shared set-up: the engine stand-in reset together with the game's static request queue,
// the server stand-in in-process on a free port, its tables, and a member logged in.
static class TestGame
{
	public static readonly string Root = FindRoot();
	static string FindRoot([CallerFilePath] string here = "") { return Path.GetFullPath(Path.Combine(Path.GetDirectoryName(here), "../..")); }

	/// <summary>A request or message box an earlier test left in the game's static queues would hold back later ones, and a
	/// talk it left open holds the game's pause.</summary>
	public static void Reset()
	{
		EngineLoop.Reset();
		EngineLoop.ResourcesRoot = Path.Combine(Root, "Resources");
		foreach (string f in new[] { "m_SendQueue", "m_ConnectingList" })
			((IList)typeof(M2Web).GetField(f, BindingFlags.NonPublic | BindingFlags.Static).GetValue(null)).Clear();
		typeof(M2Web).GetField("m_bUnregisterUser", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, false);
		UIMessagePopup.m_Que.Clear();
		((HashSet<string>)typeof(TimeManager).GetField("m_GamePause", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null)).Clear();
		M2Web_User._HelpFriendData.Empty();
	}

	public static GameServer Server()
	{
		Reset();
		var server = new GameServer(0, Path.Combine(Root, "data"));
		server.Start();
		M2Web.PHP_URL_CONFIG_INFO = server.BaseUrl + "Game/";
		return server;
	}

	/// <summary>The Player's start with its server stand-in on a free port of this machine (Build's CONNECT_URL
	/// pointed there), so that test runs side by side don't share a server.</summary>
	public static GameServer Player()
	{
		Reset();
		var probe = new TcpListener(IPAddress.Loopback, 0);
		probe.Start();
		int port = ((IPEndPoint)probe.LocalEndpoint).Port;
		probe.Stop();
		var data = (Dictionary<string, object>)typeof(BuildInfo).GetField("m_Data", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
		data["CONNECT_URL"] = "http://127.0.0.1:" + port + "/";
		return StubPlayer.Program.StartServer(Root);
	}

	/// <summary>The Player's start in the town for a member who has been through the tutorial (Member), whose ID the
	/// phone keeps (PlayerPrefs "ID", the debug login's), so the town has no tutorial.</summary>
	public static GameServer Town(long no = 930001)
	{
		GameServer server = Player();
		Member(server, no);
		PlayerPrefs.SetString("ID", no.ToString());
		Assert.True(StubPlayer.Program.Run(3000, 0), "the town was not reached");
		return server;
	}

	/// <summary>A new member's way from the prologue into the town, as README's example script takes it: the prologue's five
	/// panels by taps; the tutorial's moves to its markers by held direction buttons, its monster fought, the attack and
	/// skill buttons, the last tap that sends Card/DefaultFirstCard.php, and one for the town's talk (its first line went
	/// with the loading screen's tap).</summary>
	public static readonly string[] NewMember = {
		"tap", "tap", "tap", "tap", "tap",
		"press UIControllButtonRight", "wait 200", "release UIControllButtonRight",
		"press UIControllButtonLeft", "wait 200", "release UIControllButtonLeft", "wait 60",
		"press UIControllButtonRight", "wait 250", "release UIControllButtonRight", "wait 60",
		"press UIControllButtonRight", "wait 110", "release UIControllButtonRight", "wait 250",
		"tap UIControllButtonStop", "wait 300",
		"tap UIControllButtonSkill", "wait 60", "tap", "tap",
	};

	/// <summary>The Player's start for a new member, through the prologue and the tutorial into the town.</summary>
	public static void IntoTown()
	{
		Assert.True(StubPlayer.Program.Run(3000, 0));
		foreach (string line in NewMember) StubPlayer.Script.Do(line);
		Assert.True(StubPlayer.Program.InTown(), "not in the town: scene " + Application.loadedLevelName);
	}

	/// <summary>A member who has played the tutorial: logged in, its first card from the tutorial's own request; then the
	/// game's state is reset, as for another install.</summary>
	public static void Member(GameServer server, long no, string nick = null)
	{
		M2Web.PHP_URL_CONFIG_INFO = server.BaseUrl + "Game/";
		Login(no, nick);
		Send(new M2Web_Card.WebDefaultFirstCard());
		Reset();
	}

	public static void LoadTables(GameServer server)
	{
		var www = new WWW(server.BaseUrl + "Patch/PatchData/x/" + GameServer.PatchVer + "/CSV.unity3d");
		Assert.True(EngineLoop.RunUntil(() => www.isDone, 300));
		TableManager.instance.AllLoadTable(www.assetBundle);
		// BattleWaveManager keeps the wave rows of the first tables a process loads; each test's tables stand for a new process.
		foreach (string f in new[] { "m_DicBattleWave", "m_DicMonsterWave" })
			typeof(BattleWaveManager).GetField(f, BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
	}

	public static void Login(long no, string nick = null)
	{
		M2Web._MemberNo = no;
		M2Web._NickName = nick ?? "T" + no;
		M2Web._SessionTicket = no + "_ST";
		Send(new M2Web_Auth.WebLogin());
	}

	public static T Find<T>() where T : Object { return (T)Object.FindObjectOfType(typeof(T)); }

	/// <summary>A user's tap on the control, or on the screen when none, then frames until its requests are answered
	/// and `frames` more (transitions, a direction's show); nothing throws on the way.</summary>
	public static void Tap(AutoSpriteControlBase c = null, int frames = 30)
	{
		if (c != null) c.Tap();
		else Input.FeedTap();
		Settle(frames);
	}
	public static void Settle(int frames = 30)
	{
		Assert.True(EngineLoop.RunUntil(() => !M2Web._IsConnect, 600));
		EngineLoop.RunUntil(() => false, frames);
		Assert.Null(EngineLoop.LastException);
	}

	/// <summary>Sends the requests in order and runs frames until every reply is handled.</summary>
	public static void Send(params M2Web.IWebData[] reqs)
	{
		foreach (var r in reqs) M2Web.SendData(r);
		Assert.True(EngineLoop.RunUntil(() => !M2Web._IsConnect, 600), reqs[reqs.Length - 1].URL());
	}

	/// <summary>Sends a request the server refuses: the game shows the refusal in its message box, and a tap closes it.</summary>
	public static void Refused(M2Web.IWebData req)
	{
		Assert.False(UIMessageBox._IsSafeShow);
		Send(req);
		Assert.True(UIMessageBox._IsSafeShow, req.URL());
		Assert.Null(EngineLoop.LastException);
		Input.FeedTap();
		EngineLoop.Frames(2);
	}
}
