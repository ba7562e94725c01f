/*
 * Shows one modal message box at a time and queues the rest in a static list, whose head is the
 * message on screen. ShowMessageBox displays a message at once only when the queue is empty, then
 * appends it. A button tap fires the head's callback with true or false, and Hide pops the head,
 * then either shows the next entry or deactivates the popup. The single instance is found in the
 * scene or loaded from Resources on first use, and it survives scene loads.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class UIMessagePopup : MonoBehaviour
{
	public enum eBoxType
	{
		OK,
		YES_NO,
		OK_CANCEL,
	}
	
	public UIButton		btnYes;
	public UIButton		btnNo;
	public UIButton		btnOK;
	public UIButton		btnOK_One;
	public UIButton		btnCancel;
	public UIDynamicText txtTitle;
	public UIDynamicText txtMessage;
	
	/// <summary>
	/// Callback of the message now on screen; it is cleared after it fires, so it runs at most once
	/// per message.
	/// </summary>
	private System.Action<bool> _EventClose;
	
	private static UIMessagePopup s_this = null;
	public static UIMessagePopup instance
	{
		get{ 
			if(null == s_this){ s_this = FindObjectOfType(typeof(UIMessagePopup)) as UIMessagePopup; }
			// Reached only when no instance exists in the scene; the loaded prefab must carry this
			// component.
			if(null == s_this){ GameObject uObj = Instantiate(Resources.Load("Prefabs/UI/Window/UIMessagePopup")) as GameObject; s_this = uObj.GetComponent<UIMessagePopup>(); }
			return s_this;
		}
	}
	
	/// <summary>
	/// Unlike instance, this never creates the popup; it reports true only when the popup exists
	/// and is active.
	/// </summary>
	public static bool _IsSafeShow
	{
		get
		{
			if(null == s_this){ return false; }
			return s_this.gameObject.activeSelf;
		}
	}
	public static List<UIMessagePopup.CMessageData> m_Que = new List<CMessageData>();
	public class CMessageData
	{
		public string 			_Title;
		public string 			_Message;
		public eBoxType 		_Type;
		public System.Action<bool> _Event;
		public CMessageData(string title, string msg, eBoxType type, System.Action<bool> eve)
		{
			_Title = title;
			_Message = msg;
			_Type = type;
			_Event = eve;
		}
	}
	
	void Awake()
	{
		DontDestroyOnLoad(this);
	}
	
	// Use this for initialization
	void Start ()
	{
		// Yes, OK and the single OK report true; No and Cancel report false.
		btnYes.SetValueChangedDelegate(EventTabTrue);
		btnNo.SetValueChangedDelegate(EventTabFalse);
		btnOK.SetValueChangedDelegate(EventTabTrue);
		btnOK_One.SetValueChangedDelegate(EventTabTrue);
		btnCancel.SetValueChangedDelegate(EventTabFalse);
	}
	
	public static void ShowMessageBox(string txtTitle, string txtMessage, eBoxType type, System.Action<bool> eve = null)
	{
		// While a message is already up, a new one only waits in the queue until Hide shows it.
		if(m_Que.Count == 0)
		{
			// popup 출력
			instance.gameObject.SetActive(true);
			instance._EventClose = eve;
			instance.ShowMessage(txtTitle, txtMessage);
			instance.SetType(type);
		}
		// popup 큐에 저장
		m_Que.Add(new CMessageData(txtTitle, txtMessage, type, eve));
	}
	
	void ShowMessage(string title, string msg)
	{
		// popup 위치
		Vector3 pos = UIManager.instance.uiCameras[0].camera.transform.position;
		pos.z = pos.z - 10f;
		transform.position = pos;
		// popup 내용
		txtTitle.Text = title;
		txtMessage.Text = msg;
	}
	
	void SetType(eBoxType t)
	{
		switch(t)
		{
		case eBoxType.OK:
			btnYes.Hide(true);
			btnNo.Hide(true);
			btnOK.Hide(true);
			btnOK_One.Hide(false);
			btnCancel.Hide(true);
		break;
		case eBoxType.OK_CANCEL:
			btnYes.Hide(true);
			btnNo.Hide(true);
			btnOK.Hide(false);
			btnOK_One.Hide(true);
			btnCancel.Hide(false);
		break;
		case eBoxType.YES_NO:
			btnYes.Hide(false);
			btnNo.Hide(false);
			btnOK.Hide(true);
			btnOK_One.Hide(true);
			btnCancel.Hide(true);
		break;
		}
	}
	
	void EventTabTrue(IUIObject obj) {
		if(null != _EventClose) { _EventClose(true); _EventClose = null; }
		Hide();
	}
	void EventTabFalse(IUIObject obj) {
		if(null != _EventClose) { _EventClose(false); _EventClose = null; }
		Hide();
	}

	void Hide()
	{
		// 팝업 창을 한번 보여주고 다음 팝업을 보여준다
		m_Que.RemoveAt(0);
		if(m_Que.Count > 0)
		{
			// 다음 팝업
			_EventClose = m_Que[0]._Event;
			ShowMessage(m_Que[0]._Title, m_Que[0]._Message);
			SetType(m_Que[0]._Type);
		}
		else
		{
			// popup 종료
			gameObject.SetActive(false);
		}
	}
}
