// Stand-in for the Unity engine (UnityEngine 4.x): WWW and WWWForm over real HTTP (System.Net.Http).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
	public sealed class WWWForm
	{
		readonly List<KeyValuePair<string, string>> m_Fields = new List<KeyValuePair<string, string>>();
		public void AddField(string fieldName, string value) { m_Fields.Add(new KeyValuePair<string, string>(fieldName, value ?? "")); }
		public void AddField(string fieldName, int i) { AddField(fieldName, i.ToString()); }
		public byte[] data {
			get { return Encoding.UTF8.GetBytes(string.Join("&", m_Fields.Select(f => WebUtility.UrlEncode(f.Key) + "=" + WebUtility.UrlEncode(f.Value)))); }
		}
	}

	public sealed class WWW : IDisposable
	{
		static readonly HttpClient s_Http = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };
		internal static readonly List<WWW> s_InFlight = new List<WWW>();
		internal static readonly Dictionary<string, byte[]> s_Cache = new Dictionary<string, byte[]>();
		readonly Task m_Task;
		readonly int m_Frame = EngineLoop.s_Frame;	// as in Unity, a request is seen done only from the next frame on
		byte[] m_Bytes = new byte[0];
		string m_Error;
		AssetBundle m_Bundle;

		public WWW(string url) : this(url, (byte[])null) { }
		public WWW(string url, WWWForm form) : this(url, form?.data) { }
		public WWW(string url, byte[] postData)
		{
			this.url = url;
			lock (s_InFlight) s_InFlight.Add(this);
			m_Task = Run(url, postData, null);
		}
		WWW(string url, string cacheKey)
		{
			this.url = url;
			if (s_Cache.TryGetValue(cacheKey, out byte[] b)) { m_Bytes = b; m_Task = Task.CompletedTask; return; }
			lock (s_InFlight) s_InFlight.Add(this);
			m_Task = Run(url, null, cacheKey);
		}
		/// <summary>
		/// The cache lives only in memory for this process, while Unity keeps downloaded bundles on
		/// disk.
		/// </summary>
		public static WWW LoadFromCacheOrDownload(string url, int version) { return new WWW(url, url + "#" + version); }

		async Task Run(string url, byte[] postData, string cacheKey)
		{
			try {
				HttpResponseMessage res;
				if (postData == null) res = await s_Http.GetAsync(url).ConfigureAwait(false);
				else {
					var content = new ByteArrayContent(postData);
					content.Headers.TryAddWithoutValidation("Content-Type", "application/x-www-form-urlencoded");
					res = await s_Http.PostAsync(url, content).ConfigureAwait(false);
				}
				using (res) {
					m_Bytes = await res.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
					if (!res.IsSuccessStatusCode) m_Error = (int)res.StatusCode + " " + res.ReasonPhrase;
					else if (cacheKey != null) lock (s_Cache) s_Cache[cacheKey] = m_Bytes;
				}
			}
			catch (Exception e) {
				m_Error = e is TaskCanceledException ? "Request timeout" : (e.InnerException ?? e).Message;
			}
			finally { lock (s_InFlight) s_InFlight.Remove(this); }
		}

		internal void WaitDone() { try { m_Task.Wait(TimeSpan.FromSeconds(30)); } catch (Exception) { } }
		internal static void WaitAny(int ms)
		{
			Task[] t;
			lock (s_InFlight) t = s_InFlight.Select(w => w.m_Task).ToArray();
			if (t.Length > 0) Task.WaitAny(t, ms);
		}

		public string url { get; private set; }
		public bool isDone { get { return m_Task.IsCompleted && EngineLoop.s_Frame > m_Frame; } }
		/// <summary>
		/// Only 0 or 1 is reported here, while Unity reports fractional progress during a download.
		/// </summary>
		public float progress { get { return isDone ? 1f : 0f; } }
		public string error { get { WaitDone(); return m_Task.IsCompleted ? m_Error : "Request timeout"; } }
		public string text { get { WaitDone(); return new TextAsset(m_Bytes).text; } }
		public AssetBundle assetBundle {
			get {
				if (m_Bundle == null && error == null) {
					try { m_Bundle = new AssetBundle(m_Bytes); }
					catch (Exception e) { Debug.LogError("WWW.assetBundle: " + e.Message); }
				}
				return m_Bundle;
			}
		}
		/// <summary>
		/// The texture is left as it is, while Unity replaces its contents with the downloaded
		/// image.
		/// </summary>
		public void LoadImageIntoTexture(Texture2D tex) { WaitDone(); }
		/// <summary>
		/// The body is empty here, while Unity aborts an unfinished download.
		/// </summary>
		public void Dispose() { }
	}
}
