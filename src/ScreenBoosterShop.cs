/*
 * Runs a booster (gacha) shop screen. OnAwake wires every button to a handler and caches the
 * billing table rows. Each OnBringIn resets to the stage tab, rebuilds the list of unlocked stage
 * groups, and refreshes counts and labels. Purchase handlers check card slot room, choose a
 * billing row, send a web order and open a loading popup. When a card result arrives, the web
 * event loads the card-get direction scene additively, once, and plays it. A tutorial mode, read
 * from _IsTutorial, hides the tabs and side badges and sends the first draw through a free ticket
 * button.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


public class ScreenBoosterShop : UIScreen
{
    /// <summary>
    /// SetBoosterType uses these values to pick the active tab root, and it disables the matching
    /// tab button to mark it as the current one.
    /// </summary>
    public enum eBOOSTER_TYPE : int
    {
        BOOSTER_SPECIAL = 0,
        BOOSTER_STAGE,
        BOOSTER_FRIEND,
    }
    /// <summary>
    /// Brought in and dismissed together with this screen in OnBringIn and OnDismiss.
    /// </summary>
    public UIQuickButtons   QuickButtons;   // 외부 UI 참조

    /// <summary>
    /// Ticket, single cash and ten-draw cash buttons of the stage tab. UpdateTicketText stacks them
    /// vertically and scales the ticket button to zero when no tickets are held.
    /// </summary>
    public UIButton btnTicket;
    public UIButton btnCash1;
    public UIButton btnCash10;

    /// <summary>
    /// Special booster purchase buttons. They order fixed billing rows 5105 and 5106 instead of
    /// using the selected stage group.
    /// </summary>
    public UIButton btnSp_Cash1;
    public UIButton btnSp_Cash10;
    
    /// <summary>
    /// Lives in the tutorial list scrTuto. Pressing it ends the first tutorial step and requests a
    /// free ticket draw.
    /// </summary>
    public UIButton btnFreeTicket_Tutorial;

    public UIButton btnSpecialBooster;
    public UIButton btnNormalBooster;
    public UIButton btnFriendBooster;

    /// <summary>
    /// Friend point draw buttons, which order billing rows 100 and 101.
    /// </summary>
    public UIButton btnFP1;
    public UIButton btnFP10;

    /// <summary>
    /// Side badges counting the available friend point draws and the held tickets;
    /// UpdateSideNoticeText sets their text and visibility.
    /// </summary>
    public UIButton imgFriendNotice;
    public UIButton imgTicketNotice;

    public UIDynamicText imgFriendNotice_text;
    public UIDynamicText imgTicketNotice_text;

    public UIDynamicText btnFP1_text;
    public UIDynamicText btnFP10_text;
    public UIDynamicText btnCash1_text;
    public UIDynamicText btnCash10_text;
    public UIDynamicText btnTicket_text;
    public UIDynamicText btnFreeTicket_Tutorial_text;
    public UIDynamicText btnSp_Cash1_text;
    public UIDynamicText btnSp_Cash10_text;

    /// <summary>
    /// SetBoosterType keeps exactly one of these three tab roots active.
    /// </summary>
    public GameObject tabNormalBooster;
    public GameObject tabSpecialBooster;
    public GameObject tabFriendBooster;
    

    public SpriteText txtFreeTicketCount;
    public SpriteText txtPointCount;
    public SpriteText txtMcoinCount;


    public UIDynamicText txtFreeTime;
    public UIDynamicText txtSpecialText;

    /// <summary>
    /// Stage group tab buttons. Each one carries its own index in data, and SetGachaTab reparents
    /// the selector image under the chosen button.
    /// </summary>
    public UIButton[] btnStageGroup;
    public UIButton imgStageGroupSelector;
    public UIButton btnStageGroupMoveL;
    public UIButton btnStageGroupMoveR;

    /// <summary>
    /// One logo per stage group. Only the selected logo is scaled to full size, and every logo
    /// flips state every five seconds.
    /// </summary>
    public UIStateToggleBtn[] imgLogo;

    private eBOOSTER_TYPE m_eBoosterType;

    /// <summary>
    /// Selected stage group, used to pick the billing name from the per-group booster lists.
    /// OnBringIn reapplies it rather than resetting it, so the selection carries over between
    /// visits.
    /// </summary>
    protected int m_nStageTab;
    public UIButton btnReturn;

    /// <summary>
    /// Copy of all billing table rows taken in OnAwake. The single and ten-draw cash handlers
    /// search it by billing name.
    /// </summary>
    protected List<BillingTableRow> m_BillingList = new List<BillingTableRow>();

    public UIScrollList scrMain;
    public UIScrollList scrTuto;

    /// <summary>
    /// Public and static, so the row of the last order sent stays readable through the class after
    /// the handler returns.
    /// </summary>
    public static BillingTableRow   m_BillingTable;

    /// <summary>
    /// Stage boosters the player has unlocked, rebuilt by InitAliveGroup. Its count caps which
    /// stage tabs SetGachaTab accepts.
    /// </summary>
    private List<WebBoosterData> m_LiveList = new List<WebBoosterData>();
    /// <summary>
    /// Null until LoadDir finds the object in the loaded scene; StartDir waits on it.
    /// </summary>
    private DirectionCardGet m_direction_CardGet;

    /// <summary>
    /// Screen key passed to ScreenManager: the class name as given by typeof.
    /// </summary>
    public static string _Name
    {
        get { return typeof(ScreenBoosterShop).ToString(); }
    }
    public override string ScreenName() { return _Name; }

    protected override void OnAwake()
    {
        btnFreeTicket_Tutorial.SetValueChangedDelegate(EventFreeTicket_Tutorial);
        btnFreeTicket_Tutorial_text.Text = M2String.To("TXT_UI_BOOSTER_TICKET_PLUCK");

        btnReturn.SetValueChangedDelegate(EventReturn);
        btnStageGroupMoveL.SetValueChangedDelegate(EventStageTabLeft);
        btnStageGroupMoveR.SetValueChangedDelegate(EventStageTabRight);
        // Each group button stores its index so EventStageTabGroup can read it back from the event
        // object.
        for(int i = 0; i < btnStageGroup.Length; ++i)
        {
            btnStageGroup[i].data = i;
            btnStageGroup[i].SetValueChangedDelegate(EventStageTabGroup);
        }
        m_nStageTab = 0;

        btnTicket.SetValueChangedDelegate(EventTicket);
        btnCash1.SetValueChangedDelegate(EventCash_1);
        btnCash10.SetValueChangedDelegate(EventCash_10);

        btnSpecialBooster.SetValueChangedDelegate(EventSpecialBooster);
        btnNormalBooster.SetValueChangedDelegate(EventNormalBooster);
        btnFriendBooster.SetValueChangedDelegate(EventFriendBooster);

        btnFP1.SetValueChangedDelegate(EventCoin_1);
        btnFP10.SetValueChangedDelegate(EventCoin_10);

        btnFP10_text.Text = M2String.To("TXT_UI_BOOSTER_POINT_10_PLUCK");
        txtPointCount.Text = string.Empty;
        txtFreeTime.Text = M2String.To("TXT_UI_BOOSTER_FREE_TIME");

        btnSp_Cash1.SetValueChangedDelegate(EventCash_Sp1);
        btnSp_Cash10.SetValueChangedDelegate(EventCash_Sp10);
        btnTicket_text.Text = M2String.To("TXT_UI_BOOSTER_TICKET_PLUCK");
        txtSpecialText.Text = string.Empty;

        
        // Taken once at awake, so the cash handlers search this snapshot rather than the live
        // table.
        m_BillingList = new List<BillingTableRow>(TableManager._BILLING.m_Data.Values);

        txtMcoinCount.Text = M2Web_User._MCoin.ToString("N0");
        base.OnAwake();
    }
    /// <summary>
    /// True only while the first card-get tutorial step is active and at least one ticket is held.
    /// It is read fresh on every use, so once the ticket is spent, later checks leave tutorial
    /// mode.
    /// </summary>
    private bool _IsTutorial { get { return (TutorialManager.IsTutorial(TutorialManager.eTutorial.S2_TOWN_START_CARD_GET) && M2Web_User._Ticket > 0); } }
    protected override void OnBringIn()
    {
        QuickButtons.BringIn();

        // Every bring-in starts on the stage tab, whatever tab was shown last time.
        m_eBoosterType = eBOOSTER_TYPE.BOOSTER_STAGE;
        SetBoosterType(m_eBoosterType);

        // InitAliveGroup has to run before SetGachaTab, because SetGachaTab rejects any index at
        // or past m_LiveList.Count.
        InitAliveGroup();
        HideDir();
        UpdateTicketText();
        TutorialCheck();

        SetGachaTab(m_nStageTab);

        // In tutorial mode the normal list is hidden and the tutorial list holding the free ticket
        // button is shown instead.
        scrMain.gameObject.SetActive(!_IsTutorial);
        scrMain.ScrollPosition = 0.0f;
        scrMain.UpdateCamera();
        
        scrTuto.gameObject.SetActive(_IsTutorial);

        txtSpecialText.Text = M2Web_Card.SpecialBoosterData.Comment;

        UpdateButtonText();

        UpdateSideNoticeText();
        // Started by name so that OnDismiss can stop it by the same name.
        StartCoroutine("UpdateLogoImage");
    }
    protected override void OnDismiss()
    {
        QuickButtons.Dissmiss();

        StopCoroutine("UpdateLogoImage");
    }
    void EventReturn(IUIObject obj)
    {
        M2Sound.PlayButtonFail();
        ScreenManager.ScreenBringIn(ScreenTown._Name);
    }
    void UpdateTicketText()
    {
        // Lays the stage buttons out from the top. With one or more tickets, the ticket button
        // sits at y 0, single cash at -100 and ten-draw at -200. With no tickets, the ticket
        // button is scaled to zero and the cash buttons move up to 0 and -100.
        txtFreeTicketCount.Text = "x" + M2Web_User._Ticket.ToString();

        Vector3 pos = Vector3.zero;
        btnTicket.transform.localPosition = pos;
        btnTicket.transform.localScale = M2Web_User._Ticket > 0 ? Vector3.one : Vector3.zero;
        if(M2Web_User._Ticket > 0)
            pos.y -= 100.0f;

        btnCash1.transform.localPosition = pos;
        pos.y -= 100.0f;
        btnCash10.transform.localPosition = pos;
        scrMain.UpdateCamera();
    }

    void UpdateButtonText()
    {
        txtPointCount.Text = M2Web_User._FriendPoint.ToString("N0");

        // The single friend point draw label switches to its free variant while the free point
        // flag is set.
        if(M2Web_User._FreePoint)
        {
            btnFP1_text.Text = M2String.To("TXT_UI_BOOSTER_POINT_1_PLUCK_FREE");
        }
        else
        {
            btnFP1_text.Text = M2String.To("TXT_UI_BOOSTER_POINT_1_PLUCK");
        }

        // iOS uses separate label keys. On both platforms the single cash label shows its sale
        // text while the sale flag is set.
        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            btnSp_Cash1_text.Text = M2String.To("TXT_UI_BOOSTER_SPECIAL_PLUCK_IOS");
            btnSp_Cash10_text.Text = M2String.To("TXT_UI_BOOSTER_SPECIAL_10_PLUCK_IOS");

            btnCash10_text.Text = M2String.To("TXT_UI_BOOSTER_CASH_10_PLUCK_IOS");
            if (WebBoosterData._KinaBoosterSale)
            {
                btnCash1_text.Text = M2String.To("TXT_UI_BOOSTER_CASH_PLUCK_IOS_SALE");
            }
            else
            {
                btnCash1_text.Text = M2String.To("TXT_UI_BOOSTER_CASH_PLUCK_IOS");
            }
        }
        else
        {
            btnSp_Cash1_text.Text = M2String.To("TXT_UI_BOOSTER_SPECIAL_PLUCK");
            btnSp_Cash10_text.Text = M2String.To("TXT_UI_BOOSTER_SPECIAL_10_PLUCK");

            btnCash10_text.Text = M2String.To("TXT_UI_BOOSTER_CASH_10_PLUCK");
            if (WebBoosterData._KinaBoosterSale)
            {
                btnCash1_text.Text = M2String.To("TXT_UI_BOOSTER_CASH_PLUCK_SALE");
            }
            else
            {
                btnCash1_text.Text = M2String.To("TXT_UI_BOOSTER_CASH_PLUCK");
            }
        }

    }
    void TutorialCheck()
    {
        if(_IsTutorial)
        {
            // 무료 티켓으로 가챠시작
            UIEventBox.Show(TutorialManager._Data.m_Event_Get_Booster, false, EventTalkEnd);
        }
    }
    void EventTalkEnd()
    {
        // Checks the step again when the dialogue ends, then points the tutorial arrow at the free
        // ticket button.
        if(TutorialManager.IsTutorial(TutorialManager.eTutorial.S2_TOWN_START_CARD_GET) == true)
        {
            UITutorialPoint.instance.Show(btnFreeTicket_Tutorial.transform, M2String.To("TXT_TUTORIAL_COUPON_BOOSTER_GET"), false);
        }
    }
    void OnEnable()
    {
        // Every handler added here is removed in OnDisable, so these events reach the screen only
        // while its object is enabled. Paid orders and the tutorial ticket draw share one card
        // result handler.
        M2Web_Order._EventSuccess_CardList += WebEventCardGetSuccess;
        M2Web_Order._EventOrderSuccess += WebOrderSuccess;
        M2Web_User.WebTutorialTicket._EventSuccess += WebEventCardGetSuccess;

        M2Web_User._EventChangedTicket += WebEventChangeTicket;

        M2Web_User._EventChangedFP += EventChangeFriendPoint;
        M2Web_User._EventChangedMCoin += EventChangedPoint;
        DirectionCardGet._EventHide += EventDirectionHide;

        M2SDK._EventPurchaseSuccess += EventPruchase;
    }
    void OnDisable()
    {
        M2Web_Order._EventSuccess_CardList -= WebEventCardGetSuccess;
        M2Web_Order._EventOrderSuccess -= WebOrderSuccess;
        M2Web_User.WebTutorialTicket._EventSuccess -= WebEventCardGetSuccess;

        M2Web_User._EventChangedTicket -= WebEventChangeTicket;

        M2Web_User._EventChangedFP -= EventChangeFriendPoint;
        M2Web_User._EventChangedMCoin -= EventChangedPoint;
        DirectionCardGet._EventHide -= EventDirectionHide;

        M2SDK._EventPurchaseSuccess -= EventPruchase;
    }
    // 티켓 변경 이벤트
    void WebEventChangeTicket(long val)
    {
        UpdateTicketText();
    }
    /// <summary>
    /// Shared end point for card results: the cards are played through the direction, and the
    /// loading popup opened by the purchase handler is closed.
    /// </summary>
    void WebEventCardGetSuccess(WebCardData[] result)
    {
        ShowDir(new List<WebCardData>(result));

        M2Sound.Play("Fx_UI25_NBooster");
        UIPopupLoading.SafeHide();
    }
    void WebOrderSuccess(string billingname)
    {
        // A null name skips the local updates but still refreshes the side badges at the end.
        if (billingname != null)
        {
            // 포인트 정보의 경우는 로컬에서 직접 숫자를 수정해줌!
            List<BillingTableRow> boosters = new List<BillingTableRow>(TableManager._BILLING.m_Data.Values);
            BillingTableRow foundBooster = boosters.Find(rhs => rhs.m_BillingName == billingname);
            if (foundBooster != null)
            {
                // Row 100 is the single friend point draw ordered by EventCoin_1. Buying it clears
                // the free flag locally and resets the label.
                if (foundBooster.m_UniqueIndex == 100)
                {
                    M2Web_User._FreePoint = false;

                    if (M2Web_User._FreePoint)
                    {
                        btnFP1_text.Text = M2String.To("TXT_UI_BOOSTER_POINT_1_PLUCK_FREE");
                    }
                    else
                    {
                        btnFP1_text.Text = M2String.To("TXT_UI_BOOSTER_POINT_1_PLUCK");
                    }
                }

                // If the bought name is in the sale list, the sale ends locally, and both the
                // button layout and the labels are rebuilt without it.
                long findIndex = WebBoosterData._KinaBooster_Sale.FindIndex(rhs => rhs._BillingName == foundBooster.m_BillingName);
                if (findIndex >= 0)
                {
                    WebBoosterData._KinaBoosterSale = false;

                    UpdateTicketText();
                    UpdateButtonText();
                }
            }
        }

        UpdateSideNoticeText();
    }

    /// <summary>
    /// Only closes the loading popup; the success flag is not read.
    /// </summary>
    private void EventPruchase(bool tf)
    {
        UIPopupLoading.SafeHide();
    }

    void EventDirectionHide()
    {
        // When the first hero card step is active, closing the direction plays the end dialogue.
        // Closing that dialogue then points the arrow at the return button.
        if (TutorialManager.IsTutorial(TutorialManager.eTutorial.S2_TOWN_GET_FIRST_HERO_CARD))
        {
            // 결과에 따른 멘트
            UIEventBox.Show(TutorialManager._Data.m_Event_Get_Booster_End, false, EventTabTutorialClose);
        }
        scrMain.UpdateCamera();
    }
    void EventTabTutorialClose()
    {
        UITutorialPoint.instance.Show(btnReturn.transform, M2String.To("TXT_TUTORIAL_RETURN"), false);
    }

    void EventChangeFriendPoint(long p)
    {
        txtPointCount.Text = M2Web_User._FriendPoint.ToString("N0");
    }
    void EventChangedPoint(long p)
    {
        txtMcoinCount.Text = M2Web_User._MCoin.ToString("N0");
    }

    /// <summary>
    /// The tab index comes from the data each group button received in OnAwake.
    /// </summary>
    void EventStageTabGroup(IUIObject obj)
    {
        M2Sound.Play("FX_VOICE_93");
        SetGachaTab((int)((IEZDragDrop)obj).Data);
    }
    void EventStageTabLeft(IUIObject obj)
    {
        // Stops at the first group. SetGachaTab also rejects groups that are not yet unlocked.
        if(m_nStageTab <= 0)
            return;
        SetGachaTab(m_nStageTab - 1);
    }
    void EventStageTabRight(IUIObject obj)
    {
        // Stops at the last group button.
        if(m_nStageTab + 1 >= btnStageGroup.Length)
            return;
        SetGachaTab(m_nStageTab + 1);
    }
    // 티켓으로 가챠 시작
    void EventFreeTicket_Tutorial(IUIObject obj)
    {
        // The next step starts before the request is sent, so EventDirectionHide sees it when the
        // card direction from this draw closes.
        UITutorialPoint.instance.Hide(true);
        TutorialManager.ClearTutorial(TutorialManager.eTutorial.S2_TOWN_START_CARD_GET);
        TutorialManager.StartTutorial(TutorialManager.eTutorial.S2_TOWN_GET_FIRST_HERO_CARD);

        M2Web.SendData(new M2Web_User.WebTutorialTicket(), true);
        M2SDK.Tracking("tutorial", "ticket_gach", true);
    }

    /// <summary>
    /// Orders a ticket booster for the selected group. If the card count is already at the limit,
    /// one more card would exceed it, so the order is refused with a message.
    /// </summary>
    void EventTicket(IUIObject obj)
    {
        // 카드슬롯 꽉 차서 구입 못 함!
        if (WebCardData._Count + 1 > DEFINE.MAX_CARD_LIMIT)
        {
            UIMessageBox.ShowMessageBox("MSG_CARDSHOP_SLOT_MAX");
            return;
        }

        // A fresh row is built rather than looked up. Only its type and the billing name for the
        // current group are filled in before sending.
        m_BillingTable = new BillingTableRow();
        
        // Nothing is sent when the ticket booster list has no entry for the selected group.
        if (WebBoosterData._TicketBooster.Count <= m_nStageTab) return;

        m_BillingTable.m_Type           = "Ticket";
        m_BillingTable.m_BillingName    = WebBoosterData._TicketBooster[m_nStageTab]._BillingName;
        M2Web.SendData(new M2Web_Order.WebOrder(m_BillingTable), true);
        // WebEventCardGetSuccess or EventPruchase closes this popup.
        UIPopupLoading.instance.Show(120.0f);
    }

    void EventCash_1(IUIObject obj)
    {
        // 카드슬롯 꽉 차서 구입 못 함!
        if (WebCardData._Count + 1 > DEFINE.MAX_CARD_LIMIT)
        {
            UIMessageBox.ShowMessageBox("MSG_CARDSHOP_SLOT_MAX");
            return;
        }

        string billing_name = string.Empty;

        // While the sale flag is set, the sale list supplies the billing name for the group;
        // otherwise the normal single list does.
        if (WebBoosterData._KinaBoosterSale)
        {
            if (WebBoosterData._KinaBooster_Sale.Count <= m_nStageTab) return;
                billing_name = WebBoosterData._KinaBooster_Sale[m_nStageTab]._BillingName;
        }
        else
        {
            if (WebBoosterData._KinaBooster1.Count <= m_nStageTab) return;
                billing_name = WebBoosterData._KinaBooster1[m_nStageTab]._BillingName;
        }

        // The name is matched against the cached billing rows. With no match, a message is shown
        // and no order is sent.
        m_BillingTable = m_BillingList.Find((rhs) => { return rhs.m_BillingName == billing_name; } );
        if (m_BillingTable == null) 
        {
            UIMessageBox.ShowMessageBox("Billing ID not found");
            return;
        }

        M2Web.SendData(new M2Web_Order.WebOrder(m_BillingTable), true);
        UIPopupLoading.instance.Show(120.0f);
    }
    /// <summary>
    /// Follows the same flow as EventCash_1, but takes the billing name from the ten-draw booster
    /// list.
    /// </summary>
    void EventCash_10(IUIObject obj)
    {
        // 카드슬롯 꽉 차서 구입 못 함!
        if (WebCardData._Count + 1 > DEFINE.MAX_CARD_LIMIT)
        {
            UIMessageBox.ShowMessageBox("MSG_CARDSHOP_SLOT_MAX");
            return;
        }
        

        if (WebBoosterData._KinaBooster1.Count <= m_nStageTab) return;
            string billing_name = WebBoosterData._KinaBooster10[m_nStageTab]._BillingName;
            m_BillingTable = m_BillingList.Find((rhs) => { return rhs.m_BillingName == billing_name; } );
        if (m_BillingTable == null) 
        {
            UIMessageBox.ShowMessageBox("Billing ID not found");
            return;
        }

        M2Web.SendData(new M2Web_Order.WebOrder(m_BillingTable), true);
        UIPopupLoading.instance.Show(120.0f);
    }

    /// <summary>
    /// Uses a fixed billing row for special draws instead of the selected stage group.
    /// </summary>
    void EventCash_Sp1(IUIObject obj)
    {
        // 카드슬롯 꽉 차서 구입 못 함!
        if (WebCardData._Count + 1 > DEFINE.MAX_CARD_LIMIT)
        {
            UIMessageBox.ShowMessageBox("MSG_CARDSHOP_SLOT_MAX");
            return;
        }

        m_BillingTable = TableManager._BILLING.GetRow(5105);
        M2Web.SendData(new M2Web_Order.WebOrder(m_BillingTable), true);
        UIPopupLoading.instance.Show(120.0f);
    }
    void EventCash_Sp10(IUIObject obj)
    {
        // 카드슬롯 꽉 차서 구입 못 함!
        if (WebCardData._Count + 1 > DEFINE.MAX_CARD_LIMIT)
        {
            UIMessageBox.ShowMessageBox("MSG_CARDSHOP_SLOT_MAX");
            return;
        }

        m_BillingTable = TableManager._BILLING.GetRow(5106);
        M2Web.SendData(new M2Web_Order.WebOrder(m_BillingTable), true);
        UIPopupLoading.instance.Show(120.0f);
    }

    /// <summary>
    /// The row is fetched before the slot check, so m_BillingTable changes even when the order is
    /// refused.
    /// </summary>
    void EventCoin_1(IUIObject obj)
    {
        m_BillingTable = TableManager._BILLING.GetRow(100);
        // 카드슬롯 꽉 차서 구입 못 함!
        if (WebCardData._Count + 1 > DEFINE.MAX_CARD_LIMIT)
        {
            UIMessageBox.ShowMessageBox("MSG_CARDSHOP_SLOT_MAX");
            return;
        }

        M2Web.SendData(new M2Web_Order.WebOrder(m_BillingTable), true);
        UIPopupLoading.instance.Show(120.0f);
    }
    void EventCoin_10(IUIObject obj)
    {
        m_BillingTable = TableManager._BILLING.GetRow(101);
        // 카드슬롯 꽉 차서 구입 못 함!
        if (WebCardData._Count + 1 > DEFINE.MAX_CARD_LIMIT)
        {
            UIMessageBox.ShowMessageBox("MSG_CARDSHOP_SLOT_MAX");
            return;
        }

        M2Web.SendData(new M2Web_Order.WebOrder(m_BillingTable), true);
        UIPopupLoading.instance.Show(120.0f);
    }


    void EventSpecialBooster(IUIObject obj)
    {
        SetBoosterType(eBOOSTER_TYPE.BOOSTER_SPECIAL);
    }
    void EventNormalBooster(IUIObject obj)
    {
        SetBoosterType(eBOOSTER_TYPE.BOOSTER_STAGE);
    }
    void EventFriendBooster(IUIObject obj)
    {
        SetBoosterType(eBOOSTER_TYPE.BOOSTER_FRIEND);
    }
    bool IsEventBoosterOn()
    {
        // 이전 몬스트대 시간체크
        System.TimeSpan tsStart = M2Web_Card.SpecialBoosterData.StartTime - System.DateTime.Now;
        System.TimeSpan tsEnd = M2Web_Card.SpecialBoosterData.EndTime - System.DateTime.Now;

        // True only strictly between start and end, measured against local time. For example, a
        // start an hour ago gives a negative span and an end in an hour gives a positive span, so
        // the booster is on.
        return (tsStart.TotalSeconds < 0.0 && tsEnd.TotalSeconds > 0.0 );
    }
    /// <summary>
    /// Records the type and hides every tab button in tutorial mode, plus the special button
    /// outside its time window. It disables the current tab's button and activates the matching tab
    /// root; tutorial mode always shows the stage tab.
    /// </summary>
    void SetBoosterType(eBOOSTER_TYPE type)
    {
        m_eBoosterType = type;

        // 이벤트 가챠 바로가기 (조건 : 메날 가챠 클리어 && 이벤트 가챠 열릴 시간)
        btnFriendBooster.Hide(_IsTutorial);
        btnNormalBooster.Hide(_IsTutorial);
        btnSpecialBooster.Hide(_IsTutorial || !IsEventBoosterOn() );

        btnFriendBooster.SetControlState(type == eBOOSTER_TYPE.BOOSTER_FRIEND ? UIButton.CONTROL_STATE.DISABLED : UIButton.CONTROL_STATE.NORMAL);
        btnNormalBooster.SetControlState(type == eBOOSTER_TYPE.BOOSTER_STAGE ? UIButton.CONTROL_STATE.DISABLED : UIButton.CONTROL_STATE.NORMAL);
        btnSpecialBooster.SetControlState(type == eBOOSTER_TYPE.BOOSTER_SPECIAL ? UIButton.CONTROL_STATE.DISABLED : UIButton.CONTROL_STATE.NORMAL);

        if(_IsTutorial)
        {
            tabFriendBooster.SetActive(false);
            tabNormalBooster.SetActive(true);
            tabSpecialBooster.SetActive(false);
        }
        else
        {
            tabFriendBooster.SetActive(type == eBOOSTER_TYPE.BOOSTER_FRIEND);
            tabNormalBooster.SetActive(type == eBOOSTER_TYPE.BOOSTER_STAGE);
            tabSpecialBooster.SetActive(type == eBOOSTER_TYPE.BOOSTER_SPECIAL);
        }
        UpdateButtonText();
    }
    void SetGachaTab(int n)
    {
        // Indices outside the group buttons or the unlocked list are ignored and leave the
        // selection unchanged.
        if(n < 0 || n >= btnStageGroup.Length || n >= m_LiveList.Count)
            return;

        m_nStageTab = n;
        imgStageGroupSelector.transform.parent = btnStageGroup[m_nStageTab].transform;
        imgStageGroupSelector.transform.localPosition = new Vector3(0, 0, -1);
        // Every logo is reset to state 0, so the logos flip in step with UpdateLogoImage.
        for(int i = 0; i < imgLogo.Length; ++i)
        {
            imgLogo[i].SetToggleState(0);
            imgLogo[i].transform.localScale = (i == n) ? Vector3.one : Vector3.zero;
        }
        scrMain.UpdateCamera();
    }

    void UpdateSideNoticeText()
    {
        // The friend badge shows when the free flag is set or at least 200 points are held.
        // Integer division makes 450 points show 2, while 199 points gives 0 and hides it.
        imgFriendNotice.Hide(_IsTutorial || (!M2Web_User._FreePoint && (M2Web_User._FriendPoint / 200) == 0));
        imgFriendNotice_text.Hide(_IsTutorial || (!M2Web_User._FreePoint && (M2Web_User._FriendPoint / 200) == 0));
        imgFriendNotice_text.Text = (M2Web_User._FreePoint) ? "FREE" : (M2Web_User._FriendPoint / 200).ToString();

        // The ticket badge hides at zero tickets and in tutorial mode.
        imgTicketNotice.Hide(_IsTutorial || M2Web_User._Ticket == 0);
        imgTicketNotice_text.Hide(_IsTutorial || M2Web_User._Ticket == 0);
        imgTicketNotice_text.Text = M2Web_User._Ticket.ToString();
    }

    /// <summary>
    /// Waits five seconds, flips every logo, then starts itself again by name, so it keeps running
    /// until OnDismiss stops it.
    /// </summary>
    IEnumerator UpdateLogoImage()
    {
        yield return new WaitForSeconds(5.0f);

        for (int i = 0; i < imgLogo.Length; i++)
        {
            imgLogo[i].ToggleState();
        }

        StartCoroutine("UpdateLogoImage");
    }

    void InitAliveGroup()
    {
        // A group is live when its unlocking stage has an open rule no higher than that of the
        // player's cleared stage. A missing row on either side excludes it.
        ScenarioStageTableRow myStage = TableManager._SCENARIO_STAGE.GetRow(M2Web_Scenario._ClearStageIndex);
        m_LiveList = WebBoosterData._KinaBooster1.FindAll(
            rhs=>
            {
                ScenarioStageTableRow tb = TableManager._SCENARIO_STAGE.GetRow(rhs._ScenarioClear);
                if(tb == null || myStage == null)
                    return false;
                return (tb.m_OpenRule <= myStage.m_OpenRule);
            } );
        // The first m_LiveList.Count group buttons are enabled and the rest disabled. For example,
        // with 3 live groups and 5 buttons, indices 3 and 4 are disabled.
        for(int k = 0; k < btnStageGroup.Length; ++k)
        {
            btnStageGroup[k].SetControlState(k < m_LiveList.Count ? UIButton.CONTROL_STATE.NORMAL : UIButton.CONTROL_STATE.DISABLED);
        }
    }

    void ShowDir(List<WebCardData> lst)
    {
        // No direction is shown while a level load is in progress.
        if (Application.isLoadingLevel == true) return;

        // The first result loads the direction scene. StartDir is started right away and waits
        // frame by frame until LoadDir has found the DirectionCardGet.
        if (null == m_direction_CardGet)
        {
            StartCoroutine(LoadDir());
        }

        StartCoroutine(StartDir(lst));
    }

    IEnumerator LoadDir()
    {
        // Build index 12 is loaded additively, so the current scene and this screen stay loaded.
        AsyncOperation ao = Application.LoadLevelAdditiveAsync(12);
        yield return ao;

        m_direction_CardGet = FindObjectOfType(typeof(DirectionCardGet)) as DirectionCardGet;
    }

    IEnumerator StartDir(List<WebCardData> lst)
    {
        while (null == m_direction_CardGet)
        {
            yield return null;
        }

        // A single card uses the one-card view; any other count, zero included, uses the list
        // view.
        if (lst.Count == 1)
        {
            m_direction_CardGet.Show(lst, DirectionCardGet.eShowType.ONE);
        }
        else
        {
            m_direction_CardGet.Show(lst, DirectionCardGet.eShowType.LIST_VIEW);
        }
    }

    /// <summary>
    /// Called on bring-in; does nothing before the direction has been loaded.
    /// </summary>
    void HideDir()
    {
        if (null != m_direction_CardGet)
        {
            m_direction_CardGet.Hide();
        }
    }
}
