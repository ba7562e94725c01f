// Stand-in for the Unity engine (UnityEngine 4.x): audio, device info, vibration and the Android bridge (no Android here)
using System;

namespace UnityEngine
{
	public class AudioClip : Object { }

	// Plays "instantly": a clip that does not loop has finished as soon as Play returns.
	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1f;
		public bool loop;
		public bool isPlaying { get; private set; }
		public void Play() { isPlaying = loop && clip != null; }
		public void Stop() { isPlaying = false; }
	}

	public static class SystemInfo
	{
		public static readonly string deviceUniqueIdentifier = Guid.NewGuid().ToString("N");
	}

	public static class Handheld
	{
		public static void Vibrate() { }
	}

	public class AndroidJavaObject
	{
		public AndroidJavaObject(string className, params object[] args) { }
		public T GetStatic<T>(string fieldName) { return default(T); }
		public void CallStatic(string methodName, params object[] args) { }
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className) { }
	}
}
