/*
 * Drives the rune enchant panel. A rune picked in the shared UIRuneInven list fills an info slot
 * with its current and next-tier names, stats, prices and success chances, and the cash or coin
 * button sends an enchant request for that rune. The request shows a loading popup, which closes
 * when M2Web_Rune reports the enchant result or M2SDK reports a rune purchase. A result plays a
 * direction object, loaded once by an additive scene load, and one second later the info slot is
 * refreshed with the returned rune. m_SelectData holds the rune that every button handler acts on,
 * and only SetInfoSlot changes it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class UIRuneEnchant : MonoBehaviour
{
	public GameObject			prefabRuneIcon;
	
	public UIDynamicText		txtTitle;
	public UIDynamicText		txtNextStat;
	public UIDynamicText		txtNextName;
	public UIDynamicText		txtNextMaxMessage;

	public UIDynamicText		btnCash_text;
	public UIDynamicText		btnCoin_text;
	
	public SpriteText			txtCash;
	public SpriteText			txtCoin;

	public UIDynamicText		txtCashMessage;
	public UIDynamicText		txtCoinMessage;

	public UIRuneInven			runeInven;
	public UIButton				btnCash;
	public UIButton				btnCoin;
	public UIButton				btnHelp;

	public Transform			trInfoSlot;
	/// <summary>
	/// Created in Awake under trInfoSlot. It previews the next-tier item when one exists, and
	/// otherwise the selected rune itself.
	/// </summary>
	private UIRuneSlot			m_InfoSlot						= null;
	private WebRuneData			m_SelectData					= null;

	/// <summary>
	/// Stays null until LoadDir finds the component after the additive scene load. StartDir waits
	/// on it.
	/// </summary>
	private DirectionRuneEnchant	m_direction_RuneEnchant			= null;

	///////////////////////////////////////////////////////////////////////
	// Unity
	private void Awake()
	{
		if( m_InfoSlot == null )
		{
			GameObject			obj;
			
			obj					= Instantiate( prefabRuneIcon ) as GameObject;
			obj.transform.parent	= trInfoSlot;
			obj.transform.localPosition	= Vector3.zero;
			m_InfoSlot			= obj.GetComponent<UIRuneSlot>();
			m_InfoSlot.SetSize( new Vector3( 80f, 80f ) );
		}
	}

	void Start()
	{
		btnCash.SetValueChangedDelegate( EventEnchantCash );
		btnCash_text.Text		= M2String.To("TXT_UI_RUNE_ENCHANT");

		btnCoin.SetValueChangedDelegate( EventEnchantCoin );
		btnCoin_text.Text		= M2String.To("TXT_UI_RUNE_ENCHANT");

		btnHelp.SetValueChangedDelegate( EventTabHelp );

		txtTitle.Text			= M2String.To("TXT_UI_RUNE_ENCHANT_TITLE");
		txtNextStat.Text		= string.Empty;
		txtNextName.Text		= string.Empty;
		
		txtCash.Text			= "0";
		txtCash.SetColor( DEFINE.crKina );
		
		txtCoin.Text			= "0";
		txtCoin.SetColor( DEFINE.crCoin );

		if(Application.platform == RuntimePlatform.IPhonePlayer)
		{
			// Before any rune is chosen, both chances read (100%). SetInfoSlot replaces them with
			// the table values.
			txtCashMessage.Text  = M2String.To("TXT_UI_RUNE_ENCHANT_TITLE_KINA_IOS")+"(100%)";
		}
		else
		{
			txtCashMessage.Text  = M2String.To("TXT_UI_RUNE_ENCHANT_TITLE_KINA")+"(100%)";
		}
		txtCoinMessage.Text		= M2String.To("TXT_UI_RUNE_ENCHANT_TITLE_COIN")+"(100%)";
	}

	///////////////////////////////////////////////////////////////////////
	// Show, Hide
	public void Hide()
	{
		gameObject.SetActive( false );
		gameObject.transform.localPosition	= new Vector3( 0, 0, 100 );
	}

	public void Show()
	{
		gameObject.SetActive( true );
		gameObject.transform.localPosition	= Vector3.zero;

		runeInven.Show( UIRuneInven.eType.ENCHANT );
		// Assigned after runeInven.Show because that call clears _EventTabSlot. In the reverse
		// order the handler would be wiped.
		runeInven._EventTabSlot				= EventTabEnchantSelect;

		// Each opening starts with no rune selected, so the enchant buttons return early until a
		// rune is tapped.
		SetInfoSlot( WebRuneData.Empty() );

		HideDir();
	}

	///////////////////////////////////////////////////////////////////////
	// Event Delegates
	private void OnEnable()
	{
		// These subscriptions last only while the panel is active, so results that arrive while it
		// is hidden are not handled here.
		M2Web_Rune._EventRuneEnchantSuccess	+= WebRuneEnchantSuccess;
		M2SDK._EventPurchaseSuccess_rune	+= EventPruchase;
	}
	
	private void OnDisable()
	{
		M2Web_Rune._EventRuneEnchantSuccess	-= WebRuneEnchantSuccess;
		M2SDK._EventPurchaseSuccess_rune	-= EventPruchase;

	}

	private void EventTabEnchantSelect( UIRuneInvenListItem item )
	{
		SetInfoSlot( item._RuneData );
	}

	public void SetInfoSlot( WebRuneData data )
	{
		m_SelectData		= data;
		
		// A null or empty rune clears the prices and next-tier texts and puts the cash chance
		// message back to 100%.
		if( data == null || data._IsEmpty )
		{
			m_InfoSlot.ShowEmpty();
			txtCash.Text	= "0";
			txtCoin.Text	= "0";
			txtNextName.Text	= string.Empty;
			txtNextStat.Text	= string.Empty;
			txtNextMaxMessage.Text = string.Empty;
			if(Application.platform == RuntimePlatform.IPhonePlayer)
			{
				txtCashMessage.Text = M2String.To("TXT_UI_RUNE_ENCHANT_TITLE_KINA_IOS")+"(100%)";
			}
			else
			{
				txtCashMessage.Text = M2String.To("TXT_UI_RUNE_ENCHANT_TITLE_KINA")+"(100%)";
			}
		}
		else
		{
			ItemTableRow		row = TableManager._ITEM.GetRow( data._TableIndex );
			// With no table row the method stops here. m_SelectData is already updated, but the
			// old display stays in place.
			if( row == null )
				return;
			
			txtCash.Text		= row.m_EnchantPriceCash.ToString( "N0" );
			txtCash.SetColor( DEFINE.crKina );

			txtCoin.Text		= row.m_EnchantPriceCoin.ToString( "N0" );
			// The coin price switches to crCoinD when the player's coin is below it. The cash
			// price always keeps crKina.
			txtCoin.SetColor( M2Web_User._Coin < row.m_EnchantPriceCoin ? DEFINE.crCoinD : DEFINE.crCoin );

			ItemTableRow		enchant_row = TableManager._ITEM.GetRow( row.m_EnchantNext );
			// No row for m_EnchantNext marks the last tier. The current name and stats are shown
			// with the no-more-enchant message, and both buttons later stop at their own
			// enchant_row check.
			if( enchant_row == null )
			{
				txtNextName.Text			= M2String.ToName_SingleLine( row );
				txtNextStat.Text			= M2String.To( row );
				txtNextMaxMessage.Text		= M2String.To ("MSG_UI_ENCHANT_NOT_MORE_ENCHANT");
				
				m_InfoSlot.Show( data, true );
			}
			else
			{
				// The name reads as current > next, with the next name after a colour tag, and the
				// slot shows the next-tier item by its unique index.
				txtNextName.Text			= M2String.ToName_SingleLine( row ) + " > [#33FF33]" + M2String.ToName_SingleLine( enchant_row );
				txtNextStat.Text			= M2String.To( enchant_row );
				txtNextMaxMessage.Text		= string.Empty;

				

				m_InfoSlot.Show( enchant_row.m_UniqueIndex, true );
			}
			if(Application.platform == RuntimePlatform.IPhonePlayer)
			{
				// Chances are stored scaled by 100, so a stored 5000 shows as (50%).
				txtCashMessage.Text			= M2String.To("TXT_UI_RUNE_ENCHANT_TITLE_KINA_IOS")+"(" + row.m_EnchantCashChance / 100 + "%)";
			}
			else
			{
				txtCashMessage.Text			= M2String.To("TXT_UI_RUNE_ENCHANT_TITLE_KINA")+"(" + row.m_EnchantCashChance / 100 + "%)";
			}
			txtCoinMessage.Text				= M2String.To("TXT_UI_RUNE_ENCHANT_TITLE_COIN")+"(" + row.m_EnchantCoinChance / 100 + "%)";
		}
	}

	///////////////////////////////////////////////////////////////////////
	// Event Button
	// Kina Enchant
	private void EventEnchantCash( IUIObject obj )
	{
		// These guards repeat the row lookups of SetInfoSlot, so a missing row or a last-tier rune
		// sends nothing.
		if( m_SelectData == null )
			return;

		ItemTableRow		row = TableManager._ITEM.GetRow( m_SelectData._TableIndex );
		if( row == null )
			return;

		ItemTableRow		enchant_row = TableManager._ITEM.GetRow( row.m_EnchantNext );
		if( enchant_row == null )
			return;

		// Web
		M2Web.SendData( new M2Web_Rune.WebEnchantKinaRune_CreateTrans( m_SelectData ), true );
		// The loading popup is closed by SafeHide in WebRuneEnchantSuccess or EventPruchase.
		UIPopupLoading.instance.Show( 30f );

	}

	// Coin Enchant
	private void EventEnchantCoin( IUIObject obj )
	{
		if( m_SelectData == null )
			return;
		
		ItemTableRow		row = TableManager._ITEM.GetRow( m_SelectData._TableIndex );
		if( row == null )
			return;

		// The coin check runs before the next-tier check, so a last-tier rune with too little coin
		// still shows the not-enough message. The cash path has no local balance check.
		if( row.m_EnchantPriceCoin > M2Web_User._Coin )
		{
			UIMessageBox.ShowMessageBox( "MSG_NOT_ENOUGH_GOLD" );
			return;
		}

		ItemTableRow		enchant_row = TableManager._ITEM.GetRow( row.m_EnchantNext );
		if( enchant_row == null )
			return;
		
		// Web
		M2Web.SendData( new M2Web_Rune.WebEnchantCoinRune( m_SelectData ), true );
		UIPopupLoading.instance.Show( 30f );
	}

	private void EventTabHelp( IUIObject obj )
	{
		if(Application.platform == RuntimePlatform.IPhonePlayer)
		{
			UIMessageBox.ShowMessageBox( "MSG_HELP_RUNE_ENCHANT_IOS" );
		}
		else
		{
			UIMessageBox.ShowMessageBox( "MSG_HELP_RUNE_ENCHANT" );
		}
	}

	///////////////////////////////////////////////////////////////////////
	// Web Event
	private void WebRuneEnchantSuccess( WebRuneData data, bool result )
	{
		// Hides the loading popup before the direction plays and passes the result on unchanged.
		UIPopupLoading.SafeHide();

		ShowDir( data, result );
	}

	private void EventPruchase( bool tf )
	{
		UIPopupLoading.SafeHide();
	}
	
	///////////////////////////////////////////////////////////////////////
	// 연출
	private void ShowDir( WebRuneData sv, bool result )
	{
		// During a level load nothing plays, and the info slot is not refreshed with the result.
		if( Application.isLoadingLevel )
			return;

		// The first result starts the scene load. StartDir starts right away and waits until the
		// load sets the field.
		if( null == m_direction_RuneEnchant )
			StartCoroutine( LoadDir() );

		StartCoroutine( StartDir( sv, result ) );
	}

	private IEnumerator LoadDir()
	{
		// 씬을 로딩한다.
		AsyncOperation		async			= Application.LoadLevelAdditiveAsync( 18 );
		// Resumes once the additive load completes, then takes the first DirectionRuneEnchant
		// found among the loaded objects.
		yield return async;
		m_direction_RuneEnchant				= FindObjectOfType( typeof( DirectionRuneEnchant ) ) as DirectionRuneEnchant;
	}
	
	private IEnumerator StartDir( WebRuneData sv, bool result )
	{
		// Checked once per frame.
		while( null == m_direction_RuneEnchant )
			yield return null;
		
		m_direction_RuneEnchant.Show( sv, result );

		// The refresh comes one second after the direction starts. SetInfoSlot(sv) also makes the
		// returned rune the new m_SelectData, so a further enchant acts on the upgraded rune.
		yield return new WaitForSeconds( 1f );
		SetInfoSlot( sv );
	}
	
	private void HideDir()
	{
		// Skipped before the first load, since there is nothing to hide yet.
		if( null != m_direction_RuneEnchant )
			m_direction_RuneEnchant.Hide();
	}

}
