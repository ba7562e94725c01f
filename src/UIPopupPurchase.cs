/*
 * Lazily created popup for buying cash. Awake binds the buttons once and labels the product list
 * from the Android table, storing each row's index as its data. Show opens on a store-choice menu
 * on Android and in the editor, or directly on the product list on iPhone, and fills the name,
 * cash and text fields. Picking Google or Gash stores the store type and swaps the menu for the
 * list; picking a product sends a purchase through EllatecPluginManager and closes the popup.
 */
using UnityEngine;
using LcUtil;
public class UIPopupPurchase : MonoBehaviour
{
    static UIPopupPurchase s_this = null;

    public static UIPopupPurchase instance
    {
        get
        {
            // An object already in the scene wins; only when none is found is the prefab loaded,
            // and a missing prefab makes the getter return null.
            if (null == s_this)
                s_this = FindObjectOfType(typeof(UIPopupPurchase)) as UIPopupPurchase;
            if (null == s_this)
            {
                Object prefab = Resources.Load("Prefabs/UI/Popup/UIPopupPurchase");
                if (null == prefab) return null;

                GameObject go = Instantiate(prefab) as GameObject;
                s_this = go.GetComponent<UIPopupPurchase>();
            }
            return s_this;
        }
    }

    public UIButton btnClose;
    void Awake()
    {
        btnClose.SetValueChangedDelegate(EventTabClose);
        btnGoogle.SetValueChangedDelegate(EventTabGoogle);
        btnGash.SetValueChangedDelegate(EventTabGash);

        for (int i = 0; i < scrPurchasList.sceneItems.Length; ++i)
        {
            UIListItem item = scrPurchasList.sceneItems[i].GetComponent<UIListItem>();
            if (item == null)
            {
                continue;
            }

            // Rows beyond the product count are deactivated, e.g. 6 rows and 4 products leave rows
            // 4 and 5 hidden; kept rows store their index in data for EventTabPurchaseItem.
            if (EllatecPluginManager.PURCHASE_ITEM_ANDROID.Count > i && i >= 0)
            {
                item.Text = EllatecPluginManager.PURCHASE_ITEM_ANDROID[i]._Count.ToString();
                item.data = i;
                item.SetValueChangedDelegate(EventTabPurchaseItem);
            }
            else
            {
                item.gameObject.SetActive(false);
            }
        }

    }

    /// <summary>
    /// True when no instance exists yet (nothing is shown), so callers never force the prefab to load just to ask.
    /// </summary>
    public static bool _IsHidden
    {
        get
        {
            if (!s_this) return true;
            return !s_this.gameObject.activeInHierarchy;
        }
    }

    public UIDynamicText txtName;
    public UIDynamicText txtFamily;
    public UIDynamicText txtCash;
    public UIDynamicText txtCashValue;
    public UIDynamicText txtContent;
    public GameObject objPurchaseMenu;
    public UIButton btnGoogle;
    public UIButton btnGash;
    public UIScrollList scrPurchasList;

    /// <summary>
    /// Set only by the Google and Gash tabs and read only for Android purchases.
    /// </summary>
    private EllatecPluginManager.ePrucahseType ePurchaseType;
    public void Show()
    {
        gameObject.SetActive(true);

        if (RuntimePlatform.Android == Application.platform)
        {
            objPurchaseMenu.SetActive(true);
            scrPurchasList.gameObject.SetActive(false);
        }
        else if (RuntimePlatform.IPhonePlayer == Application.platform)
        {
            objPurchaseMenu.SetActive(false);
            scrPurchasList.gameObject.SetActive(true);
        }
        else
        {
            // 에디터일 경우
            objPurchaseMenu.SetActive(true);
            scrPurchasList.gameObject.SetActive(false);
        }
        txtName.Text = M2Web._NickName;
        txtFamily.Text = M2String.To("TXT_PURCHASE_FAM");
        txtCash.Text = M2String.To("TXT_CASH"); ;
        // N0 prints whole numbers with group separators, e.g. 1234567 as 1,234,567 in an English
        // culture.
        txtCashValue.Text = M2Web_User._MCoin.ToString("N0");
        txtContent.Text = M2String.To("TXT_PURCHASE_CONTENT");
    }

    void EventTabClose(IUIObject obj)
    {
        Hide();
    }

    public void Hide()
    {
        this.gameObject.SetActive(false);
        UIPopupLoading.SafeHide();
    }

    void EventTabGoogle(IUIObject obj)
    {
        ePurchaseType = EllatecPluginManager.ePrucahseType.GOOGLE;

        objPurchaseMenu.SetActive(false);
        scrPurchasList.gameObject.SetActive(true);
    }

    void EventTabGash(IUIObject obj)
    {
        ePurchaseType = EllatecPluginManager.ePrucahseType.GASH;

        objPurchaseMenu.SetActive(false);
        scrPurchasList.gameObject.SetActive(true);
    }

    void EventTabPurchaseItem(IUIObject obj)
    {
        // Reads back the index stored in Awake; an index outside the platform's table is ignored,
        // yet the popup still closes.
        int nIndex = (int)((IEZDragDrop)obj).Data;
        if (RuntimePlatform.Android == Application.platform)
        {
            if (EllatecPluginManager.PURCHASE_ITEM_ANDROID.Count > nIndex && nIndex >= 0)
            {
                EllatecPluginManager.PurcahseItem item = EllatecPluginManager.PURCHASE_ITEM_ANDROID[nIndex];
                EllatecPluginManager.instance.Purchase(ePurchaseType, item._ProductID, item._Count);
            }
        }
        else if (RuntimePlatform.IPhonePlayer == Application.platform)
        {
            if (EllatecPluginManager.PURCHASE_ITEM_IOS.Count > nIndex && nIndex >= 0)
            {
                EllatecPluginManager.PurcahseItem item = EllatecPluginManager.PURCHASE_ITEM_IOS[nIndex];
                // iPhone purchases pass IAB as the store type rather than the stored
                // ePurchaseType.
                EllatecPluginManager.instance.Purchase(EllatecPluginManager.ePrucahseType.IAB, item._ProductID, item._Count);
            }
        }
        else
        {
        }
        Hide();
    }

}
