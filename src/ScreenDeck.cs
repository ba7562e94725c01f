/*
 * Runs the deck screen, which shows the hero card and the deck slots, switches among the edit,
 * enchant, arousal, refine and sell sub-panels, and lets the player change the hero or the deck
 * through the shared UICardList. Deck edits are staged in WebCardData._DeckQueue, a list of cloned
 * cards whose _Location marks the slot each one fills. UpdateDeckList redraws the slots from that
 * queue, and with reset true it first rebuilds the queue from the saved deck, which throws away
 * any staged edits. Confirming in the card list sends a web request, and the success handlers
 * refresh the slots and return the screen to DECK. The web and card list handlers are added in
 * OnEnable and removed in OnDisable.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class ScreenDeck : UIScreen
{
    /// <summary>
    /// ScreenName returns the class name as this screen's key, and EventReturn passes
    /// ScreenTown._Name to ScreenManager.ScreenBringIn in the same way.
    /// </summary>
    public static string _Name { get { return typeof(ScreenDeck).ToString(); } }
    public override string ScreenName()
    {
        return _Name;
    }

    /// <summary>
    /// The hero slot is placed in the scene, while the deck slots are spawned from prefabCardSlot
    /// at runtime by InitDeckSlots.
    /// </summary>
    public UICardSlot uiHeroSlot;
    public GameObject prefabCardSlot;

    /// <summary>
    /// Each state change stops these panels' animations and plays a clip by name, such as
    /// "hero_back" and "deck_up" when entering deck setting, or "hero_front" and "deck_down" when
    /// leaving it.
    /// </summary>
    public GameObject panelHero;
    public GameObject panelDeck;

    /// <summary>
    /// mainEdit is a plain GameObject toggled with SetActive and moved in z, while the other four
    /// sub-panels use their own Show and Hide.
    /// </summary>
    public GameObject mainEdit;
	public UIDeckEnchant mainEnchant;
    public UIDeckArousal mainArousal;
    public UIDeckRefine mainRefine;
    public UIDeckSell mainSell;
    
    /// <summary>
    /// UpdateHeroSlot fills these value fields from the hero card's table row.
    /// </summary>
    public UIDynamicText txtLevel;
    public UIDynamicText txtHp;
    public UIDynamicText txtAtk;
    public UIDynamicText txtSkill;
    public UIDynamicText txtArousalCount;

    /// <summary>
    /// UpdateState reassigns these localized labels on every call.
    /// </summary>
    public UIDynamicText msgLevel;
    public UIDynamicText msgHp;
    public UIDynamicText msgAtk;
    public UIDynamicText msgSkill;
    public UIDynamicText msgArousalCount;
    public UIDynamicText msgMyDeckList;

    public UIButton btnDeckEdit;
    public UIButton btnEnchant;
    public UIButton btnArousal;
    public UIButton btnRefine;
    public UIButton btnSell;
    public UIButton btnReturn;
    public UIButton btnHeroChange;
    public UIButton btnDeckChange;
    public UIButton btnRecommend;
    /// <summary>
    /// This button is used as a badge. OnBringIn hides it when the total exp card count is 0 and
    /// otherwise shows that count as its text.
    /// </summary>
    public UIButton imgExpCount;
    public UIQuickButtons QuickButtons;

    // Slot 관련.
    public Transform trSlotPosition;
    /// <summary>
    /// Both sizes keep a 1:1.4 ratio, since 190 × 1.4 = 266 and 120 × 1.4 = 168.
    /// </summary>
    static readonly Vector2 CARD_SIZE_HERO = new Vector2(190.0f, 266.0f);
    static readonly Vector2 CARD_SIZE_DECK = new Vector2(120.0f, 168.0f);

    // eButtonState
    public enum eButtonState
    {
        DECK,
        ENCHANT,
        AROUSAL,
        REFINE,
        SELL,
        HERO_SETTING,
        DECK_SETTING
    };

    /// <summary>
    /// Other handlers branch on this state. EventDeckRecommend sends the deck to the server at once
    /// only in DECK, and EventDeckTab removes queued cards only in DECK_SETTING.
    /// </summary>
    private eButtonState m_eState = eButtonState.DECK;
    /// <summary>
    /// Other screens can set this before the deck screen opens. OnBringIn applies it and then
    /// resets it to DECK, so a later plain open starts on the deck tab.
    /// </summary>
    public static eButtonState s_StartTab = eButtonState.DECK;

    /// <summary>
    /// InitDeckSlots replaces this array with one sized to imgSlotLock.Length, so the number of
    /// slots on screen follows the number of lock images.
    /// </summary>
    protected UICardSlot[] uiDeckSlot = new UICardSlot[DEFINE.MAX_HAND_CARD_COUNT];

    /// <summary>
    /// Each lock image also gives the position of its deck slot. imgSlotLock[i] is scaled to zero
    /// once slot i is open, and txtSlotLock[i] shows the level at which it opens.
    /// </summary>
    public UIButton[] imgSlotLock;
    public UIDynamicText[] txtSlotLock;

    /// <summary>
    /// Binds the button handlers and builds the slots before base.OnAwake runs. InitDeckSlots
    /// copies positions from imgSlotLock, so the lock images must already be assigned.
    /// </summary>
    protected override void OnAwake()
    {
        btnDeckEdit.SetValueChangedDelegate(EventDeckDeck);
        btnEnchant.SetValueChangedDelegate(EventEnchant);
        btnArousal.SetValueChangedDelegate(EventArousal);
        btnRefine.SetValueChangedDelegate(EventRefine);
        btnSell.SetValueChangedDelegate(EventSell);
        btnReturn.SetValueChangedDelegate(EventReturn);

        btnHeroChange.SetValueChangedDelegate(EventHeroChange);
        btnDeckChange.SetValueChangedDelegate(EventDeckChange);
        btnRecommend.SetValueChangedDelegate(EventDeckRecommend);
        // 슬롯락
        InitDeckSlotLock();
        // 카드슬롯
        InitDeckSlots();
        InitHeroSlot();
        base.OnAwake();
    }

    /// <summary>
    /// Each handler added here is removed in OnDisable, so web and card list events reach this
    /// screen only while it is enabled, and repeated enable cycles do not stack subscriptions.
    /// </summary>
    void OnEnable()
    {
        M2Web_Card.WebChangeHero._EventSuccess += WebEventChangeHero;
        M2Web_Card.WebChangeDeck._EventSuccess += WebEventChangeDeck;

        UICardList._EventSortChange += EventSortChange;
        UICardList._EventCardTab += EventListCardTab;
        UICardList._EventButtonSelect += EventCardListButtonSelect;
    }

    void OnDisable()
    {
        M2Web_Card.WebChangeHero._EventSuccess -= WebEventChangeHero;
        M2Web_Card.WebChangeDeck._EventSuccess -= WebEventChangeDeck;
 
        UICardList._EventSortChange -= EventSortChange;
        UICardList._EventCardTab -= EventListCardTab;
        UICardList._EventButtonSelect -= EventCardListButtonSelect;
    }


    /// <summary>
    /// Refreshes the labels, stores the new state, and sets which buttons are shown or disabled. In
    /// each tab state the button of the current tab is DISABLED so it cannot be pressed again. The
    /// two setting states only hide buttons and leave the sub-panels as they were.
    /// </summary>
    public void UpdateState(eButtonState e)
    {
        msgLevel.Text = M2String.To("TXT_UI_DECK_LV");
        msgHp.Text= M2String.To("TXT_UI_DECK_HP");
        msgAtk.Text = M2String.To("TXT_UI_DECK_ATK");
        msgSkill.Text = M2String.To("TXT_UI_DECK_SKILL");
        msgArousalCount.Text= M2String.To("TXT_UI_DECK_AROUSAL_REMAIN");
        msgMyDeckList.Text= M2String.To("TXT_UI_DECK_MY_LIST");
        
        m_eState = e;

        switch (m_eState)
        {
            // 카드 리스트 .
            case eButtonState.DECK:
                // In DECK the edit button is the disabled, current one. mainEdit is brought back
                // to the origin, every other sub-panel is hidden, and the panel animations are
                // reset to their "none" clips.
                btnDeckEdit.Hide(false);
                btnDeckEdit.SetControlState(UIButton.CONTROL_STATE.DISABLED);
                btnArousal.Hide(false);
                btnArousal.SetControlState(UIButton.CONTROL_STATE.NORMAL);
                btnEnchant.Hide(false);
                btnEnchant.SetControlState(UIButton.CONTROL_STATE.NORMAL);
                btnRefine.Hide(false);
                btnRefine.SetControlState(UIButton.CONTROL_STATE.NORMAL);
                btnSell.Hide(false);
                btnSell.SetControlState(UIButton.CONTROL_STATE.NORMAL);
                imgExpCount.Hide(false);
                btnHeroChange.Hide(false);
                btnHeroChange.SetControlState(UIButton.CONTROL_STATE.NORMAL);
                btnDeckChange.Hide(false);
                btnDeckChange.SetControlState(UIButton.CONTROL_STATE.NORMAL);
                btnRecommend.Hide(false);
                btnRecommend.SetControlState(UIButton.CONTROL_STATE.NORMAL);

                mainEdit.SetActive(true);
                mainEdit.transform.localPosition = Vector3.zero;
                mainArousal.Hide();
				mainEnchant.Hide ();
                mainRefine.Hide();
                mainSell.Hide();

                panelHero.animation.Stop();
                panelHero.animation.Play("hero_none");
                panelDeck.animation.Stop();
                panelDeck.animation.Play("deck_none");
                break;

            // 마법부여
            case eButtonState.ENCHANT:
                btnDeckEdit.Hide(false);
                btnDeckEdit.SetControlState(UIButton.CONTROL_STATE.NORMAL);
                btnArousal.Hide(false);
                btnArousal.SetControlState(UIButton.CONTROL_STATE.NORMAL);
                btnEnchant.Hide(false);
                btnEnchant.SetControlState(UIButton.CONTROL_STATE.DISABLED);
                btnRefine.Hide(false);
                btnRefine.SetControlState(UIButton.CONTROL_STATE.NORMAL);
                btnSell.Hide(false);
                btnSell.SetControlState(UIButton.CONTROL_STATE.NORMAL);
                imgExpCount.Hide(false);
                btnHeroChange.Hide(false);
                btnHeroChange.SetControlState(UIButton.CONTROL_STATE.NORMAL);
                btnDeckChange.Hide(false);
                btnDeckChange.SetControlState(UIButton.CONTROL_STATE.NORMAL);
                btnRecommend.Hide(true);

                mainEdit.SetActive(false);
                // Apart from being deactivated, the edit panel is also moved to z = 100. Entering
                // DECK moves it back to zero.
                mainEdit.transform.localPosition = new Vector3(0, 0, 100);
                mainEnchant.Show();
                mainArousal.Hide();
                mainRefine.Hide();
                mainSell.Hide();
                break;

            // 각성.
            case eButtonState.AROUSAL:
                btnDeckEdit.Hide(false);
                btnDeckEdit.SetControlState(UIButton.CONTROL_STATE.NORMAL);
                btnArousal.Hide(false);
                btnArousal.SetControlState(UIButton.CONTROL_STATE.DISABLED);
                btnEnchant.Hide(false);
                btnEnchant.SetControlState(UIButton.CONTROL_STATE.NORMAL);
                btnRefine.Hide(false);
                btnRefine.SetControlState(UIButton.CONTROL_STATE.NORMAL);
                btnSell.Hide(false);
                btnSell.SetControlState(UIButton.CONTROL_STATE.NORMAL);
                btnHeroChange.Hide(false);
                btnHeroChange.SetControlState(UIButton.CONTROL_STATE.NORMAL);
                btnDeckChange.Hide(false);
                btnDeckChange.SetControlState(UIButton.CONTROL_STATE.NORMAL);
                btnRecommend.Hide(true);

                mainEdit.SetActive(false);
                mainEdit.transform.localPosition = new Vector3(0, 0, 100);
                mainRefine.Hide();
                mainEnchant.Hide();
                mainArousal.Show();
                mainSell.Hide();                
                break;

            // 합성.
            case eButtonState.REFINE:
                btnDeckEdit.Hide(false);
                btnDeckEdit.SetControlState(UIButton.CONTROL_STATE.NORMAL);
                btnArousal.Hide(false);
                btnArousal.SetControlState(UIButton.CONTROL_STATE.NORMAL);
                btnEnchant.Hide(false);
                btnEnchant.SetControlState(UIButton.CONTROL_STATE.NORMAL);
                btnRefine.Hide(false);
                btnRefine.SetControlState(UIButton.CONTROL_STATE.DISABLED);               
                btnSell.Hide(false);
                btnSell.SetControlState(UIButton.CONTROL_STATE.NORMAL);
                imgExpCount.Hide(false);
                btnHeroChange.Hide(false);
                btnHeroChange.SetControlState(UIButton.CONTROL_STATE.NORMAL);
                btnDeckChange.Hide(false);
                btnDeckChange.SetControlState(UIButton.CONTROL_STATE.NORMAL);
                btnRecommend.Hide(true);

                mainEdit.SetActive(false);
                mainEdit.transform.localPosition = new Vector3(0, 0, 100);
                mainEnchant.Hide();
                mainArousal.Hide();
                mainRefine.Show();
                mainSell.Hide();
                break;

            // 판매.
            case eButtonState.SELL:
                btnDeckEdit.Hide(false);
                btnDeckEdit.SetControlState(UIButton.CONTROL_STATE.NORMAL);
                btnArousal.Hide(false);
                btnArousal.SetControlState(UIButton.CONTROL_STATE.NORMAL);
                btnEnchant.Hide(false);
                btnEnchant.SetControlState(UIButton.CONTROL_STATE.NORMAL);
                btnRefine.Hide(false);
                btnRefine.SetControlState(UIButton.CONTROL_STATE.NORMAL);
                btnSell.Hide(false);
                btnSell.SetControlState(UIButton.CONTROL_STATE.DISABLED);                
                btnHeroChange.Hide(false);
                btnHeroChange.SetControlState(UIButton.CONTROL_STATE.NORMAL);
                btnDeckChange.Hide(false);
                btnDeckChange.SetControlState(UIButton.CONTROL_STATE.NORMAL);
                btnRecommend.Hide(true);

                mainEdit.SetActive(false);
                mainEdit.transform.localPosition = new Vector3(0, 0, 100);
                mainEnchant.Hide();
                mainArousal.Hide();
                mainRefine.Hide();
                mainSell.Show();
                break;

            // Hides the tab buttons and the hero change button. The deck change and recommend
            // buttons keep whatever state they had before.
            case eButtonState.HERO_SETTING:
                btnDeckEdit.Hide(true);
                btnArousal.Hide(true);
                btnEnchant.Hide(true);
                btnRefine.Hide(true);
                btnSell.Hide(true);
                imgExpCount.Hide(true);
                btnHeroChange.Hide(true);
                break;

            // Hides the deck change button but shows and enables recommend, so that auto-fill can
            // be used while the card list is open.
            case eButtonState.DECK_SETTING:
                btnDeckEdit.Hide(true);
                btnArousal.Hide(true);
                btnEnchant.Hide(true);
                btnRefine.Hide(true);
                btnSell.Hide(true);
                imgExpCount.Hide(true);
                btnDeckChange.Hide(true);
                btnRecommend.Hide(false);
                btnRecommend.SetControlState(UIButton.CONTROL_STATE.NORMAL);
                break;
        }


        // 튜토리얼 체크 
        if (TutorialManager.IsTutorial(TutorialManager.eTutorial.S2_TOWN_GET_FIRST_HERO_CARD) ||
            TutorialManager.IsTutorial(TutorialManager.eTutorial.S2_TOWN_READY_ENCHANT)
            )
        {
            // This check runs after the switch, so it overrides the buttons set there in every
            // state while either tutorial step is active.
            btnEnchant.Hide(true);
            btnArousal.Hide(true);
            btnRefine.Hide(true);
            btnSell.Hide(true);
            imgExpCount.Hide(true);            
        }
    }

    /// <summary>
    /// Each tab handler plays the button sound and then switches to its state through UpdateState.
    /// </summary>
    private void EventDeckDeck(IUIObject obj)
    {
        M2Sound.PlayButtonSuc();
        UpdateState(eButtonState.DECK);
    }

    private void EventEnchant(IUIObject obj)
    {
        M2Sound.PlayButtonSuc();
        UpdateState(eButtonState.ENCHANT);        
    }

    private void EventArousal(IUIObject obj)
    {
        M2Sound.PlayButtonSuc();
        UpdateState(eButtonState.AROUSAL);        
    	
    }

    private void EventRefine(IUIObject obj)
    {
        M2Sound.PlayButtonSuc();
        UpdateState(eButtonState.REFINE);       
    }

    private void EventSell(IUIObject obj)
    {
        M2Sound.PlayButtonSuc();
        UpdateState(eButtonState.SELL);        
    }

    /// <summary>
    /// Hides any tutorial pointer first, so it does not stay on screen during the transition, then
    /// calls the parameterless overload, which brings in the town screen.
    /// </summary>
    private void EventReturn(IUIObject obj)
    {
        if (UITutorialPoint._IsSafeShow)
        {
            UITutorialPoint.instance.Hide();
        }        
        M2Sound.PlayButtonFail();
        EventReturn();
    }


    /// <summary>
    /// Enters HERO_SETTING and opens the card list in hero mode, passing the current hero as a
    /// one-element array. Taps on list cards then reach EventListCardTab.
    /// </summary>
    private void EventHeroChange(IUIObject obj)
    {
        if (TutorialManager.IsTutorial(TutorialManager.eTutorial.S2_TOWN_GET_FIRST_HERO_CARD))
        {
            UITutorialPoint.instance.Show(new Vector2(250,-215),M2String.To("TXT_TUTORIAL_SELECT_CARD"));
        }        
        M2Sound.PlayButtonSuc();
        UpdateState(eButtonState.HERO_SETTING);
        UICardList.Show(UICardList.eState.SHOW_CHANGE_HERO, new WebCardData[] { WebCardData._HeroCard });
    }

    /// <summary>
    /// Moves the panels into the deck setting layout and opens the list with the saved deck.
    /// UpdateDeckList(true) then rebuilds _DeckQueue from that saved deck, so edits start from what
    /// is stored.
    /// </summary>
    private void EventDeckChange(IUIObject obj)
    {
        M2Sound.PlayButtonSuc();
        panelHero.animation.Stop();
        panelHero.animation.Play("hero_back");
        panelDeck.animation.Stop();
        panelDeck.animation.Play("deck_up");
        UpdateState(eButtonState.DECK_SETTING);
        UICardList.Show(UICardList.eState.SHOW_CHANGE_DECK, WebCardData.DeckList());
        if (TutorialManager.IsTutorial(TutorialManager.eTutorial.S2_TOWN_DECK_CHANGE))
        {
            UITutorialPoint.instance.Show(new Vector2(250, -215), M2String.To("TXT_TUTORIAL_SELECT_CARD"));
        }        
        UpdateDeckList(true);        
    }

    /// <summary>
    /// Clears the queue and auto-fills each open slot in turn. For slot i it sorts every owned card
    /// with CardRecommend(i) and queues the first one that IsDeckEquip accepts. For example, with
    /// m_DeckSlot = 3 slots 0, 1 and 2 are filled, and the loop stops at i = 3. If there is no
    /// account row for the level, nothing is queued.
    /// </summary>
    private void EventDeckRecommend(IUIObject obj)
    {
        WebCardData._DeckQueue.Clear();

        List<WebCardData> listCard;
        WebCardData.List(out listCard);
        AccountTableRow accountRow = TableManager._ACCOUNT.GetRow(M2Web_User._Level);
        for (int i = 0; i < DEFINE.MAX_HAND_CARD_COUNT; i++)
        {
            if (accountRow == null)
            {
                break;
            }
            if (accountRow.m_DeckSlot <= i)
            {
                break;
            }
            listCard.Sort(new CardCompare.CardRecommend(i));

            foreach (WebCardData c in listCard)
            {
                WebCardData.eDeckEquipResult result = WebCardData.IsDeckEquip(c);
                if (result == WebCardData.eDeckEquipResult.SUCCESS)
                {
                    InsertCard(c, (WebCardData.eLocation)(WebCardData.eLocation.DECK_0 + i));
                    break;
                }
            }
        }
        
        // Redraws from the queue without a reset. In DECK the result is sent at once, while in
        // DECK_SETTING it stays staged until the player confirms in the card list.
        UpdateDeckList(false);
        if (eButtonState.DECK == m_eState)
        {
            M2Web.SendData(new M2Web_Card.WebChangeDeck(WebCardData._DeckQueue));
        }
    }

    /// <summary>
    /// Pushes a clone set to location loc into the queue and marks it as selected in the card list,
    /// so that the list and the slots agree.
    /// </summary>
    private void InsertCard(WebCardData dest, WebCardData.eLocation loc)
    {
        WebCardData push = dest.Clone() as WebCardData;
        push.ChangeLocation(loc);

        WebCardData._DeckQueue.Add(push);
        UICardList.instance.AddSelection(push);
    }

    /// <summary>
    /// Redraws the hero slot from the stored _HeroCard, which undoes the preview that
    /// EventListCardTab may have shown, then resets the deck queue and returns to DECK.
    /// </summary>
    private void HideHeroChange()
    {
        UpdateHeroSlot(WebCardData._HeroCard);
        UpdateDeckList(true);
        UpdateState(eButtonState.DECK);
    }

    /// <summary>
    /// The reset drops staged deck edits, and the animations reverse the "hero_back" and "deck_up"
    /// clips that EventDeckChange played.
    /// </summary>
    private void HideDeckChange()
    {
        // 상태복원.
        UpdateDeckList(true);
        UpdateState(eButtonState.DECK);

        panelHero.animation.Stop();
        panelHero.animation.Play("hero_front");
        panelDeck.animation.Stop();
        panelDeck.animation.Play("deck_down");
    }

    /// <summary>
    /// isOK tells a confirm from a cancel. On a hero confirm with no pick, or with the current
    /// hero's _Number picked, the list just closes. Otherwise a change request is sent, and the
    /// list stays open until WebEventChangeHero hides it. A deck confirm sends the whole queue, and
    /// WebEventChangeDeck later closes the list.
    /// </summary>
    private void EventCardListButtonSelect(UICardList.CResData data)
    {
        if (data.isOK)
        {
            switch (data.lastState)
            {
                case UICardList.eState.SHOW_CHANGE_HERO:
                    {
                        if (data.Data == null || data.Data._Number == WebCardData._HeroCard._Number)
                        {
                            UICardList.Hide();
                            HideHeroChange();
                        }
                        else
                        {
                            M2Web.SendData(new M2Web_Card.WebChangeHero(data.Data._Number));
                        }
                    }
                    break;

                case UICardList.eState.SHOW_CHANGE_DECK:
                    M2Web.SendData(new M2Web_Card.WebChangeDeck(WebCardData._DeckQueue));                    
                    break;
            }
        }
        else
        {

            // On cancel the list is closed first, and then the state matching the list's mode is
            // restored.
            UICardList.Hide();

            switch (data.lastState)
            {
                case UICardList.eState.SHOW_CHANGE_HERO:
                    HideHeroChange();
                    break;

                case UICardList.eState.SHOW_CHANGE_DECK:
                    HideDeckChange();
                    break;
            }
        }
    }


    /// <summary>
    /// Builds a map from each slot count to the lowest level whose account row grants it. For
    /// example, rows with level 1 → 3 slots, level 5 → 4 and level 6 → 4 give {3:1, 4:5}, so
    /// txtSlotLock[3], which is slot 4, reads "Lv.5". Labels with no matching key keep their text.
    /// If there is no row for the player's level, the method does nothing.
    /// </summary>
    void InitDeckSlotLock()
    {
        // 슬롯락 (레벨별로 얼마나 풀리는지)
        AccountTableRow accountRow = TableManager._ACCOUNT.GetRow(M2Web_User._Level);
        if (accountRow == null)
        {
            return;
        }

        Dictionary<int, int> dicSlotOpenLevel = new Dictionary<int, int>();
        foreach (var v in TableManager._ACCOUNT.m_Data)
        {
            if (!dicSlotOpenLevel.ContainsKey(v.Value.m_DeckSlot))
            {
                dicSlotOpenLevel.Add(v.Value.m_DeckSlot, v.Value.m_Level);
            }
            else
            {
                dicSlotOpenLevel[v.Value.m_DeckSlot] = Mathf.Min(dicSlotOpenLevel[v.Value.m_DeckSlot], v.Value.m_Level);
            }
        }
        for (int i = 0; i < txtSlotLock.Length; ++i)
        {
            if (dicSlotOpenLevel.ContainsKey(i + 1))
            {
                txtSlotLock[i].Text = "Lv." + dicSlotOpenLevel[i + 1];
            }
        }

        // 슬롯락 (안보이게 해서 풀리는지- 레벨계산)
        for (int i = 0; i < imgSlotLock.Length; ++i)
        {
            // Lock images for indexes below the player's m_DeckSlot are scaled to zero, which
            // hides them. For example, with 3 open slots, indexes 0 to 2 are hidden and index 3
            // upward stay visible.
            imgSlotLock[i].transform.localScale = accountRow.m_DeckSlot > i ? Vector3.zero : Vector3.one;
        }
    }

    void InitHeroSlot()
    {
        // The hero slot takes index 0 and the larger card size.
        uiHeroSlot.Init(0, CARD_SIZE_HERO, true);
    }

    /// <summary>
    /// Creates one deck slot per lock image under trSlotPosition, at that image's local position,
    /// with index i. Taps go to EventDeckTab instead of the built-in viewer, because _UseViewer is
    /// false.
    /// </summary>
    void InitDeckSlots()
    {
        uiDeckSlot = new UICardSlot[imgSlotLock.Length];
        for (int i = 0; i < uiDeckSlot.Length; i++)
        {
            if (null == uiDeckSlot[i])
            {
                GameObject obj = (GameObject)Instantiate(prefabCardSlot);
                // The parent is set before the local rotation and position, so both are relative
                // to trSlotPosition.
                obj.transform.parent = trSlotPosition;
                obj.transform.localRotation = Quaternion.identity;
                obj.transform.localPosition =  imgSlotLock[i].transform.localPosition;
                uiDeckSlot[i] = obj.GetComponent<UICardSlot>();
                uiDeckSlot[i].Init(i, CARD_SIZE_DECK, true);
                uiDeckSlot[i]._UseViewer = false;
                uiDeckSlot[i]._EventTab = EventDeckTab;
            }
        }
    }

    /// <summary>
    /// Applies the start tab, resets it, and then resets the queue from the saved deck. The
    /// transition delegate is registered so that tutorial prompts appear only after the screen has
    /// finished sliding in.
    /// </summary>
    protected override void OnBringIn()
    {
        QuickButtons.BringIn();
        UpdateHeroSlot(WebCardData._HeroCard);
        UpdateState(s_StartTab);
        s_StartTab = eButtonState.DECK;

        UpdateDeckList(true);

        int expCard = WebCardData.GetTotalExpCardCount();
        imgExpCount.Hide(0 == expCard);
        imgExpCount.Text = expCard.ToString();

        mainPanel.AddTempTransitionDelegate(EventTransitionComplete);

    }


    /// <summary>
    /// Resets the panel animations, hides any tutorial pointer, and clears the queue, so that
    /// staged deck edits do not carry over to the next visit.
    /// </summary>
    protected override void OnDismiss()
    {
        QuickButtons.Dissmiss();
        panelHero.animation.Stop();
        panelHero.animation.Play("hero_none");
        panelDeck.animation.Stop();
        panelDeck.animation.Play("deck_none");

        if (UITutorialPoint._IsSafeShow)
        {
            UITutorialPoint.instance.Hide();
        }
        WebCardData._DeckQueue.Clear();
    }

    /// <summary>
    /// At the first-hero tutorial step an event box is shown, and its end callback, EventTalkEnd,
    /// then points at the hero change button. At the enchant step a pointer is shown instead.
    /// </summary>
    private void EventTransitionComplete(UIPanelBase panel, EZTransition transition)
    {
        // 튜토리얼 체크
        if (TutorialManager.IsTutorial(TutorialManager.eTutorial.S2_TOWN_GET_FIRST_HERO_CARD))
        {
            UIEventBox.Show(TutorialManager._Data.m_Event_Equip_Hero, false, EventTalkEnd);

        }
        if (TutorialManager.IsTutorial(TutorialManager.eTutorial.S2_TOWN_START_ENCHANT))
        {
            UITutorialPoint.instance.Show(new Vector2(-425, 115), M2String.To("TXT_TUTORIAL_ENCHANT"));
        }
        
    }

    void EventTalkEnd()
    {
        if (TutorialManager.IsTutorial(TutorialManager.eTutorial.S2_TOWN_GET_FIRST_HERO_CARD))
        {
            UITutorialPoint.instance.Show(btnHeroChange.transform, M2String.To("TXT_TUTORIAL_CHANGE_HERO"));
        }
    }
    /// <summary>
    /// This overload is also reached from the return button handler after that handler's tutorial
    /// and sound handling.
    /// </summary>
    void EventReturn()
    {
        ScreenManager.ScreenBringIn(ScreenTown._Name);
    }

    /// <summary>
    /// Shows the card, then fills the stat texts from its table row. If cd is null nothing changes.
    /// If the row or a summed data table is missing, the texts keep their previous values. The
    /// remaining arousal count is m_MaxLimit − m_Limit, so a max of 5 with a limit of 2 replaces
    /// "[#D]" with "3".
    /// </summary>
    void UpdateHeroSlot(WebCardData cd)
    {
        if (cd == null)
        {
            return;
        }
        uiHeroSlot.Show(cd);
        CardTableRow row = TableManager._CARD.GetRow(cd._TableIndex);
        if (row == null)
        {
            return;
        }

         // 스킬
        txtSkill.Text = M2String.To(row.m_SkillText);

        // 마법부여 레벨
        txtLevel.Text = row.m_Enchant.ToString();

        // 각성 남은 횟수
        string arousalCount = M2String.To("TXT_UI_DECK_AROUSAL_COUNT");
        txtArousalCount.Text =  arousalCount.Replace("[#D]",(row.m_MaxLimit - row.m_Limit).ToString());

        DataTableRow data = DataManager.Sum(row.m_DataTable, row.m_AddtionDataTable, row.m_LevelDataTable, row.m_Enchant);
        // The attack and HP texts come from the sum of the hero data table. The method returns
        // early if either sum is null.
        DataTableRow heroInfo = DataManager.Sum(row.m_HeroDataTable, row.m_AddtionDataTable, row.m_LevelDataTable, row.m_Enchant);

        if (data == null || heroInfo == null)
        {
            return;
        }

        // 공격력
        txtAtk.Text = heroInfo.m_Power.ToString("N0");

        // HP
        txtHp.Text = heroInfo.m_MaxHP.ToString("N0");
    }

    /// <summary>
    /// With reset true, the queue is rebuilt from clones of DeckList. Each slot i then looks for
    /// the queued card at DECK_0 + i, so a card at DECK_0 + 2 appears in uiDeckSlot[2] and a slot
    /// with no match shows as empty.
    /// </summary>
    void UpdateDeckList(bool reset)
    {
        if (reset)
        {
            List<WebCardData> deck = WebCardData.DeckList();
            WebCardData._DeckQueue.Clear();
            foreach (var v in deck)
            {
                WebCardData push = v.Clone() as WebCardData;
                WebCardData._DeckQueue.Add(push);
            }
        }
        for (int i = 0; i < uiDeckSlot.Length; ++i )
        {
            if (uiDeckSlot[i] == null)
            {
                continue;
            }
            WebCardData cd = WebCardData._DeckQueue.Find(lhs => (int)lhs._Location == i + (int)WebCardData.eLocation.DECK_0 );
            if (cd != null)
            {
                uiDeckSlot[i].Show(cd);
            }
            else
            {
                uiDeckSlot[i].ShowEmpty();
            }
        }
    }

    /// <summary>
    /// Outside DECK_SETTING a tap opens the card viewer. Inside it, a tap unqueues the card at that
    /// slot and deselects it in the list, so the card can be picked again. A tap on an empty slot
    /// only redraws.
    /// </summary>
    void EventDeckTab( UICardSlot slot )
    {
        if (null == slot)
        {
            return;
        }
        if (m_eState != eButtonState.DECK_SETTING)
        {
            slot.StartViewer();
            return;
        }

        // The slot index maps to DECK_0 + index, the same location used when cards were
        // queued.
        WebCardData.eLocation loc = (WebCardData.eLocation)(slot._Index + WebCardData.eLocation.DECK_0);
        WebCardData cd = WebCardData._DeckQueue.Find(rhs => rhs._Location == loc);
        if (cd != null)
        {
            // 해당 카드를 선택대기에서 제외.
            UICardList.instance.RemoveSelection(cd);
            // 덱 큐에서 제외.
            WebCardData._DeckQueue.Remove(cd);
        }
        UpdateDeckList(false);
    }

    /// <summary>
    /// In deck mode the tapped card is equipped into the first free open slot, and its voice plays
    /// only if that succeeds. In hero mode the card is only previewed in the hero slot, and the
    /// real change is sent on confirm. The method always returns true.
    /// </summary>
    private bool EventListCardTab(UICardList.eState state, UICardContainer c)
    {
        switch (state)
        {
            case UICardList.eState.SHOW_CHANGE_DECK:
                if (c._CD != null)
                {
                    if (EquipDeckCard(c._CD))
                    {
                        PlayVoice(c._CD);
                    }
                    // 튜토리얼 체크
                    if (TutorialManager.IsTutorial(TutorialManager.eTutorial.S2_TOWN_DECK_CHANGE))
                    {
                        UITutorialPoint.instance.Show(new Vector2(-245, -12), M2String.To("TXT_TUTORIAL_CHANGE_OK"));
                    }
                }
                UpdateDeckList(false);
                break;
            case UICardList.eState.SHOW_CHANGE_HERO:
                if (c._CD != null)
                {
                    PlayVoice(c._CD);
                    UpdateHeroSlot(c._CD);
                    // 튜토리얼 체크
                    if (TutorialManager.IsTutorial(TutorialManager.eTutorial.S2_TOWN_GET_FIRST_HERO_CARD))
                    {
                        UITutorialPoint.instance.Show(new Vector2(-245, -12), M2String.To("TXT_TUTORIAL_CHANGE_OK"));
                    }
                }
                break;
        }

        return true;
    }

    /// <summary>
    /// Follows card, then card table row, then illust row to the voice clip. Any missing link ends
    /// the method silently.
    /// </summary>
    void PlayVoice(WebCardData cd)
    {
        if (cd == null)
        {
            return;
        }
        CardTableRow crow = TableManager._CARD.GetRow(cd._TableIndex);
        if (crow == null)
        {
            return;
        }
        illustTableRow irow = TableManager._ILLUST.GetRow(crow.m_illustTable);
        if (irow == null)
        {
            return;
        }
        M2Sound.Play(irow.m_Voice);
    }


    /// <summary>
    /// Scans the open slots in order and fills the first empty one with a clone. For example, with
    /// m_DeckSlot = 4 and slots 0 and 1 taken, the card goes to slot 2. If every open slot is full,
    /// the loop reaches i == m_DeckSlot and shows the slot-max message. IsDeckEquip is checked only
    /// after an empty slot is found.
    /// </summary>
    public bool EquipDeckCard(WebCardData cd)
    {
        AccountTableRow accountRow = TableManager._ACCOUNT.GetRow(M2Web_User._Level);
        for (int i = 0; i < DEFINE.MAX_HAND_CARD_COUNT; i++)
        {
            if (accountRow == null)
            {
                break;
            }
            if (accountRow.m_DeckSlot <= i)
            {
                UIMessageBox.ShowMessageBox("MSG_DECK_EQUIP_SLOT_MAX");
                break;
            }

            WebCardData slot = WebCardData._DeckQueue.Find(lhs => (int)lhs._Location == (int)WebCardData.eLocation.DECK_0 + i);
            if (slot != null)
            {
                // 슬롯이 열려 있지 않으면? 장착을 시도 한다.
                continue;
            }

            WebCardData.eDeckEquipResult result = WebCardData.IsDeckEquip(cd);

            // Each failing result shows its own message and returns false. A result not listed
            // here moves the loop on to the next slot.
            switch (result)
            {
                case WebCardData.eDeckEquipResult.SUCCESS:
                    WebCardData push = cd.Clone() as WebCardData;
                    push.ChangeLocation(WebCardData.eLocation.DECK_0 + i);

                    WebCardData._DeckQueue.Add(push);
                    UICardList.instance.AddSelection(push);
                    return true;

                case WebCardData.eDeckEquipResult.EQUIP_IMPOSSIBLE:
                    UIMessageBox.ShowMessageBox("MSG_DECK_EQUIP_IMPOSSIBLE");
                    return false;

                case WebCardData.eDeckEquipResult.SAME_HERO:
                    UIMessageBox.ShowMessageBox("MSG_DECK_EQUIP_HERO_UNIQUE_ID");
                    return false;

                case WebCardData.eDeckEquipResult.SAME_DECK:
                    UIMessageBox.ShowMessageBox("MSG_DECK_EQUIP_DECK_UNIQUE_ID");
                    return false;
            }	
        }

        return false;
    }

    /// <summary>
    /// After the list is re-sorted, the deck slots or the hero slot are redrawn for the current
    /// mode.
    /// </summary>
    void EventSortChange(UICardList.eState e)
    {
        switch (e)
        {
            case UICardList.eState.SHOW_CHANGE_DECK:
                UpdateDeckList(false);
                break;

            case UICardList.eState.SHOW_CHANGE_HERO:
                UpdateHeroSlot(WebCardData._HeroCard);
                break;
        }
    }

    /// <summary>
    /// Runs when the server accepts a hero change. During the first-hero tutorial it clears that
    /// step, starts the deck change and enchant steps, and points at the deck change button. It
    /// then redraws from _HeroCard, resets the queue, returns to DECK and closes the list.
    /// </summary>
    void WebEventChangeHero()
    {
        // 튜토리얼 체크
        if (TutorialManager.IsTutorial(TutorialManager.eTutorial.S2_TOWN_GET_FIRST_HERO_CARD))
        {
            TutorialManager.ClearTutorial(TutorialManager.eTutorial.S2_TOWN_GET_FIRST_HERO_CARD);
            TutorialManager.StartTutorial(TutorialManager.eTutorial.S2_TOWN_DECK_CHANGE);
            TutorialManager.StartTutorial(TutorialManager.eTutorial.S2_TOWN_READY_ENCHANT);
            UITutorialPoint.instance.Show(btnDeckChange.transform, string.Empty);
        }

        UpdateHeroSlot(WebCardData._HeroCard);
        UpdateDeckList(true);
        UpdateState(eButtonState.DECK);
        UICardList.Hide();
    }

    /// <summary>
    /// During the deck change tutorial, this re-enables the return button and points at it. The
    /// layout is reverted and the list closed only when the request came from DECK_SETTING, because
    /// a recommend sent from DECK has no list open.
    /// </summary>
    void WebEventChangeDeck()
    {
        // 튜토리얼 체크
        if (TutorialManager.IsTutorial(TutorialManager.eTutorial.S2_TOWN_DECK_CHANGE))
        {
            TutorialManager.ClearTutorial(TutorialManager.eTutorial.S2_TOWN_DECK_CHANGE);
            btnReturn.SetControlState(UIButton.CONTROL_STATE.NORMAL);
            UITutorialPoint.instance.Show(btnReturn.transform, M2String.To("TXT_TUTORIAL_RETURN"));
        }

        UpdateDeckList(true);
        if (eButtonState.DECK != m_eState)
        {
            UpdateState(eButtonState.DECK);
            panelHero.animation.Stop();
            panelHero.animation.Play("hero_front");
            panelDeck.animation.Stop();
            panelDeck.animation.Play("deck_down");
            UICardList.Hide();
        }
    }
}
