using System.Collections.Generic;
using System.Text;

/// <summary>
/// Session and transport of every request: a request is the UTF-8 JSON object of its dictionary,
/// a reply is a JSON object. The keys the login hands out are kept; no cipher is applied.
/// </summary>
public class M2_WebInfo
{
	private static M2_WebInfo s_Instance = new M2_WebInfo();
	public static M2_WebInfo INSTANCE { get { return s_Instance; } }

	public string SessionKey { get; set; }
	public long MemberNO { get; set; }
	public int Ver_Major { get; set; }
	public long Ver_Minor { get; set; }

	private string m_RequestKey = null;
	private string m_ResponseKey = null;

	public void KeySet(string requestKey, string responseKey)
	{
		m_RequestKey = requestKey;
		m_ResponseKey = responseKey;
	}

	/// <summary>
	/// A new session registration starts without the keys of the previous session.
	/// </summary>
	public void SessionReg_OTPSet()
	{
		KeySet(null, null);
	}

	public byte[] RequestFormat(Dictionary<string, object> data)
	{
		return Encoding.UTF8.GetBytes(LitJson.JsonMapper.ToJson(data));
	}

	public JSONDictionary ResponseFormat(string text)
	{
		Dictionary<string, object> data = MiniJSON.Json.Deserialize(text) as Dictionary<string, object>;
		return (data == null) ? new JSONDictionary() : new JSONDictionary(data);
	}
}
