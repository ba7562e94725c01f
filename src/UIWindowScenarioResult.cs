/*
 * Shows the outcome of a scenario battle and routes the player onward. ShowWindow pauses the game
 * under this object's name and picks the victory or defeat visuals and buttons. It also puts
 * either nothing or a random tip in the reward text and lists the earned card. Each button first
 * calls Close, which lifts the pause and hides all pooled objects, then changes scene. OK goes to
 * the epilogue or the town, battle goes to the town battle screen, and retry goes to the town
 * scenario screen.
 */
using UnityEngine;
using System;


public class UIWindowScenarioResult : MonoBehaviour {
    public UIButton imgVictory;
    public UIButton imgDefeat;

    public UIButton btnOK;
    public UIButton btnBattle;
    public UIButton btnRetry;

    public UIScrollList scrCardList;

    public GameObject prefabCardContainer;

	public GameObject prefabPortrait;				// 초상화 프리팹
	public Transform trPortraitPos;		        // 위치
	protected UIPortrait m_Portrait;
    public UIDynamicText txtTitle;

    public UIDynamicText txtCardGet;
    public UIDynamicText txtRewardNothing;

	public UIDynamicText btnBattle_text;
	public UIDynamicText btnOK_text;
	public UIDynamicText btnRetry_text;

    public Animation aniBG;
    public Animation aniAlphaBG;

    /// <summary>
    /// Kept from ShowWindow so that EventOK can tell whether a stage with an ending was cleared.
    /// </summary>
    private bool m_bClear;
    #region UNITY
    void Awake()
    {
    }

    void Start()
    {
        btnOK.SetValueChangedDelegate(EventOK);
        btnBattle.SetValueChangedDelegate(EventBattle);
        btnRetry.SetValueChangedDelegate(EventRetry);
		
		btnOK_text.Text = M2String.To("TXT_UI_EXIT");
		btnBattle_text.Text = M2String.To("TXT_UI_EXIT_TO_BATTLE");
		btnRetry_text.Text = M2String.To("TXT_UI_EXIT_TO_RETRY");
    }

    private void Update()
    {
    }
    #endregion

    #region PRIVATE METHODS

    private void UpdateCardList(int cid)
    {
        // At most one card is listed: the list is emptied, and a container is added only when the
        // card row exists.
        scrCardList.ClearList(true);
		if( TableManager._CARD.GetRow(cid) != null ){
			UICardContainer c = (UICardContainer)scrCardList.CreateItem(prefabCardContainer);
			c.Show(cid, new Vector2(120, 168));
		}
        Vector2 va = scrCardList.viewableArea;
        // The width of the viewable area is fixed at 150 after each rebuild.
        va.x = 150;
        scrCardList.viewableArea = va;

        scrCardList.UpdateCamera();
        //카드리스트에서 버리는 카드 없으면 획득 텍스트 보여주지 않기
		txtCardGet.Text = (scrCardList.Count > 0) ? M2String.To("TXT_UI_CARD_GET") : string.Empty;
    }

    private void Close()
    {
        TimeManager.GamePause(this.gameObject.name, false);
        GameObjectPool.instance.HideAll();
    }

    private void EventBattle(IUIObject obj)
    {
        Close();
        UITownMain.s_StartScreen = UITownMain.eStartScreen.BATTLE;
        SceneManager.ChangeScene(SCENE.eScene.TOWN);
    }

    private void EventRetry(IUIObject obj)
    {
        Close();
        if (false == TutorialManager.IsTutorial(TutorialManager.eTutorial.S2_SCENARIO_CONTINUE_MESSAGE) &&
            false == TutorialManager.IsTutorial(TutorialManager.eTutorial.S2_TOWN_START_CARD_GET) &&
            false == TutorialManager.IsTutorial(TutorialManager.eTutorial.S2_TOWN_START_ENCHANT) &&
           false == TutorialManager.IsTutorial(TutorialManager.eTutorial.S2_TOWN_START_BATTLE_FIELD))
        {
            UITownMain.s_StartScreen = UITownMain.eStartScreen.SCENARIO;
        }
        SceneManager.ChangeScene(SCENE.eScene.TOWN);
    }

    private void EventOK(IUIObject obj)
    {
        Close();
        if (MainLoopStageScenario._Stage != null)
        {
            // An epilogue follows only a cleared stage whose m_Ending is nonzero; a defeat or a
            // zero ending goes to the town.
            if (MainLoopStageScenario._Stage.m_Ending != 0 && m_bClear == true)
            {
                SceneManager.ChangeScene(SCENE.eScene.EPILOGUE);
                return;
            }
        }

        // The town opens on the scenario screen only when none of these four tutorial steps is
        // active; otherwise the start screen is left as it was.
        if (false == TutorialManager.IsTutorial(TutorialManager.eTutorial.S2_SCENARIO_CONTINUE_MESSAGE) &&
            false == TutorialManager.IsTutorial(TutorialManager.eTutorial.S2_TOWN_START_CARD_GET) &&
            false == TutorialManager.IsTutorial(TutorialManager.eTutorial.S2_TOWN_START_ENCHANT) &&
           false == TutorialManager.IsTutorial(TutorialManager.eTutorial.S2_TOWN_START_BATTLE_FIELD))
        {
            UITownMain.s_StartScreen = UITownMain.eStartScreen.SCENARIO;
        }
        SceneManager.ChangeScene(SCENE.eScene.TOWN);
    }
    #endregion

    #region PUBLIC METHODS
    public void ShowWindow( long cardIndex , long exp , long coin , bool clear)
    {
        m_bClear = clear;
        // A clear shows the victory image and the OK button only; a defeat shows the defeat image
        // with the battle and retry buttons instead.
        imgDefeat.Hide(clear);
        imgVictory.Hide(!clear);
        btnBattle.Hide(clear);
        btnBattle_text.Hide(clear);
        btnRetry.Hide(clear);
        btnRetry_text.Hide(clear);
        btnOK.Hide(!clear);
        btnOK_text.Hide(!clear);

        TimeManager.GamePause( this.gameObject.name , true );
        transform.position = new Vector3( 0,0,650);

        txtTitle.Text = GameManager._StageName;

        if (null == m_Portrait)
        {
            GameObject go = Instantiate(prefabPortrait) as GameObject;
            go.transform.parent = trPortraitPos;
            go.transform.localPosition = Vector3.zero;
            go.transform.localRotation = Quaternion.identity;
            m_Portrait = go.GetComponent<UIPortrait>();
            m_Portrait.Init(Vector3.zero, new Vector2(250, 250), 9);
            m_Portrait.Show("s0", true, 0);
        }

        if (clear)
        {
            txtRewardNothing.Text = string.Empty;
        }
        else
        {
            if (TableManager._SCENARIO_TIP != null)
            {
                ScenarioTipTableRow sTableRow = null;

                // Makes up to 100 random draws. Random.Range with ints excludes its upper bound,
                // so the index runs from 1 to Count; for example, Count 5 gives 1 to 5. The first
                // existing row wins, and if every draw misses, the text is left as it was.
                for (int i = 0; i < 100; ++i)
                {
                    int index = UnityEngine.Random.Range(1, TableManager._SCENARIO_TIP.m_Data.Count + 1);
                    sTableRow = TableManager._SCENARIO_TIP.GetRow(index);
                    if (sTableRow != null)
                    {
                        break;
                    }
                }

                if (sTableRow != null)
                {
                    txtRewardNothing.Text = sTableRow.m_Jp;
                }
            }
        }

        // The card index is narrowed to int for the table lookup.
        UpdateCardList((int)cardIndex);

        gameObject.SetActive(true);
        aniBG.Play();
        aniAlphaBG.Play();
        aniAlphaBG.renderer.enabled = false;
    }

    /// <summary>
    /// Unlike Close, this lifts the pause without hiding pooled objects.
    /// </summary>
    public void HideWindow()
    {
        TimeManager.GamePause( this.gameObject.name , false );
        gameObject.SetActive(false);
    }
    #endregion
}
