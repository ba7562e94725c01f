/*
 * An FAQ popup that lists every row of TableManager._FAQ as a UIFAQItem in a scroll list. The list
 * is rebuilt each time Show runs. Each item receives EventTabItem as a callback, which only
 * recalculates the scroll view.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIPopupFAQ : MonoBehaviour
{
    static UIPopupFAQ s_this = null;
    static public UIPopupFAQ instance
    {
        get
        {
            if (null == s_this)
            {
                s_this = FindObjectOfType(typeof(UIPopupFAQ)) as UIPopupFAQ;
            }

            if (null == s_this)
            {
                // 팝업을 생성한뒤
                UnityEngine.Object resource = Resources.Load("Prefabs/UI/Popup/UIPopupFAQ");

                if (null == resource)
                    return null;

                GameObject obj = Instantiate(resource) as GameObject;

                s_this = obj.GetComponent<UIPopupFAQ>();
            }

            return s_this;
        }
    }

    public UIButton btnClose;
    public UIDynamicText txtTitle0;

    public UIScrollList scrList;

    protected Dictionary<int, UICardContainer> m_CardList = new Dictionary<int, UICardContainer>();
    public GameObject prefabTitle;

    void Awake()
    {
        // The title and close handler are set in Awake, which runs once when the object is first
        // activated.
        txtTitle0.Text = M2String.To("TXT_UI_FAQ");
        btnClose.SetValueChangedDelegate(EventTabClose);
    }

    public void Show()
    {
        gameObject.SetActive(true);

        // Clearing first keeps entries from an earlier Show from being duplicated.
        scrList.ClearList(true);
        foreach (KeyValuePair<int, FAQTableRow> item in TableManager._FAQ.m_Data)
        {
            UIFAQItem instance = (UIFAQItem)scrList.CreateItem(prefabTitle);
            instance.SetData(item.Value,EventTabItem);
        }

        scrList.UpdateCamera();
    }

    void EventTabItem()
    {
        // Recomputes the scroll range whenever an item invokes its callback.
        scrList.UpdateCamera();
    }

    void EventTabClose(IUIObject obj)
    {
        gameObject.SetActive(false);
    }
}
