// Stand-in for the Unity engine (UnityEngine 4.x): Input, Touch, KeyCode, Screen, GUI (immediate-mode GUI, drawn nowhere)
namespace UnityEngine
{
	public enum KeyCode { A, D, E, Q, S, W, Escape, LeftArrow, RightArrow, F1, F3, F4, F5, F6, F7, F8, F10, F11 }
	public enum IMECompositionMode { On }

	public struct Touch
	{
		public Vector2 position;
	}

	// No device here: nothing is pressed or touched but for the taps and keys fed by FeedTap and FeedKey.
	public static class Input
	{
		public static IMECompositionMode imeCompositionMode { get; set; }
		public static int touchCount { get { return 0; } }
		public static Touch GetTouch(int index) { return default(Touch); }
		public static bool GetKey(KeyCode key) { return GetKeyDown(key); }
		public static bool GetKeyDown(KeyCode key) { return key == s_Key && s_KeyFrame == EngineLoop.s_Frame; }
		public static bool GetKeyUp(KeyCode key) { return key == s_Key && s_KeyFrame + 1 == EngineLoop.s_Frame; }
		public static bool GetMouseButton(int button) { return GetMouseButtonDown(button); }
		public static bool GetMouseButtonDown(int button) { return button == 0 && s_TapFrame == EngineLoop.s_Frame; }
		public static bool GetMouseButtonUp(int button) { return button == 0 && s_TapFrame + 1 == EngineLoop.s_Frame; }
		internal static int s_TapFrame = -1, s_KeyFrame = -1;
		static KeyCode s_Key;
		/// <summary>Stand-in feed (the Player or a test): a finger touches the screen during the next frame and lifts
		/// off during the one after; a feed while a tap is under way is that tap.</summary>
		public static void FeedTap() { if (s_TapFrame < 0 || EngineLoop.s_Frame > s_TapFrame + 1) s_TapFrame = EngineLoop.s_Frame; }
		/// <summary>Stand-in feed: the key is down during the next frame and comes up during the one after.</summary>
		public static void FeedKey(KeyCode key) { s_Key = key; s_KeyFrame = EngineLoop.s_Frame; }
	}

	public static class SleepTimeout
	{
		public const int NeverSleep = -1;
	}

	public static class Screen
	{
		public static int width { get; set; } = 960;
		public static int height { get; set; } = 640;
		public static int sleepTimeout { get; set; }
	}

	public class TouchScreenKeyboard
	{
		public string text;
		public bool active;
		static TouchScreenKeyboard s_Open;
		public static TouchScreenKeyboard Open(string text) { return s_Open = new TouchScreenKeyboard { text = text, active = true }; }
		/// <summary>Stand-in feed: the user types text on the keyboard that is open, in place of its text; false when none is.</summary>
		public static bool FeedText(string text) { if (s_Open == null || !s_Open.active) return false; s_Open.text = text; return true; }
	}

	public enum TextAnchor { UpperLeft, MiddleLeft }

	public class GUIStyleState
	{
		public Texture2D background;
	}

	public class GUIStyle
	{
		public TextAnchor alignment;
		public int fontSize;
		public GUIStyleState normal = new GUIStyleState();
		public static GUIStyle none { get { return new GUIStyle(); } }
		public GUIStyle() { }
		public GUIStyle(GUIStyle other) { alignment = other.alignment; fontSize = other.fontSize; normal = new GUIStyleState { background = other.normal.background }; }
	}

	public class GUISkin
	{
		public GUIStyle box = new GUIStyle();
	}

	// Nothing is drawn and nothing clicks: controls return the value they were given.
	public static class GUI
	{
		public static GUISkin skin { get; set; } = new GUISkin();
		public static bool Button(Rect position, string text) { return false; }
		public static void Box(Rect position, string text) { }
		public static void Box(Rect position, string text, GUIStyle style) { }
		public static void Label(Rect position, string text, GUIStyle style) { }
		public static float HorizontalSlider(Rect position, float value, float leftValue, float rightValue) { return value; }
		public static string TextArea(Rect position, string text) { return text; }
		public static string TextField(Rect position, string text) { return text; }
		public static bool Toggle(Rect position, bool value, string text) { return value; }
		public static Vector2 BeginScrollView(Rect position, Vector2 scrollPosition, Rect viewRect) { return scrollPosition; }
		public static void EndScrollView() { }
	}
}
