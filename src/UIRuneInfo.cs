/*
 * Shows the hero model, the equipped rune slots and the equipment stats, and opens the shared rune
 * inventory in INFO mode. Show rebuilds the hero and the slots. While the panel is active, equip
 * and unequip success events refresh the slots, and tapping an equipped slot sends an unequip
 * request. Hide destroys the hero model.
 */
using UnityEngine;

public class UIRuneInfo : MonoBehaviour
{
	public GameObject			prefabRuneIcon;
	
	public Transform			trHeroPosition;
	public Transform			trEquipPosition;
	
	public UIDynamicText		txtStat;
	public UIDynamicText		txtHeroName;
	public UIDynamicText		txtInfoTitle;
	public UIDynamicText		txtInfoBoxTitle;

	public UIButton				btnHelp;

	public UIRuneInven			runeInven;

	private GameObject			m_Object							= null;
 	/// <summary>
 	/// One slot per equip location. Slot i shows location i + 1.
 	/// </summary>
 	protected UIRuneSlot[]		m_EquipSlot							= new UIRuneSlot[DEFINE.MAX_EQUIP_COUNT];

	///////////////////////////////////////////////////////////////////////
	// Unity
	private void Awake()
	{
		for( int i=0; i<m_EquipSlot.Length; i++ )
		{
		 	if( m_EquipSlot[i] == null )
		 	{
				GameObject			obj;

				obj					= Instantiate( prefabRuneIcon ) as GameObject;
				obj.transform.parent	= trEquipPosition;
				// Lays the slots out in two columns. For example, i = 3 lands at (88, -85).
				obj.transform.localPosition	= new Vector3( ( i % 2 ) * 88, ( i / 2 ) * -85, 0.0f );
				m_EquipSlot[i]			= obj.GetComponent<UIRuneSlot>();
				m_EquipSlot[i].SetSize( new Vector3( 80f, 80f ) );;
			}
			
			// Runs for every slot, so each one starts empty until UpdateEquipSlot fills it.
			m_EquipSlot[i].ShowEmpty();
		}
	}

	void Start()
	{
		txtInfoTitle.Text		= M2String.To("TXT_UI_RUNE_INFO_TITLE");
		txtInfoBoxTitle.Text	= M2String.To("TXT_UI_RUNE_INFOBOX_TITLE");

		btnHelp.SetValueChangedDelegate( EventTabHelp );
	}

	///////////////////////////////////////////////////////////////////////
	// Show, Hide
	private void OnEnable()
	{
		M2Web_Rune.WebEquipRune._EventSuccess		+= WebEquipRuneSuccess;
		M2Web_Rune.WebUnEquipRune._EventSuccess		+= WebUnEquipRuneSuccess;
	}

	private void OnDisable()
	{
		M2Web_Rune.WebEquipRune._EventSuccess		-= WebEquipRuneSuccess;
		M2Web_Rune.WebUnEquipRune._EventSuccess		-= WebUnEquipRuneSuccess;
	}

	public void Hide()
	{
		gameObject.SetActive( false );
		gameObject.transform.localPosition	= new Vector3( 0, 0, 100 );

		// Destroys the model built by CreateHero, so the next Show creates a fresh one.
		if( m_Object )
		{
			Destroy( m_Object );
		}
		
		if (UITutorialPoint._IsSafeShow)
			UITutorialPoint.instance.Hide();
	}
	
	public void Show()
	{
		gameObject.SetActive( true );
		gameObject.transform.localPosition	= Vector3.zero;
	
		CreateHero();
	
		UpdateEquipSlot();
		runeInven.Show( UIRuneInven.eType.INFO );
		
	}

	///////////////////////////////////////////////////////////////////////
	// Slot Funtions
	private void UpdateEquipSlot()
	{
		for( int i=0; i<m_EquipSlot.Length; i++ )
		{
			// Slot index 0 reads location 1. This matches the offset UIRuneInven uses when it
			// picks a location to equip.
			WebRuneData		data = WebRuneData.FindLocation( (WebRuneData.eLocation)( i + 1 ) );
			if( data._IsEmpty )
			{
				m_EquipSlot[i].ShowEmpty();
				continue;
			}
			
			m_EquipSlot[i].Show( data, true );
			// The handler is set only on filled slots.
			m_EquipSlot[i]._EventRuneTab = EventEquipSlotTab;
		}

		// The stat text is recomputed on every refresh, so it follows equip changes.
		txtStat.Text				= M2String.To( ItemManager.GetEquipItem( true ) );
	}

	private void EventEquipSlotTab( UIRuneSlot slot )
	{
		if( null == slot || slot._RuneData == null )
			return;
		
		// Only an equipped rune sends an unequip request, which carries its location and number.
		if( !slot._RuneData._IsEquip )
			return;

		// Web
		M2Web.SendData( new M2Web_Rune.WebUnEquipRune( slot._RuneData._Location, slot._RuneData._Number ), true );
	}

	///////////////////////////////////////////////////////////////////////

	/// <summary>
	/// 캐릭터 生成
	/// </summary>
	private void CreateHero()
	{
		CardTableRow		card = TableManager._CARD.GetRow( WebCardData._HeroCard._TableIndex );
		// A missing card row leaves the previous model and name untouched.
		if( card == null )
			return;
		
		if( m_Object )
		{
			Destroy( m_Object );
		}
		
		m_Object						= (GameObject)Instantiate( Resources.Load( card.m_ResourceTable ) );
		
		// Parenting, scaling and the layer change sit inside this check, so a model without an
		// animation component is not placed under trHeroPosition.
		if( m_Object && m_Object.animation )
		{
			// Falls back to "bat_idl" when the model has no "idl" clip.
			if( m_Object.animation.GetClip( "idl" ) != null )
			{
				m_Object.animation.Play( "idl" );
			}
			else
			{
				m_Object.animation.Play( "bat_idl" );
			}
			
			m_Object.transform.parent		= trHeroPosition;
			m_Object.transform.localPosition = Vector3.zero;
			m_Object.transform.localScale	= Vector3.one;			// local Scale 1

			// Every transform in the hierarchy moves to layer 9, not just the root.
			Transform[]		list	= m_Object.GetComponentsInChildren< Transform >();
			foreach( Transform tr in list )
				tr.gameObject.layer	= 9;
		}
		
		txtHeroName.Text				= M2String.ToName( card );
	}
	///////////////////////////////////////////////////////////////////////
	// Event Delegates
	private void WebEquipRuneSuccess()
	{
		UpdateEquipSlot();
	}

	private void WebUnEquipRuneSuccess()
	{
		UpdateEquipSlot();
	}
	
	private void EventTabHelp( IUIObject obj )
	{
		UIMessageBox.ShowMessageBox( "MSG_HELP_RUNE_EQUIP" );
	}

}
