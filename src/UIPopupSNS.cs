/*
 * Social-sharing popup reached through a lazy singleton: instance reuses one in the scene or
 * instantiates the Resources prefab, returning null if that prefab is missing. Awake binds the
 * close and three network buttons once, Show activates the object and fills every label from
 * M2String keys, and the close button only deactivates it, so the same object serves the next
 * Show.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIPopupSNS : MonoBehaviour {
    static UIPopupSNS s_this = null;

    public static UIPopupSNS instance {
        get {
            // The cached instance is reused once set, so later calls skip the scene search and the
            // prefab load.
            if( null == s_this )
                s_this = FindObjectOfType( typeof(UIPopupSNS) ) as UIPopupSNS;
            if( null == s_this )
            {
                Object prefab = Resources.Load("Prefabs/UI/Popup/UIPopupSNS");
                if(null == prefab)
                    return null;

                GameObject go =       Instantiate(prefab) as GameObject;
                s_this = go.GetComponent<UIPopupSNS>();
            }
            return s_this;
        }
    }

    public UIButton btnClose;

    void Awake() {
        btnClose.SetValueChangedDelegate( EventTabClose );
        btnFacebook.SetValueChangedDelegate(EventTabFacebook);
        btnTwitter.SetValueChangedDelegate(EventTabTwitter);
        btnLine.SetValueChangedDelegate(EventTabLine);
    }
    public UIDynamicText txtTitle0;
    public UIButton btnFacebook;
    public UIButton btnTwitter;
    public UIButton btnLine;
    public UIDynamicText btnFacebook_text;
    public UIDynamicText btnTwitter_text;
    public UIDynamicText btnLine_text;
    public UIDynamicText txtRewardFacebook;
    public UIDynamicText txtRewardTwitter;
    public UIDynamicText txtRewradLine;
    public UIDynamicText txtWarnMessage;

    protected Dictionary<int, UICardContainer> m_CardList = new Dictionary<int, UICardContainer>();

    /// <summary>
    /// Labels are reloaded on every Show, so text changes apply at the next opening.
    /// </summary>
    public void Show() {
        gameObject.SetActive( true );
        txtTitle0.Text = M2String.To("TXT_UI_SNS");
        btnFacebook_text.Text = M2String.To("TXT_UI_SNS_BTN_FACEBOOK");
        btnTwitter_text.Text = M2String.To("TXT_UI_SNS_BTN_TWITTER");
        btnLine_text.Text = M2String.To("TXT_UI_SNS_BTN_LINE");
        txtRewardFacebook.Text = M2String.To("TXT_UI_SNS_REWARD_FACEBOOK");
        txtRewardTwitter.Text = M2String.To("TXT_UI_SNS_REWARD_TWITTER");
        txtRewradLine.Text = M2String.To("TXT_UI_SNS_REWARD_LINE");
        txtWarnMessage.Text = M2String.To("TXT_UI_SNS_WARN_MESSAGE");
    }

    void EventTabClose( IUIObject obj ) {
        gameObject.SetActive( false );
    }
    void EventTabFacebook(IUIObject obj) {

    }
    void EventTabTwitter(IUIObject obj) {

    }
    void EventTabLine(IUIObject obj) {

    }
}
