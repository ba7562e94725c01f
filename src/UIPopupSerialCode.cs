/*
 * Coupon-code popup: Show clears the field, Send posts its text as a WebUseCoupon request and
 * shows the loading overlay, and the coupon success event hides the overlay, shows a success
 * message and closes the popup.
 */
using UnityEngine;

public class UIPopupSerialCode : MonoBehaviour {
    static UIPopupSerialCode s_this = null;

    public static UIPopupSerialCode instance {
        get {
            if( null == s_this )
                s_this = FindObjectOfType( typeof(UIPopupSerialCode) ) as UIPopupSerialCode;
            if( null == s_this )
            {
                Object prefab = Resources.Load("Prefabs/UI/Popup/UIPopupSerialCode");
                if(null == prefab)
                    return null;

                GameObject go =       Instantiate(prefab) as GameObject;
                s_this = go.GetComponent<UIPopupSerialCode>();
            }
            return s_this;
        }
    }

    public UIButton btnClose;
    public UIButton btnSend;
    public UIDynamicText txtTitle;
    public UIDynamicText txtContent;
    public UIDynamicText txtWarn;

    public UITextField textField;
    void Awake() {
        btnClose.SetValueChangedDelegate(EventTabClose);
        btnSend.SetValueChangedDelegate(EventTabSend);
        // Labels are set once in Awake and are not refreshed by later Show calls.
        txtTitle.Text = M2String.To("TXT_UI_SERIAL_TITLE");
        txtContent.Text = M2String.To("TXT_UI_SERIAL_CONTENT");
        txtWarn.Text = M2String.To("TXT_UI_SERIAL_WARNING");
    }
    void OnEnable() {
        // The success handler is attached only while the popup is enabled, so a success arriving
        // after it is closed does not reach it.
        M2Web_Coupon.WebUseCoupon._EventSuccess += WebEventUseCoupon;
    }
    void OnDisable() {
        M2Web_Coupon.WebUseCoupon._EventSuccess -= WebEventUseCoupon;
    }

    public void Show() {
        gameObject.SetActive( true );
        // Clearing on each Show keeps a previous code from being sent again.
        textField.Text = string.Empty;
    }
    void EventTabClose(IUIObject obj) {
        gameObject.SetActive( false );
    }
    void EventTabSend(IUIObject obj) {
        M2Web.SendData(new M2Web_Coupon.WebUseCoupon(textField.Text), true);
		UIPopupLoading.instance.Show ( 30f );
    }
    void EventTabInvite(IUIObject obj) {
        gameObject.SetActive( false );
    }
    void WebEventUseCoupon() {
		UIPopupLoading.instance.Hide ();
        UIMessageBox.ShowMessageBox("MSG_SERIAL_CODE_SUCCESS");
        gameObject.SetActive(false);
    }

}
