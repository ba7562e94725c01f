/*
 * Drives the town hub screen: it wires the menu buttons to sounds and to other screens or popups,
 * and keeps the badge counters for gifts, friend requests, gacha points and exp cards in step with
 * web data. It does this on each bring-in and through static change events while enabled. Every
 * frame it polls for the daily login event, new notices and boss availability. OnBringIn also
 * applies the current tutorial step, which limits the enabled buttons and opens a dialogue whose
 * end places the tutorial pointer through EventTalkEnd. Banner taps are wired by a coroutine that
 * waits for the panel transition and is stopped on dismiss.
 */
using UnityEngine;
using System.Collections;

public class ScreenTown : UIScreen
{
    /// <summary>
    /// Values serve as keys in OpenButton and as banner indices in EventTabBanner; OpenButton has
    /// no button for GIFT_BOX or FRIEND, and BANNER there means btnShop.
    /// </summary>
    public enum eButtonType
    {
        BOSS                = 0,
        BANNER              = 1,
        GAME_START          = 2,
        GIFT_BOX            = 3,
        FRIEND              = 4,
        DECK                = 5,
        RUNE                = 6,
    }

    public UIButton             imgScenarioNew;

    public UIButton             btnBoss;                // 보스
    public GameObject           efBoss;                 // 이펙트
    public UIButton             imgNewGift;             // 새 선물
    public UIButton             imgNewFriend;           // 새 친구요청
    public UIButton             imgPointCount;
    public UIButton             imgNormalBoss;
    public UIButton             imgExpCount;

    public UICardSlot           slotHero;
    public UIButton             btnGameStart;           // 게임시작
    public UIButton             btnShop;                // 부스터 상점
    public UIButton             btnDeck;                // 덱구성
    public UIButton             btnGiftBox;             // 선물
    public UIButton             btnPotion;              // 포션
    public UIButton             btnRune;                // 룬상점
    public UIButton             btnFriendRequest;       // 친구요청
    public UIButton             btnFriend;              // 친구            
    public UIScrollList         scrBannerList;
    public UIStateToggleBtn     imgBossState;

    /// <summary>
    /// Returns the class name as a string, the same kind of key this screen passes to
    /// ScreenManager.ScreenBringIn for other screens.
    /// </summary>
    public static string _Name { get { return typeof(ScreenTown).ToString(); } }

    public override string      ScreenName()                { return _Name; }

    /// <summary>
    /// Instantiated only on the first Game Start tap; townMenuStart caches its component so later
    /// taps reuse that instance.
    /// </summary>
    public GameObject           prefabTownMenuStart;
    protected UITownMenuStart   townMenuStart;

	/// <summary>
	/// Runs from UIScreen.Awake before the object is deactivated, so every handler is attached
	/// before the first BringIn; the boss indicator starts in state 0 until CheckBossList moves it.
	/// </summary>
	protected override void OnAwake()
	{
        btnBoss.SetValueChangedDelegate(EventTabBossBattle);
        btnGameStart.SetValueChangedDelegate(EventMenuStart);
        btnShop.SetValueChangedDelegate(EventTabBoosterShop);
        btnGiftBox.SetValueChangedDelegate(EventTabGiftBox);
        btnDeck.SetValueChangedDelegate(EventTabDeck);
        btnPotion.SetValueChangedDelegate(EventTabPotion);
        btnRune.SetValueChangedDelegate(EventTabRune);
        btnFriend.SetValueChangedDelegate(EventTabFriend);
        btnFriendRequest.SetValueChangedDelegate(EventTabFriendRequest);
        imgBossState.SetState((int)UIStateToggleBtn.eBtnState.BTN_STATE_0);  

		base.OnAwake();
	}

    /// <summary>
    /// FREE overrides the count; otherwise the badge shows whole multiples of 200 friend points,
    /// e.g. 450 gives "2", while 199 gives 0 and hides the badge.
    /// </summary>
    private void UpdateGachaPoint()
    {
        if (M2Web_User._FreePoint == true)
        {
            imgPointCount.Hide(false);
            imgPointCount.Text = "FREE";
        }
        else
        {
            imgPointCount.Hide(M2Web_User._FriendPoint / 200 == 0);
            imgPointCount.Text = (M2Web_User._FriendPoint / 200).ToString();
        }
    }

	/// <summary>
	/// Refreshes every badge from current values because OnDisable unsubscribes the change events,
	/// so changes made while the screen was inactive never reached the handlers.
	/// </summary>
	protected override void OnBringIn()
	{
        imgNewGift.Hide(M2Web_Town._PresentCount == 0);
        imgNewGift.Text = M2Web_Town._PresentCount.ToString();

        UpdateGachaPoint();

        TutorialCheck();

        CheckNewScenario();

        CheckExpCard();

        slotHero.Init(0, new Vector2(275.0f, 385.0f), true);
        slotHero.Show(WebCardData._HeroCard);

        btnFriendRequest.Hide(M2Web_Town._FriendRequestCount == 0);
        imgNewFriend.Hide(M2Web_Town._FriendRequestCount == 0);
        imgNewFriend.Text = M2Web_Town._FriendRequestCount.ToString();

        int expCardCount = WebCardData.GetTotalExpCardCount();
        // default(int) is 0, so the exp badge hides when there are no exp cards.
        imgExpCount.Hide(expCardCount == default(int));
        imgExpCount.Text = expCardCount.ToString();

        // Started by name so that the name-based StopCoroutine in OnDismiss can stop it.
        StartCoroutine("UpdateBanner");
	}

    /// <summary>
    /// Checks _IsSafeShow before touching instance, because the instance getter would find or
    /// create a pointer just to hide it.
    /// </summary>
    protected override void OnDismiss()
    {
        StopCoroutine("UpdateBanner");

        if (UITutorialPoint._IsSafeShow == true)
        {
            UITutorialPoint.instance.Hide(true);
        }
    }

    /// <summary>
    /// Handlers attach to static events, so each one added here is removed in OnDisable; otherwise
    /// the statics would keep calling into an inactive or destroyed screen.
    /// </summary>
    private void OnEnable()
    {
        M2Web_Town._EventChangedPresentCount += EventPresentCount;
        M2Web_Town._EventChangedFriendRequestCount += EventFriendRequestCount;
        M2Web_Event.WebLoginEvent._EventSuccess += WebLoginEventSuccess;
        UICardList._EventButtonSelect += EventCardListButtonSelect;

        M2Web_User._EventChangedFreePoint += EventChangedFreePoint;
        M2Web_User._EventChangedFP += EventChangedFP;
    }

    private void OnDisable()
    {
        M2Web_Town._EventChangedPresentCount -= EventPresentCount;
        M2Web_Town._EventChangedFriendRequestCount -= EventFriendRequestCount;
        M2Web_Event.WebLoginEvent._EventSuccess -= WebLoginEventSuccess;
        UICardList._EventButtonSelect -= EventCardListButtonSelect;

        M2Web_User._EventChangedFreePoint -= EventChangedFreePoint;
        M2Web_User._EventChangedFP -= EventChangedFP;
    }

    private void EventPresentCount(long val)
    {
        imgNewGift.Hide(val == 0);
        imgNewGift.Text = val.ToString();
    }

    private void EventFriendRequestCount(long val)
    {
        imgNewFriend.Hide(val == 0);
        imgNewFriend.Text = val.ToString();
    }

    /// <summary>
    /// Polls every frame; each check clears its own flag or compares state before acting, so
    /// repeated calls change nothing until the underlying value changes.
    /// </summary>
    void Update()
    {
        CheckLoginEvent();
        CheckNotice();
        CheckBossList();
    }

    private void CheckLoginEvent()
    {
        // 일단위이벤트
        if (UIEventBox._IsSafeShow == true || TutorialManager._IsLoginTutorial == true)
            return;
        // The login event waits while an event box, the login tutorial or a notice image popup is
        // up, and fires on the first frame after they close.
        if (UIPopupNoticeImage._IsSafeShow == true)
            return;

        if (M2Web_Auth._IsUserLoginDay == true)
        {
            // Cleared before sending so the request goes out once per login day; the server reply
            // comes back through WebLoginEventSuccess.
            M2Web_Auth._IsUserLoginDay = false;
            M2Web.SendData(new M2Web_Event.WebLoginEvent(), true);
        }
    }

    private void CheckNotice()
    {
        // 일단위이벤트
        if (UIEventBox._IsSafeShow == true || TutorialManager._IsLoginTutorial == true)
            return;
        if (UIPopupNoticeImage._IsSafeShow == true)
            return;

        if (M2Web_Town._IsNewNotice == true)
        {
            // Cleared first so the notice popup opens once per new notice, under the same gating
            // as the login event.
            M2Web_Town._IsNewNotice = false;
            
            UIPopupNotice.instance.Show();
        }
    }

    /// <summary>
    /// Rare boss takes precedence over normal boss: rare sets state 1, hides the normal icon and
    /// turns the effect on; normal sets state 1, shows the icon and turns the effect off; neither
    /// sets state 0 and hides both. efBoss is optional and skipped when null.
    /// </summary>
    private void CheckBossList()
    {
        if (M2Web_Town._EnableRareBoss == true)
        {
            if (this.imgBossState.StateNum == (int)UIStateToggleBtn.eBtnState.BTN_STATE_0)
            {
                this.imgBossState.SetToggleState((int)UIStateToggleBtn.eBtnState.BTN_STATE_1);
            }

            if (imgNormalBoss.IsHidden() == false)
            {
                imgNormalBoss.Hide(true);
            }

            if (efBoss != null)
            {
                if (efBoss.activeSelf == false)
                {
                    efBoss.SetActive(true);
                }
            }
        }
        else if (M2Web_Town._EnableBoss == true)
        {
            if (this.imgBossState.StateNum == (int)UIStateToggleBtn.eBtnState.BTN_STATE_0)
            {
                this.imgBossState.SetToggleState((int)UIStateToggleBtn.eBtnState.BTN_STATE_1);
            }

            if (imgNormalBoss.IsHidden() == true)
            {
                imgNormalBoss.Hide(false);
            }

            if (efBoss != null)
            {
                if (efBoss.activeSelf == true)
                {
                    efBoss.SetActive(false);
                }
            }
        }
        else
        {
            if (this.imgBossState.StateNum == (int)UIStateToggleBtn.eBtnState.BTN_STATE_1)
            {
                this.imgBossState.SetToggleState((int)UIStateToggleBtn.eBtnState.BTN_STATE_0);
            }

            if (imgNormalBoss.IsHidden() == false)
            {
                imgNormalBoss.Hide(true);
            }

            if (efBoss != null)
            {
                if (efBoss.activeSelf == true)
                {
                    efBoss.SetActive(false);
                }
            }
        }
    }

    /// <summary>
    /// Tests tutorial steps in a fixed order and applies only the first active one, enabling just
    /// that step's buttons and, for all but READY_GET_COUPON_CARD, opening a dialogue that calls
    /// EventTalkEnd when it ends. Only CONTINUE_MESSAGE is cleared here; with no active step all
    /// five menu buttons are enabled.
    /// </summary>
    private void TutorialCheck()
    {
        if (TutorialManager.IsTutorial(TutorialManager.eTutorial.S2_BEGIN_SCENARIO) == true)
        {
            OpenButton(eButtonType.GAME_START);
            UIEventBox.Show(TutorialManager._Data.m_Event_GoTo_Scenario, false, EventTalkEnd);
        }
        else if (TutorialManager.IsTutorial(TutorialManager.eTutorial.S2_SCENARIO_CONTINUE_MESSAGE) == true)
        {
            TutorialManager.ClearTutorial(TutorialManager.eTutorial.S2_SCENARIO_CONTINUE_MESSAGE);
            OpenButton(eButtonType.GAME_START);
            UIEventBox.Show(TutorialManager._Data.m_Event_Continue_Scenario, false, EventTalkEnd);
        }
        else if (TutorialManager.IsTutorial(TutorialManager.eTutorial.S2_SCENARIO_READY_GET_COUPON_CARD) == true)
        {
            OpenButton(eButtonType.GAME_START);
        }
        else if (TutorialManager.IsTutorial(TutorialManager.eTutorial.S2_TOWN_START_CARD_GET) == true)
        {
            OpenButton(eButtonType.BANNER);
            UIEventBox.Show(TutorialManager._Data.m_Event_GoTo_BoosterShop, false, EventTalkEnd);
        }
        else if (TutorialManager.IsTutorial(TutorialManager.eTutorial.S2_TOWN_GET_FIRST_HERO_CARD) == true)
        {
            OpenButton(eButtonType.DECK);
            UIEventBox.Show(TutorialManager._Data.m_Event_GoTo_Deck, false, EventTalkEnd);
        }
        else if (TutorialManager.IsTutorial(TutorialManager.eTutorial.S2_TOWN_START_ENCHANT) == true)
        {
            OpenButton(eButtonType.DECK);
            UIEventBox.Show(TutorialManager._Data.m_Event_GoTo_Enchant, false, EventTalkEnd);
        }
        else if (TutorialManager.IsTutorial(TutorialManager.eTutorial.S2_TOWN_START_BATTLE_FIELD) == true)
        {
            OpenButton(eButtonType.GAME_START);
            UIEventBox.Show(TutorialManager._Data.m_Event_GoTo_Battle, false, EventTalkEnd);
        }
        else
        {
            OpenButton();
        }
    }

    /// <summary>
    /// Re-tests the same steps to place the pointer; x = -265 goes with the Game Start steps, 230
    /// with the shop step and 430 with the deck steps, matching the buttons TutorialCheck enabled.
    /// CONTINUE_MESSAGE has no branch here.
    /// </summary>
    private void EventTalkEnd()
    {
        if (TutorialManager.IsTutorial(TutorialManager.eTutorial.S2_BEGIN_SCENARIO) == true)
        {
            UITutorialPoint.instance.Show(new Vector2(-265.0f, -270.0f), M2String.To("TXT_TUTORIAL_GAME_START"));
        }
        else if (TutorialManager.IsTutorial(TutorialManager.eTutorial.S2_SCENARIO_READY_GET_COUPON_CARD) == true)
        {
            UITutorialPoint.instance.Show(new Vector2(-265.0f, -270.0f), M2String.To("TXT_TUTORIAL_GAME_START"));
        }
        else if (TutorialManager.IsTutorial(TutorialManager.eTutorial.S2_TOWN_START_CARD_GET) == true)
        {
            UITutorialPoint.instance.Show(new Vector2(230.0f, -270.0f), M2String.To("TXT_TUTORIAL_SHOP"));
        }
        else if (TutorialManager.IsTutorial(TutorialManager.eTutorial.S2_TOWN_GET_FIRST_HERO_CARD) == true)
        {
            UITutorialPoint.instance.Show(new Vector2(430.0f, -270.0f), M2String.To("TXT_TUTORIAL_STRONG"));
        }
        else if (TutorialManager.IsTutorial(TutorialManager.eTutorial.S2_TOWN_START_ENCHANT) == true)
        {
            UITutorialPoint.instance.Show(new Vector2(430.0f, -270.0f), M2String.To("TXT_TUTORIAL_STRONG"));
        }
        else if (TutorialManager.IsTutorial(TutorialManager.eTutorial.S2_TOWN_START_BATTLE_FIELD) == true)
        {
            UITutorialPoint.instance.Show(new Vector2(-265.0f, -270.0f), M2String.To("TXT_TUTORIAL_GAME_START"));
        }
    }

    /// <summary>
    /// Linear search; true when t appears anywhere in e, so duplicates are harmless.
    /// </summary>
    private bool IsOpen(eButtonType[] e, eButtonType t)
    {
        return System.Array.FindIndex<eButtonType>(e, (eButtonType rhs) => { return rhs == t; }) != -1;
    }

    private UIButton.CONTROL_STATE OpenState(eButtonType[] e, eButtonType t) { return IsOpen(e, t) == true ? UIButton.CONTROL_STATE.NORMAL : UIButton.CONTROL_STATE.DISABLED; }

    /// <summary>
    /// With no arguments all five buttons become NORMAL; otherwise only listed ones do, e.g.
    /// OpenButton(GAME_START) leaves btnGameStart NORMAL and disables boss, shop, deck and rune.
    /// Gift, potion and friend buttons are never touched.
    /// </summary>
    private void OpenButton(params eButtonType[] e)
    {
        if (e.Length == 0)
        {
            this.btnBoss.SetControlState(UIButton.CONTROL_STATE.NORMAL);
            this.btnShop.SetControlState(UIButton.CONTROL_STATE.NORMAL);
            this.btnGameStart.SetControlState(UIButton.CONTROL_STATE.NORMAL);
            this.btnDeck.SetControlState(UIButton.CONTROL_STATE.NORMAL);
            this.btnRune.SetControlState(UIButton.CONTROL_STATE.NORMAL);
        }
        else
        {
            this.btnBoss.SetControlState(OpenState(e, eButtonType.BOSS));
            this.btnShop.SetControlState(OpenState(e, eButtonType.BANNER));
            this.btnGameStart.SetControlState(OpenState(e, eButtonType.GAME_START));
            this.btnDeck.SetControlState(OpenState(e, eButtonType.DECK));
            this.btnRune.SetControlState(OpenState(e, eButtonType.RUNE));
        }
    }

    /// <summary>
    /// Shows the new-scenario marker and stops at the first uncleared regular stage or the first
    /// available special stage, and hides it only if nothing matches.
    /// </summary>
    private void CheckNewScenario()
    {
        foreach (System.Collections.Generic.KeyValuePair<int, ScenarioGroupTableRow> i in TableManager._SCENARIO_GROUP.m_Data)
        {
            // m_StageList holds stage ids separated by '/', e.g. "101/102/103".
            string[] stages = i.Value.m_StageList.Split('/');
            for (int j = 0; j < stages.Length; j++)
            {
                int res = 0;
                // Entries that fail to parse, such as the empty one from a trailing '/', are
                // skipped.
                if (int.TryParse(stages[j], out res) == true)
                {
                    if (M2Web_Scenario.IsClearStage(res) == false)
                    {
                        imgScenarioNew.Hide(false);
                        return;
                    }
                }
            }
        }

        foreach (System.Collections.Generic.KeyValuePair<long, WebSpecialScenarioData> datas in WebSpecialScenarioData._Datas)
        {
            for (int j = 0; j < datas.Value._StageList.Count; j++ )
            {
                SpecialScenarioStageTableRow row = TableManager._SPECIAL_SCENARIO.GetRow(datas.Value._StageList[j]._StageID);
                SpecialScenarioStageTableRow clearRow = TableManager._SPECIAL_SCENARIO.GetRow(datas.Value._ClearStage);
                if (row == null)
                    continue;
                // No table row for the recorded clear stage counts as new.
                if (clearRow == null)
                {
                    imgScenarioNew.Hide(false);
                    return;
                }
                // A stage whose number is exactly one past the cleared stage is the next playable
                // one, e.g. clear number 3 and stage number 4 show the marker.
                if (clearRow.m_StageNumber + 1 == row.m_StageNumber)
                {
                    imgScenarioNew.Hide(false);
                    return;
                }
            }
        }

        imgScenarioNew.Hide(true);
    }

    private void CheckExpCard()
    {
    }

    private void EventReturn()
    {
        M2Sound.PlayButtonFail();
        SceneManager.ChangeScene(SCENE.eScene.TITLE);
    }

    private void EventTabBoosterShop(IUIObject obj)
    {
        M2Sound.Play("FX_VOICE_89");

        ScreenManager.ScreenBringIn(ScreenBoosterShop._Name);
    }

    private void EventTabBossBattle(IUIObject obj)
    {
        M2Sound.PlayButtonSuc();
        UIPopupBoss.instance.Show();
    }

    private void EventTabGiftBox(IUIObject obj)
    {
        M2Sound.Play("FX_VOICE_91");

        UIPopupGiftBox.instance.Show();
    }

    private void EventTabDeck(IUIObject obj)
    {
        M2Sound.Play("FX_VOICE_87");

        ScreenManager.ScreenBringIn(ScreenDeck._Name);
    }

    private void EventTabPotion(IUIObject obj)
    {
        M2Sound.Play("FX_VOICE_90");

        UIPopupInventory.instance.ShowItemList();
    }

    private void EventTabRune(IUIObject obj)
    {
        M2Sound.Play("FX_VOICE_88");

        ScreenManager.ScreenBringIn(ScreenRune._Name);
    }

    private void EventTabFriendRequest(IUIObject obj)
    {
        M2Sound.PlayButtonSuc();
        UIPopupCommunity.instance.Show(UIPopupCommunity.eTab.REQUEST);
    }

    /// <summary>
    /// Opens the request tab while requests are pending, the info tab otherwise.
    /// </summary>
    private void EventTabFriend(IUIObject obj)
    {
        M2Sound.PlayButtonSuc();
        if (M2Web_Town._FriendRequestCount > 0)
        {
            UIPopupCommunity.instance.Show(UIPopupCommunity.eTab.REQUEST);
        }
        else
        {
            UIPopupCommunity.instance.Show(UIPopupCommunity.eTab.INFO);
        }
    }

    /// <summary>
    /// If the prefab's instance has no UITownMenuStart the field stays null, Show is skipped, and
    /// the next tap instantiates the prefab again.
    /// </summary>
    private void EventMenuStart(IUIObject obj)
    {
        if (this.townMenuStart == null)
        {
            GameObject goStart = Instantiate(this.prefabTownMenuStart) as GameObject;
            this.townMenuStart = goStart.GetComponent<UITownMenuStart>();
        }

        if (this.townMenuStart != null)
            this.townMenuStart.Show();

        M2Sound.PlayRandomVoice(TableManager._SOUND_MANAGER.m_PlayMode);
    }

    private void EventChangedFreePoint(bool tf)
    {
        this.UpdateGachaPoint();
    }

    /// <summary>
    /// The new value is ignored; UpdateGachaPoint rereads the current points from M2Web_User.
    /// </summary>
    private void EventChangedFP(long tf)
    {
        this.UpdateGachaPoint();
    }

    /// <summary>
    /// Waits while the panel is transitioning, since BringIn starts the transition just before
    /// OnBringIn; then refreshes the list camera and gives each banner item's background this
    /// screen's tap handler.
    /// </summary>
    private IEnumerator UpdateBanner()
    {
        while (mainPanel.IsTransitioning == true)
            yield return null;

        scrBannerList.UpdateCamera();

        for (int i = 0; i < scrBannerList.Count; i++)
        {
            UIBannerItem item = scrBannerList.GetItem(i) as UIBannerItem;
            item.btnBG.SetValueChangedDelegate(this.EventTabBanner);
        }
    }

    /// <summary>
    /// Taps are ignored while the tutorial pointer is shown.
    /// </summary>
    private void EventTabBanner(IUIObject obj)
    {
        if (UITutorialPoint._IsSafeShow == true)
            return;

        // The item's Data is expected to be the banner's image URL string, matched against
        // _EventBanner by equality; the first matching index decides the target.
        string imgUrl = (string)obj.Data;
        for (int i = default(int); i < M2Web_Town._EventBanner.Length; i++)
        {
            if (M2Web_Town._EventBanner[i] == imgUrl)
            {
                // The enum values serve as plain indices: 0 opens the booster shop, 1 the special
                // screen, 2 the rune screen, 3 does nothing, 4 the battle screen, and any other
                // index does nothing.
                switch (i)
                {
                    case (int)eButtonType.BOSS:
                        ScreenManager.ScreenBringIn(ScreenBoosterShop._Name);
                        return;
                    case (int)eButtonType.BANNER:
                        ScreenManager.ScreenBringIn(ScreenSpecial._Name);
                        return;
                    case (int)eButtonType.GAME_START:
                        ScreenManager.ScreenBringIn(ScreenRune._Name);
                        return;
                    case (int)eButtonType.GIFT_BOX:
                        return;
                    case (int)eButtonType.FRIEND:
                        ScreenManager.ScreenBringIn(ScreenBattle._Name);
                        return;
                }
            }
        }
    }

    /// <summary>
    /// Any selection in the card list simply closes it.
    /// </summary>
    private void EventCardListButtonSelect(UICardList.CResData data)
    {
        UICardList.Hide();
    }

    /// <summary>
    /// Reply to the login event request sent by CheckLoginEvent; shows the popup with its URL and
    /// reward flag.
    /// </summary>
    private void WebLoginEventSuccess(string url, bool reward)
    {
        UIPopupLogInEvent.instance.Show(url, reward);
    }
}
