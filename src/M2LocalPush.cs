/*
 * Calls an Android Java class from Unity to schedule and cancel local push notifications.
 */
using UnityEngine;

public class M2LocalPush {
	/// <summary>
	/// Each Java handle is created on first access and cached in a static field for later calls.
	/// </summary>
	static AndroidJavaClass player = null;
	public static AndroidJavaClass PLAYER
	{
		get 
		{
			if(null == player)
			{
				player = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
			}
			return player;
		}
	}

	static AndroidJavaObject currActivity = null;
	public static AndroidJavaObject CURRACTIVITY
	{
		get 
		{
			if(null == currActivity)
			{
				currActivity = PLAYER.GetStatic<AndroidJavaObject>("currentActivity");
			}
			return currActivity;
		}
	}

	private static AndroidJavaClass staticPlayer = null;
	public static AndroidJavaClass STATICPLAYER
	{
		get 
		{
			if(null == staticPlayer)
			{
                Debug.Log("Get AndroidJavaClass");
				staticPlayer = new AndroidJavaClass("jp.mbga.YOUR_APP_ID.lite.M2LocalSender");
			}
			return staticPlayer;
		}
	}


    /// <summary>
    /// Passes limit, head and body to the Java static method SetLocalPush, in that order.
    /// </summary>
    public static void SetLocalPush(long limit, string head, string body)
    {
        STATICPLAYER.CallStatic("SetLocalPush", limit, head, body);
    }

    /// <summary>
    /// Calls the Java static method DelLocalPush with no arguments.
    /// </summary>
    public static void DelLocalPush()
    {
        STATICPLAYER.CallStatic("DelLocalPush");
    }
}
