/*
 * Loads build settings once, in the static constructor, from the Text/Build text asset parsed as
 * JSON, and exposes each entry through a typed static property. Numeric entries are cast to long,
 * matching how MiniJSON returns integers. A missing key throws on access, except CONNECT_URL,
 * which yields null.
 */
using System.Collections.Generic;

public class BuildInfo
{
    private static Dictionary<string, object> m_Data;
    static BuildInfo()
    {        
        m_Data = new Dictionary<string, object>();

        // Only the parsed dictionary is kept; the asset is unloaded right after.
        UnityEngine.TextAsset info = (UnityEngine.TextAsset)UnityEngine.Resources.Load("Text/Build", typeof(UnityEngine.TextAsset));
        m_Data = MiniJSON.Json.Deserialize(info.text) as Dictionary<string, object>;
        UnityEngine.Resources.UnloadAsset(info);
    }
    public static string _BUNDLE_ID_AOS { get { return (string)m_Data["BUNDLE_ID_AOS"]; } }
    public static string _BUNDLE_ID_IOS { get { return (string)m_Data["BUNDLE_ID_IOS"]; } }
	public static long _SERVER_VERSION { get { return (long)m_Data["SERVER_VERSION"]; } }
	public static string _PRODUCT_NAME { get { return (string)m_Data["PRODUCT_NAME"]; } }
    public static string _GAME_VERSION { get { return (string)m_Data["GAME_VERSION"]; } }
    public static long _VERSION_CODE { get { return (long)m_Data["VERSION_CODE"]; } }
    public static string _BUNDLE_ID_PC { get { return (string)m_Data["BUNDLE_ID_PC"]; } }
	public static long _MARKET_TYPE { get { return (long)m_Data["MARKET_TYPE"]; } }
	public static long _SERVER_TYPE { get { return (long)m_Data["SERVER_TYPE"]; } }
	public static string _CONNECT_URL { get { return m_Data.ContainsKey("CONNECT_URL") ? (string)m_Data["CONNECT_URL"] : null; } }
}
