/*
 * Expandable FAQ entry. SetData stores a table row and a callback and shows only the title. Each
 * tap on the background flips m_Read, which shows or clears the message, and then starts IETab.
 */
using UnityEngine;
using System;
using System.Collections;

public class UIFAQItem : UIListItemContainer
{
	#region CachedComponent
	
	#endregion

	// 컴포넌트 설정 
	public UIButton			btnBG;
	public UIButton			btnContentBG;
	public UIDynamicText	txtTitle;
	public UIDynamicText	txtContent;

	
	protected bool			m_Read;
	protected FAQTableRow	_Table = null;
	protected Action		_EventTab = null;

	public override void Start()
	{
		btnBG.SetValueChangedDelegate( EventTab );
		
		base.Start();
	}

	public void SetData( FAQTableRow tb, Action eve )
	{
		if( tb == null ) return;

		m_Read		= false;
		_Table		= tb;
		_EventTab	= eve;

		txtTitle.Text		= _Table.m_Title;
		txtContent.Text		= string.Empty;
	}

	// 버튼이벤트 
	void EventTab( IUIObject obj )
	{
		m_Read = !m_Read; 
		
		if( m_Read ) txtContent.Text = _Table.m_Message;
		else		 txtContent.Text = string.Empty;

		StartCoroutine( IETab() );
	}

	IEnumerator IETab()
	{
		// Waits until the end of the frame before reading pixelSize, after the text set in
		// EventTab has been laid out.
		yield return new WaitForEndOfFrame();
		
		// Height is the rendered text height plus 25, so 100 px of text gives 125. Width stays
		// 540, and the callback runs only after the resize.
		btnContentBG.SetSize( 540, txtContent.pixelSize.y + 25 );
		
		if( _EventTab != null )	_EventTab();
	}
}
