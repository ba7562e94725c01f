/*
 * Row used in friend lists and friend search. SetData stores a CFriendData and shows its name,
 * level, last login and hero icon, then chooses the visible action buttons from the eType. Buttons
 * are shown or hidden by scaling them to one or zero, not by deactivating them. Each action sends
 * one web request keyed by _MemberNo. Delete first opens a confirmation box and sends only when
 * the answer is yes.
 */
using UnityEngine;

public class UIFriendListItem : UIListItemContainer
{
	#region CachedComponent
	
	#endregion

	// 컴포넌트 설정 
	public GameObject prefabHeroIcon2;
	public UIDynamicText txtUserName;
	public UIDynamicText txtLevel;
	public UIDynamicText txtTime;
	public UIButton btnDelete;
	public UIButton btnAccept;
	public UIButton btnReject;
	public UIButton btnAddFriend;
	public UIButton btnRequestCancel;
	public UIButton imgRecommend;

	private UIHeroIcon heroicon;

	/// <summary>
	/// Which list the row belongs to. Only SEARCH also looks at the friend's status.
	/// </summary>
	public enum eType
	{
		INFO,
		LIST_REPLY,
		LIST_REQUEST,

		SEARCH_RECOMMEND,
		SEARCH,
	}

	public M2Web_Social.CFriendData _Data { get; protected set; }

	public override void Start()
	{
		btnAddFriend.SetValueChangedDelegate(EventTabAddFriend );
		btnReject.SetValueChangedDelegate(EventTabReject );
		btnRequestCancel.SetValueChangedDelegate(EventRequestCancel );
		btnAccept.SetValueChangedDelegate(EventTabAccept);
		btnDelete.SetValueChangedDelegate( EventTabDelete );

		base.Start();
	}

	public void SetData( eType t, M2Web_Social.CFriendData data )
	{		
		_Data = data;

		// Null data leaves the earlier texts and buttons as they were. Every handler below also
		// returns early while _Data is null.
		if(_Data == null)
			return;

		txtUserName.Text = _Data._NickName;
		txtLevel.Text = _Data._Level.ToString();

		//오늘접속시 오늘로 표기
		if( _Data._LastLogin == 0 )
		{
			txtTime.Text = M2String.To( "TXT_TODAY" );
		}
		else
		{
			//X일전으로 표기
			txtTime.Text = _Data._LastLogin + M2String.To( "TXT_DAY" );
		}

		// Delete shows for INFO, Accept and Reject for LIST_REPLY, AddFriend and the recommend
		// mark for SEARCH_RECOMMEND, and Cancel for LIST_REQUEST. SEARCH starts with all of them
		// hidden.
		btnDelete.transform.localScale = ( t == eType.INFO ) ? Vector3.one : Vector3.zero;
		imgRecommend.transform.localScale = (t == eType.SEARCH_RECOMMEND) ? Vector3.one : Vector3.zero;
		btnAccept.transform.localScale = ( t == eType.LIST_REPLY ) ? Vector3.one : Vector3.zero;
		btnReject.transform.localScale = (t == eType.LIST_REPLY) ? Vector3.one : Vector3.zero;
		btnAddFriend.transform.localScale = ( t == eType.SEARCH_RECOMMEND ) ? Vector3.one : Vector3.zero;
		btnRequestCancel.transform.localScale = (t == eType.LIST_REQUEST) ? Vector3.one : Vector3.zero;

		//hero icon 설정
		this.SetHeroIcon( _Data._HeroCard );

		// For SEARCH, the status decides: a pending REQUEST shows Cancel, FRIEND shows Delete, and
		// NONE or DELETE_FRIEND shows Add. Any other status leaves all three hidden.
		if(t == eType.SEARCH)
		{
			switch(_Data._FriendStatus)
			{
			case M2Web_Social.CFriendData.eFriendState.REQUEST:
				btnAddFriend.transform.localScale = Vector3.zero;
				btnRequestCancel.transform.localScale = Vector3.one;
				btnDelete.transform.localScale = Vector3.zero;
				break;

			case M2Web_Social.CFriendData.eFriendState.FRIEND:
				btnAddFriend.transform.localScale = Vector3.zero;
				btnRequestCancel.transform.localScale = Vector3.zero;
				btnDelete.transform.localScale = Vector3.one;
				break;
			case  M2Web_Social.CFriendData.eFriendState.NONE:
			case M2Web_Social.CFriendData.eFriendState.DELETE_FRIEND:
				btnAddFriend.transform.localScale = Vector3.one;
				btnRequestCancel.transform.localScale = Vector3.zero;
				btnDelete.transform.localScale = Vector3.zero;
				break;

			}
		}
		this.ScanChildren();
	}

	void EventTabAddFriend(IUIObject obj)
	{
		if(_Data == null)
			return;
		M2Web.SendData(new M2Web_Social.WebFriendRequest( _Data._MemberNo ),true);
	}

	void EventTabReject(IUIObject obj)
	{
		if(_Data == null)
			return;
		M2Web.SendData(new M2Web_Social.WebFriendDeny( _Data._MemberNo ),true);
	}

	void EventRequestCancel(IUIObject obj)
	{
		if(_Data == null)
			return;
		M2Web.SendData(new M2Web_Social.WebFriendCancel( _Data._MemberNo ),true);
	}

	void EventTabAccept(IUIObject obj)
	{
		if(_Data == null)
			return;
		M2Web.SendData(new M2Web_Social.WebFriendAgree( _Data._MemberNo ),true);
	}

	void EventTabDelete(IUIObject obj)
	{
		if(_Data == null)
			return;
		// Delete goes through a community message box; EventTabDeleteMessagePopup receives the
		// answer.
		UIMessageBoxCommunty.Show( UIMessageBoxCommunty.eType.DELETE_FRIEND, _Data, EventTabDeleteMessagePopup );
	}

	private void SetHeroIcon( int heroid )
	{
		CardTableRow card		= TableManager._CARD.GetRow( heroid );

		if( card != null )
		{
			// The icon is created on first use and reused when SetData runs again. An unknown hero
			// id skips the update, so any earlier icon stays.
			if( null == heroicon )
			{
				heroicon = UIHeroIcon.NewIcon();
				heroicon.transform.parent = transform;
				heroicon.transform.localPosition	= new Vector3( -327,0,-1 );
				heroicon.transform.localRotation	= Quaternion.identity;
			}

			heroicon.SetIcon( card.m_Icon, 2 );
		}
	}

	void EventTabDeleteMessagePopup( bool tf )
	{
		// Removal is sent only when the popup answers true; a false answer does nothing.
		if( tf )
		{
			M2Web.SendData(new M2Web_Social.WebFriendRemove(_Data._MemberNo), true);
		}
	}
}
