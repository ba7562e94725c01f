/*
 * Manages the card selling panel. Cards picked through the shared card list fill m_SellQueue, and
 * the panel's scroll list, count and total price are rebuilt from that queue. Selling asks for
 * confirmation when any card is rare, then sends one request, and a successful sale empties
 * everything. Card list results and sell results arrive through static events, which the panel
 * subscribes to only while it is enabled.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIDeckSell : MonoBehaviour
{
    public UIScrollList scrSellList;
    public GameObject prefabSellItem;

    public UIDynamicText txtCardCount;
    public UIDynamicText txtSellPrice;
    public UIDynamicText msgCardCount;
    public UIDynamicText msgSellPrice;

    public UIDynamicText msgSell;
    public UIDynamicText btnSelect_text;
    public UIDynamicText btnSell_text;

    public UIButton btnSell;
    public UIButton btnSelect;

    /// <summary>
    /// Cards chosen for sale; every label and list item on the panel is derived from this list.
    /// </summary>
    protected List<WebCardData> m_SellQueue = new List<WebCardData>();

    void Awake()
    {

    }


    // Use this for initialization
    void Start()
    {
        msgSell.Text            = M2String.To("MSG_UI_CARD_SELL");
        msgCardCount.Text       = M2String.To("TXT_UI_SELL_COUNT_TITLE");
        msgSellPrice.Text       = M2String.To("TXT_UI_SELL_PRICE_TITLE");
        btnSell_text.Text       = M2String.To("TXT_UI_SELL_OK");
        btnSelect_text.Text     = M2String.To("TXT_UI_SELL_SELECT");

        btnSell.SetValueChangedDelegate(EventOK);
        btnSelect.SetValueChangedDelegate(EventSelectTab);
    }

    public void Hide()
    {
        m_SellQueue.Clear();
        gameObject.SetActive(false);
        // Hide moves the panel back to z 100, and Show returns it to the origin.
        gameObject.transform.localPosition = new Vector3(0f, 0f, 100f);

    }
    public void Show()
    {
        m_SellQueue.Clear();
        gameObject.SetActive(true);
        gameObject.transform.localPosition = Vector3.zero;

        scrSellList.ClearList(true);
        UpdateSellList();
        UpdateCardCount();
        UpdateSellPrice();
    }
    // event
    void OnEnable()
    {
        // Because handlers are added here and removed in OnDisable, a hidden panel ignores card
        // list and sell events.
        UICardList._EventButtonSelect += EventCardListButtonSelect;
        M2Web_Card.WebSellCard._EventSuccess += WebSellCardSuccess;
    }
    void OnDisable()
    {
        UICardList._EventButtonSelect -= EventCardListButtonSelect;
        M2Web_Card.WebSellCard._EventSuccess -= WebSellCardSuccess;
    }

    void EventCardListButtonSelect(UICardList.CResData data)
    {
        if (data.isOK)
        {
            UICardList.eState state = data.lastState;
            switch (state)
            {
                case UICardList.eState.SHOW_SELL_LIST:
                    // The queue is replaced by the card list's result, and then the list, count
                    // and price are rebuilt.
                    m_SellQueue = data.DataList;
                    UpdateSellList();
                    break;
            }
        }

        // The card list is closed whether the selection was confirmed or cancelled.
        UICardList.Hide();
    }
    // flow
    void UpdateCardCount()
    {
        txtCardCount.Text = m_SellQueue.Count.ToString();
    }
    void UpdateSellPrice()
    {
        // "N0" adds group separators, so 12500 shows as "12,500" under an English culture.
        txtSellPrice.Text = WebCardData.GetTotalSellCost(m_SellQueue).ToString("N0");
    }


    // button event
    void EventOK(IUIObject obj)
    {
        if (m_SellQueue.Count == 0)
        {
            return;
        }

        bool rare = false;
        foreach (WebCardData card in m_SellQueue)
        {
            CardTableRow crw = TableManager._CARD.GetRow(card._TableIndex);
            if (!rare)
            {
                // A card whose table m_Rare is 3000 or more counts as rare, and the first such
                // card ends the scan.
                if (crw.m_Rare >= 3000)
                {
                    rare = true;
                    break;
                }
            }
        }
        if (rare)
        {
            // With a rare card present, the sell request is sent only if the popup callback
            // receives true.
            UIMessagePopup.ShowMessageBox(M2String.To("POPUP_TITLE_RARE_SELL"), M2String.To("POPUP_MESSAGE_RARE_SELL"), UIMessagePopup.eBoxType.YES_NO, EventMessagePopupEnchantRare);
        }
        else
        {
            // Without rare cards, the confirmation step is skipped by calling the same callback
            // with true.
            EventMessagePopupEnchantRare(true);
        }
    }
    void EventMessagePopupEnchantRare(bool tf)
    {
        if (tf)
        {
            M2Web.SendData(new M2Web_Card.WebSellCard(m_SellQueue), true);
        }
    }
    void EventSelectTab(IUIObject obj)
    {
        UICardList.Show(UICardList.eState.SHOW_SELL_LIST, m_SellQueue);
        // This uses the current queue; the new selection arrives later through
        // EventCardListButtonSelect.
        UpdateSellPrice();
    }

    void UpdateSellList()
    {
        scrSellList.ClearList(true);
        foreach (WebCardData card in m_SellQueue)
		{
			UICardSellContainer container = scrSellList.CreateItem(prefabSellItem) as UICardSellContainer;
            container.Show(card, EventSellListDelete);

        }


        if(scrSellList.slider)
        {
            // The slider is hidden when UnviewableArea is zero or less, that is, when every item
            // fits in view.
            scrSellList.slider.Hide(scrSellList.UnviewableArea <= 0.0f);
        }
        scrSellList.UpdateCamera();


        UpdateCardCount();
        UpdateSellPrice();
    }

    void EventSellListDelete(UICardSellContainer obj)
    {
        // Matching is by card _Number, so every queued entry with that number is removed.
        m_SellQueue.RemoveAll(rhs => { return rhs._Number == obj._CD._Number; });
        scrSellList.RemoveItem(obj, true);

        UpdateCardCount();
        UpdateSellPrice();
    }
    void WebSellCardSuccess()
    {
        // After a sale the queue is emptied and the list and labels are rebuilt empty before the
        // success message appears.
        m_SellQueue.Clear();
        scrSellList.ClearList(true);
        UpdateSellList();
        UpdateCardCount();
        UpdateSellPrice();
        UIMessageBox.ShowMessageBox("MSG_CARD_SELL_SUCCESS");
    }

}
