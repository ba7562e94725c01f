// Stand-in for the platform SDK behind the game's M2SDK facade (sign-in, billing, push, event
// tracking). This machine has no platform account and no store: sign-in answers false (the title
// then offers a retry; development builds log in without the SDK), billing raises nothing by itself.
using System;
using System.Collections.Generic;

public static class M2SDK
{
	public const string APP_SECRET_KEY = "OFFLINE_APP_SECRET_KEY";

	public static event Action<bool> _EventLoginProccessSuccess;
	public static event Action<bool> _EventPurchaseSuccess;
	public static event Action<bool> _EventPurchaseSuccess_rune;

	public static bool _IsEnablePush { get; private set; }
	/// <summary>Tracked events in order, as (event, value); a once-event is kept once per (event, value),
	/// since "tutorial" is tracked once for each step.</summary>
	public static readonly List<KeyValuePair<string, string>> _Tracked = new List<KeyValuePair<string, string>>();

	public static void Tracking(string evt, string value, bool once)
	{
		if (once && _Tracked.Exists(t => t.Key == evt && t.Value == value))
			return;
		_Tracked.Add(new KeyValuePair<string, string>(evt, value));
	}

	public static void StartLoginProcess() { AnswerLogin(); }
	public static void StartReLogin() { AnswerLogin(); }

	static void AnswerLogin()
	{
		if (_EventLoginProccessSuccess != null)
			_EventLoginProccessSuccess(false);
	}

	public static void EnablePush(bool enable) { _IsEnablePush = enable; }
}
