/*
 * Drives a hero pick screen. Start reads the default hero card IDs from tutorial data, shows one
 * per slot and hides the start button until a slot is touched. Touching a slot hides that card,
 * shows a preview model with its name and info, and reveals the start button, which opens the
 * closing event box. A successful default-first-card web reply starts the begin-scenario tutorial
 * and changes to the town scene.
 */
using UnityEngine;
using System.Collections.Generic;

public class MainLoopBeginPlay : MonoBehaviour
{
	public UIButton		btnStart;
	public UICardSlot[]	slot;
	public GameObject	heroEffect;
	
	public GameObject	objInfo;
	public SpriteText	msgInfo;
	public SpriteText	txtName;
	GameObject	baseObject;
	
	List<int>			m_DefaultCard = new List<int>();
	/// <summary>
	/// Index of the selected slot; it is -1 until a slot is touched, and EventStart does nothing
	/// while it is -1.
	/// </summary>
	int					m_nSelectTarget = -1;

	void Awake()
	{
		gameObject.name = typeof(MainLoopBeginPlay).ToString();
	}


	void Start()
	{
		btnStart.SetValueChangedDelegate(EventStart);

		// IDs are slash-separated, and parts that are not integers are skipped, e.g. "10/x/30"
		// gives 10 and 30. Every slot needs an entry, since slot i shows m_DefaultCard[i].
		string[] strdatas = TutorialManager._Data.m_StartHeroCardID.Split('/');
		foreach( string term in strdatas )
		{
			int cardIdx = 0;
			if( int.TryParse( term, out cardIdx ) == true )
				m_DefaultCard.Add( cardIdx );
		}

		for( int idx = 0; idx < slot.Length; ++ idx )
		{
			slot[ idx ].Init(idx, new Vector2(180, 252) , true);
			slot[idx].Show(m_DefaultCard[ idx ],false);
			slot[ idx ]._UseViewer = false;

			// The slot index is stored on the frame button so that EventTouch can read it back
			// from ptr.Data.
			slot[ idx ].btnFrame.data = idx;
			slot[ idx ].btnFrame.SetValueChangedDelegate(EventTouch);
		}

		heroEffect.SetActive(false);

		btnStart.Hide(true);
		objInfo.SetActive(false);

		UIEventBox.Show(TutorialManager._Data.m_HeroSelectEventStart, false, null);
	}

	void OnEnable()
	{
		M2Web_Card.WebDefaultFirstCard._EventSuccess += new System.Action(EventWebDefaultFirstCardSuc);
	}

	void OnDisable()
	{
		M2Web_Card.WebDefaultFirstCard._EventSuccess -= new System.Action(EventWebDefaultFirstCardSuc);
	}

	void EventStart(IUIObject obj)
	{
		if( m_nSelectTarget == -1 )
			return;

		UIEventBox.Show(TutorialManager._Data.m_HeroSelectEventEnd, false, this.EventGameStart);
	}

	void EventGameStart()
	{
	}

	void EventWebDefaultFirstCardSuc()
	{
		TutorialManager.StartTutorial(TutorialManager.eTutorial.S2_BEGIN_SCENARIO);
		SceneManager.ChangeScene(SCENE.eScene.TOWN);
	}

	void EventWebDefaultFirstCardFail(string msg)
	{
		TutorialManager.StartTutorial(TutorialManager.eTutorial.S2_BEGIN_SCENARIO);
		SceneManager.ChangeScene(SCENE.eScene.TOWN);
	}

	/// <summary>
	/// Touching the slot that is already selected does nothing; otherwise the effect and info move
	/// to that slot, and the previous preview model is destroyed and replaced.
	/// </summary>
	void EventTouch(IUIObject ptr)
	{
		// 이미 선택되있다면 리턴
		if (m_nSelectTarget == System.Convert.ToInt32(ptr.Data))
			return;

		m_nSelectTarget = System.Convert.ToInt32(ptr.Data);
		msgInfo.Text = M2String.To("TXT_CARD_SELECT_UNIT_" + (int)m_nSelectTarget);

		Vector3 v3 = ptr.transform.position;
		v3.z = v3.z + 100.0f;
		v3.y = -165;		
		heroEffect.transform.position = v3;
		heroEffect.SetActive(true);

		for( int idx = 0; idx < slot.Length; ++ idx )
		{
			bool bSelectTarget = m_nSelectTarget == idx;
			// The chosen slot's card is hidden because the preview model stands in its place;
			// every other slot shows its card again.
			if( bSelectTarget )
				slot[ idx ].Hide ( );
			else 
				slot[ idx ].Show( m_DefaultCard[ idx ], false );
		}

		if(baseObject)
			Destroy(baseObject);

		CardTableRow cardTable = TableManager._CARD.GetRow((int)m_DefaultCard[m_nSelectTarget]);
		ResourceTableRow resTable = TableManager._RESOURCE.GetRow( cardTable.m_ResourceTable );
		txtName.Text = M2String.To(cardTable.m_Name);
		// The preview is built from the resource table entry and set up as a LEFT-side unit with
		// an empty item row and a hidden HP bar.
		baseObject = Instantiate( Resources.Load(resTable.m_UniqueIndex) ) as GameObject;
		BaseData act = baseObject.GetComponent<BaseData>();
		act.Create(cardTable.m_DataTable,
					cardTable.m_AddtionDataTable,
					cardTable.m_LevelDataTable,
		           	cardTable.m_Enchant,
					DEFINE.eAlliance.LEFT,
					new ItemTableRow() );

		act._HpBar.Hide ( true );
		
		// 꾸미기
		ActionIdle aidle = baseObject.AddComponent<ActionIdle>();
		aidle.SetResourceList ( resTable );
		v3.y = -160;
		v3.z = 200;
		aidle.Create(cardTable,"0",v3,null);

		DEFINE.ChangeObjectLayer(baseObject, 9);


		v3 = ptr.transform.position;
		v3.z = v3.z + 100.0f;
		v3.y = 155;		
		objInfo.transform.position = v3;
		objInfo.SetActive(true);

		btnStart.Hide(false);
	}
}
