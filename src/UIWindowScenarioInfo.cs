/*
 * Shows the details of one scenario stage and starts it. Show fills the texts from the stage row
 * and builds the portrait once. During the scenario-start tutorial it also points the tutorial
 * marker at the join button. Join opens the friend list, and picking an entry sends the
 * stage-start request. The success event is subscribed only while the window is enabled; it sets
 * the stage from m_Table as it stands at that moment and switches to the scenario scene.
 */
using UnityEngine;


public class UIWindowScenarioInfo : MonoBehaviour {
    public UIButton btnJoin;
    public UIButton btnClose;		// 버튼들

    public UIDynamicText txtExp;
    public UIDynamicText txtGold;	// 경험치, 골드
    public UIDynamicText txtRewardTitle;
    public UIDynamicText txtSummaryTitle;	// 보상, 개요 타이틀

    public UIDynamicText txtSummary;
    public UIDynamicText txtTitle; // 개요, 스테이지명

    public UIDynamicText btnJoin_text;
    public UIDynamicText msgExp;
    public UIDynamicText msgGold;	// 버튼 텍스트, msg 텍스트

    public GameObject prefabPortrait;				// 초상화 프리팹
    public Transform trPortraitPosition;		        // 위치
    protected UIPortrait m_Portrait;

    /// <summary>
    /// True while the scenario-start tutorial runs; it makes EventClose return early, so the window
    /// can only be left through join.
    /// </summary>
    protected bool m_bIsTutorial = false;
    private ScenarioStageTableRow m_Table;
    #region UNITY
    void Start()
    {
        btnClose.SetValueChangedDelegate(EventClose);
        btnJoin.SetValueChangedDelegate(EventJoin);

        btnJoin_text.Text = M2String.To("TXT_UI_BATTLE_JOIN");
        txtSummaryTitle.Text = M2String.To("TXT_SCENARIO_INFO_SUMMARY_TITLE");
        txtRewardTitle.Text = M2String.To("TXT_SCENARIO_INFO_REWARD_TITLE");
        msgExp.Text = M2String.To("TXT_UI_EXP_E");
        msgGold.Text = M2String.To("TXT_UI_GOLD_E");

        
    }

    void OnEnable()
    {
        M2Web_Scenario.WebStageStart._EventSuccess += WebStageStageStart;
    }

    void OnDisable()
    {
        M2Web_Scenario.WebStageStart._EventSuccess -= WebStageStageStart;
    }
    #endregion UNITY

    #region PUBLIC METHODS
    public void Show( ScenarioStageTableRow tb )
    {
		// Stored before the null check, so a null row also clears it and makes EventJoin return
		// early.
		m_Table = tb;
        if( tb == null ){
            Debug.Log( "ScenarioStageTableRow == null" );
            return;
        }

        gameObject.SetActive(true);
		// text
        txtTitle.Text = M2String.To( tb.m_StageName );
		txtSummary.Text = M2String.To( tb.m_StageComment );
        // N0 formats with group separators and no decimals, so 12345 becomes 12,345 in an English
        // culture.
        txtExp.Text = tb.m_ClearExp.ToString("N0");
        txtGold.Text = tb.m_ClearCoin.ToString("N0");

        // The portrait is built once and reused on later Show calls.
        if (null == m_Portrait)
        {
            GameObject go = Instantiate(prefabPortrait) as GameObject;
            go.transform.parent = trPortraitPosition;
            go.transform.localPosition = Vector3.zero;
            go.transform.localRotation = Quaternion.identity;
            m_Portrait = go.GetComponent<UIPortrait>();
            m_Portrait.Init(Vector3.zero, new Vector2(250, 250), 9);
            m_Portrait.Show( "s0" , true , 1 );
        }
		m_bIsTutorial = this.CheckTutorial();
    }

    // Hide
    public void Hide()
    {
        gameObject.SetActive(false);
    }

    public bool _IsHidden
    {
        get
        {
            return !gameObject.activeSelf;
        }
    }
    #endregion

    #region PRIVATE METHODS
    private void EventClose(IUIObject obj)
    {
		if( m_bIsTutorial ) return;
        Hide();
    }

    private void EventJoin(IUIObject obj)
    {
		if( m_Table == null ) return;

		// Hides the tutorial marker placed by CheckTutorial before the friend list opens.
		if( TutorialManager.IsTutorial(TutorialManager.eTutorial.S2_BEGIN_SCENARIO) ){
			UITutorialPoint.instance.Hide(true);
		}

        UIPopupFriendList.instance.Show(UIPopupFriendList.eType.ARENA, EventStart);
    }

    private void EventStart(UIArenaFriendListItem item)
    {
        // The chosen friend item is not used; only the stored stage's unique index goes into the
        // request.
        M2Web.SendData(new M2Web_Scenario.WebStageStart(m_Table.m_UniqueIndex), true);
    }

    private void WebStageStageStart() // 웹 통신
    {
        // 스테이지 시작
        MainLoopStageScenario.SetStage(m_Table.m_UniqueIndex);
        SceneManager.ChangeScene(SCENE.eScene.SCENARIO);
    }

	private bool CheckTutorial()
	{
		if( TutorialManager.IsTutorial(TutorialManager.eTutorial.S2_BEGIN_SCENARIO) ){

			UITutorialPoint.instance.Show( this.btnJoin.transform , M2String.To("TXT_TUTORIAL_SCENARIO_START") , false );
			return true;
		}
		return false;
	}
    #endregion
}
