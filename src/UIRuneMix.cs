/*
 * Runs the rune combination panel. Runes picked in the shared inventory toggle in and out of a row
 * of mix slots. Once every slot is filled, the mix button sends all of them to the server. A
 * success event, subscribed only while the panel is enabled, empties the slots. It then shows the
 * new rune in the result slot after a short delay and plays a direction effect loaded from an
 * additive scene on first use. Show must run each time the panel opens, since it rebinds the
 * inventory's selection callback and resets every slot.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using static M2Web_Rune;

public class UIRuneMix : MonoBehaviour {
	
	private const int MIX_SLOT_COUNT = 5;
	public GameObject prefabRuneSlot = null;
	public UIDynamicText txtTitle = null;
	public UIDynamicText txtMixMessage = null;
	public UIDynamicText btnMix_text = null;
	public UIButton btnMix = null;

	public UIRuneInven runeInven = null;
	public UIButton btnHelp = null;

	public Transform[] trMixSlot = null;
	protected UIRuneSlot[] m_MixSlot = null;

	public Transform trResultSlot = null;
	protected UIRuneSlot m_ResultSlot = null;

	private DirectionRuneMix m_direction_RuneMix = null;

	// Use this for initialization
	void Awake() {
		// Creates one mix slot per assigned transform, so the slot count follows the length of the
		// trMixSlot array.
		m_MixSlot = new UIRuneSlot[trMixSlot.Length];
		for(int i = 0; i < trMixSlot.Length; ++i) {
			if(null == m_MixSlot[i]) {
				GameObject obj = (GameObject)Instantiate(prefabRuneSlot);
				obj.transform.parent = trMixSlot[i];
				obj.transform.localPosition = Vector3.zero;
				m_MixSlot[i] = obj.GetComponent<UIRuneSlot>();
				m_MixSlot[i].SetSize(new Vector3(80.0f, 80.0f));
			}
			m_MixSlot[i].ShowEmpty();
		}
		// The result slot stays hidden and frameless until a mix succeeds.
		GameObject objResult = (GameObject)Instantiate(prefabRuneSlot);
		objResult.transform.parent = trResultSlot;
		objResult.transform.localPosition = Vector3.zero;
		m_ResultSlot = objResult.GetComponent<UIRuneSlot>();
		m_ResultSlot.SetSize(new Vector3(100.0f, 100.0f));
		m_ResultSlot.Hide();
		m_ResultSlot.HideFrame();
	}

	// Use this for initialization
	void Start () {
		btnMix.SetValueChangedDelegate(EventMix);

		btnMix_text.Text = M2String.To("TXT_RUNE_MIX_TITLE");
		txtMixMessage.Text = M2String.To("TXT_RUNE_MIX_MESSAGE");
		txtTitle.Text = M2String.To("TXT_RUNE_MIX_TITLE");
		btnHelp.SetValueChangedDelegate(EventTabHelp);
	}
	
	public void Hide() {
		this.gameObject.SetActive(false);
		// Besides deactivating the panel, moves it back along z to 100.
		this.gameObject.transform.localPosition = new Vector3(0, 0, 100);
	}
	public void Show() {
		this.gameObject.SetActive(true);
		this.gameObject.transform.localPosition = Vector3.zero;

		runeInven.Show(UIRuneInven.eType.MIX);
		runeInven._EventSelectSlot = EventInvenSlotSelect;

		foreach(UIRuneSlot mixslot in m_MixSlot) {
			mixslot.ShowEmpty();
		}
		m_ResultSlot.Hide();
		HideDir();
	}

	void OnEnable() {
		// Because binding happens in OnEnable/OnDisable, results that arrive while the panel is
		// inactive are not handled here.
		WebRuneComposition._EventSuccess += WebRuneCompositionSuccess;
	}
	void OnDisable() {
		WebRuneComposition._EventSuccess -= WebRuneCompositionSuccess;
	}


	void EventInvenSlotSelect(UIRuneInvenListItem data) {
		// Selecting a rune toggles it. If a slot already holds a rune with the same _Number, that
		// rune is removed; otherwise it goes into the first empty slot. When every slot is full,
		// the selection changes nothing.
		bool removed = false;
		foreach(UIRuneSlot mixslot in m_MixSlot) {
			if(null != mixslot._RuneData && mixslot._RuneData._Number == data._RuneData._Number) {
				mixslot.ShowEmpty();
				data.SetUsing(false);
				removed = true;
				break;
			}
		}
		if(!removed) {
			foreach(UIRuneSlot mixslot in m_MixSlot) {
				if(null == mixslot._RuneData) {
					mixslot.Show(data._RuneData, true);
					data.SetUsing(true);
					break;
				}
			}
		}
		// Any change to the selection clears a previously shown result.
		m_ResultSlot.Hide();
		m_ResultSlot.HideFrame();
	}

	void EventMix(IUIObject obj) {
		List<WebRuneData> list = new List<WebRuneData>();
		foreach(UIRuneSlot mixslot in m_MixSlot) {
			// Every slot must be filled; with four of five filled, the message shows and nothing
			// is sent.
			if(null == mixslot._RuneData) {
				UIMessageBox.ShowMessageBox("MSG_RUNE_MIX_NOMATERIAL");
				return;
			}
			list.Add(mixslot._RuneData);
		}
		M2Web.SendData(new WebRuneComposition(list), true);
		M2SDK.Tracking("rune_mix", "", false);
	}
	void WebRuneCompositionSuccess(WebRuneData data) {
		// The grade ends up as the effect type of the last filled slot whose item row exists, read
		// before the slots are emptied.
		int grade = 0;
		foreach(UIRuneSlot mixslot in m_MixSlot) {
			if(null == mixslot._RuneData) continue;
			ItemTableRow table = TableManager._ITEM.GetRow(mixslot._RuneData._TableIndex);
			if(null != table) grade = table.m_EffectType;
			mixslot.ShowEmpty();
		}

		m_ResultSlot.Hide();

		// The coroutine waits 0.5 s before showing the new rune in the result slot.
		StartCoroutine(ShowResult(data));

		ShowDir(grade, data);
	}

	void EventTabHelp(IUIObject obj) {
		UIMessageBox.ShowMessageBox("MSG_HELP_RUNE_MIX");
	}


	IEnumerator ShowResult(WebRuneData data) {
		yield return new WaitForSeconds(0.5f);
		m_ResultSlot.Show(data, true);
	}

	private void ShowDir(int grade, WebRuneData data) {
		// Skipped entirely while a level is loading.
		if(Application.isLoadingLevel) return;
		// LoadDir and StartDir run side by side; StartDir polls each frame until LoadDir has found
		// the direction object.
		if(null == m_direction_RuneMix)
			StartCoroutine(LoadDir());

		StartCoroutine(StartDir(grade, data));
	}
	IEnumerator LoadDir() {
		// Loads the direction scene additively by build index, then looks up its DirectionRuneMix
		// component.
		AsyncOperation async = Application.LoadLevelAdditiveAsync((int)LOBBY_INDEX.RUNE_MIX_DIR);
		yield return async;
		m_direction_RuneMix = FindObjectOfType(typeof(DirectionRuneMix)) as DirectionRuneMix;
	}
	IEnumerator StartDir(int grade, WebRuneData data) {
		while(null == m_direction_RuneMix) {
			yield return null;
		}
		m_direction_RuneMix.Show(grade, data);
		yield return null;
	}
	private void HideDir() {
		if(null != m_direction_RuneMix) {
			m_direction_RuneMix.Hide();
		}
	}
}
