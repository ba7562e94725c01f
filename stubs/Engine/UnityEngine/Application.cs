// Stand-in for the Unity engine (UnityEngine 4.x): Application, Time, Debug, PlayerPrefs, Caching and their enums.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text.Json;

namespace UnityEngine
{
	public enum RuntimePlatform { WindowsPlayer = 2, IPhonePlayer = 8, Android = 11 }
	public enum SystemLanguage { English = 10 }
	public enum LogType { Error = 0, Log = 3, Exception = 4 }

	public static class Application
	{
		public delegate void LogCallback(string condition, string stackTrace, LogType type);
		internal static LogCallback s_LogCallback;
		internal static bool s_QuitCancelled;

		/// <summary>
		/// This stub gives a fixed value, whatever machine it runs on.
		/// </summary>
		public static RuntimePlatform platform { get { return RuntimePlatform.WindowsPlayer; } }
		public static SystemLanguage systemLanguage { get { return SystemLanguage.English; } }
		public static int targetFrameRate { get; set; } = -1;
		public static int loadedLevel { get; internal set; } = -1;
		public static string loadedLevelName { get; internal set; } = "";
		public static bool isLoadingLevel { get { return EngineLoop.s_PendingLoads.Count > 0; } }

		public static void RegisterLogCallback(LogCallback handler) { s_LogCallback = handler; }
		/// <summary>
		/// This stub only logs the URL, where Unity opens it in the system's browser.
		/// </summary>
		public static void OpenURL(string url) { Debug.Log("Application.OpenURL: " + url); }

		public static void LoadLevel(int index) { EngineLoop.RequestLoad(index, null, false); }
		public static void LoadLevel(string name) { EngineLoop.RequestLoad(-1, name, false); }
		public static AsyncOperation LoadLevelAsync(int index) { return EngineLoop.RequestLoad(index, null, false); }
		public static AsyncOperation LoadLevelAdditiveAsync(int index) { return EngineLoop.RequestLoad(index, null, true); }

		public static void Quit()
		{
			s_QuitCancelled = false;
			foreach (MonoBehaviour mb in EngineLoop.s_Behaviours.ToArray())
				if (mb && mb.m_Awoken) EngineLoop.SendMessage(mb, "OnApplicationQuit");
			EngineLoop.QuitRequested = !s_QuitCancelled;
			if (EngineLoop.QuitRequested) PlayerPrefs.Save();
		}
		public static void CancelQuit() { s_QuitCancelled = true; }
	}

	public static class Time
	{
		internal const float Step = 1f / 30f;
		public static float timeScale { get; set; } = 1f;
		/// <summary>
		/// This is a fixed step of one thirtieth of a second scaled by timeScale: about 0.0333 at
		/// scale 1, and 0 when timeScale is 0. Unity instead measures the last frame's real
		/// duration.
		/// </summary>
		public static float deltaTime { get { return Step * timeScale; } }
		public static float fixedDeltaTime { get { return Step; } }
		public static float time { get; internal set; }
		public static float realtimeSinceStartup { get; internal set; }
	}

	public static class Debug
	{
		/// <summary>
		/// This stub always returns true, where Unity gives true only in the editor and in
		/// development builds.
		/// </summary>
		public static bool isDebugBuild { get { return true; } }
		static void Write(object message, LogType type, string trace = "")
		{
			string text = message == null ? "Null" : Convert.ToString(message, CultureInfo.InvariantCulture);
			Console.WriteLine(type == LogType.Log ? text : type + ": " + text);
			Application.LogCallback cb = Application.s_LogCallback;
			if (cb != null) {
				try { cb(text, trace, type); }
				catch (Exception e) { Console.WriteLine("Exception in log callback: " + e); }
			}
		}
		public static void Log(object message) { Write(message, LogType.Log); }
		public static void LogError(object message) { Write(message, LogType.Error); }
		public static void LogException(Exception exception)
		{
			EngineLoop.LastException = exception;
			Write(exception.GetType().Name + ": " + exception.Message, LogType.Exception, exception.StackTrace ?? "");
		}
	}

	public static class PlayerPrefs
	{
		internal static readonly Dictionary<string, object> s_Values = new Dictionary<string, object>();
		static T Get<T>(string key, T def) { return s_Values.TryGetValue(key, out object v) && v is T t ? t : def; }
		public static int GetInt(string key) { return Get(key, 0); }
		public static int GetInt(string key, int defaultValue) { return Get(key, defaultValue); }
		public static float GetFloat(string key, float defaultValue) { return Get(key, defaultValue); }
		public static string GetString(string key) { return Get(key, ""); }
		public static string GetString(string key, string defaultValue) { return Get(key, defaultValue); }
		public static void SetInt(string key, int value) { s_Values[key] = value; }
		public static void SetFloat(string key, float value) { s_Values[key] = value; }
		public static void SetString(string key, string value) { s_Values[key] = value; }
		public static bool HasKey(string key) { return s_Values.ContainsKey(key); }
		public static void DeleteKey(string key) { s_Values.Remove(key); }
		public static void DeleteAll() { s_Values.Clear(); }

		internal static string s_File;
		/// <summary>Stand-in: the file the phone keeps the preferences in, read when it is set (when there is one) and
		/// written by Save; null, the default, keeps them in memory only, so each run is a new install.</summary>
		public static string File {
			get { return s_File; }
			set {
				s_File = value;
				if (value == null || !System.IO.File.Exists(value)) return;
				foreach (var e in JsonSerializer.Deserialize<Dictionary<string, string[]>>(System.IO.File.ReadAllText(value)))
					s_Values[e.Key] = e.Value[0] == "int" ? int.Parse(e.Value[1], CultureInfo.InvariantCulture)
						: e.Value[0] == "float" ? float.Parse(e.Value[1], CultureInfo.InvariantCulture) : (object)e.Value[1];
			}
		}
		public static void Save()
		{
			if (s_File == null) return;
			var kept = new Dictionary<string, string[]>();
			foreach (var e in s_Values)
				kept[e.Key] = new[] { e.Value is int ? "int" : e.Value is float ? "float" : "string", Convert.ToString(e.Value, CultureInfo.InvariantCulture) };
			System.IO.File.WriteAllText(s_File, JsonSerializer.Serialize(kept));
		}
	}

	public static class Caching
	{
		public static bool ready { get { return true; } }
		public static bool CleanCache() { WWW.s_Cache.Clear(); return true; }
	}
}
