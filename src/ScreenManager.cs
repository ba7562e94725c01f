/*
 * Keeps one static registry of screens keyed by each screen's ScreenName. Awake fills it from
 * targetScreens, and ScreenBringIn dismisses the screen it last brought in before bringing in the
 * named one.
 */
using UnityEngine;
using System.Collections.Generic;

public class ScreenManager : MonoBehaviour
{
	private static Dictionary<string, UIScreen> s_ScreenList = new Dictionary<string, UIScreen>();
	
	private static UIScreen lastScene = null;
	

	public static string _ScreenName
	{
		get
		{
			if(lastScene == null)
				return string.Empty;
			return lastScene.ScreenName();
		}
	}
	
	/// <summary>
	/// An unregistered name returns early and leaves the current screen up. lastScene changes only
	/// when the stored screen still exists.
	/// </summary>
	public static void ScreenBringIn(string name)
	{
		if(!s_ScreenList.ContainsKey(name))
			return;

		if(lastScene) lastScene.Dismiss();
		if(s_ScreenList[name])
		{
			lastScene = s_ScreenList[name];
			s_ScreenList[name].BringIn();
		}
	}
	
	public static void ScreenDismiss(string name)
	{
		if(!s_ScreenList.ContainsKey(name))
			return;

		if(s_ScreenList[name])		
			s_ScreenList[name].Dismiss();
	}


	//--------------------------------------------------------------------
	public UIScreen[] targetScreens;

	//--------------------------------------------------------------------
	public void InsertScreen(string name, UIScreen screen)
	{
		// Removing first lets a repeated name replace the earlier screen instead of making Add
		// throw.
		s_ScreenList.Remove(name);
		s_ScreenList.Add(name, screen);
	}
	
	//--------------------------------------------------------------------
	void Awake()
	{
		s_ScreenList.Clear();
	
		foreach(UIScreen target_screen in targetScreens)
		{
			InsertScreen(target_screen.ScreenName(), target_screen);
		}
	}
}
