/*
 * Notice list row. SetData shows the title, prefixed with TXT_UI_NEW while unread, and the date.
 * With memo it also shows the memo text and resizes the content background after the frame ends;
 * without it, the background collapses to 0x0. Tapping the background shows a loading popup for 30
 * and sends a view request for _NoticeNumber. ClearMemo collapses the content again.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class UINoticeItem : UIListItemContainer
{
	#region CachedComponent
	
	#endregion

	// 컴포넌트 설정 
	public UIButton 		btnBG;
	public UIButton 		btnContentBG;
	public UIDynamicText	txtTitle;
	public UIDynamicText	txtDate;
	public UIDynamicText 	txtContent;
	
	private bool			m_bRead						= false;

	public int _NoticeNumber { get; protected set; }

	public override void Start()
	{
		btnBG.SetValueChangedDelegate( EventTab );

		base.Start();
	}

	public void SetData( M2Web_Town.CNoticeData data, bool memo = false )
	{
		m_bRead = data._Read;
		
		if( data._Read )
		{
			txtTitle.Text = data._Title;
		}
		else
		{
			txtTitle.Text = M2String.To( "TXT_UI_NEW" ) + " " + data._Title;
		}
			
		txtDate.Text = data._RegDate;

		if( memo )
		{
			txtContent.Text = data._Memo;
			// The resize waits for end of frame so pixelSize reflects the new memo text.
			StartCoroutine( IEUpdateBG() );
		}
		else
		{
			txtContent.Text = string.Empty;
			btnContentBG.SetSize( 0,0 );	
		}
	
		_NoticeNumber = data._No;

		UpdateTextColor();
	}

	IEnumerator IEUpdateBG()
	{
		yield return new WaitForEndOfFrame();

		// Height is the text height plus 40, so 200 gives 240; width is 10.
		btnContentBG.SetSize( 10, txtContent.pixelSize.y + 40 );
	}

	/// <summary>
	/// There are three looks. Expanded (content not empty) is white with the button disabled. Read
	/// and collapsed is gray. Unread and collapsed is white; both collapsed looks keep the button
	/// normal.
	/// </summary>
	void UpdateTextColor()
	{
		if( txtContent.Text != string.Empty )
		{
			txtTitle.SetColor( Color.white );
			txtDate.SetColor( Color.white );
			btnBG.SetControlState( UIButton.CONTROL_STATE.DISABLED );
		}
		else if( m_bRead )
		{
			txtTitle.SetColor( Color.gray );
			txtDate.SetColor( Color.gray );
			btnBG.SetControlState( UIButton.CONTROL_STATE.NORMAL );
		}
		else
		{
			txtTitle.SetColor( Color.white );
			txtDate.SetColor( Color.white );
			btnBG.SetControlState( UIButton.CONTROL_STATE.NORMAL );
		}		
	}

	/// <summary>
	/// Collapsing restores the read or unread look, because the content is empty again.
	/// </summary>
	public void ClearMemo()
	{
		txtContent.Text = string.Empty;
		btnContentBG.SetSize( 0,0 );
		UpdateTextColor();
	}

	void EventTab(IUIObject obj)
	{
		UIPopupLoading.instance.Show( 30f );
		M2Web.SendData( new M2Web_Town.WebTownNoticeView( _NoticeNumber ), true );
	}

}
