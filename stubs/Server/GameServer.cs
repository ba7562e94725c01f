// Stand-in for the game's server and CDN: one HttpListener on 127.0.0.1 serving the connect
// endpoints (<CONNECT_URL>Server/<ver>, CDN/<ver>), the patch files under Patch/ and the game's
// pages under Game/ (request: POST of a UTF-8 JSON object; reply: a JSON object).
using System.IO.Compression;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json;

namespace StubServer;

public sealed class GameServer : IDisposable
{
	public const string PatchVer = "0_1";
	readonly HttpListener _listener = new HttpListener();
	public int Port { get; }
	public string DataDir { get; }
	public string BaseUrl => $"http://127.0.0.1:{Port}/";
	public Tables Tables { get; }
	public Pages Pages { get; }

	/// <summary>Port 0 takes a free port.</summary>
	public GameServer(int port, string dataDir)
	{
		if (port == 0) {
			var probe = new TcpListener(IPAddress.Loopback, 0);
			probe.Start();
			port = ((IPEndPoint)probe.LocalEndpoint).Port;
			probe.Stop();
		}
		Port = port;
		DataDir = dataDir;
		Tables = new Tables(Path.Combine(dataDir, "CSV"));
		Pages = new Pages(Tables);
		Pages.LoadNotices(Path.Combine(dataDir, "Notice.json"));
	}

	public static string FindDataDir(string from)
	{
		for (var d = new DirectoryInfo(from); d != null; d = d.Parent)
			if (Directory.Exists(Path.Combine(d.FullName, "data", "CSV")))
				return Path.Combine(d.FullName, "data");
		return null;
	}

	public void Start()
	{
		_listener.Prefixes.Add(BaseUrl);
		_listener.Start();
		_ = Task.Run(Loop);
	}

	async Task Loop()
	{
		while (_listener.IsListening) {
			HttpListenerContext ctx;
			try { ctx = await _listener.GetContextAsync(); } catch { return; }
			_ = Task.Run(() => Handle(ctx));
		}
	}

	void Handle(HttpListenerContext ctx)
	{
		int status = 200;
		byte[] body;
		string type = "text/plain";
		try {
			string text;
			using (var r = new StreamReader(ctx.Request.InputStream, Encoding.UTF8))
				text = r.ReadToEnd();
			string path = Uri.UnescapeDataString(ctx.Request.Url.AbsolutePath).TrimStart('/');
			string[] seg = path.Split('/');
			if (seg[0] == "Game" && seg.Length > 1) {
				body = Encoding.UTF8.GetBytes(JsonSerializer.Serialize(Pages.Call(path.Substring(5), Parse(text))));
				type = "application/json";
			} else if (seg[0] == "Patch") {
				body = Patch(path.Substring(6));
				if (body == null) status = 404;
			} else if (seg.Length >= 2 && seg[^2] == "Server") {
				body = Encoding.UTF8.GetBytes(BaseUrl + "Game/");
			} else if (seg.Length >= 2 && seg[^2] == "CDN") {
				body = Encoding.UTF8.GetBytes(BaseUrl + "Patch/");
			} else {
				status = 404;
				body = null;
			}
		} catch (Exception e) {
			status = 500;
			body = Encoding.UTF8.GetBytes(e.ToString());
		}
		body ??= Encoding.UTF8.GetBytes("not found");
		try {
			ctx.Response.StatusCode = status;
			ctx.Response.ContentType = type;
			ctx.Response.ContentLength64 = body.Length;
			ctx.Response.OutputStream.Write(body, 0, body.Length);
			ctx.Response.Close();
		} catch (HttpListenerException) {
		}
	}

	/// <summary>The request dictionary in MiniJSON's model: long, double, string, bool, lists, dictionaries.</summary>
	static Dictionary<string, object> Parse(string text)
	{
		if (string.IsNullOrWhiteSpace(text)) return new Dictionary<string, object>();
		using var doc = JsonDocument.Parse(text);
		return Value(doc.RootElement) as Dictionary<string, object> ?? new Dictionary<string, object>();
	}

	static object Value(JsonElement e) => e.ValueKind switch {
		JsonValueKind.Object => e.EnumerateObject().ToDictionary(p => p.Name, p => Value(p.Value)),
		JsonValueKind.Array => e.EnumerateArray().Select(Value).ToList(),
		JsonValueKind.String => e.GetString(),
		JsonValueKind.Number => e.TryGetInt64(out long l) ? (object)l : e.GetDouble(),
		JsonValueKind.True => true,
		JsonValueKind.False => false,
		_ => null,
	};

	/// <summary>
	/// patch_&lt;build&gt; names the one patch version; its lists name CSV.unity3d (a zip of data/CSV,
	/// one entry per table named as TableManager.AllLoadTable asks) and empty Sound/Voice bundles.
	/// </summary>
	byte[] Patch(string file)
	{
		string[] seg = file.Split('/');
		string ver = PatchVer.Replace('_', ':');
		if (seg.Length == 1 && file.StartsWith("patch_"))
			return Encoding.UTF8.GetBytes(file.EndsWith("_Confirm") ? $"patchversion,{ver}\n" : ver + "\n");
		if (seg.Length != 4 || seg[0] != "PatchData" || seg[2] != PatchVer) return null;
		const string bundles = "CSV.unity3d\nSound.unity3d\nVoice.unity3d\n";
		if (seg[3] == $"PatchAllBundleList_{PatchVer}.txt" || seg[3] == $"PatchFilesList_{PatchVer}.txt")
			return Encoding.UTF8.GetBytes(bundles);
		if (seg[3] == "CSV.unity3d") return Zip(Directory.GetFiles(Path.Combine(DataDir, "CSV"), "*.csv"));
		if (seg[3] == "Sound.unity3d" || seg[3] == "Voice.unity3d") return Zip([]);
		return null;
	}

	static byte[] Zip(string[] files)
	{
		var ms = new MemoryStream();
		using (var zip = new ZipArchive(ms, ZipArchiveMode.Create, true))
			foreach (string f in files.OrderBy(f => f, StringComparer.Ordinal)) {
				using var s = zip.CreateEntry(Path.GetFileName(f)).Open();
				s.Write(File.ReadAllBytes(f));
			}
		return ms.ToArray();
	}

	public void Dispose()
	{
		if (_listener.IsListening) _listener.Stop();
		_listener.Close();
	}
}
