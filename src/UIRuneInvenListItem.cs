/*
 * Shows one rune in an inventory list: its name, an equipped or in-use label, and an icon slot
 * built from a prefab. Tapping the background hands this item to _EventTab.
 */
using UnityEngine;
using System;

public class UIRuneInvenListItem : UIListItemContainer
{
	public GameObject prefabRuneIcon;
	public UIButton imgBG;
	public UIDynamicText txtName;
	public UIDynamicText txtState;
	public Transform trInfoSlot;

	public Action<UIRuneInvenListItem> _EventTab;
	//------------------------------------------------------------------------------
	protected WebRuneData m_RuneData;
	//------------------------------------------------------------------------------
	UIRuneSlot m_InfoSlot;
	
	public WebRuneData _RuneData { get { return m_RuneData; } }
	//------------------------------------------------------------------------------
	public override void Start()
	{
		imgBG.SetValueChangedDelegate(EventTab);
		base.Start();
	}

	public void SetData(WebRuneData data)
	{
		m_RuneData = data;
		ItemTableRow item = TableManager._ITEM.GetRow(data._TableIndex);
		// An unknown table index shows the raw index as the name and returns before the icon slot
		// is created or updated.
		if (null == item)
		{
			txtName.Text = data._TableIndex.ToString();
			txtState.Text = string.Empty;
			return;
		}
		// The icon slot is created only on the first successful SetData and reused afterwards, so
		// reused rows do not pile up icons.
		if (null == m_InfoSlot)
		{
			GameObject obj = Instantiate(prefabRuneIcon) as GameObject;
			obj.transform.parent = trInfoSlot;
			obj.transform.localPosition = Vector3.zero;
			m_InfoSlot = obj.GetComponent<UIRuneSlot>();
			m_InfoSlot.SetSize(new Vector3(60f,60f));
		}

		txtName.Text = M2String.ToName(item);
		txtState.Text = data._IsEquip ? M2String.To("TXT_UI_EQUIPMENT") : string.Empty;

		m_InfoSlot.Show(data, true);
		ScanChildren();
	}

	public void SetSelected(bool tf)
	{
		imgBG.SetControlState(tf ? UIButton.CONTROL_STATE.SELECTED : UIButton.CONTROL_STATE.NORMAL);
	}

	public void SetUsing(bool tf)
	{
		// This overwrites the equipped label that SetData set, with either the in-use text or
		// nothing.
		txtState.Text = tf ? M2String.To("TXT_UI_USING") : string.Empty;
	}

	void EventTab(IUIObject obj)
	{
		if (_EventTab != null) _EventTab(this);
	}
}
