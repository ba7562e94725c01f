/*
 * Runs a pick-one-box reward reveal after a special stage is cleared. Show pauses the game under
 * this object's name, plays the background animations and stores the server result. Start tags
 * each box button with its index and hides the close button and every slot. The first box pick
 * reveals all slots at once, and Hide lifts the same pause key. Slot contents are only filled in
 * if Show has stored data before the pick.
 */
using UnityEngine;

public class UIWindowResult_special_Box : MonoBehaviour {
	public UIDynamicText	txtTitle;
	public UIDynamicText	btnOK_text;
	public UIButton	btnOK;
	public UIButton[]	btnBox;
	public UIButton[]	btnSlot;
	public Animation	aniBG;
	public Animation	aniAlphaBG;
	public GameObject prefabEfBoxOpen1;
	public GameObject prefabEfBoxOpen2;
	public GameObject prefabGiftIcon;

	/// <summary>
	/// Set by the first pick and cleared only in Show, so further clicks reveal nothing until the
	/// window is shown again.
	/// </summary>
	private bool	m_bGetBox=false;
	private M2Web_Scenario.WebSpecialClear.CResult m_Data;

	#region UNITY
	void	Awake()
	{
	}

	void	Start()
	{
		btnOK.SetValueChangedDelegate( EventOK );
		btnOK.Hide(true);
		btnOK_text.Hide(true);

		btnOK_text.Text = M2String.To("TXT_UI_CLOSE");

		for( int i=0 ; i<btnBox.Length ; ++i ){
			// EventSelect reads this index back through IEZDragDrop.Data, so box i maps to slot i
			// in SelectBox.
			btnBox[i].Data = i;
			btnBox[i].SetValueChangedDelegate( EventSelect );
		}
		for( int i=0 ; i<btnSlot.Length ; ++i ){
			btnSlot[i].Hide(true);
			UIDynamicText[] ui = btnSlot[i].transform.GetComponentsInChildren<UIDynamicText>(true);
			if( ui.Length>0 ) ui[0].Hide(true);
		}
		txtTitle.Text = M2String.To("TXT_UI_BATTLE_STAGE_CLEAR_BOX_TITLE");		
	}

	void	EventOK( IUIObject obj )
	{
		Hide();
	}
	void	EventSelect( IUIObject obj )
	{
		SelectBox((int)(obj as IEZDragDrop).Data);
	}

	void	SelectBox( int boxIndex )
	{
		if( m_bGetBox ) return;
		m_bGetBox = true;

		btnOK.Hide(false);
		btnOK_text.Hide(false);

		// all box close
		for( int i=0 ; i<btnBox.Length ; ++i ){
			btnBox[i].SetControlState( UIButton.CONTROL_STATE.DISABLED ); // disable
		}

		int dummy_serial = 0;
		// Every slot gets a gift icon. The picked slot shows the real reward and the others show
		// the two alternatives in order. For example, boxIndex 1 with three slots gives Other1 to
		// slot 0, the reward to slot 1 and Other2 to slot 2.
		for( int i=0 ; i<btnSlot.Length ; ++i ){
			GameObject go = (GameObject)GameObject.Instantiate( prefabGiftIcon );
			go.transform.parent = btnSlot[i].transform;
			go.transform.localRotation = Quaternion.identity;
			go.transform.localPosition = new Vector3( 0,0,-1);

			UIStateToggleBtn giftIcon = go.GetComponent<UIStateToggleBtn>();
			giftIcon.SetSize( 80,80 );

			// Box icon
			if( i==boxIndex ){
				GameObject goEf = (GameObject)GameObject.Instantiate( prefabEfBoxOpen1 );
				goEf.transform.parent = btnSlot[i].transform;
				goEf.transform.localRotation = Quaternion.identity;
				goEf.transform.localPosition = Vector3.zero;

				GameObject goEf2 = (GameObject)GameObject.Instantiate( prefabEfBoxOpen2 );
				goEf2.transform.parent = btnSlot[i].transform;
				goEf2.transform.localRotation = Quaternion.identity;
				goEf2.transform.localPosition = Vector3.zero;
			}
			if( m_Data != null ){
				PresentTableRow tb = null;
				int count = 0;
				if( i==boxIndex ){
					tb = TableManager._PRESENT.GetRow( m_Data._RewardPresentTable );
					count = m_Data._RewardPresentCount;
				}else if( dummy_serial == 0 ){
					dummy_serial++;
					tb = TableManager._PRESENT.GetRow( m_Data._Other1PresentTable );
					count = m_Data._Other1PresentCount;
				}else{
					tb = TableManager._PRESENT.GetRow( m_Data._Other2PresentTable );
					count = m_Data._Other2PresentCount;
				}
				// A slot whose present row is missing keeps its icon unset and stays hidden along
				// with its label.
				if( tb != null ){
					giftIcon.SetToggleState( tb.m_Icon );
					giftIcon.Text = "x"+count;

					btnSlot[i].Hide(false);
					UIDynamicText[] ui = btnSlot[i].transform.GetComponentsInChildren<UIDynamicText>(true);
					if( ui.Length>0 ){
						ui[0].Hide(false);
						ui[0].Text = M2String.ToName( tb );
					}
				}
			}
		}
	}

	public void Show( M2Web_Scenario.WebSpecialClear.CResult data )
	{
		transform.position = new Vector3( 0,0,750 );

		gameObject.SetActive(true);

		TimeManager.GamePause( this.gameObject.name , true );

		aniBG.Play();
		aniAlphaBG.Play();
		aniAlphaBG.renderer.enabled = false;

		m_bGetBox = false;

		m_Data = data;

	}

	public void Hide()
	{
		TimeManager.GamePause( this.gameObject.name , false );
		this.gameObject.SetActive(false);
	}
	#endregion
}
