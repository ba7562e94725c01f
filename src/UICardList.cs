/*
 * Shows a single popup that lists the player's cards for one mode at a time (browse, hero or deck
 * change, enchant, arousal or refine target or material, sell), lets the user pick cards, and
 * hands the result back through static events. The static Show overloads route to Open on the one
 * instance stored in Awake. Open records the mode, copies the preselected cards, fills the preview
 * slot and exp bar, and calls UpdateLineUp. UpdateLineUp picks the mode's filter predicate for
 * UpdateLineUP, which pools the existing containers, filters and sorts the cards, and starts
 * CreateCardItem to add one container per frame. Taps go through EventCardTab, which asks the
 * external _EventCardTab handler, applies IsCheckEnable's per-mode rules to m_SelectList, and
 * refreshes the info rows and selection marks; OK and Close report a copy of m_SelectList.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Awake stores the instance in s_this, and every static entry point silently does nothing until
/// then.
/// </summary>
public class UICardList : MonoBehaviour
{
    /// <summary>
    /// The mode picks the filter predicate in UpdateLineUp, the info rows in SetInfoItemTitle and
    /// SetInfoItemData, and the single-pick or multi-pick rules in IsCheckEnable; NONE matches none
    /// of those cases, so it builds no list.
    /// </summary>
    public enum eState
    {
        NONE = 0,
        SHOW_ALL, // 전체보기
        SHOW_CHANGE_HERO,    // 영웅 변경
        SHOW_CHANGE_DECK,    // 전투덱 변경
        SHOW_ENCHANT_TARGET, // 강화 대상 변경
        SHOW_ENCHANT_SACRIFICE, // 강화 재료 변경
        SHOW_AROUSAL_TARGET, // 각성 대상 변경
        SHOW_AROUSAL_SACRIFICE, // 각성 재료 변경
        SHOW_REFINE_TARGET, // 개조 대상 변경
        SHOW_REFINE_SACRIFICE, // 개조 재료 변경
        SHOW_SELL_LIST,         // 판매 대상 선택
    }
    /// <summary>
    /// The numeric value is passed straight to SetToggleState, so the order must match the toggle
    /// button's states: data 0, title 1, money 2.
    /// </summary>
    public enum eInfoType
    {
        INFO_DATA = 0,
        INFO_TITLE,
        INFO_MONEY,
    }
    private static UICardList s_this;
    public static                           UICardList instance{get{return s_this;}}

    public UIScrollList                     scroll;
    public GameObject                       prefabContainerItem;

    public UIButton btnClose;
    public UIButton btnOK;
    public UIButton btnSort;
    public UIButton imgAlpha;

    public GameObject wndInfo;
    public UIDynamicText txtSortButton;
    public UIDynamicText txtInfoTitle;
    public UIDynamicText txtCount;
    public UIStateToggleBtn[] imgInfoItem;
    protected UIDynamicText[] txtInfoItem;
    
    public UIProgressBar progExp;
    public UICardSlot slotInfo;

	/// <summary>
	/// The popup starts inactive after Awake, so Unity runs Start only when the first Open
	/// activates it, after Open's own body has run.
	/// </summary>
	private void Awake()
	{
	    animation.Play("none");
		gameObject.SetActive(false);

        // txtInfoItem runs parallel to imgInfoItem, so index i in SetInfoItem addresses both; each
        // info image must hold at least one UIDynamicText child, possibly inactive, or arr[0]
        // throws.
        txtInfoItem = new UIDynamicText[imgInfoItem.Length];
        for (int i = 0; i < imgInfoItem.Length; i++)
        {
            UIDynamicText[] arr = imgInfoItem[i].GetComponentsInChildren<UIDynamicText>(true);
            txtInfoItem[i] = arr[0];
        }
        s_this = this;
	}
	// Use this for initialization
	private void Start()
	{
		btnClose.SetValueChangedDelegate(EventClose);
		btnOK.SetValueChangedDelegate(EventOK);
		btnSort.SetValueChangedDelegate(EventSort);


        // The label key is built from the current sort index, so index 3 looks up "TXT_SORT_3";
        // EventSortChange rebuilds it the same way.
        txtSortButton.Text = M2String.To("TXT_SORT_" + UIPopupSort._SortIndex);
        txtInfoTitle.Text = M2String.To("TXT_UI_CARD_INFO");

        slotInfo.Init(0, new Vector2(185,259), true);
    }

    /// <summary>
    /// Carries the selection to _EventButtonSelect listeners; isOK is true from the OK button and
    /// false from the close button, and lastState is the mode at that moment.
    /// </summary>
    public class CResData
    {
        public bool isOK;
        public eState lastState;
        public List<WebCardData> DataList;

        /// <summary>
        /// Returns the first selected card, or WebCardData.Empty() when nothing was selected.
        /// </summary>
        public WebCardData Data
        {
            get
            {
                if (DataList.Count > 0)
                    return DataList[0];
                return WebCardData.Empty();
            }
        }
    }

    /// <summary>
    /// The size handed to every new container's Show, and the item width used by the scroll nudge
    /// in EventCardTab.
    /// </summary>
    private Vector2                 DEF_SIZE = new Vector2(140.0f, 196.0f);
    protected int                   m_nPointer;
    public    eState                m_eState;
    /// <summary>
    /// The current selection, matched by _Number throughout; Open replaces it with a copy of the
    /// caller's cards, and IsCheckEnable, AddSelection and RemoveSelection change it later.
    /// </summary>
    protected List<WebCardData>     m_SelectList = new List<WebCardData>();
    
    protected static bool           m_bIsShow = false;
    /// <summary>
    /// Set in UpdateLineUP to the count of cards that passed the filter, taken before the
    /// material-mode removal of cards without a table row.
    /// </summary>
    public    static int            _ListMaxCount = 0;

    /// <summary>
    /// Indexed by UIPopupSort._SortIndex; there are nine comparers (indices 0 to 8), and
    /// UpdateLineUP leaves the filtered list unsorted when the index is past the end.
    /// </summary>
    private static readonly IComparer<WebCardData>[] CARD_COMPARE = new IComparer<WebCardData>[]
    {
        new CardCompare.CardCompareTime(),
        new CardCompare.CardCompareRareUp(),
        new CardCompare.CardCompareRareDown(),
        new CardCompare.CardCompareCostUp(),
        new CardCompare.CardCompareCostDown(),
        new CardCompare.CardCompareHpUp(),
        new CardCompare.CardCompareAtkUp(),
        new CardCompare.CardCompareLevelUp(),
        new CardCompare.CardCompareElemental(),
    };

    #region DestroyPool
    /// <summary>
    /// Keyed by card _Number; UpdateLineUP parks the scroll's current containers here so
    /// CreateCardItem can reattach them instead of instantiating the prefab again.
    /// </summary>
    Dictionary<int, UICardContainer>    m_DestoryPool = new Dictionary<int, UICardContainer>();
    #endregion

    /// <summary>
    /// These events are static, so every subscriber sees every instance's changes and must
    /// unsubscribe itself.
    /// </summary>
    public static event System.Action<int> _EventPointerChange;
    public static event System.Action<eState> _EventSortChange;
    /// <summary>
    /// Decides whether a tapped card may be selected in the given mode; with no subscriber, taps
    /// never add to the selection.
    /// </summary>
    public static event System.Func<eState, UICardContainer, bool> _EventCardTab;
    public static event System.Action<CResData> _EventButtonSelect;
    /// <summary>
    /// Raises _EventPointerChange only when the value really changes, so setting the same value
    /// twice fires once.
    /// </summary>
    public int                          _Pointer
    {
        get { return m_nPointer; }
        protected set
        {
            if (m_nPointer == value)
                return;
            m_nPointer = value;
            if (_EventPointerChange != null)
                _EventPointerChange(value);
        }
    }
    
#region Static Common Function
    /// <summary>
    /// Only starts the hide clip through Close; the object stays active until
    /// AnimationEventHideComplete runs.
    /// </summary>
    public static void              Hide()
    {
        if (null == s_this)
            return;
        s_this.Close();
    }

    public static void Show(eState e)
    {
        if (null == s_this)
            return;
        s_this.Open(e, new List<WebCardData>());
    }

    /// <summary>
    /// Null entries in the params array are skipped, so Show(e, null card) opens with an empty
    /// selection.
    /// </summary>
    public static void Show(eState e, params WebCardData[] select)
    {
        if (null == s_this)
            return;
        List<WebCardData> list = new List<WebCardData>();
        foreach (WebCardData p in select)
        {
            if (p == null)
                continue;
            list.Add(p);
        }
        s_this.Open(e, list);
    }

    /// <summary>
    /// The list is passed through as is; Open copies it, so later changes to the caller's list do
    /// not reach the popup.
    /// </summary>
    public static void              Show(eState e, List<WebCardData> select)
    {
        if (null == s_this)
            return;
        s_this.Open(e, select);
    }

    public static bool              _IsShow
    {
        get { return m_bIsShow; }
        protected set { m_bIsShow = value; }
    }
#endregion
    /// <summary>
    /// m_eState has to be set before UpdateLineUp, because UpdateLineUp switches on it to choose
    /// the filter.
    /// </summary>
    private void Open(eState e, List<WebCardData> select)
    {
        _IsShow = true;
        gameObject.SetActive(true);
        animation.Play("show");
        m_eState = e;

        // The copy keeps taps from changing the caller's list.
        m_SelectList = new List<WebCardData>(select.ToArray());
        if (m_SelectList.Count > 0)
        {
            // In single-target modes the preview shows the last preselected card, so select=[A,B]
            // in SHOW_ENCHANT_TARGET previews B; other modes start with an empty slot and a zero
            // exp bar.
            if (e == eState.SHOW_CHANGE_HERO ||
                e == eState.SHOW_ENCHANT_TARGET ||
                e == eState.SHOW_AROUSAL_TARGET ||
                e == eState.SHOW_REFINE_TARGET
                )
            {
                SetSlot(m_SelectList[m_SelectList.Count - 1]);
                SetExp(m_SelectList[m_SelectList.Count - 1]);
            }
            else
            {
                SetSlot(null);
                SetExp(null);
            }
        }
        else
        {
            SetSlot(null);
            SetExp(null);
        }
        UpdateLineUp();

        // The info panel is shown for the enchant, arousal, refine and sell modes only.
        wndInfo.SetActive(IsInfoWindowEnable(e));
        imgAlpha.Hide(!IsInfoAlphaEnable(e));
        // ClearInfoItem hides every row before SetInfoItemTitle reveals the subset that this mode
        // uses.
        ClearInfoItem();
        SetInfoItemTitle(e);
    }

    /// <summary>
    /// Target modes get the base title, material and sell modes get the material title, and view
    /// modes and NONE get an empty string.
    /// </summary>
    private string GetInfoTitlteString(eState e)
    {
        switch (e)
        {
            case eState.SHOW_ALL:
            case eState.SHOW_CHANGE_HERO:
            case eState.SHOW_CHANGE_DECK:
                return string.Empty;
            case eState.SHOW_ENCHANT_TARGET:
            case eState.SHOW_AROUSAL_TARGET:
            case eState.SHOW_REFINE_TARGET:
                return M2String.To("TXT_UI_CARD_LIST_TITLE_BASE");
            case eState.SHOW_ENCHANT_SACRIFICE:
            case eState.SHOW_AROUSAL_SACRIFICE:
            case eState.SHOW_REFINE_SACRIFICE:
            case eState.SHOW_SELL_LIST:
                return M2String.To("TXT_UI_CARD_LIST_TITLE_SACRIFICE");
        }
        return string.Empty;
    }

    private bool IsInfoWindowEnable(eState e)
    {
        switch (e)
        {
            case eState.SHOW_ALL:
            case eState.SHOW_CHANGE_HERO:
            case eState.SHOW_CHANGE_DECK:
                return false;
            case eState.SHOW_ENCHANT_TARGET:
            case eState.SHOW_ENCHANT_SACRIFICE:
            case eState.SHOW_AROUSAL_TARGET:
            case eState.SHOW_AROUSAL_SACRIFICE:
            case eState.SHOW_REFINE_TARGET:
            case eState.SHOW_REFINE_SACRIFICE:
            case eState.SHOW_SELL_LIST:
                return true;
        }
        return false;
    }

    /// <summary>
    /// imgAlpha is hidden only for hero and deck change; every other mode shows it.
    /// </summary>
    private bool IsInfoAlphaEnable(eState e)
    {
        if (e == eState.SHOW_CHANGE_HERO || e == eState.SHOW_CHANGE_DECK)
            return false;
        return true;
    }

    /// <summary>
    /// Hides the info window at once but leaves the object active; AnimationEventHideComplete
    /// deactivates it after the hide clip.
    /// </summary>
    private void                    Close()
	{
        _IsShow = false;
        wndInfo.SetActive(false);
        animation.Play("hide");
	}

    /// <summary>
    /// The sort subscription lives only while the popup is active, so sort changes made while it is
    /// hidden do not rebuild the list.
    /// </summary>
    private void                    OnEnable()
    {
        UIPopupSort._EventValueChanged  += EventSortChange;
    }

    private void                    OnDisable()
    {
        // Stopping coroutines here halts a half-built CreateCardItem chain when the popup is
        // deactivated.
        StopAllCoroutines();
        UIPopupSort._EventValueChanged  -= EventSortChange;
    }

    /// <summary>
    /// The argument is ignored; the label and the rebuild both read UIPopupSort._SortIndex
    /// directly.
    /// </summary>
    private void EventSortChange(int n)
    {
        txtSortButton.Text = M2String.To("TXT_SORT_" + UIPopupSort._SortIndex);
        UpdateLineUp();
        if (_EventSortChange != null)
            _EventSortChange(m_eState);
    }
    /// <summary>
    /// Maps each mode to its predicate for UpdateLineUP; SHOW_REFINE_TARGET uses FindRemakeTarget,
    /// and NONE rebuilds nothing.
    /// </summary>
    private void UpdateLineUp()
    {
        switch (m_eState)
        {
            case eState.SHOW_CHANGE_HERO:
                UpdateLineUP(FindHero);
                break;
            case eState.SHOW_CHANGE_DECK:
                UpdateLineUP(FindDeck);
                break;
            case eState.SHOW_ENCHANT_TARGET:
                UpdateLineUP(FindEnchantTarget);
                break;
            case eState.SHOW_ENCHANT_SACRIFICE:
                UpdateLineUP(FindSacrifice);
                break;
            case eState.SHOW_AROUSAL_TARGET:
                UpdateLineUP(FindArousalTarget);
                break;
            case eState.SHOW_AROUSAL_SACRIFICE:
                UpdateLineUP(FindArousalSacrifice);
                break;
            case eState.SHOW_REFINE_TARGET:
                UpdateLineUP(FindRemakeTarget);
                break;
            case eState.SHOW_REFINE_SACRIFICE:
                UpdateLineUP(FindRefineSacrifice);
                break;
            case eState.SHOW_SELL_LIST:
                UpdateLineUP(FindSellList);
                break;
            case eState.SHOW_ALL:
                UpdateLineUP(FindAll);
                break;
        }
    }
    /// <summary>
    /// Finishes what Close starts by deactivating the popup, which also runs OnDisable.
    /// </summary>
    private void AnimationEventHideComplete()
    {
		gameObject.SetActive(false);
    }

    /// <summary>
    /// Stops list building, reports a copy of the selection with isOK true, and plays the success
    /// sound; it does not close the popup itself.
    /// </summary>
    void EventOK(IUIObject obj)
    {
        StopAllCoroutines();
        if (_EventButtonSelect != null)
        {
            CResData data = new CResData();
            data.isOK = true;
            data.lastState = m_eState;
            data.DataList = new List<WebCardData>(m_SelectList.ToArray());
            _EventButtonSelect(data);
        }
        M2Sound.PlayButtonSuc();
    }

    /// <summary>
    /// Same report as EventOK but with isOK false and the failure sound; the selection is still
    /// sent, so listeners must check isOK.
    /// </summary>
    void EventClose(IUIObject obj)
    {
        StopAllCoroutines();
        if (_EventButtonSelect != null)
        {
            CResData data = new CResData();
            data.isOK = false;
            data.lastState = m_eState;
            data.DataList = new List<WebCardData>(m_SelectList.ToArray());
            _EventButtonSelect(data);
        }
        M2Sound.PlayButtonFail();
    }

    void EventSort(IUIObject obj)
    {
        UIPopupSort.instance.Show();
    }

    void Update()
    {
    }

    /// <summary>
    /// A tap plays the container's animation, then selects the card only if the external handler
    /// agrees and IsCheckEnable allows it. In multi-pick modes IsCheckEnable may instead remove an
    /// already selected card, and the info rows and selection mark are refreshed either way.
    /// </summary>
    void EventCardTab(UICardContainer c)
    {
        if (c == null)
            return;

        if (c.animation)
            c.animation.Play();

        bool isTabSelect = false;
        if (_EventCardTab != null)
            isTabSelect = _EventCardTab(m_eState, c);

        if (isTabSelect == true && IsCheckEnable(c._CD))
        {
            m_SelectList.Add(c._CD);
            if (m_eState == eState.SHOW_SELL_LIST || m_eState == eState.SHOW_ENCHANT_SACRIFICE)
            {
                // Nudges the scroll forward by about one item; with viewable width 700, spacing 10
                // and 20 items, (1 + 700 / (150 × 20)) / 20 ≈ 0.062 of the scroll range.
                scroll.ScrollPosition += ((1.0f + scroll.viewableArea.x / ((DEF_SIZE.x + scroll.itemSpacing) * scroll.Count)) / scroll.Count);
            }
        }

        // Runs after the selection change, so count and total rows already include or exclude this
        // card.
        SetInfoItemData(m_eState, c._CD);

        CheckSelection(c);
    }

    #region InfoItem
    /// <summary>
    /// Hides every info row and blanks its text; SetInfoItem reveals rows one by one.
    /// </summary>
    private void ClearInfoItem()
    {
        for (int i = 0; i < imgInfoItem.Length; i++)
        {
            imgInfoItem[i].Hide(true);
            txtInfoItem[i].Text = string.Empty;
        }
    }
    private void SetInfoItem(int idx, eInfoType t, string text)
    {
        SetInfoItem(idx, t, text, Color.white);
    }
    /// <summary>
    /// Indexes outside imgInfoItem are ignored. cr is applied only to money rows; data rows are
    /// white and title rows use a fixed gold tint.
    /// </summary>
    private void SetInfoItem(int idx, eInfoType t, string text, Color cr)
    {
        if (idx < 0 || idx >= imgInfoItem.Length)
            return;
        imgInfoItem[idx].Hide(false);
        imgInfoItem[idx].SetToggleState((int)t);
        txtInfoItem[idx].Text = text;

        switch (t)
        {
            case eInfoType.INFO_DATA:
                txtInfoItem[idx].Textanchor = EasyFontTextMesh.TEXT_ANCHOR.MiddleCenter;
                txtInfoItem[idx].Textalignment = EasyFontTextMesh.TEXT_ALIGNMENT.center;
                txtInfoItem[idx].SetColor(Color.white);
                txtInfoItem[idx].transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
                txtInfoItem[idx].Size = 28.0f;
                break;
            case eInfoType.INFO_TITLE:
                txtInfoItem[idx].Textanchor = EasyFontTextMesh.TEXT_ANCHOR.MiddleLeft;
                txtInfoItem[idx].Textalignment = EasyFontTextMesh.TEXT_ALIGNMENT.left;
                txtInfoItem[idx].transform.localPosition = new Vector3(-84.0f, 3.0f, 0.0f);
                // Channels are given in 0–255 and divided by 255 because Unity's Color takes 0–1
                // values.
                txtInfoItem[idx].SetColor(new Color(255.0f/255.0f, 222.0f/255.0f, 150.0f/255.0f));
                txtInfoItem[idx].Size = 24.0f;
                break;
            case eInfoType.INFO_MONEY:
                txtInfoItem[idx].Textanchor = EasyFontTextMesh.TEXT_ANCHOR.MiddleRight;
                txtInfoItem[idx].Textalignment = EasyFontTextMesh.TEXT_ALIGNMENT.right;
                txtInfoItem[idx].transform.localPosition = new Vector3(72.0f, 0.0f, 0.0f);
                txtInfoItem[idx].SetColor(cr);
                txtInfoItem[idx].Size = 24.0f;
                break;
        }
        
    }

    /// <summary>
    /// Rows pair up as a title and its value, so titles sit at even indices and SetInfoItemData
    /// fills the odd or following value rows; money rows start at "0" until a card is tapped.
    /// </summary>
    private void SetInfoItemTitle(eState e)
    {
        switch (e)
        {
            case eState.SHOW_ENCHANT_TARGET:
                SetInfoItem(0, eInfoType.INFO_TITLE, M2String.To("TXT_UI_CARD_LIST_ITME_LEVEL"));
                break;
            case eState.SHOW_ENCHANT_SACRIFICE:
                SetInfoItem(0, eInfoType.INFO_TITLE, M2String.To("TXT_UI_CARD_LIST_ITME_LEVEL"));
                SetInfoItem(2, eInfoType.INFO_TITLE, M2String.To("TXT_UI_CARD_LIST_ITEM_ENCHANT_COST"));
                SetInfoItem(3, eInfoType.INFO_MONEY, "0", DEFINE.crCoin);
                SetInfoItem(4, eInfoType.INFO_TITLE, M2String.To("TXT_UI_CARD_LIST_ITEM_SELECT_COUNT"));
                SetInfoItem(6, eInfoType.INFO_MONEY, "0", DEFINE.crCoin);
                break;
            case eState.SHOW_AROUSAL_TARGET:
                SetInfoItem(0, eInfoType.INFO_TITLE, M2String.To("TXT_UI_CARD_LIST_ITME_LEVEL"));
                SetInfoItem(2, eInfoType.INFO_TITLE, M2String.To("TXT_UI_CARD_LIST_ITEM_AROUSAL_COST"));
                SetInfoItem(3, eInfoType.INFO_MONEY, "0", DEFINE.crCoin);
                break;
            case eState.SHOW_AROUSAL_SACRIFICE:
                SetInfoItem(0, eInfoType.INFO_TITLE, M2String.To("TXT_UI_CARD_LIST_ITME_LEVEL"));
                SetInfoItem(2, eInfoType.INFO_TITLE, M2String.To("TXT_UI_CARD_LIST_ITEM_AROUSAL_COST"));
                SetInfoItem(3, eInfoType.INFO_MONEY, "0", DEFINE.crCoin);
                break;
            case eState.SHOW_REFINE_TARGET:
                SetInfoItem(0, eInfoType.INFO_TITLE, M2String.To("TXT_UI_CARD_LIST_ITME_LEVEL"));
                SetInfoItem(2, eInfoType.INFO_TITLE, M2String.To("TXT_UI_CARD_LIST_ITEM_REMAIN_AROUSAL"));
                SetInfoItem(3, eInfoType.INFO_MONEY, "0", DEFINE.crCoin);
                break;
            case eState.SHOW_REFINE_SACRIFICE:
                SetInfoItem(0, eInfoType.INFO_TITLE, M2String.To("TXT_UI_CARD_LIST_ITME_LEVEL"));
                SetInfoItem(2, eInfoType.INFO_TITLE, M2String.To("TXT_UI_CARD_LIST_ITEM_REMAIN_AROUSAL"));
                break;
            case eState.SHOW_SELL_LIST:
                SetInfoItem(0, eInfoType.INFO_TITLE, M2String.To("TXT_UI_CARD_LIST_ITEM_SELL_COST"));
                SetInfoItem(1, eInfoType.INFO_MONEY, "0", DEFINE.crCoin);
                SetInfoItem(2, eInfoType.INFO_TITLE, M2String.To("TXT_UI_CARD_LIST_ITEM_SELL_COUNT"));
                SetInfoItem(4, eInfoType.INFO_MONEY, "0", DEFINE.crCoin);
                break;
        }
    }
    /// <summary>
    /// Null cards are ignored. Each mode shows the tapped card's enchant level as "m_Enchant /
    /// m_MaxEnchant" and moves the preview to that card; "N0" adds group separators, so 12345 shows
    /// as 12,345 in most cultures.
    /// </summary>
    private void SetInfoItemData(eState e, WebCardData data)
    {
        if (data != null)
        {
            CardTableRow table = TableManager._CARD.GetRow(data._TableIndex);
            switch (e)
            {
                case eState.SHOW_ENCHANT_TARGET:
                    SetInfoItem(1, eInfoType.INFO_DATA, table.m_Enchant + " / " + table.m_MaxEnchant);
                    SetSlot(data);
                    SetExp(data);
                    break;
                case eState.SHOW_ENCHANT_SACRIFICE:
                    SetInfoItem(1, eInfoType.INFO_DATA, table.m_Enchant + " / " + table.m_MaxEnchant);
                    SetInfoItem(3, eInfoType.INFO_MONEY, table.m_EnchantCost.ToString("N0"), DEFINE.crCoin);
                    SetInfoItem(5, eInfoType.INFO_DATA, m_SelectList.Count.ToString());
                    // The total covers the whole selection, not just the tapped card, and turns
                    // crCoinD when the player's coin is below it.
                    int a = WebCardData.GetTotalEnchantCost(m_SelectList);
                    SetInfoItem(6, eInfoType.INFO_MONEY, a.ToString("N0"), M2Web_User._Coin < a?DEFINE.crCoinD:DEFINE.crCoin);
                    SetSlot(data);
                    SetExp(data);
                    break;
                case eState.SHOW_AROUSAL_TARGET:
                    SetInfoItem(1, eInfoType.INFO_DATA, table.m_Enchant + " / " + table.m_MaxEnchant);
                    SetInfoItem(3, eInfoType.INFO_MONEY, table.m_RevolutionCost.ToString("N0"), M2Web_User._Coin < table.m_RevolutionCost ? DEFINE.crCoinD : DEFINE.crCoin);
                    SetSlot(data);
                    SetExp(data);
                    break;
                case eState.SHOW_AROUSAL_SACRIFICE:
                    SetInfoItem(1, eInfoType.INFO_DATA, table.m_Enchant + " / " + table.m_MaxEnchant);
                    SetInfoItem(3, eInfoType.INFO_MONEY, table.m_RevolutionCost.ToString("N0"), M2Web_User._Coin < table.m_RevolutionCost ? DEFINE.crCoinD : DEFINE.crCoin);
                    SetSlot(data);
                    SetExp(data);
                    break;
                case eState.SHOW_REFINE_TARGET:
                    SetInfoItem(1, eInfoType.INFO_DATA, table.m_Enchant + " / " + table.m_MaxEnchant);
                    SetInfoItem(3, eInfoType.INFO_MONEY, table.m_RevolutionCost.ToString("N0"), M2Web_User._Coin < table.m_RevolutionCost?DEFINE.crCoinD:DEFINE.crCoin);
                    SetSlot(data);
                    SetExp(data);
                    break;
                case eState.SHOW_REFINE_SACRIFICE:
                    SetInfoItem(1, eInfoType.INFO_DATA, table.m_Enchant + " / " + table.m_MaxEnchant);
                    string strRemainRefine = M2String.To("TXT_UI_DECK_AROUSAL_COUNT");
                    // Replaces the [#D] token with the awakenings left, so m_MaxLimit 3 and
                    // m_Limit 1 gives 2.
                    SetInfoItem(3, eInfoType.INFO_DATA, strRemainRefine.Replace("[#D]", (table.m_MaxLimit - table.m_Limit).ToString()));
                    SetSlot(data);
                    SetExp(data);
                    break;
                case eState.SHOW_SELL_LIST:
                    SetInfoItem(1, eInfoType.INFO_MONEY, table.m_SellPrice.ToString("N0"), DEFINE.crCoin);
                    SetInfoItem(3, eInfoType.INFO_DATA, m_SelectList.Count.ToString());
                    int c = WebCardData.GetTotalSellCost(m_SelectList);
                    SetInfoItem(4, eInfoType.INFO_MONEY,c.ToString("N0"), DEFINE.crCoin);
                    SetSlot(data);
                    SetExp(data);
                    break;
                default:
                    break;
            }
        }
    }
    #endregion

    /// <summary>
    /// Marks the container as selected when its card's _Number is in m_SelectList. Single-pick
    /// modes hide the mark otherwise, multi-pick modes call SetSelection(false), and SHOW_ALL
    /// always hides it.
    /// </summary>
    private void CheckSelection(UICardContainer container)
    {
        if (container._CD == null)
            return;

        switch (m_eState)
        {
            case eState.SHOW_CHANGE_HERO:
            case eState.SHOW_CHANGE_DECK:
            case eState.SHOW_ENCHANT_TARGET:
            case eState.SHOW_AROUSAL_TARGET:
            case eState.SHOW_AROUSAL_SACRIFICE:
            case eState.SHOW_REFINE_TARGET:
            case eState.SHOW_REFINE_SACRIFICE:
                if (m_SelectList.FindIndex(rhs => { return rhs._Number == container._CD._Number; }) != -1)
                    container.SetSelection(true);
                else
                    container.HideSelection();
                break;
            case eState.SHOW_ENCHANT_SACRIFICE:
            case eState.SHOW_SELL_LIST:
                if (m_SelectList.FindIndex(rhs => { return rhs._Number == container._CD._Number; }) != -1)
                    container.SetSelection(true);
                else
                    container.SetSelection(false);
                break;
            case eState.SHOW_ALL:
                container.HideSelection();
                break;
        }
    }

    #region AddSelection Static
    /// <summary>
    /// Removing by _Number first keeps one entry per card; only the first scroll item with that
    /// number is refreshed. Every scroll item must be a UICardContainer with a card.
    /// </summary>
    public void AddSelection(WebCardData data)
    {
        m_SelectList.RemoveAll(rhs => { return rhs._Number == data._Number; });
        m_SelectList.Add(data);
        for (int i = 0; i < scroll.Count; i++)
        {
            UICardContainer c = scroll.GetItem(i) as UICardContainer;
            if (c._CD._Number == data._Number)
            {
                CheckSelection(c);
                break;
            }
        }
    }
    public void RemoveSelection(WebCardData data)
    {
        m_SelectList.RemoveAll(rhs => { return rhs._Number == data._Number; });
        for (int i = 0; i < scroll.Count; i++)
        {
            UICardContainer c = scroll.GetItem(i) as UICardContainer;
            if (c._CD._Number == data._Number)
            {
                CheckSelection(c);
                break;
            }
        }
    }
    /// <summary>
    /// The loop ends because each RemoveSelection drops every entry sharing the first entry's
    /// _Number, so the count falls on every pass.
    /// </summary>
    public void RemoveSelectionAll()
    {
        while(true)
        {
            if (m_SelectList.Count > 0)
                RemoveSelection(m_SelectList[0]);
            else
                break;
        }
    }
    #endregion

    #region UpdateLineUp Generic
    /// <summary>
    /// StopAllCoroutines comes first so an earlier CreateCardItem chain cannot keep adding items to
    /// the list being rebuilt. Only the first container per card number enters the pool.
    /// </summary>
    private void UpdateLineUP(System.Predicate<WebCardData> p)
    {
        StopAllCoroutines();
        // Scroll 내부에 전개되어 있는 아이템들을 보관하였다가 재활용 한다.
        for (int i = 0; i < scroll.Count; i++)
        {
            UICardContainer c = scroll.GetItem(i) as UICardContainer;
            if (c == null || c._CD == null)
                continue;
            if (!m_DestoryPool.ContainsKey(c._CD._Number))
                m_DestoryPool.Add(c._CD._Number, c);
        }

        // 삭제가 실제로 반영된 것은 아니다. 다만 이미 삭제가 예약된 상태에서 List 를 갱신하면 충돌하므로 사용.
        scroll.ClearList(false);

        // 일단 완전 초기화
        scroll.ScrollPosition = 0.0f;
        // With the list cleared and the position reset, the view is refreshed before new items
        // arrive one frame at a time.
        scroll.RepositionItems();
        scroll.UpdateCamera();

        List<WebCardData> listAll;
        WebCardData.List(out listAll);
        List<WebCardData> list =  listAll.FindAll(p);
        #region Sort
        if (CARD_COMPARE.Length > UIPopupSort._SortIndex)
            list.Sort(CARD_COMPARE[UIPopupSort._SortIndex]);
        #endregion

        _ListMaxCount = list.Count;
        // The check goes by method name, so renaming FindSacrifice silently drops this branch. The
        // branch removes cards without a table row and re-sorts with CardType wrapping the chosen
        // comparer.
        if (p.Method.Name == "FindSacrifice")
        {
            list.RemoveAll(rhs => { return TableManager._CARD.GetRow(rhs._TableIndex) == null;});
            list.Sort(new CardCompare.CardType(CARD_COMPARE[UIPopupSort._SortIndex]));
        }

        StartCoroutine(CreateCardItem(list));
    }

    /// <summary>
    /// Returns whether the tap should add the card. In single-pick modes a new card clears the old
    /// selection first, and tapping the selected card again returns false. Deck mode never adds. In
    /// enchant-material and sell modes a second tap removes the card, and the 31st pick is refused
    /// with MSG_SELECT_MAX.
    /// </summary>
    private bool IsCheckEnable(WebCardData data)
    {
        switch (m_eState)
        {
            case eState.SHOW_ALL:
            case eState.SHOW_CHANGE_HERO:
                {
                    if (m_SelectList.FindIndex(rhs => { return rhs._Number == data._Number;}) != -1)
                        return false;
                    else
                    {
                        RemoveSelectionAll();
                        return true;
                    }
                }
            case eState.SHOW_CHANGE_DECK:
                return false;
            case eState.SHOW_ENCHANT_TARGET:
            case eState.SHOW_AROUSAL_TARGET:
            case eState.SHOW_AROUSAL_SACRIFICE:
            case eState.SHOW_REFINE_TARGET:
            case eState.SHOW_REFINE_SACRIFICE:
                {
                    if (m_SelectList.FindIndex(rhs => { return rhs._Number == data._Number; }) != -1)
                        return false;
                    else
                    {
                        RemoveSelectionAll();
                        return true;
                    }
                }
            case eState.SHOW_ENCHANT_SACRIFICE:
            {
                int finds = m_SelectList.FindIndex(rhs => { return rhs._Number == data._Number; });
                if (finds != -1)
                {
                    m_SelectList.RemoveAt(finds);
                    return false;
                }
                if (m_SelectList.Count >= 30)
                {
                    UIMessageBox.ShowMessageBox("MSG_SELECT_MAX");
                    return false;
                }
                return true;
            }
            case eState.SHOW_SELL_LIST:
            {
                int finds = m_SelectList.FindIndex(rhs => { return rhs._Number == data._Number; });
                if (finds != -1)
                {
                    m_SelectList.RemoveAt(finds);
                    return false;
                }
                if (m_SelectList.Count >= 30)
                {
                    UIMessageBox.ShowMessageBox("MSG_SELECT_MAX");
                    return false;
                }
                return true;
            }
        }
        return true;
    }

    /// <summary>
    /// Each run waits one frame, handles list[0], removes it and starts itself again on the
    /// shortened list, so creation is spread over frames and the caller's list is consumed.
    /// Building ends when the list is empty or the scroll holds 300 items.
    /// </summary>
    IEnumerator CreateCardItem(List<WebCardData> list)
    {
        yield return null;
        // 합성된 아이템들을 새로 만든다. 한번에 너무 많이 만들면 힘드므로 1프레임에 1개씩 순차 생성한다.
        if (list.Count == 0 || scroll.Count >= 300)
        {
            txtCount.Text = scroll.Count + "/" + DEFINE.MAX_CARD_LIMIT;
            // Only the final step hides the loading popup and writes the count as items over
            // DEFINE.MAX_CARD_LIMIT, for example "25/" followed by the limit.
            UIPopupLoading.instance.Hide();
        }
        else
        {
            UICardContainer container = null;
            if (TableManager._CARD.GetRow(list[0]._TableIndex) != null)
            {
                int number = list[0]._Number;
                if (m_DestoryPool.ContainsKey(number))
                {
                    // A pooled container is reused only if its card still has the same table index
                    // and location; otherwise it is destroyed and a fresh one is built from a
                    // clone of the card.
                    if (m_DestoryPool[number]._CD._TableIndex == list[0]._TableIndex && m_DestoryPool[number]._CD._Location == list[0]._Location)
                    {
                        container = m_DestoryPool[number];
                        scroll.AddItem(container);
                        m_DestoryPool.Remove(number);
                    }
                    else
                    {
                        Destroy(m_DestoryPool[number].gameObject);
                        m_DestoryPool.Remove(number);
                        container = scroll.CreateItem(prefabContainerItem) as UICardContainer;
                        container.Show((WebCardData) list[0].Clone(), DEF_SIZE);
                        // Only new containers get the tap handler; reused ones keep the handler
                        // they got when first created.
                        container._EventTab = EventCardTab;
                    }
                }
                else
                {
                    container = scroll.CreateItem(prefabContainerItem) as UICardContainer;
                    container.Show((WebCardData)list[0].Clone(), DEF_SIZE);
                    container._EventTab = EventCardTab;
                }
            }

            // Cards without a table row yield no container but are still removed from the list, so
            // the chain moves on.
            if (null != container)
                CheckSelection(container);

            list.RemoveAt(0);
            txtCount.Text = scroll.Count + "/" + DEFINE.MAX_CARD_LIMIT;
            StartCoroutine(CreateCardItem(list));
        }
    }
    #endregion

    /// <summary>
    /// A null card shows the empty slot; any other card is shown as is.
    /// </summary>
    public void SetSlot(WebCardData data)
    {
        if (data == null)
        {
            slotInfo.ShowEmpty();
            return;
        }
        slotInfo.Show(data);
    }
    
    /// <summary>
    /// Shows enchant progress as _Exp over m_EnchantExp, so 150 of 600 gives 0.25. A card at max
    /// enchant shows a full bar, and a null card or a missing row shows zero.
    /// </summary>
    public void SetExp(WebCardData data)
    {
        if (data == null)
        {
            progExp.Value = 0.0f;
            return;
        }
        CardTableRow table = TableManager._CARD.GetRow(data._TableIndex);
        if (table == null)
        {
            progExp.Value = 0.0f;
            return;
        }
        if (table.m_Enchant == table.m_MaxEnchant)
            progExp.Value = 1.0f;
        else
        {
            // Multiplying by 1.0f makes this float division; integer division would give 0 for any
            // partial progress.
            progExp.Value = data._Exp * 1.0f / table.m_EnchantExp;
        }
    }

    #region Pre Requsite Generic
    /// <summary>
    /// A refine target must be fully awakened and fully enchanted, and its m_NextID must resolve to
    /// a table row.
    /// </summary>
    private bool FindRemakeTarget(WebCardData rhs)
    {
        CardTableRow row = TableManager._CARD.GetRow(rhs._TableIndex);
        if (row == null)
            return false;
        if (row.m_MaxLimit != row.m_Limit)
            return false;
        if (row.m_MaxEnchant != row.m_Enchant)
            return false;
        CardTableRow next = TableManager._CARD.GetRow(row.m_NextID);
        if (next == null)
            return false;
        return true;
    }

    /// <summary>
    /// Needs WebCardData._RefineTarget set, a LIBRAY card and not the target itself. It accepts
    /// cards with nonzero m_RevolutionUse whose m_Rare is at least the target's, and otherwise only
    /// cards in the target's m_UniqueGroup.
    /// </summary>
    private bool FindRefineSacrifice(WebCardData rhs)
    {
        if (WebCardData._RefineTarget == null)
            return false;
        if (rhs._Location != WebCardData.eLocation.LIBRAY)
            return false;
        if (rhs._Number == WebCardData._RefineTarget._Number)
            return false;


        CardTableRow sImp = TableManager._CARD.GetRow(rhs._TableIndex);
        if (sImp == null)
            return false;
        CardTableRow sRefineTarg = TableManager._CARD.GetRow(WebCardData._RefineTarget._TableIndex);
        if (sRefineTarg == null)
            return false;

        if (sImp.m_RevolutionUse != 0 && sImp.m_Rare >= sRefineTarg.m_Rare)
            return true;

        return sImp.m_UniqueGroup == sRefineTarg.m_UniqueGroup;
    }

    /// <summary>
    /// Uses WebCardData._ArousalTarget the way FindRefineSacrifice uses the refine target, with the
    /// same rarity and unique-group rule. It also rejects every card while the target itself cannot
    /// be awakened further.
    /// </summary>
    private bool FindArousalSacrifice(WebCardData rhs)
    {
        if (WebCardData._ArousalTarget == null)
            return false;
        if (rhs._Number == WebCardData._ArousalTarget._Number)
            return false;
        if (rhs._Location != WebCardData.eLocation.LIBRAY)
            return false;
        CardTableRow row = TableManager._CARD.GetRow(rhs._TableIndex);
        if (row == null)
            return false;

        CardTableRow targetRow = TableManager._CARD.GetRow(WebCardData._ArousalTarget._TableIndex);
        if (targetRow == null)
            return false;

        // 대상 데이터의 각성 횟수가 최대라면 더이상 재료로 사용하지 못한다.
        if (targetRow.m_Limit == targetRow.m_MaxLimit)
            return false;
        // 대상의 강화 수치가 최대가 아니라면 재료로 사용하지 못한다.
        if (targetRow.m_Enchant != targetRow.m_MaxEnchant)
            return false;

        if (row.m_RevolutionUse != 0 && row.m_Rare >= targetRow.m_Rare)
            return true;

        return row.m_UniqueGroup == targetRow.m_UniqueGroup;
    }
    private bool FindArousalTarget(WebCardData rhs)
    {
        CardTableRow row = TableManager._CARD.GetRow(rhs._TableIndex);
        if (row == null)
            return false;
        // 각성 횟수가 최대라면 각성대상으로 사용하지 못한다.
        if (row.m_Limit == row.m_MaxLimit)
            return false;
        // 강화를 끝까지 해야만 각성대상으로 사용할 수 있다.
        if (row.m_Enchant != row.m_MaxEnchant)
            return false;
        return true;
    }
    /// <summary>
    /// Keeps only LIBRAY cards; UpdateLineUP recognises this method by name to apply its extra
    /// removal and CardType sort.
    /// </summary>
    private bool FindSacrifice(WebCardData rhs)
    {
        if (rhs._Location != WebCardData.eLocation.LIBRAY)
            return false;
        return true;
    }
    private bool FindSellList(WebCardData rhs)
    {
        if (rhs._Location != WebCardData.eLocation.LIBRAY)
            return false;
        return true;
    }
    /// <summary>
    /// Excludes cards already at max enchant and any card whose m_RevolutionUse is nonzero.
    /// </summary>
    private bool FindEnchantTarget(WebCardData rhs)
    {
        CardTableRow row = TableManager._CARD.GetRow(rhs._TableIndex);
        if (row == null)
            return false;
        if (row.m_Enchant == row.m_MaxEnchant)
            return false;
        if (row.m_RevolutionUse != 0)
            return false;
        return true;
    }

    /// <summary>
    /// Cards without a table row are excluded, as in every predicate that looks up the card table.
    /// </summary>
    private bool FindHero(WebCardData rhs)
    {
        CardTableRow row = TableManager._CARD.GetRow(rhs._TableIndex);
        if (row == null)
            return false;
        // 영웅 가능한 카드만 출력한다.
        if (row.m_PossibleHero == 0)
            return false;
        return true;
    }
    private bool FindDeck(WebCardData rhs)
    {
        CardTableRow row = TableManager._CARD.GetRow(rhs._TableIndex);
        if (row == null)
            return false;
        // 전투덱 가능한 카드만 출력한다.
        if (row.m_PossibleDeck == 0)
            return false;
        return true;
    }
    /// <summary>
    /// Lets every card through, including ones without a table row; CreateCardItem still skips
    /// those.
    /// </summary>
    private bool FindAll(WebCardData rhs)
    {
        return true;
    }
    #endregion
}
