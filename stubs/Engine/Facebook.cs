// Stand-in for the Facebook Unity SDK (FB, FBResult, Facebook.*Delegate). This machine is offline:
// Init completes, Login and PublishInstall answer with an error and sign no one in.
using System.Collections.Generic;

namespace Facebook
{
	public delegate void InitDelegate();
	public delegate void FacebookDelegate(FBResult result);
}

public class FBResult
{
	public string Text { get; private set; }
	public string Error { get; private set; }

	public FBResult(string text, string error)
	{
		Text = text;
		Error = error;
	}
}

public static class FB
{
	public const string OfflineError = "Facebook is offline: no network service on this machine";
	public static bool IsInitialized { get; private set; }
	/// <summary>Scopes of every Login call, in order.</summary>
	public static readonly List<string> LoginScopes = new List<string>();

	public static void Init(Facebook.InitDelegate onInitComplete)
	{
		IsInitialized = true;
		if (onInitComplete != null)
			onInitComplete();
	}

	public static void Login(string scope, Facebook.FacebookDelegate callback = null)
	{
		LoginScopes.Add(scope);
		Answer(callback);
	}

	public static void PublishInstall(Facebook.FacebookDelegate callback)
	{
		Answer(callback);
	}

	static void Answer(Facebook.FacebookDelegate callback)
	{
		if (callback != null)
			callback(new FBResult(string.Empty, OfflineError));
	}
}
