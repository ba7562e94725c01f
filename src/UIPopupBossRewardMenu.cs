/*
 * A boss reward popup with two menu buttons. Show resets the popup to its menu state. Picking a
 * menu hides both buttons, changes the content text and sends a medal reward or rank reward
 * request to the server. The matching success handler is subscribed only while the popup is
 * enabled, and it fills the shared scroll list with one item per result. The static instance
 * property returns the popup already in the scene, or creates one from a Resources prefab.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class UIPopupBossRewardMenu : MonoBehaviour
{
    /// <summary>
    /// Cached popup returned by instance; once set, it is returned directly on later calls, even
    /// while the popup is deactivated.
    /// </summary>
    static UIPopupBossRewardMenu s_this = null;

    public UIButton btnClose;
    public UIScrollList scrList;
    public UIDynamicText txtTitle;
    public UIDynamicText txtContent;
    public UIButton btnMenu2;
    public UIButton btnMenu3;
    public UIDynamicText txtMenu2;
    public UIDynamicText txtMenu3;

    public GameObject prefabTextItem;
    public GameObject prefabMedalRewardItem;
    public GameObject prefabRankRewardItem;

    static public UIPopupBossRewardMenu instance
    {
        get
        {
            if (null == s_this)
            {
                s_this = FindObjectOfType(typeof(UIPopupBossRewardMenu)) as UIPopupBossRewardMenu;
            }

            if (null == s_this)
            {
                // 팝업을 생성한뒤
                UnityEngine.Object resource = Resources.Load("Prefabs/UI/Popup/UIPopupBossRewardMenu");

                // Returns null when the prefab cannot be loaded, so callers of instance must check
                // the result.
                if (null == resource)
                    return null;

                GameObject obj = Instantiate(resource) as GameObject;

                s_this = obj.GetComponent<UIPopupBossRewardMenu>();
            }

            return s_this;
        }
    }

    void Awake()
    {
    }

    void Start()
    {
        // Button handlers are wired in Start, which Unity runs once before the first Update after
        // the object is first enabled.
        btnClose.SetValueChangedDelegate(EventClose);
        btnMenu2.SetValueChangedDelegate(EventMenu2);
        btnMenu3.SetValueChangedDelegate(EventMenu3);



    }

    void Update()
    {
    }

    // 팝업 닫기 버튼
    void EventClose(IUIObject obj)
    {
        gameObject.SetActive(false);
    }

    void EventMenu2(IUIObject obj)
    {
        // The menu buttons stay hidden after a choice until Show calls HideMenuButton(false)
        // again.
        HideMenuButton(true);

        txtContent.Text = M2String.To("TXT_UI_SHOW_BOSS_REWARD_CONTENT_MENU_2");
        // The reply is handled by WebGetMedalRewardListSuccess, which only receives it while this
        // popup is enabled.
        M2Web.SendData(new M2Web_Medal.WebGetMedalRewardList(), true);
    }

    void EventMenu3(IUIObject obj)
    {
        HideMenuButton(true);

        txtContent.Text = M2String.To("TXT_UI_SHOW_BOSS_REWARD_CONTENT_MENU_3");
        M2Web.SendData(new M2Web_Medal.WebGetRankRewardList(), true);
    }

    public void Show()
    {
        gameObject.SetActive(true);

        // Clearing and hiding the list keeps rewards from an earlier opening out of view until a
        // menu is picked again.
        scrList.ClearList(true);
        scrList.gameObject.SetActive(false);

        txtTitle.Text = M2String.To("TXT_UI_SHOW_BOSS_REWARD");
        txtContent.Text = M2String.To("TXT_UI_SHOW_BOSS_REWARD_CONTENT");
        txtMenu2.Text = M2String.To("TXT_UI_BOSS_REWARD_ITEM_2");
        txtMenu3.Text = M2String.To("TXT_UI_BOSS_REWARD_ITEM_3");

        HideMenuButton(false);
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }

    void OnEnable()
    {
        // Subscribing here and unsubscribing in OnDisable keeps a hidden popup from reacting to
        // replies.
        M2Web_Medal.WebGetMedalRewardList._EventSuccess += WebGetMedalRewardListSuccess;
        M2Web_Medal.WebGetRankRewardList._EventSuccess += WebGetRankRewardListSuccess;
    }

    void OnDisable()
    {
        M2Web_Medal.WebGetMedalRewardList._EventSuccess -= WebGetMedalRewardListSuccess;
        M2Web_Medal.WebGetRankRewardList._EventSuccess -= WebGetRankRewardListSuccess;
    }

    void WebGetMedalRewardListSuccess(List<M2Web_Medal.WebGetMedalRewardList.CResult> list)
    {
        // The list is cleared first, so a repeated reply replaces the items instead of appending
        // to them.
        scrList.ClearList(true);
        scrList.gameObject.SetActive(true);
        for (int i = 0; i < list.Count; ++i)
        {
            UIMedalRewardItem item = (UIMedalRewardItem)scrList.CreateItem(prefabMedalRewardItem);
            item.SetData(list[i]);
        }
        // The camera is updated after all items exist, so the scroll range covers the whole list.
        scrList.UpdateCamera();
    }

    void WebGetRankRewardListSuccess(List<M2Web_Medal.WebGetRankRewardList.CResult> list)
    {
        scrList.ClearList(true);
        scrList.gameObject.SetActive(true);
        for (int i = 0; i < list.Count; ++i)
        {
            UIMedalRankRewardItem item = (UIMedalRankRewardItem)scrList.CreateItem(prefabRankRewardItem);
            item.SetData(list[i]);
        }
        scrList.UpdateCamera();
    }

    /// <summary>
    /// true hides both menu buttons and their labels; false shows them.
    /// </summary>
    void HideMenuButton(bool tf)
    {
        btnMenu2.Hide(tf);
        btnMenu3.Hide(tf);
        txtMenu2.Hide(tf);
        txtMenu3.Hide(tf);
    }

    IEnumerator DownloadString(string url)
    {
        using (WWW www = new WWW(url))
        {
            yield return www;

            UIPopupLoading.SafeHide();

            scrList.ClearList(true);
            scrList.gameObject.SetActive(true);
            scrList.alignment = UIScrollList.ALIGNMENT.LEFT_TOP;


            UIListItem item = (UIListItem)scrList.CreateItem(prefabTextItem);
            UITextListItem textitem = item.GetComponent<UITextListItem>();
            if (www.error == null)
            {
                textitem.SetText(www.text);
                StartCoroutine(UpdateScroll());
            }
            else
            {
                textitem.SetText(www.error);
                StartCoroutine(UpdateScroll());
            }
        }
    }

    // 스크롤 업데이트는 한 프래임 후에 해야 제데로 됨
    IEnumerator UpdateScroll()
    {
        yield return new WaitForEndOfFrame();
        scrList.UpdateCamera();
    }
}
