/*
 * A list item for one card in a sacrifice list. Show stores the card data and the delete callback,
 * then resolves the card's table, resource and illustration rows. It fills the labels and places a
 * small card view built from the illustration prefab. The delete button passes this container back
 * to the stored callback.
 */
using UnityEngine;
using System;

public class UISacrificeContainer : UIListItemContainer
{
    public UIButton btnDel;
    public UIDynamicText txtName;
    public UIDynamicText txtLv;
    public UIDynamicText txtPrice;

    public UIDynamicText msgPrice;

    protected UICard m_CardUI;
    protected WebCardData m_CD;
    public Action<UISacrificeContainer> _EventDeleteButtonClick;

    static readonly Vector2 CARD_SIZE = new Vector2(60f, 84f);
	
	public UICard _UI { get { return m_CardUI; } } 
	public WebCardData _CD { get { return m_CD; } }
	
    public void Show(WebCardData data, Action<UISacrificeContainer> eve)
	{
		m_CD = data;
        _EventDeleteButtonClick = eve;

		Show(m_CD._TableIndex);
	}
    
	void Show(int index)
	{
        CardTableRow cardRow = TableManager._CARD.GetRow(index);
        // A missing row or prefab returns early, leaving the labels unset and no card view
        // created.
        if (cardRow == null)
        {
            return;
        }
        // 리소스가 있는걸 확인한다.
        ResourceTableRow resRow = TableManager._RESOURCE.GetRow(cardRow.m_ResourceTable);
        if (resRow == null)
        {
            Debug.Log("res" + cardRow.m_ResourceTable);
            return;
        }
        illustTableRow illusttableRow = TableManager._ILLUST.GetRow(cardRow.m_illustTable);
        if (illusttableRow == null)
        {
            return;
        }

        UnityEngine.Object pbj = Resources.Load(illusttableRow.m_Path);
        if (null == pbj)
        {
            return;
        }

        txtName.Text = M2String.To(cardRow.m_Name);
        txtLv.Text = "Lv." + cardRow.m_Enchant.ToString();
        txtPrice.Text = cardRow.m_EnchantCost.ToString("N0");
        msgPrice.Text = M2String.To("TXT_UI_ENCHANT_PRICE");

        GameObject obj = (GameObject)GameObject.Instantiate(pbj);
        m_CardUI = obj.GetComponent<UICard>();
        // The card view is sized to 60 by 84 with dragging off, and it is parented at x -182 and z
        // -1, left of the labels.
        m_CardUI.SetSize(CARD_SIZE);
        m_CardUI.SetData(cardRow);
        m_CardUI._BTN.IsDraggable = false;
        m_CardUI.transform.parent = transform;
        m_CardUI.transform.localPosition = new Vector3(-182f, 0f, -1f);
        btnDel.SetValueChangedDelegate(EventDelete);

        // This is called after the card view is parented under this item, so the scan includes it.
        ScanChildren();

	}

    void EventDelete(IUIObject obj)
    {
        if (null != _EventDeleteButtonClick)
        {
            _EventDeleteButtonClick(this);
        }
    }
}
