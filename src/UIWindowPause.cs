/*
 * Pause confirmation popup reached through static members. Awake stores the single instance.
 * ShowWindow positions and opens it while pausing time under the object's name. OK switches the
 * game to GIVE_UP and closes it, and Cancel only closes it.
 */
using UnityEngine;

public class UIWindowPause : MonoBehaviour
{
	public UIButton btnOK;
	public UIButton btnCancel;

	static UIWindowPause s_this = null;

	// Use this for initialization
	void Awake()
	{
		s_this = this;
	}

	void Start()
	{
		btnOK.SetValueChangedDelegate(EventOK);
		btnCancel.SetValueChangedDelegate(EventCancel);
	}

	void EventOK(IUIObject obj)
	{
		GameManager.ChangeGameState(GameManager.eGameState.GIVE_UP);
		HideWindow();
	}

	void EventCancel(IUIObject obj)
	{
		HideWindow();
	}

	public static bool _IsShow{ get{ return (s_this ? s_this.gameObject.activeSelf : false); } }

	void OnDisable()
	{
		// Releases the pause even when the object is deactivated some way other than through
		// HideWindow.
		TimeManager.TimePause(s_this.name, false);
	}
	
	public static void ShowWindow(Vector3 pos)
	{
		if(!s_this)
			return;
		s_this.gameObject.SetActive(true);
		s_this.transform.position = pos;
		TimeManager.TimePause(s_this.name, true);
	}

	public static void HideWindow()
	{
		if(!s_this)
		{
			return;
		}
		s_this.gameObject.SetActive(false);
		TimeManager.TimePause(s_this.name, false);
	}
}
