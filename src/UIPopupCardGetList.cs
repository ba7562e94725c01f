/*
 * A popup that shows newly obtained cards in a grid and lets the player mark cards to sell. Card
 * containers are pooled in m_CardList and reused across calls to Show, and the marked positions
 * are kept as indices in m_SellListIndex. Selling sends a WebSellCard request, after a
 * confirmation dialog when a marked card is rare. The success handler hides the sold cards and
 * resets the counters. A second button buys another pack from the shop's current billing row.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class UIPopupCardGetList : MonoBehaviour {

    static UIPopupCardGetList s_this = null;

    public UIButton btnClose;
    public UIButton btnSell;
    public UIButton btnOneMore;

    public UIDynamicText txtCardCount;          // 보유한 카드
    public UIDynamicText txtSellCount;          // 판매할 카드
    public UIDynamicText txtSellPrice;          // 판매 가격
    public Transform trCardPosition;
    public GameObject prefabCardContainer;
    /// <summary>
    /// The pool only grows; in Show, containers past the current list length are left hidden.
    /// </summary>
    List<UICardContainer> m_CardList = new List<UICardContainer>();     // 카드 리스트

    /// <summary>
    /// A set of indices into m_CardList, so tapping a card toggles it with no duplicates.
    /// </summary>
    HashSet<int> m_SellListIndex = new HashSet<int>();     // 팔려고 표시한 인덱스


    /// <summary>
    /// Display size of each card; Show adds the grid spacing to it.
    /// </summary>
    Vector2 CARD_SIZE = new Vector2(140f, 196f);

    static public UIPopupCardGetList instance
    {
        get
        {
            if (null == s_this)
            {
                s_this = FindObjectOfType(typeof(UIPopupCardGetList)) as UIPopupCardGetList;
            }

            if (null == s_this)
            {
                // 팝업을 생성한뒤
                UnityEngine.Object resource = Resources.Load("Prefabs/UI/Popup/UIPopupCardGetList");

                if (null == resource)
                    return null;

                GameObject obj = Instantiate(resource) as GameObject;

                s_this = obj.GetComponent<UIPopupCardGetList>();
            }

            return s_this;
        }
    }

    void Awake()
    {
        transform.position = Vector3.zero;
    }

    void Start()
    {
        btnClose.SetValueChangedDelegate(EventTabClose);
        btnSell.SetValueChangedDelegate(EventTabSell);
        btnOneMore.SetValueChangedDelegate(EventTabOneMore);
    }

    void OnEnable()
    {
        M2Web_Card.WebSellCard._EventSuccess += WebSellCardSuccess;
    }

    void OnDisable()
    {
        M2Web_Card.WebSellCard._EventSuccess -= WebSellCardSuccess;
    }

    public void Show(List<WebCardData> list)
    {
        gameObject.SetActive(true);

        // The sell counters start at zero each time the popup opens.
        txtSellPrice.Text = "0";
        txtSellPrice.SetColor(DEFINE.crCoin);
        txtSellCount.Text = "0";
        txtCardCount.Text = WebCardData._Count.ToString();

        // Every pooled container is hidden first, so a shorter list does not leave older cards
        // visible.
        foreach (UICardContainer card in m_CardList)
            card.Hide();

        for (int i = 0; i < list.Count; ++i)
        {
            // A new container is created only when the pool is shorter than the list.
            if (m_CardList.Count <= i)
            {
                GameObject instance = (GameObject)Instantiate(prefabCardContainer);
                instance.transform.parent = trCardPosition;
                // Five cards per row, 160 apart horizontally (140+20) and 206 apart vertically
                // (196+10). Example: i=7 gives x=2*160=320, y=1*-206=-206, z=-10.
                instance.transform.transform.localPosition = new Vector3(i % 5 * (CARD_SIZE.x + 20), i / 5 * -(CARD_SIZE.y + 10), -10f);
                instance.transform.transform.localRotation = Quaternion.identity;

                m_CardList.Add(instance.GetComponent<UICardContainer>());
            }

            m_CardList[i].Show(list[i], CARD_SIZE);
            m_CardList[i].HideInfoButton(true);
            m_CardList[i].HideSelection();
            // The tap callback is reassigned on every Show, so taps always reach EventTabCard.
            m_CardList[i]._EventTab = EventTabCard;
        }

        // 판매할 리스트 초기화
        m_SellListIndex.Clear();
    }

    // 팝업 닫기
    public void Hide()
    {
        gameObject.SetActive(false);
    }

    void EventTabCard(UICardContainer c)
    {
        // Finds the tapped container's pool index by reference, then toggles that index in the
        // sell set.
        int index = m_CardList.FindIndex(rhs => rhs == c);

        if (m_SellListIndex.Contains(index))
        {
            m_SellListIndex.Remove(index);
            
        }
        else
        {
            m_SellListIndex.Add(index);
        }

        UpdateMark();
    }

    void UpdateMark()
    {
        // Recomputes the total on each call by summing _Table.m_SellPrice over the marked
        // containers, and unmarks the rest.
        int price = 0;

        // 선택 표시 업데이트
        for (int i = 0; i < m_CardList.Count; ++i)
        {
            if (m_SellListIndex.Contains(i))
            {
                m_CardList[i].SetSelection(true);
                price += m_CardList[i]._Table.m_SellPrice;
            }
            else
            {
                m_CardList[i].HideSelection();
            }
        }

        txtSellCount.Text = m_SellListIndex.Count.ToString();
        // "N0" adds group separators with no decimals, e.g. 12345 becomes "12,345" in a culture
        // that uses commas.
        txtSellPrice.Text = price.ToString("N0");
    }

    // 닫기 버튼
    void EventTabClose(IUIObject obj)
    {
        gameObject.SetActive(false);
    }

    // 판매 버튼
    void EventTabSell(IUIObject obj)
    {
        // With nothing marked, no request is sent.
        if (m_SellListIndex.Count <= 0)
        {
            return;
        }

        // 팔고 있는 카드가 레어일 경우 확인 메세지 출력
        bool isRare = false;
        foreach (int i in m_SellListIndex)
        {
            // The loop stops at the first marked card whose m_Rare is 3000 or more.
            if (isRare == false && m_CardList[i]._Table.m_Rare >= 3000)
            {
                isRare = true;
                break;
            }
        }

        if (isRare == true)
        {
            // The dialog passes its YES/NO result to EventMessagePopupEnchantRare, which only
            // sells on YES.
            UIMessagePopup.ShowMessageBox(M2String.To("POPUP_TITLE_RARE_SELL"), M2String.To("POPUP_MESSAGE_RARE_SELL"), UIMessagePopup.eBoxType.YES_NO, EventMessagePopupEnchantRare);
        }
        else
        {
            // With no rare card marked, the sale goes ahead as if confirmed.
            EventMessagePopupEnchantRare(true);
        }
    }

    void EventTabOneMore(IUIObject obj)
    {
        // Nothing happens when the shop has no current billing row.
        if (ScreenBoosterShop.m_BillingTable != null)
        {
            // Refuses the purchase if the current card count plus the pack size would exceed
            // DEFINE.MAX_CARD_LIMIT.
            if (WebCardData._Count + ScreenBoosterShop.m_BillingTable.m_Count > DEFINE.MAX_CARD_LIMIT)
            {
                UIMessageBox.ShowMessageBox("MSG_CARDSHOP_SLOT_MAX");
                return;
            }

            M2Web.SendData(new M2Web_Order.WebOrder(ScreenBoosterShop.m_BillingTable), true);

            Hide();
        }
    }

    // 팝업 메세지 - 레어 카드 판매 여부
    void EventMessagePopupEnchantRare(bool tf)
    {
        if (tf == true)
        {
            // Collects the card data of the marked containers. The set is not cleared here;
            // WebSellCardSuccess clears it.
            List<WebCardData> cards = new List<WebCardData>();
            foreach (int i in m_SellListIndex)
            {
                cards.Add(m_CardList[i]._CD);
            }

            M2Web.SendData(new M2Web_Card.WebSellCard(cards), true);
        }
    }

    void EventBoosterTouch_cash_10()
    {
        // The same capacity check and order as EventTabOneMore, but for fixed billing row 4.
        BillingTableRow row = TableManager._BILLING.GetRow(4);      // 카드캐시 10개

        if (WebCardData._Count + row.m_Count > DEFINE.MAX_CARD_LIMIT)
        {
            UIMessageBox.ShowMessageBox("MSG_CARDSHOP_SLOT_MAX");   // 카드 창고가 꽉찼습니다.
            return;
        }

        M2Web.SendData(new M2Web_Order.WebOrder(row), true);

        Hide();
    }

    void WebSellCardSuccess()
    {
        // Sold containers are only hidden, and they stay in the pool for reuse by the next Show.
        foreach (int i in m_SellListIndex)
        {
            m_CardList[i].Hide();
        }

        m_SellListIndex.Clear();

        txtCardCount.Text = WebCardData._Count.ToString();
        txtSellPrice.Text = "0";
        txtSellCount.Text = "0";
    }
}
