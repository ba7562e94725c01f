/*
 * Log forwards the message to Unity's print and ignores the type argument. The file also declares
 * a log entry record, a severity enum, and static fields for a list and a scroll position.
 */
using UnityEngine;
using System.Collections.Generic;

public class GUILog : MonoBehaviour
{
	public const bool USE_GUI_LOG = false;
	private const int MESSAGE_HEIGHT = 25;
	private static GUILog s_this = null;

    public class LogData
    {
        public string _Message;
        public string _Time;
        public eType _Type;
    }

    public enum eType
    {
        NONE,
        ERROR,
        WARNING,
    };

	private static List<LogData> m_LogList = new List<LogData>();

	private static Vector2 scroll_log = Vector2.zero;

	public static void Log(string log, eType t = GUILog.eType.NONE)
	{
		print(log);
	}
}
