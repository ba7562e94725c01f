/*
 * Builds one row of a sell list: a fixed-size card preview, name, level and sell price, plus a
 * delete button. The public Show stores the card data and the callback, then the private Show
 * fills the row from the card table. The delete button passes this row to that callback.
 */
using UnityEngine;

public class UICardSellContainer : UIListItemContainer {

	private static readonly Vector2 CARD_SIZE = new Vector2(60.0f, 84.0f);
	
	public UIButton btnDel = null;
	public UIDynamicText txtName = null;
	public UIDynamicText txtLv = null;
	public UIDynamicText txtPrice = null;
	public UIDynamicText msgPrice = null;

	protected UICard m_CardUI = null;
	protected WebCardData m_CD = null;

	public bool hidden = false;

	public UICard _UI { get { return m_CardUI; } }
	public WebCardData _CD { get { return m_CD; } }

	public System.Action<UICardSellContainer> _EventDeleteButtonClick = null;

	public void Show (WebCardData data, System.Action<UICardSellContainer> eve) {
		m_CD = data;
		_EventDeleteButtonClick = eve;
		Show (m_CD._TableIndex);
	}
	private void Show(int index) {

		CardTableRow table = TableManager._CARD.GetRow(index);
		// Any failed lookup returns before the texts are set, so the row keeps its previous
		// labels.
		if (null == table) {
			return;
		}
		ResourceTableRow resource_table = TableManager._RESOURCE.GetRow(table.m_ResourceTable);
		if(null == resource_table) {
			Debug.Log("res" + table.m_ResourceTable);
			return;
		}
		illustTableRow illust = TableManager._ILLUST.GetRow(table.m_illustTable);
		if(null == illust) return;
		Object card_prefab = Resources.Load(illust.m_Path);
		if (null == card_prefab) {
			return;
		}
		txtName.Text = M2String.To(table.m_Name);
		txtLv.Text = "Lv." + table.m_Enchant.ToString();
		// "N0" adds group separators and no decimals; for example, 12500 becomes "12,500" in an
		// English culture.
		txtPrice.Text = table.m_SellPrice.ToString("N0");
		txtPrice.SetColor(DEFINE.crCoin);
		msgPrice.Text = M2String.To("TXT_UI_ENCHANT_PRICE");

		GameObject obj = (GameObject)Instantiate(card_prefab);
		m_CardUI = obj.GetComponent<UICard>();
		m_CardUI.SetSize(CARD_SIZE);
		m_CardUI.SetData(table);
		m_CardUI._BTN.IsDraggable = false;
		m_CardUI.transform.parent = this.transform;
		// The card sits to the left of the texts, at x -182 within the row.
		m_CardUI.transform.localPosition = new Vector3(-182.0f, 0.0f, -1.0f);

		btnDel.SetValueChangedDelegate(EventDelete);

		ScanChildren();
	}
	private void EventDelete (IUIObject obj) {
		if (null != _EventDeleteButtonClick) {
			_EventDeleteButtonClick(this);
		}
	}
}
