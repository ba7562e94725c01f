/*
 * Shows a special scenario stage with its reward and starts it. Show stores the open id and the
 * server stage data and looks up the stage row. It then fills the texts, the portrait and one gift
 * icon: the repeat reward for a cleared stage, or the first-clear present otherwise. Join checks
 * loading, the stage row and BP, then opens the friend list; picking an entry sends the start
 * request with the open id and stage id. The success event is subscribed only while the window is
 * enabled; it sets the stage and switches to the special scenario scene.
 */
using UnityEngine;


public class UIWindowSpecialScenarioInfo : MonoBehaviour {

    public UIButton btnJoin;
    public UIButton btnClose;		// 버튼들

    public UIDynamicText btnJoin_text;
    public UIDynamicText txtRewardTitle;
    public UIDynamicText txtRewardName;
    public UIDynamicText txtSummaryTitle;	// 보상, 개요 타이틀

    public UIDynamicText txtSummary;
    public UIDynamicText txtTitle;		// 개요, 스테이지명

    public GameObject prefabPortrait;				// 초상화 프리팹
    public Transform trPortraitPosition;		        // 위치
    protected UIPortrait m_Portrait;
    public Transform trGiftPos;
    public GameObject prefabGiftIcon;

    /// <summary>
    /// Built on first use by CreateGiftIcon and reused for later stages.
    /// </summary>
    UIStateToggleBtn m_GiftIcon = null;
    private SpecialScenarioStageTableRow m_Table;
    private WebSpecialScenarioData.WebSpecialStageData m_Data;
    private int m_nOpenID;
    #region UNITY
    void Start()
    {
        btnClose.SetValueChangedDelegate(EventClose);
        btnJoin.SetValueChangedDelegate(EventJoin);

        btnJoin_text.Text = M2String.To("TXT_UI_BATTLE_JOIN");
        txtSummaryTitle.Text = M2String.To("TXT_SCENARIO_INFO_SUMMARY_TITLE");
    }

    void OnEnable()
    {
        M2Web_Scenario.WebSpecialStart._EventSuccess += WebSpecialStartSuccess;
    }

    void OnDisable()
    {
        M2Web_Scenario.WebSpecialStart._EventSuccess -= WebSpecialStartSuccess;
    }
    #endregion UNITY

    #region PUBLIC METHODS
    public void Show(int openid, WebSpecialScenarioData.WebSpecialStageData data,bool isClear  )
    {
        m_nOpenID = openid;
        m_Data = data;
        // m_nOpenID and m_Data are stored even when the row is missing, though the window then
        // stays inactive.
        m_Table = TableManager._SPECIAL_SCENARIO.GetRow(data._StageID);
        if (m_Table == null)
        {
            Debug.Log("SpecialScenarioStageTableRow == null");
            return;
        }

        gameObject.SetActive(true);
        // text
        txtTitle.Text = M2String.To(m_Table.m_StageName );
        txtSummary.Text = M2String.To(m_Table.m_StageComment);

        // The portrait object is created once, but its image is set from the stage row on every
        // Show.
        if (null == m_Portrait)
        {
            GameObject go = Instantiate(prefabPortrait) as GameObject;
            go.transform.parent = trPortraitPosition;
            go.transform.localPosition = Vector3.zero;
            go.transform.localRotation = Quaternion.identity;
            m_Portrait = go.GetComponent<UIPortrait>();
            m_Portrait.Init(Vector3.zero, new Vector2(250, 250), 9);
        }
        m_Portrait.Show(m_Table.m_Protrait, true, 0);
        if (isClear)
        {
            txtRewardTitle.Text = M2String.To("TXT_SCENARIO_INFO_REWARD_TITLE_REPEAT");
            SetGiftIcon(m_Table.m_RepeatRewardText);
        }
        else
        {
            txtRewardTitle.Text = M2String.To("TXT_SCENARIO_INFO_REWARD_TITLE");
            SetGiftIcon(data._RewardPresentTable, data._RewardPresentCount);
        }
    }

    private void CreateGiftIcon()
    {
        if (m_GiftIcon == null)
        {
            GameObject go = Instantiate(prefabGiftIcon) as GameObject;
            go.transform.parent = trGiftPos;
            go.transform.localPosition = new Vector3(0, 0, -10);
            go.transform.localRotation = Quaternion.identity;

            m_GiftIcon = go.GetComponent<UIStateToggleBtn>();
            m_GiftIcon.SetSize(80, 80);
        }
    }

    private void SetGiftIcon(int presend_id, int count)
    {
        CreateGiftIcon();
        // With no present row, the icon is still created but keeps its previous state, count and
        // name text.
        PresentTableRow tb = TableManager._PRESENT.GetRow(presend_id);
        if (tb == null)
        {
            return;
        }
        
        m_GiftIcon.SetToggleState(tb.m_Icon);
        m_GiftIcon.Text = "x" + count;
        txtRewardName.Text = M2String.ToName(tb);

    }

    private void SetGiftIcon(string item_name)
    {
        CreateGiftIcon();
        // The repeat reward is shown from text only: the icon takes the item_random state with no
        // count, and the name is the row text as given.
        m_GiftIcon.SetToggleState("item_random");
        m_GiftIcon.Text = string.Empty;
        txtRewardName.Text = item_name;

    }

    // Hide
    public void Hide()
    {
        this.gameObject.SetActive(false);
    }

    public bool _IsHidden
    {
        get
        {
            return !this.gameObject.activeSelf;
        }
    }
    #endregion
    #region PRIVATE METHODS
    private void EventClose(IUIObject obj)
    {
        Hide();
    }

    private void EventJoin(IUIObject obj)
    {
        // Clicks made during a loading screen are ignored.
        if (UILoading._IsLoading)
        {
            return;
        }

        if (m_Table == null)
        {
            return;
        }

        // When the stage costs more BP than the player has, a yes/no popup appears instead of the
        // friend list; answering yes opens the BP potion purchase popup.
        if (m_Data._UseBP > M2Web_User._BP)
        {
            UIMessagePopup.ShowMessageBox(M2String.To("POPUP_TITLE_BP_EMPTY"), M2String.To("POPUP_MESSAGE_BP_EMPTY"), UIMessagePopup.eBoxType.YES_NO, EventMessagePopupBP);
            return;
        }

        UIPopupFriendList.instance.Show(UIPopupFriendList.eType.ARENA, EventStart);
    }

    private void WebSpecialStartSuccess() // 웹 통신
    {
        // The stage row is looked up again from m_Data, so the scene uses the stage from the last
        // Show.
        SpecialScenarioStageTableRow tb = TableManager._SPECIAL_SCENARIO.GetRow(m_Data._StageID);
        if(tb == null)
            return ;

        MainLoopSpecialScenario.SetStage(m_nOpenID, tb.m_UniqueIndex);
        SceneManager.ChangeScene(SCENE.eScene.SPECIAL_SCENARIO);
    }

    private void EventStart(UIArenaFriendListItem item)
    {
        // The chosen friend item is not used in the request.
        M2Web.SendData(new M2Web_Scenario.WebSpecialStart(m_nOpenID ,  m_Data._StageID ), true);
    }

    private void EventMessagePopupBP(bool tf)
    {
        
        if (tf)
        {
            UIPopupUsePotion.instance.Show(M2Web_Item.eItemType.POTION_BP, DEFINE.eBillingIndex.POTIONBPMAX_KINA_1);
        }
    }
    #endregion
}
