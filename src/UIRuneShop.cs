/*
 * Runs the rune shop panel, which offers two box purchases priced from billing table rows. Show
 * reads both rows and writes their prices. It also colours the second price by whether the
 * player's coin covers it, and EventCoinChanged keeps that colour current. A successful order
 * raises the rune-list event, which plays the opening direction for the first rune received and
 * loads its additive scene on first use.
 */
using UnityEngine;
using System.Collections;
using static M2Web_Order;

public class UIRuneShop : MonoBehaviour {

	public UIButton btnOpenBox0 = null;
	public UIButton btnOpenBox1 = null;

	public UIDynamicText txtTitle = null;
	public UIDynamicText txtBoxTitle0 = null;
	public UIDynamicText txtBoxTitle1 = null;

	public UIRuneInven runeInven = null;

	private BillingTableRow m_BillingTable_0 = null;
	private BillingTableRow m_BillingTable_1 = null;

	private DirectionRuneOpen m_direction_RuneOpen = null;

	public void Hide() {
		this.gameObject.SetActive(false);
		this.gameObject.transform.localPosition = new Vector3(0, 0, 100);
	}
	public void Show() {
		this.gameObject.SetActive(true);
		this.gameObject.transform.localPosition = Vector3.zero;

		// Show must run before EventOpenBox1 or EventCoinChanged use m_BillingTable_1.
		m_BillingTable_0 = TableManager._BILLING.GetRow((int)BILLING_INDEX.RUNE_BOX_0_DIA);
		btnOpenBox0.Text = m_BillingTable_0.m_Price.ToString("N0");
		m_BillingTable_1 = TableManager._BILLING.GetRow((int)BILLING_INDEX.RUNE_BOX_1_DIA);
		// Only the second box's price is coloured by affordability; the first box's price keeps
		// its default colour.
		btnOpenBox1.spriteText.SetColor((M2Web_User._Coin >= m_BillingTable_1.m_Price) ? DEFINE.crCoin : DEFINE.crCoinD);
		btnOpenBox1.Text = m_BillingTable_1.m_Price.ToString("N0");

		runeInven.Hide();
		HideDir();
	}

	// Use this for initialization
	void Awake() {
	}

	// Use this for initialization
	void Start () {
		btnOpenBox0.SetValueChangedDelegate(EventOpenBox0);
		btnOpenBox1.SetValueChangedDelegate(EventOpenBox1);

		txtTitle.Text = M2String.To("TXT_UI_RUNE_SHOP_TITLE");

		txtBoxTitle0.Text = M2String.To("TXT_UI_RUNE_SHOP_BOX_TITLE_0");
		txtBoxTitle1.Text = M2String.To("TXT_UI_RUNE_SHOP_BOX_TITLE_1");
	}

	void OnEnable() {
		// Subscribed only while enabled, so coin changes and order results are handled only while
		// the panel is active.
		M2Web_User._EventChangedCoin += EventCoinChanged;
		M2Web_Order._EventSuccess_RuneList += WebSuccess_RuneList;
		M2SDK._EventPurchaseSuccess += EventPruchase;
	}
	void OnDisable() {
		M2Web_User._EventChangedCoin -= EventCoinChanged;
		M2Web_Order._EventSuccess_RuneList -= WebSuccess_RuneList;
		M2SDK._EventPurchaseSuccess -= EventPruchase;
	}

	void EventCoinChanged(long c) {
		if(null != m_BillingTable_1) {
			btnOpenBox1.spriteText.SetColor((M2Web_User._Coin >= m_BillingTable_1.m_Price) ? DEFINE.crCoin : DEFINE.crCoinD);
		}
	}

	void EventOpenBox0(IUIObject obj) {
		// Box 0 checks only inventory room, not coin. It shows a loading popup for up to 120
		// seconds, which the rune-list or purchase event hides.
		if(WebRuneData._Count >= M2Web_User._RuneInvenMax) {
			UIMessageBox.ShowMessageBox("MSG_RUNE_SLOT_MAX");
			return;
		}

		BillingTableRow table = TableManager._BILLING.GetRow((int)BILLING_INDEX.RUNE_BOX_0_DIA);
		M2Web.SendData(new WebOrder(table), true);
		UIPopupLoading.instance.Show(120.0f);
	}

	void EventOpenBox1(IUIObject obj) {
		// Coin is checked before inventory room, so a player short on both sees the gold message.
		if(M2Web_User._Coin < m_BillingTable_1.m_Price) {
			UIMessageBox.ShowMessageBox("MSG_NOT_ENOUGH_GOLD");
			return;
		}
		if(WebRuneData._Count >= M2Web_User._RuneInvenMax) {
			UIMessageBox.ShowMessageBox("MSG_RUNE_SLOT_MAX");
			return;
		}
		M2Web.SendData(new WebOrder(m_BillingTable_1), true);
	}

	void WebSuccess_RuneList(WebRuneData[] runelist) {
		// Only the first rune in the list gets the direction; an empty list just plays the sound
		// and hides the loading popup.
		if(runelist.Length > 0) ShowDir(runelist[0]);
		M2Sound.Play("Fx_UI21_RuneBuy");
		UIPopupLoading.SafeHide();
	}
	void EventPruchase(bool tf) {
		// Hides the loading popup on every purchase result, whatever flag is passed.
		UIPopupLoading.SafeHide();
	}

	private void ShowDir(WebRuneData rune) {
		if(Application.isLoadingLevel) return;
		// LoadDir and StartDir run together; StartDir waits frame by frame until the direction
		// object has been found.
		if(null == m_direction_RuneOpen)
			StartCoroutine(LoadDir());

		StartCoroutine(StartDir(rune));
	}
	IEnumerator LoadDir() {
		AsyncOperation async = Application.LoadLevelAdditiveAsync((int)LOBBY_INDEX.RUNE_OPEN_UI);
		yield return async;
		m_direction_RuneOpen = FindObjectOfType(typeof(DirectionRuneOpen)) as DirectionRuneOpen;
	}
	IEnumerator StartDir(WebRuneData rune) {
		while(null == m_direction_RuneOpen) {
			yield return null;
		}
		m_direction_RuneOpen.Show(rune);
		yield return null;
	}
	private void HideDir() {
		if(null != m_direction_RuneOpen) {
			m_direction_RuneOpen.Hide();
		}
	}

	
}
