/*
 * Popup for using one potion type. Show pauses time under this object's name, records the type,
 * sets the icon, looks up the billing row for the given index and shows the current count. Use
 * opens the inventory buy list when the count is zero, refuses a BP potion when BP is full, and
 * otherwise sends a WebUseItem request with the billing row's name. Both web success handlers are
 * attached only while enabled: a use success refreshes the texts and closes, while an order
 * success only refreshes the count. Each close handler lifts the pause.
 */
using UnityEngine;

public class UIPopupUsePotion : MonoBehaviour {
    static UIPopupUsePotion s_this = null;

    public static UIPopupUsePotion instance {
        get {
            if( null == s_this )
                s_this = FindObjectOfType( typeof(UIPopupUsePotion) ) as UIPopupUsePotion;
            if( null == s_this )
            {
                Object prefab = Resources.Load("Prefabs/UI/Popup/UIPopupUsePotion");
                if(null == prefab)
                    return null;

                GameObject go =       Instantiate(prefab) as GameObject;
                s_this = go.GetComponent<UIPopupUsePotion>();
            }
            return s_this;
        }
    }
    // Use this for initialization
    void Start() {
        btnCancel.SetValueChangedDelegate( EventTabCancel );
        btnInven.SetValueChangedDelegate( EventTabInventory );
        btnUse.SetValueChangedDelegate( EventTabUse );
    }

    public UIDynamicText txtName;
    public UIDynamicText txtComment;
    public UIDynamicText txtCount;
    public UIButton btnUse;
    public UIButton btnCancel;
    public UIButton btnInven;
    public Transform trGiftPos;
    public GameObject prefabGiftIcon;
    protected UIStateToggleBtn m_GiftIcon;

    int m_CashPrice = 0;
    bool m_bEmpty = false;
	protected BillingTableRow m_BillingTable = null;
    protected M2Web_Item.eItemType m_eType;

    public void Show( M2Web_Item.eItemType t, DEFINE.eBillingIndex idx) {
        m_eType = t;
        // The GameObject name is the pause key; each close handler passes it again to lift the
        // same pause.
        TimeManager.TimePause(name, true );
        gameObject.SetActive( true );
        
        long count = M2Web_User.GetPotionCount(t);
        PresentTableRow row = TableManager._PRESENT.GetRow((int)t);
        SetIcon(row.m_Icon);

        m_BillingTable = TableManager._BILLING.GetRow( (int)idx );
        // The type's integer value picks both the table row and the text keys, e.g. a value of 3
        // reads TXT_UI_POTION_NAME_3.
        txtName.Text = M2String.To( "TXT_UI_POTION_NAME_" + ((int)t).ToString() );
        txtComment.Text = M2String.To( "TXT_UI_POTION_COMMENT_" + ((int)t).ToString() );

        m_bEmpty = (count == 0);

        txtCount.Text = count.ToString();
    }

    void SetIcon(string icon) {
        // The icon is created once and reused; later Show calls only change its toggle state.
        if (null == m_GiftIcon) {
            GameObject obj = Instantiate(prefabGiftIcon) as GameObject;
            obj.transform.parent = trGiftPos;
            obj.transform.localPosition = new Vector3(0, 0, -1);
            obj.transform.localRotation = Quaternion.identity;
            m_GiftIcon = obj.GetComponent<UIStateToggleBtn>();
        }

        m_GiftIcon.SetToggleState(icon);
        m_GiftIcon.SetSize(80, 80);
        m_GiftIcon.Text = string.Empty;
    }

    public enum eIconState {
        POTION_DISABLE = 0,
        POTION_HP = 1,
        POTION_SOUL = 2,   
        POTION_CT = 3, 
        POTION_BP_DIS = 4, 
        POTION_BP = 5, 
    }

    public void EventTabCancel( IUIObject obj ) {
        TimeManager.TimePause(name, false );
        gameObject.SetActive( false );
    }
    public void EventTabInventory( IUIObject obj ) {
        TimeManager.TimePause(name, false );
        UIPopupInventory.instance.ShowItemList();
        gameObject.SetActive( false );
    }
    public void EventTabUse( IUIObject obj ) {
        // With no stock this opens the buy list for the shown potion type.
        if( m_bEmpty )
        {
            UIPopupInventory.instance.ShowBuyList(m_eType);
        }
        else
        {
            // Only the BP potion is checked against a stat; it is refused while BP equals its
            // maximum.
            if(m_eType == M2Web_Item.eItemType.POTION_BP && M2Web_User._BP == M2Web_User._MaxBP)
            {
                UIMessageBox.ShowMessageBox("MSG_BPPOTION_BPFULL");
            }
            else
                M2Web.SendData(new M2Web_Item.WebUseItem(m_BillingTable.m_BillingName), true);
        }
    }
    void OnEnable() {
        M2Web_Order._EventOrderSuccess += WebOrderSuccess;
        M2Web_Item.WebUseItem._EventSuccess += WebUseItemSuccess;
    }
    void OnDisable() {
        M2Web_Item.WebUseItem._EventSuccess -= WebUseItemSuccess;
        M2Web_Order._EventOrderSuccess -= WebOrderSuccess;
    }
    void WebUseItemSuccess() {
        long count = M2Web_User.GetPotionCount(m_eType);
        txtName.Text = M2String.To("TXT_UI_POTION_NAME_" + ((int)m_eType).ToString());
        txtComment.Text = M2String.To("TXT_UI_POTION_COMMENT_" + ((int)m_eType).ToString());
        m_bEmpty = count == 0;
        txtCount.Text = count.ToString();
        // Closing through EventTabCancel also lifts the time pause.
        EventTabCancel(btnCancel);
    }

    void WebOrderSuccess(string billing_name) {
        long count = M2Web_User.GetPotionCount(m_eType);
        // Fires for any order regardless of billing_name; once the count rises above 0, Use
        // switches from opening the buy list to using the potion, without reopening the popup.
        m_bEmpty = count == 0;
        txtCount.Text = count.ToString();
    }
}
