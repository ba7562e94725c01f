/*
 * Confirmation dialog for a friend action. Show fills the title, message, nickname, level, last
 * login and hero icon from the friend data, picks OK or Yes/No buttons by type, and stores a
 * callback. Yes and OK call it with true and No calls it with false, after which the dialog hides
 * and drops the callback.
 */
using UnityEngine;
using System;

public class UIMessageBoxCommunty : MonoBehaviour
{
	public enum eType
	{
		DELETE_FRIEND,
		ADD_FRIEND,
		POINT_FRIEND,
	}

	enum eButtonType
	{
		OK,
		OK_CANCEL,
	}

	public UIButton btnYes;
	public UIButton btnNo;
	public UIButton btnOK;

	public UIDynamicText txtMessage;
	public UIDynamicText txtLevel;
	public UIDynamicText txtNickName;
	public UIDynamicText txtLastTime;
	public UIDynamicText txtTitle;

	public UIDynamicText msgLastPlay;
	public UIDynamicText msgNickName;

	private UIHeroIcon heroicon;

 	// Singleton instance
	private static UIMessageBoxCommunty s_this = null;
	public static UIMessageBoxCommunty instance
	{
		get
		{
			
			if (null == s_this)
				s_this = FindObjectOfType(typeof(UIMessageBoxCommunty)) as UIMessageBoxCommunty;
			
			if (null == s_this)
			{
				// As in UIMessageBox, the getter takes the component from the new object because
				// Awake does not set s_this.
				GameObject go = Instantiate(Resources.Load("Prefabs/UI/Window/UIMessageBoxCommunty")) as GameObject;
				s_this = go.GetComponent<UIMessageBoxCommunty>();
			}
			return s_this;
		}
	}
	
	void Awake()
	{
		DontDestroyOnLoad(this);
	}

	void Start()
	{
		btnYes.SetValueChangedDelegate(EventTabOK);
		btnNo.SetValueChangedDelegate(EventTabCancel);
		btnOK.SetValueChangedDelegate(EventTabOK);

		msgLastPlay.Text = M2String.To("TXT_LAST_PLAY");
		msgNickName.Text = M2String.To("TXT_NICK_NAME");
	}

	private System.Action<bool> _EventClose;
	public static void Show( eType t , M2Web_Social.CFriendData data , System.Action<bool> eve = null )
	{
		// Null friend data leaves the dialog as it was, without opening it.
		if ( null == data )
			return;
		
		instance.gameObject.SetActive( true );

		instance.transform.localPosition = new Vector3(0, 0, 700f);

		instance.SetData(t , data);
		instance._EventClose		= eve;
	}

	void Hide()
	{
		_EventClose		= null;
		gameObject.SetActive(false);
	}

	private void EventTabOK( IUIObject obj )
	{
		// The callback runs while the dialog is still active; Hide then clears it, so each button
		// press reports once.
		if ( null != _EventClose )
			_EventClose( true );
		Hide();
	}

	private void EventTabCancel( IUIObject obj )
	{
		if ( null != _EventClose )
			_EventClose( false );
		Hide();
	}

	void SetButtonType(eButtonType e)
	{
		// OK shows only btnOK; OK_CANCEL shows only Yes and No.
		btnOK.Hide(e != eButtonType.OK);
		btnYes.Hide(e != eButtonType.OK_CANCEL);
		btnNo.Hide(e != eButtonType.OK_CANCEL);
	}

	void SetData(eType t , M2Web_Social.CFriendData data )
	{
		switch(t)
		{
		// Delete and add ask for confirmation with Yes/No, while the point notice only needs OK.
		case eType.DELETE_FRIEND :
			txtTitle.Text = M2String.To("TXT_UI_TITLE_DELETE_FRIEND");
			txtMessage.Text = M2String.To("TXT_UI_MSG_DELETE_FRIEND");
			SetButtonType(eButtonType.OK_CANCEL);
			break;
		case eType.ADD_FRIEND :
			txtTitle.Text = M2String.To("TXT_UI_TITLE_INVITE_FRIEND");
			txtMessage.Text = M2String.To("TXT_UI_MSG_INVITE_FRIEND");
			SetButtonType(eButtonType.OK_CANCEL);
			break;
		case eType.POINT_FRIEND :
			txtTitle.Text = M2String.To("TXT_UI_TITLE_POINT_FRIEND");
			txtMessage.Text = M2String.To("TXT_UI_MSG_POINT_FRIEND");
			SetButtonType(eButtonType.OK);
			break;
		}

		txtNickName.Text = data._NickName;

		txtLevel.Text = "Lv" + data._Level;

		// A last login of 0 days reads as today; otherwise the count comes before the day unit,
		// e.g. 3 followed by TXT_DAY.
		if( 0 == data._LastLogin)
			txtLastTime.Text = M2String.To("TXT_TODAY");
		else
			txtLastTime.Text = data._LastLogin + M2String.To("TXT_DAY");

		SetHeroIcon(data._HeroCard);
	}

	void SetHeroIcon(int heroid)
	{
		// The icon is created on first use, parented to this dialog and then reused. When the card
		// row is missing, the previous friend's icon stays.
		if(null == heroicon)
		{
			heroicon = UIHeroIcon.NewIcon();
			heroicon.transform.parent  = this.transform;
			heroicon.transform.localPosition = new Vector3(-140, 35, -10);
			heroicon.transform.localRotation = Quaternion.identity;
		}

		CardTableRow row = TableManager._CARD.GetRow(heroid);
		if(row != null)
		{
			heroicon.SetIcon(row.m_Icon, 1);
		}
	}

}
