/*
 * Displays one card as a list item. It looks up the card's table row, finds an illustration path
 * and instantiates that prefab as a child. It then overlays location, evolution-step and selection
 * toggles plus an info button. Show(WebCardData) stores the data before handing off to Show(int),
 * so the overlays and the info popup can read it. Hide clears the data and the card. Taps on the
 * card go through EventClick to whatever _EventTab the owner has assigned.
 */
using UnityEngine;
using static M2Web_Card;

public class UICardContainer : UIListItemContainer {
	
	protected UICard m_CardUI = null;
	protected WebCardData m_CD = null;

	public UIStateToggleBtn imgLocation = null;
	public UIStateToggleBtn imgStateStep = null;
	public UIStateToggleBtn imgSelection = null;
	public UIButton btnView = null;

	public CardTableRow _Table {get;protected set;}
	/// <summary>
	/// Table index of the card last passed to Show, set even when the row lookup then fails.
	/// </summary>
	public int CardIndex = 0;
	public UICard _UI {
		get { return m_CardUI; }
	}
	public WebCardData _CD {
		get { return m_CD; }
	}

	/// <summary>
	/// Assigned by the owner; EventClick calls it with this container when the card is tapped.
	/// </summary>
	public System.Action<UICardContainer> _EventTab = null;

	public void Show(WebCardData data, Vector2 size) {
		// Must be set before the call below, because UpdateLocation and UpdateStateStep inside it
		// read m_CD.
		m_CD = data;
		Show(data._TableIndex, size);
	}
	/// <summary>
	/// When called directly, m_CD keeps whatever the last Show(WebCardData) or Hide left, and the
	/// overlays reflect that data.
	/// </summary>
	public void Show(int index, Vector2 size) {
		CardIndex = index;
		_Table = TableManager._CARD.GetRow(index);
		// A missing card row hides the item, which also clears m_CD and destroys any current card.
		if(null == _Table) {
			M2Web.LOG("UICardContainer : null == _Table", index.ToString());
			Hide();
			return;
		}

		// The resource row is only checked for existence; a missing resource, illustration or
		// prefab returns early and leaves any previous card in place.
		ResourceTableRow resource_table = TableManager._RESOURCE.GetRow(_Table.m_ResourceTable);
		if(null == resource_table) {
			Debug.Log("resource is nothing - index:" + index +" / res:" +_Table.m_ResourceTable);
			return;
		}
		illustTableRow illust = TableManager._ILLUST.GetRow(_Table.m_illustTable);
		if(null == illust) return;
		Object card_prefab = null;
		// Runs once: it tries the lower-cased path first, then the upper-cased one, and leaves
		// card_prefab null if neither loads.
		while(true) {
			card_prefab = Resources.Load(illust.m_Path.ToLower());
			if(null != card_prefab) break;
			card_prefab = Resources.Load(illust.m_Path.ToUpper());
			break;
		}
		if(null == card_prefab) {
			return;
		}
		// Destroys the earlier card so a reused container holds only one card instance.
		if(null != m_CardUI) {
			GameObject.Destroy(m_CardUI.gameObject);
			m_CardUI = null;
		}
		GameObject obj = (GameObject)Instantiate(card_prefab);
		m_CardUI = obj.GetComponent<UICard>();
		m_CardUI.SetSize(size);
		m_CardUI.SetData(_Table);
		m_CardUI._BTN.IsDraggable = false;
		m_CardUI._BTN.SetInputDelegate(EventClick);
		m_CardUI.transform.parent = this.transform;
		m_CardUI.transform.localPosition = new Vector3(0.0f, 0.0f, -1.0f);

		imgLocation.SetSize(size.x, size.y);
		imgSelection.SetSize(size.x, size.y);
		imgStateStep.SetSize(size.x, size.y);

		btnView.SetValueChangedDelegate(EventInfoTab);
		UpdateLocation();
		UpdateStateStep();

		// Called last so the scan includes the card and overlays set up above.
		ScanChildren();
	}
	void EventInfoTab(IUIObject obj) {
		if(null != m_CD) UICardViewer.Show(m_CD, false);
	}

	public override void OnEnable() {
		base.OnEnable();
	}
	public override void OnDisable() {
		base.OnDisable();
	}

	public void Hide() {
		m_CD = null;
		if(null != m_CardUI) {
			GameObject.Destroy(m_CardUI.gameObject);
			m_CardUI = null;
		}
		imgSelection.SetToggleState(0);
		imgLocation.SetToggleState(0);
		imgStateStep.SetToggleState(0);
	}
	public void UpdateLocation() {
		if(null != m_CD) {
			// Deck takes priority, so a card that is both in a deck and a hero shows "deck"; state
			// 0 clears the overlay.
			if(m_CD._DeckMark || m_CD._IsDeck) imgLocation.SetToggleState("deck");
			else if(m_CD._IsHero) imgLocation.SetToggleState("hero");
			else imgLocation.SetToggleState(0);
		}
		else {
			imgLocation.SetToggleState(0);
		}
	}
	public void UpdateStateStep() {
		if(null != m_CD) {
			CardTableRow table = TableManager._CARD.GetRow(m_CD._TableIndex);
			// 오리지널 카드 테이블에 다음 진화할 NextID 없으면 표시 하지 않는다.
			if(null == TableManager._CARD.GetRow(table.m_NextID)) {
				imgStateStep.SetToggleState(0);
			}
			else if(table.m_Enchant == table.m_MaxEnchant && table.m_Limit == table.m_MaxLimit) {
				imgStateStep.SetToggleState("refine");
			}
			else if(table.m_Enchant == table.m_MaxEnchant) {
				imgStateStep.SetToggleState("arousal");
			}
			else {
				imgStateStep.SetToggleState(0);
			}
		}
		else {
			imgStateStep.SetToggleState(0);
		}
	}
	public void HideInfoButton(bool tf) {
		// Scaling to zero hides the button while the object stays active.
		btnView.transform.localScale = tf ? Vector3.zero : Vector3.one;
	}
	public void SetSelection(bool tf) {
		// State 2 marks the card selected and 1 unselected; state 0 (HideSelection, Hide) hides
		// the overlay.
		imgSelection.SetToggleState(tf?2:1);
	}
	public void HideSelection() {
		imgSelection.SetToggleState(0);
	}

	// Event
	void EventClick(ref POINTER_INFO ptr) {
		// Only taps count; other pointer events pass without sound or callback.
		if(ptr.evt != POINTER_INFO.INPUT_EVENT.TAP) return;
		M2Sound.Play("Fx_UI01_ButtonSuc");
		if(null != _EventTab) _EventTab(this);
	}
	public void SetColor(Color cr) {		
		m_CardUI.SetColor(cr);
	}
}
