/*
 * Notice popup that requests the notice list and fills the scroll list with one title item per
 * notice. It then requests the body of the first notice in the enumeration order of
 * M2Web_Town._NoticeList. When a body arrives, the matching item is redrawn with its content,
 * every other item is cleared, and the list is refreshed at the end of the frame. Both server
 * events are subscribed only while the popup is active, and each request is wrapped by a loading
 * indicator.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class UIPopupNotice : MonoBehaviour
{
    static UIPopupNotice s_this = null;
    public static UIPopupNotice instance
    {
        get
        {
            if (null == s_this)
                s_this = FindObjectOfType(typeof(UIPopupNotice)) as UIPopupNotice;

            if (null == s_this)
            {
                var obj = Resources.Load("Prefabs/UI/Popup/UIPopupNotice");

                if (null == obj)
                    return null;

                GameObject go = Instantiate(obj) as GameObject;
                s_this = go.GetComponent<UIPopupNotice>();
            }

            return s_this;
        }
    }

    public UIButton      btnClose;

    public UIDynamicText txtTitle0;

    public GameObject    prefabTitle;

    public UIScrollList  scrList;

    protected Dictionary<int, UICardContainer> m_CardList = new Dictionary<int, UICardContainer>();

    void Awake()
    {
        txtTitle0.Text = M2String.To("TXT_UI_NOTICE");

        btnClose.SetValueChangedDelegate(EventTabClose);
    }

    public void Show()
    {
        gameObject.SetActive(true);

        UIPopupLoading.instance.Show(30f);

        scrList.ClearList(true);
        M2Web.SendData(new M2Web_Town.WebTownNoticeList(), true);
    }

    void OnEnable()
    {
        M2Web_Town.WebTownNoticeList._EventSuccess += WebTownNoticeListSuccess;
        M2Web_Town.WebTownNoticeView._EventSuccess += WebTownNoticeViewSuccess;
    }

    void OnDisable()
    {
        M2Web_Town.WebTownNoticeList._EventSuccess -= WebTownNoticeListSuccess;
        M2Web_Town.WebTownNoticeView._EventSuccess -= WebTownNoticeViewSuccess;
    }

    void WebTownNoticeListSuccess()
    {
        UIPopupLoading.SafeHide();
        // Clearing again means a repeated list response rebuilds the items instead of adding
        // duplicates.
        scrList.ClearList(true);

        int nFirstViewIndex = -1;

        foreach (KeyValuePair<int, M2Web_Town.CNoticeData> pair in M2Web_Town._NoticeList)
        {
            UINoticeItem item = (UINoticeItem)scrList.CreateItem(prefabTitle);
            item.SetData(pair.Value, false);

            // Keeps the key of the first entry enumerated. It stays -1 only when the list is
            // empty, and in that case no view request is sent.
            if (nFirstViewIndex == -1)
                nFirstViewIndex = pair.Key;
        }

        if (nFirstViewIndex != -1)
        {
            UIPopupLoading.instance.Show(30f);
            M2Web.SendData(new M2Web_Town.WebTownNoticeView(nFirstViewIndex), true);
        }

        scrList.UpdateCamera();
    }

    void WebTownNoticeViewSuccess(int no)
    {
        UIPopupLoading.SafeHide();

        for (int i = 0; i < scrList.Count; ++i)
        {
            UINoticeItem item = scrList.GetItem(i) as UINoticeItem;

            // Only the item whose number matches shows its text and the others are cleared, so one
            // notice is open at a time.
            if (item._NoticeNumber == no)
            {
                item.SetData(M2Web_Town._NoticeList[no], true);
            }
            else
            {
                item.ClearMemo();
            }
        }
        StartCoroutine(UpdateCamera());
    }

    IEnumerator UpdateCamera()
    {
        // Waiting until the end of the frame lets the redrawn items take their new sizes before
        // the scroll area is recomputed.
        yield return new WaitForEndOfFrame();
        scrList.UpdateCamera();
    }

    void EventTabClose(IUIObject obj)
    {
        gameObject.SetActive(false);

        // Also hides a loading indicator that may still be up for a pending request.
        UIPopupLoading.SafeHide();
    }
}
