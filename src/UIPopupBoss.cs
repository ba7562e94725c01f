/*
 * Runs the boss list popup: it requests the boss list, shows bosses in battle before the others,
 * and lets the player join a boss fight, view a boss's battle log or collect rewards. Show clears
 * the list, shows a loading popup and sends WebBossList. WebBossListSuccess hides the loading
 * popup and fills in the list, the medal info and the current boss icon. Joining stores the chosen
 * boss in m_BossData, checks BP, then goes through the friend list to WebStartBossWar, whose
 * success changes to the boss scene. Collecting rewards plays a card-get display, loaded
 * additively on first use, then requests the list again.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UIPopupBoss : MonoBehaviour
{
    private static UIPopupBoss s_this = null;

    public UIButton btnClose = null;
    public UIButton btnRewardGet = null;

    public UIDynamicText txtTitle = null;
    public UIDynamicText txtMsg = null;

    public UIScrollList scrList = null;
    public GameObject prefabBossItem = null;

    public UIButton btnShowRanking = null;
    public UIButton btnShowReward = null;

    public UIDynamicText txtMedalCount = null;
    public UIDynamicText txtMedalRank = null;
    public UIDynamicText txtBossName = null;

    public UIDynamicText txtShowRanking = null;
    public UIDynamicText txtShowReward = null;

    public Transform trIconPos = null;
    private UIHeroIcon heroicon;

    /// <summary>
    /// Items now in the scroll list; Update ticks them each frame so their timers refresh.
    /// </summary>
    private List<UIBossListItem> m_BossList = new List<UIBossListItem>();
    /// <summary>
    /// Set in EventTabJoin and read by EventStart and WebStartBossWarSuccess, so it must be set
    /// before the friend list callback fires.
    /// </summary>
    private WebBossData m_BossData;

    public static Action<int> _EventValueChanged;

    public static UIPopupBoss instance
    {
        get
        {
            if (null == s_this)
                s_this = FindObjectOfType(typeof(UIPopupBoss)) as UIPopupBoss;

            if (null == s_this)
            {
                UnityEngine.Object prefab = Resources.Load("Prefabs/UI/Popup/UIPopupBoss");
                if (null == prefab)
                    return null;

                GameObject obj = Instantiate(prefab) as GameObject;
                s_this = obj.GetComponent<UIPopupBoss>();
            }

            return s_this;
        }
    }

    void Awake()
    {
        // Starts inactive, so a popup made from the prefab by the instance property stays hidden
        // until Show activates it.
        gameObject.SetActive(false);
        transform.position = Vector3.zero;
    }

    // Use this for initialization
    void Start()
    {
        btnClose.SetValueChangedDelegate(EventClose);
        btnRewardGet.SetValueChangedDelegate(EventGetReward);
        btnShowRanking.SetValueChangedDelegate(EventShowRanking);
        btnShowReward.SetValueChangedDelegate(EventShowReward);
    }

    void Update()
    {
        for (int i = 0; i < m_BossList.Count; ++i)
        {
            // Unity's null test skips entries whose objects have been destroyed.
            if(m_BossList[i])
                m_BossList[i].UpdateTime( );
        }
    }

    void EventClose(IUIObject obj)
    {
        gameObject.SetActive(false);
    }

    void EventGetReward(IUIObject obj)
    {
        // Asks for confirmation first; the request is sent only when the player answers yes.
        UIMessagePopup.ShowMessageBox(string.Empty, M2String.To("POPUP_BOSS_REWARD_GET"), UIMessagePopup.eBoxType.YES_NO, EventMessagePopupRewardBossWarAll);
    }

    void EventShowRanking(IUIObject obj)
    {
        UIPopupMedalRank.instance.Show( );
    }

    void EventShowReward(IUIObject obj)
    {
        UIPopupBossRewardMenu.instance.Show( );
    }

    void EventMessagePopupRewardBossWarAll(bool tf)
    {
        if(tf)
            M2Web.SendData( new M2Web_Boss.WebRewardBossWarAll( ), true );
    }

    public void Show()
    {
        gameObject.SetActive(true);

        txtMedalCount.Text = string.Empty;
        txtMedalRank.Text = string.Empty;
        txtBossName.Text = string.Empty;

        txtShowRanking.Text = M2String.To("TXT_UI_SHOW_RANKING");
        txtShowReward.Text = M2String.To("TXT_UI_SHOW_BOSS_REWARD");

        txtTitle.Text = M2String.To("MSG_UI_BOSS_LIST_TITLE");
        txtMsg.Text = M2String.To("MSG_UI_BOSS_LIST_MESSAGE");

        scrList.ClearList(true);
        // Both are cleared so Update doesn't tick items from the previous list.
        m_BossList.Clear();

        // The loading popup stays up until WebBossListSuccess hides it.
        UIPopupLoading.instance.Show( 30f );
        M2Web.SendData(new M2Web_Boss.WebBossList(), true);
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }

    void OnEnable()
    {
        M2Web_Boss.WebBossList._EventSuccess += WebBossListSuccess;
        M2Web_Boss.WebStartBossWar._EventSuccess += WebStartBossWarSuccess;
        M2Web_Boss.WebRewardBossWarAll._EventSuccess += WebRewardBossWarSuccess;
    }

    void OnDisable()
    {
        M2Web_Boss.WebBossList._EventSuccess -= WebBossListSuccess;
        M2Web_Boss.WebStartBossWar._EventSuccess -= WebStartBossWarSuccess;
        M2Web_Boss.WebRewardBossWarAll._EventSuccess -= WebRewardBossWarSuccess;
    }

    void EventTabJoin(WebBossData data)
    {
        BossStageTableRow table = TableManager._BOSS_STAGE.GetRow(data._BossStageID);
        // A boss with no stage row can't be joined, and m_BossData is left unchanged.
        if (table == null)
            return;

        m_BossData = data;

        // A cost of 0 always passes. Otherwise a player with less BP than the cost gets a prompt,
        // which can open the BP potion popup, and the join stops there.
        if (M2Web_User._BP < data._BPCost && data._BPCost != 0)
        {
            UIMessagePopup.ShowMessageBox(M2String.To("POPUP_TITLE_BP_EMPTY"), M2String.To("POPUP_MESSAGE_BP_EMPTY"), UIMessagePopup.eBoxType.YES_NO, EventMessagePopupBP);
            return;
        }

        UIPopupFriendList.instance.Show(UIPopupFriendList.eType.ARENA, EventStart );
    }

    /// <summary>
    /// The chosen friend item is not used; the request carries only m_BossData.
    /// </summary>
    void EventStart( UIArenaFriendListItem item)
    {
        M2Web.SendData(new M2Web_Boss.WebStartBossWar(m_BossData), true);
    }

    void EventMessagePopupBP(bool tf)
    {
        if (tf)
        {
            UIPopupUsePotion.instance.Show(M2Web_Item.eItemType.POTION_BP, DEFINE.eBillingIndex.POTIONBPMAX_KINA_1);
        }
    }

    void EventTabLog(WebBossData data)
    {
        UIPopupBattleLog.instance.Show(data);
    }

    void WebBossListSuccess(M2Web_Boss.WebBossList.CResult result, List<WebBossData> list)
    {
        UIPopupLoading.instance.Hide( );

        m_BossList.Clear( );

        // Bosses in BATTLE state are added first, then all others, each group in the order of the
        // reply.
        var currentData = list.FindAll(delegate(WebBossData rhs)
        {
            return rhs._State == WebBossData.eState.BATTLE;
        });

        foreach (WebBossData data in currentData)
        {
            UIBossListItem item = scrList.CreateItem(prefabBossItem) as UIBossListItem;
            item.SetData(data);
            item._EventTabJoin = EventTabJoin;
            item._EventTabLog = EventTabLog;

            m_BossList.Add(item);
        }

        var oldData = list.FindAll(delegate(WebBossData rhs)
        {
            return rhs._State != WebBossData.eState.BATTLE;
        });

        foreach (WebBossData data in oldData)
        {
            UIBossListItem item = scrList.CreateItem(prefabBossItem) as UIBossListItem;
            item.SetData(data);
            item._EventTabJoin = EventTabJoin;
            item._EventTabLog = EventTabLog;

            m_BossList.Add(item);
        }

        // As in the battle log, the slider is hidden when UnviewableArea is zero or less.
        if (scrList.slider)
            scrList.slider.Hide(scrList.UnviewableArea > 0 ? false : true );

        // Reward Button
        btnRewardGet.SetControlState( result._RewardFlag ? UIButton.CONTROL_STATE.NORMAL : UIButton.CONTROL_STATE.DISABLED );
        
        // Medal
        txtMedalCount.Text = "x" + result._MedalNum.ToString("N0");

        // A rank of 0 means unranked and shows a text instead of a number.
        if (result._MedalRank == 0)
            txtMedalRank.Text = M2String.To("TXT_UI_UNRANK");
        else
            txtMedalRank.Text = result._MedalRank.ToString("N0");

        // Icon and name come from M2Web_Boss._CurrentBoss, not from the list. A missing row leaves
        // the name as blanked by Show.
        BossStageTableRow table = TableManager._BOSS_STAGE.GetRow(M2Web_Boss._CurrentBoss);
        if(table != null)
        {
            SetHeroIcon(table.m_BossIcon);
            // A line break follows each ']', so a bracketed prefix in the name sits on its own
            // line.
            txtBossName.Text = M2String.To(table.m_StageName).Replace("]", "]\n");
        }

        scrList.UpdateCamera();

        // A boss voice plays only when at least one boss is in battle.
        if(currentData.Count > 0)
            M2Sound.PlayRandomVoice(TableManager._SOUND_MANAGER.m_EnableBoss);
    }

    void WebStartBossWarSuccess(M2Web_Boss.WebStartBossWar.CResult result)
    {
        Hide();

        // m_BossData still holds the boss picked in EventTabJoin; UpdateData runs before SetStage
        // so the stage gets the reply's values.
        m_BossData.UpdateData(result);
        MainLoopBossStage.SetStage(m_BossData);

        SceneManager.ChangeScene(SCENE.eScene.BOSS);
    }

    DirectionCardGet m_direction_CardGet;
    void WebRewardBossWarSuccess(WebCardData[] list)
    {
        // An empty reward list ends here, with no card display and no list refresh.
        if (list.Length == 0)
            return;

        ShowDir( (new List< WebCardData >( list )) );

        // The list is cleared and requested again, so the entries and the reward button are
        // rebuilt from a new reply.
        scrList.ClearList(true);
        m_BossList.Clear();

        M2Web.SendData(new M2Web_Boss.WebBossList(), true);
    }

    void SetHeroIcon(string icon)
    {
        // The icon is created and placed under trIconPos once; later calls only change its image
        // and size.
        if (null == heroicon)
        {
            heroicon = UIHeroIcon.NewIcon();

            heroicon.transform.parent = trIconPos;
            heroicon.transform.localPosition = new Vector3(0, 0, -1);
            heroicon.transform.localRotation = Quaternion.identity;
        }

        heroicon.SetIcon(icon, 1);
        heroicon.SetSize (95f, 95f);
    }

    void ShowDir(List<WebCardData> lst)
    {
        // Nothing is shown while a level is loading.
        if (Application.isLoadingLevel) return;

        // The display is loaded only the first time. StartDir waits until it exists, so both
        // coroutines can start in the same call.
        if (null == m_direction_CardGet) StartCoroutine(LoadDir());

        StartCoroutine(StartDir(lst));
    }
    IEnumerator LoadDir()
    {
        // Adds a scene by build index to the current one, then finds its DirectionCardGet
        // component.
        AsyncOperation async = Application.LoadLevelAdditiveAsync(12);
        yield return async;
        m_direction_CardGet = FindObjectOfType( typeof( DirectionCardGet ) ) as DirectionCardGet;
    }
    IEnumerator StartDir(List<WebCardData> lst)
    {
        // Polls once per frame until LoadDir has found the display.
        while (null == m_direction_CardGet)
            yield return null;

        m_direction_CardGet.Show(lst, DirectionCardGet.eShowType.NONE);
    }
    void HideDir()
    {
        if (null != m_direction_CardGet) m_direction_CardGet.Hide();
    }
}
