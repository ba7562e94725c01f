// Stand-in for the Unity player (the engine's part of running the game) and the phone: starts the server stand-in
// if none answers on Build's CONNECT_URL, registers the scene table, loads scene 0 and runs frames until the game
// waits for a user (the town, or the prologue for a new member), then feeds a user's input from scripts (Script.cs).
// `dotnet run --project stubs/Player -- [maxFrames] [--prefs FILE] [script...]`; exit 0 when the town was reached.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using StubServer;
using UnityEngine;

namespace StubPlayer
{
	public static class Program
	{
		static string FindRoot(params string[] from)
		{
			foreach (string f in from)
				for (var d = new DirectoryInfo(f); d != null; d = d.Parent)
					if (File.Exists(Path.Combine(d.FullName, "Game.csproj"))) return d.FullName;
			throw new DirectoryNotFoundException("repository root (Game.csproj) not found");
		}

		/// <summary>Points the engine at the repo's Resources and starts the server stand-in on CONNECT_URL's
		/// port unless one answers there already (then null); each page it serves is logged.</summary>
		public static GameServer StartServer(string from = null)
		{
			string root = FindRoot(from ?? Directory.GetCurrentDirectory(), AppContext.BaseDirectory);
			EngineLoop.ResourcesRoot = Path.Combine(root, "Resources");
			int port = new Uri(BuildInfo._CONNECT_URL).Port;
			try {
				using (var c = new TcpClient()) c.Connect("127.0.0.1", port);
				Console.WriteLine("[player] a server answers on port " + port);
				return null;
			}
			catch (SocketException) { }
			var server = new GameServer(port, Path.Combine(root, "data"));
			foreach (var p in server.Pages.Map.ToList())
				server.Pages.Map[p.Key] = (m, r) => { Console.WriteLine("[server] " + p.Key); return p.Value(m, r); };
			server.Start();
			Console.WriteLine("[player] server stand-in started on " + server.BaseUrl);
			return server;
		}

		/// <summary>The town scene with UITownMain, the town screen brought in and the loading screen gone.</summary>
		public static bool InTown()
		{
			var town = UnityEngine.Object.FindObjectOfType(typeof(ScreenTown)) as ScreenTown;
			return Application.loadedLevel == (int)SCENE.eScene.TOWN && UnityEngine.Object.FindObjectOfType(typeof(UITownMain))
				&& town && town.gameObject.activeInHierarchy && ScreenManager._ScreenName == ScreenTown._Name && !UILoading._IsLoading;
		}

		/// <summary>The first frame the game waits for a user: the town, or the prologue's first panel for a new member.</summary>
		static bool WaitsForUser()
		{
			return InTown() || (Application.loadedLevel == (int)SCENE.eScene.PROLOGUE && !UILoading._IsLoading);
		}

		static int s_Level = -1, s_Frame, s_TownAt = -1;
		static readonly HashSet<string> s_Seen = new HashSet<string>();

		/// <summary>One frame as the phone runs it: the loading screen's wait is tapped once, as a user does (its tab is gone
		/// a frame before the wait ends); scene changes, the town's first coming up and each exception's first sighting at a
		/// place are logged.</summary>
		public static void Step()
		{
			if (UILoading._LoadingState == UILoading.eState.WAIT_SECOND && UILoading.instance.btnTab.activeSelf) Input.FeedTap();
			EngineLoop.Frame();
			s_Frame++;
			Exception e = EngineLoop.LastException;
			if (e != null && s_Seen.Add(e.StackTrace ?? ""))
				Console.WriteLine("[player] " + e.GetType().Name + (e.StackTrace ?? "").Split('\n').FirstOrDefault(l => !l.Contains(" System.")));
			EngineLoop.LastException = null;
			if (Application.loadedLevel != s_Level)
				Console.WriteLine("[player] frame " + s_Frame + ": scene " + (s_Level = Application.loadedLevel) + " " + Application.loadedLevelName);
			if (s_TownAt < 0 && InTown())
				Console.WriteLine("[player] frame " + (s_TownAt = s_Frame) + ": in the town, UITownMain up, screen " + ScreenManager._ScreenName);
		}

		/// <summary>Whether the town has come up since Run started.</summary>
		static bool TownReached { get { return s_TownAt >= 0; } }

		/// <summary>Registers the scenes, loads scene 0 and runs frames until the game has waited for a user for `after`
		/// frames (true) or maxFrames have run (false).</summary>
		public static bool Run(int maxFrames, int after)
		{
			int waitAt = -1;
			s_Level = s_TownAt = -1;
			s_Frame = 0;
			s_Seen.Clear();
			Scenes.Register();
			Application.LoadLevel(0);
			for (int f = 0; f < maxFrames && !EngineLoop.QuitRequested && (waitAt < 0 || s_Frame - waitAt < after); f++) {
				Step();
				if (waitAt < 0 && WaitsForUser())
					Console.WriteLine("[player] frame " + (waitAt = s_Frame) + ": waits for the user in scene " + Application.loadedLevel + " " + Application.loadedLevelName);
			}
			if (waitAt < 0) Console.WriteLine("[player] the game never waited for a user (scene " + s_Level + " " + Application.loadedLevelName
				+ ", loading screen " + UILoading._LoadingState + ", screen '" + ScreenManager._ScreenName + "')");
			return waitAt >= 0 && WaitsForUser();
		}

		/// <summary>`[maxFrames] [--prefs FILE] [script...]`: the phone's preferences kept in FILE (read now, written on Save and
		/// at the end), else in memory (a new install); to the first frame the game waits for a user, then each script file
		/// in order, or standard input when none is named; exit 1 when the town was never reached.</summary>
		static int Main(string[] args)
		{
			var rest = args.ToList();
			int prefs = rest.IndexOf("--prefs");
			if (prefs >= 0 && prefs + 1 < rest.Count) {
				PlayerPrefs.File = Path.GetFullPath(rest[prefs + 1]);
				rest.RemoveRange(prefs, 2);
			}
			using (GameServer server = StartServer()) {
				if (Run(rest.Count > 0 ? int.Parse(rest[0]) : 3000, 0)) {
					if (rest.Count < 2) Script.Run(Console.In);
					foreach (string file in rest.Skip(1)) {
						if (EngineLoop.QuitRequested) break;
						using (var r = new StreamReader(file)) Script.Run(r);
					}
				}
				PlayerPrefs.Save();
				Console.WriteLine(TownReached ? "[player] reached the town" : "[player] did not reach the town");
				return TownReached ? 0 : 1;
			}
		}
	}
}
