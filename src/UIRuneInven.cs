/*
 * Lists the player's runes in a scroll list and shows the tapped rune's name, stats and action
 * buttons. The set of buttons depends on the mode passed to Show: INFO allows equip, unequip and
 * sell, MIX allows select, and other modes show no actions. Owning panels hook in through
 * _EventTabSlot and _EventSelectSlot, which Show clears, so they must be assigned after each Show.
 * m_prevSelectInvenItem is the rune every button acts on. Sell, equip, unequip and composition
 * successes rebuild the list and clear the selection, while an enchant success only updates the
 * selected item.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class UIRuneInven : MonoBehaviour
{
	public GameObject			prefabRuneSlot;
	public GameObject			prefabRuneInvenList;
	public UIScrollList			scrInven;
	
	public UIDynamicText		txtSelectStat;
	public UIDynamicText		txtSelectName;
	public UIDynamicText		txtInvenCount;

	public UIDynamicText		btnEquip_text;
	public UIDynamicText		btnUnEquip_text;
	public UIDynamicText		btnSelect_text;

	
	public UIButton				btnEquip;
	public UIButton				btnUnEquip;
	public UIButton				btnSell;
	public UIButton				btnSelect;
	
	
	
	public Transform			trInfoSlot;
	protected UIRuneSlot		m_InfoSlot;

	/// <summary>
	/// Called on each tap after the selection changes. UIRuneEnchant uses it to follow the
	/// selection.
	/// </summary>
	public System.Action< UIRuneInvenListItem >	_EventTabSlot;
	/// <summary>
	/// Called by the select button with the selected item, and only for unequipped runes.
	/// </summary>
	public System.Action< UIRuneInvenListItem >	_EventSelectSlot;

	private eType					m_eType						= eType.INFO;
	public enum eType
	{
		INFO,
		ENCHANT,
		MIX,
	}
	
	/// <summary>
	/// The highlighted item. Each rebuild resets it to null, since the list items are replaced.
	/// </summary>
	private UIRuneInvenListItem		m_prevSelectInvenItem		= null;
	
	///////////////////////////////////////////////////////////////////////
	// Unity
	private void Awake()
	{
		if( m_InfoSlot == null )
		{
			GameObject			obj;
			
			obj					= Instantiate( prefabRuneSlot ) as GameObject;
			obj.transform.parent	= trInfoSlot;
			obj.transform.localPosition	= Vector3.zero;
			m_InfoSlot			= obj.GetComponent<UIRuneSlot>();
			m_InfoSlot.SetSize( new Vector3( 80f, 80f ) );;
		}

		
		// Starts inactive, so the OnEnable subscriptions begin only when Show activates it.
		gameObject.SetActive( false );
	}
	
	void Start()
	{
		btnEquip_text.Text = M2String.To("TXT_UI_RUNE_EQUIP");
		btnUnEquip_text.Text = M2String.To("TXT_UI_RUNE_UNEQUIP");
		btnSelect_text.Text = M2String.To("TXT_RUNE_MIX_SELECT");

		btnEquip.SetValueChangedDelegate( EventEquip );
		btnUnEquip.SetValueChangedDelegate( EventUnEquip );
		btnSell.SetValueChangedDelegate( EventSell );
		btnSelect.SetValueChangedDelegate( EventSelect );
	}
	
	///////////////////////////////////////////////////////////////////////
	// Show, Hide
	public void Hide()
	{
		gameObject.SetActive( false );
		gameObject.transform.localPosition	= new Vector3( 0, 0, 100 );
	}

	public void Show( eType t )
	{
		gameObject.SetActive( true );
		gameObject.transform.localPosition	= Vector3.zero;

		m_eType							= t;

		// Cleared on every Show, so a handler from a previous owner never fires in the new mode.
		_EventTabSlot					= null;
		_EventSelectSlot				= null;

		UpdateInvenSlot();

		SetInfoSlot( WebRuneData.Empty() );
	}

	public void SetInfoSlot( WebRuneData data )
	{
		if( data == null || data._IsEmpty )
		{
			m_InfoSlot.ShowEmpty();
			

			// With no rune selected, all action buttons and their labels are hidden.
			btnSell.Hide( true );
			
			btnEquip.Hide( true );
			btnUnEquip.Hide( true );

			btnSelect.Hide( true );

			
			btnEquip_text.Hide( true );
			btnUnEquip_text.Hide( true );
			btnSelect_text.Hide( true );
			
			
			txtSelectStat.Text	= string.Empty;
			txtSelectName.Text	= string.Empty;
		}
		else
		{
			m_InfoSlot.Show( data, true );

			ItemTableRow		item_row = TableManager._ITEM.GetRow( data._TableIndex );
			if( item_row != null )
			{
				txtSelectName.Text	= M2String.ToName_SingleLine( item_row );
				txtSelectStat.Text	= M2String.To( item_row );
			}
			
			switch( m_eType )
			{
			case eType.INFO:
				btnSell.Hide( false );
				btnSell.SetControlState( UIButton.CONTROL_STATE.NORMAL );
				
				// Equip and unequip are exclusive: an equipped rune shows only unequip, and an
				// unequipped one shows only equip.
				btnEquip.Hide( data._IsEquip );
				btnEquip_text.Hide( data._IsEquip );

				btnEquip.SetControlState( UIButton.CONTROL_STATE.NORMAL );

				btnUnEquip.Hide( !data._IsEquip );
				btnUnEquip_text.Hide( !data._IsEquip );

				btnUnEquip.SetControlState( UIButton.CONTROL_STATE.NORMAL );

				
				btnSelect.Hide( true );
				btnSelect_text.Hide( true );
				break;
				
			case eType.MIX:
				btnSell.Hide( true );
				btnEquip.Hide( true );
				btnEquip_text.Hide( true );

				btnUnEquip.Hide( true );
				btnUnEquip_text.Hide( true );

				btnSelect.Hide( false );
				btnSelect_text.Hide( false );
				btnSelect.SetControlState( UIButton.CONTROL_STATE.NORMAL );
				break;
				
			// ENCHANT lands here and shows no buttons. The enchant panel has its own.
			default:
				btnSell.Hide( true );
				btnEquip.Hide( true );
				btnEquip_text.Hide( true );
				btnUnEquip.Hide( true );
				btnUnEquip_text.Hide( true );
				
				btnSelect.Hide( true );
				btnSelect_text.Hide( true );
				break;
			}
		}
	}

	///////////////////////////////////////////////////////////////////////
	// Event Delegates
	private void OnEnable()
	{
		M2Web_Rune.WebSellRune._EventSuccess		+= WebSellRuneSuccess;
		M2Web_Rune.WebEquipRune._EventSuccess		+= WebEquipRuneSuccess;
		// Unequip success shares the equip handler, since both rebuild the list the same way.
		M2Web_Rune.WebUnEquipRune._EventSuccess		+= WebEquipRuneSuccess;
		M2Web_Rune._EventRuneEnchantSuccess			+= WebRuneEnchantSuccess;

		M2Web_Rune.WebRuneComposition._EventSuccess	+= WebRuneCompositionSuccess;
	}
	
	private void OnDisable()
	{
		M2Web_Rune.WebSellRune._EventSuccess		-= WebSellRuneSuccess;
		M2Web_Rune.WebEquipRune._EventSuccess		-= WebEquipRuneSuccess;
		M2Web_Rune.WebUnEquipRune._EventSuccess		-= WebEquipRuneSuccess;
		M2Web_Rune._EventRuneEnchantSuccess			-= WebRuneEnchantSuccess;

		M2Web_Rune.WebRuneComposition._EventSuccess	-= WebRuneCompositionSuccess;
	}

	private void EventEquip( IUIObject obj )
	{
		if( null == m_prevSelectInvenItem || m_prevSelectInvenItem._RuneData == null )
			return;

		if( m_prevSelectInvenItem._RuneData._IsEquip )
			return;

		// 장착될 위치 검사
		WebRuneData.eLocation		location	= WebRuneData.eLocation.UNKNOWN;
		// Takes the first empty location from 1 up to MAX_EQUIP_COUNT. When every location is
		// full, location stays UNKNOWN and nothing is sent.
		for( int i=0; i<DEFINE.MAX_EQUIP_COUNT; i++ )
		{
			WebRuneData		data = WebRuneData.FindLocation( (WebRuneData.eLocation)( 1 + i ) );
			if( data._IsEmpty )
			{
				location	= (WebRuneData.eLocation)( 1 + i );
				break;
			}
		}

		if( location != WebRuneData.eLocation.UNKNOWN )
		{
			// Web
			M2Web.SendData( new M2Web_Rune.WebEquipRune( location, m_prevSelectInvenItem._RuneData._Number ), true );
		}
	}
	
	private void EventUnEquip( IUIObject obj )
	{
		if( null == m_prevSelectInvenItem || m_prevSelectInvenItem._RuneData == null )
			return;
		
		if( !m_prevSelectInvenItem._RuneData._IsEquip )
			return;
		
		// Web
		M2Web.SendData( new M2Web_Rune.WebUnEquipRune( m_prevSelectInvenItem._RuneData._Location, m_prevSelectInvenItem._RuneData._Number ), true );
	}
	
	private void EventSell( IUIObject obj )
	{
		if( null == m_prevSelectInvenItem || m_prevSelectInvenItem._RuneData == null )
			return;

		if( m_prevSelectInvenItem._RuneData._IsEquip )
			return;

		// Equipped runes cannot be sold. N0 adds group separators, so 1500 appears as 1,500 under
		// an English culture.
		ItemTableRow		row = TableManager._ITEM.GetRow( m_prevSelectInvenItem._RuneData._TableIndex );
		if( row != null )
		{
			UIMessagePopup.ShowMessageBox( M2String.To("POPUP_TITLE_RUNE_SELL"),
				M2String.To("POPUP_MESSAGE_RUNE_SELL").Replace("[#COIN]", row.m_Sell.ToString("N0")),
				UIMessagePopup.eBoxType.YES_NO,
				EventMessagePopupRuneSell );
		}
	}
	
	private void EventSelect( IUIObject obj )
	{
		if( null == m_prevSelectInvenItem || m_prevSelectInvenItem._RuneData == null )
			return;
		
		if( m_prevSelectInvenItem._RuneData._IsEquip )
			return;

		if( _EventSelectSlot != null )
			_EventSelectSlot( m_prevSelectInvenItem );
	}

	private void EventMessagePopupRuneSell( bool tf )
	{
		if( tf )
		{
			// Uses whichever item is selected when the popup is answered.
			M2Web.SendData( new M2Web_Rune.WebSellRune( m_prevSelectInvenItem._RuneData._Number ), true );
		}
	}

	///////////////////////////////////////////////////////////////////////
	// Inven Funtions
	private void UpdateInvenSlot()
	{
		// The scroll offset is saved before ClearList so the rebuild can put the view back where
		// it was.
		float			backup_position		= scrInven.ScrollPosition;
		m_prevSelectInvenItem				= null;
		
		scrInven.ClearList( true );
		int						index = 0;
		List< WebRuneData >		list = new List< WebRuneData >( WebRuneData._Datas.Values );
		// Sorted by descending _TableIndex before the items are added.
		list.Sort( new RuneComparer() );
		foreach( WebRuneData data in list )
		{
			if( data._IsEquip )
			{
				// Equipped runes are listed only in INFO and ENCHANT, so MIX offers only
				// unequipped runes, and the count text then excludes equipped ones.
				if( m_eType == eType.INFO || m_eType == eType.ENCHANT )
				{
					// Inserted at a running index, so equipped runes sit at the top in sorted
					// order, while unequipped ones are appended after them.
					UIRuneInvenListItem		item = scrInven.CreateItem( prefabRuneInvenList, index++ ) as UIRuneInvenListItem;
					item.SetData( data );
					item._EventTab	= EventTabItem;
				}
			}
			else
			{
				UIRuneInvenListItem		item = scrInven.CreateItem( prefabRuneInvenList ) as UIRuneInvenListItem;
				item.SetData( data );
				item._EventTab	= EventTabItem;
			}
		}
		
		// 인벤 슬롯 수
		txtInvenCount.Text	= scrInven.Count + "/" + M2Web_User._RuneInvenMax;
		
		// Restored after all items exist, so the offset applies to the new content.
		scrInven.ScrollPosition		= backup_position;
		// The slider is hidden when the whole list fits.
		if( scrInven.slider )
			scrInven.slider.Hide( scrInven.UnviewableArea <= 0f );
		scrInven.UpdateCamera();
	}

	private void EventTabItem( UIRuneInvenListItem item )
	{
		if( item._RuneData == null )
			return;

		
		// Clears the old highlight before setting the new one, so only one item stays selected.
		if( m_prevSelectInvenItem )
			m_prevSelectInvenItem.SetSelected( false );
		
		m_prevSelectInvenItem			= item;
		if( m_prevSelectInvenItem )
			m_prevSelectInvenItem.SetSelected( true );

		if( null != _EventTabSlot )
			_EventTabSlot( item );

		SetInfoSlot( item._RuneData );
	}
	
	///////////////////////////////////////////////////////////////////////
	// Web Event
	private void WebSellRuneSuccess()
	{
		UpdateInvenSlot();
		
		SetInfoSlot( WebRuneData.Empty() );
	}
	
	private void WebEquipRuneSuccess()
	{
		UpdateInvenSlot();
		
		SetInfoSlot( WebRuneData.Empty() );
	}
	
	private void WebRuneEnchantSuccess( WebRuneData data, bool res )
	{
		// Updates the selected item in place without a rebuild, which keeps both the selection and
		// the scroll position.
		if( m_prevSelectInvenItem )
			m_prevSelectInvenItem.SetData( data );
		
		SetInfoSlot( data );
	}

	private void WebRuneCompositionSuccess( WebRuneData data )
	{
		UpdateInvenSlot();
		
		SetInfoSlot( WebRuneData.Empty() );
	}



	///////////////////////////////////////////////////////////////////////
	// Comparers
	public class	RuneComparer : IComparer< WebRuneData >
	{
		public int Compare( WebRuneData x, WebRuneData y )
		{
			// The arguments are reversed for descending order, so 1200 sorts before 1100.
			return y._TableIndex.CompareTo( x._TableIndex );
		}
	}
}
