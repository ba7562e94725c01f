/*
 * Shows one rune as an icon with a "+enchant" label over a tappable frame. The rune comes from
 * either an item table index or a WebRuneData. A null _RuneData marks the slot as empty, which the
 * mix panel relies on when it fills and checks slots.
 */
using UnityEngine;
using System;
using static M2Web_Rune;

public class UIRuneSlot : MonoBehaviour {

	public UIButton btnFrame = null;
	public GameObject prefabIcon = null;
	public SpriteText txtEnchant = null;

	protected UIStateToggleBtn imgIcon = null;

	public int unique_index = 0;
	public WebRuneData _RuneData = null;
	public Action<UIRuneSlot> _EventRuneTab = null;

	void Awake() {
		// The icon is created once per slot and placed one unit back along z.
		if(null == imgIcon) {
			GameObject obj = (GameObject)Instantiate(prefabIcon);
			obj.transform.parent = this.transform;
			obj.transform.localPosition = Vector3.back;
			obj.transform.localRotation = Quaternion.identity;
			imgIcon = obj.GetComponent<UIStateToggleBtn>();
		}
	}

	// Use this for initialization
	void Start () {
		btnFrame.SetValueChangedDelegate(EventSlotTab);
	}


	public void Hide() {
		gameObject.SetActive(false);
	}
	public void HideFrame() {
		btnFrame.Hide(true);
	}
	public void Show(int idx, bool updatestate = true) {
		gameObject.SetActive(true);
		// Showing by table index clears _RuneData, so the slot counts as empty to code that checks
		// it.
		_RuneData = null;
		unique_index = idx;

		ItemTableRow item = TableManager._ITEM.GetRow(idx);
		if(null == item) return;

		imgIcon.Hide(false);
		imgIcon.SetToggleState(item.m_Icon);
		imgIcon.transform.localPosition = Vector3.back;
		txtEnchant.Text = "+" + item.m_Enchant;

		if(updatestate) UpdateStateIcon();
	}
	public void Show(WebRuneData rune, bool updatestate = true) {
		gameObject.SetActive(true);
		_RuneData = rune;
		// A null rune activates the slot and clears its data but leaves the previous icon and
		// label as they were.
		if(null == rune) return;

		unique_index = rune._TableIndex;

		ItemTableRow item = TableManager._ITEM.GetRow(rune._TableIndex);
		if(null == item) return;

		imgIcon.Hide(false);
		imgIcon.SetToggleState(item.m_Icon);
		txtEnchant.Text = "+" + item.m_Enchant;

		if(updatestate) UpdateStateIcon();
	}
	public void SetSize(Vector2 size) {
		if(imgIcon) {
			imgIcon.SetSize(size.x, size.y);
		}
		if(btnFrame) {
			btnFrame.SetSize(size.x, size.y);
		}
		if(txtEnchant) {
			// Places the label in the top-left corner, inset 5% on each side; an 80x80 slot puts
			// it at (-36, 36, -5) with character size 20.
			txtEnchant.transform.localPosition = new Vector3(-((size.x-size.x*0.1f)*0.5f),  (size.y-size.y*0.1f)*0.5f, -5.0f);
			txtEnchant.SetCharacterSize(size.x * 0.25f);
		}
	}
	public void UpdateStateIcon() {
		if(null == _RuneData) return;
	}

	public void ShowEmpty() {
		gameObject.SetActive(true);
		_RuneData = null;
		// The tap callback is cleared too, so owners must reassign _EventRuneTab after emptying
		// the slot.
		_EventRuneTab = null;
		txtEnchant.Text = string.Empty;
		if(imgIcon) imgIcon.Hide(true);
	}


	void EventSlotTab(IUIObject obj) {
		if(null != _EventRuneTab) _EventRuneTab(this);
	}
}
