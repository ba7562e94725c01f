/*
 * A community popup with tabs for the friend list, friend requests and friend search. Each tab
 * button carries its index, and EventTabMenu uses it to show the matching panel, clear the shared
 * scroll list and usually send an M2Web_Social request behind a loading popup. The success
 * handlers, subscribed only while the popup is enabled, hide the loading popup and add list items
 * whose type reflects where the data came from. Replies to deny, cancel, agree and remove actions
 * show a message and drop that member's row. The search text comes from a touch keyboard that
 * Update polls. Recommendations are cached in M2Web_Social._RecommendList and requested only when
 * that cache is empty.
 */
using UnityEngine;
using System;

public class UIPopupCommunity : MonoBehaviour {
    /// <summary>
    /// Cached popup returned by instance, found in the scene or created from the prefab on first
    /// use.
    /// </summary>
    static UIPopupCommunity s_this = null;
	static public UIPopupCommunity instance
	{
		get
		{
            if (null == s_this)
            {
                s_this = FindObjectOfType(typeof(UIPopupCommunity)) as UIPopupCommunity;
            }

            if (null == s_this)
            {
                // 팝업을 생성한뒤
                UnityEngine.Object resource = Resources.Load("Prefabs/UI/Popup/UIPopupCommunity");

                // Returns null when the prefab is missing, so callers must check.
                if (null == resource)
                    return null;

                GameObject obj = Instantiate(resource) as GameObject;

                s_this = obj.GetComponent<UIPopupCommunity>();
            }

			return s_this;
		}
    }

    /// <summary>
    /// The values match the indices of btnTab and tabList, because Awake stores each button's index
    /// in Data and EventTabMenu casts it back to eTab.
    /// </summary>
    public enum eTab
    {
        INFO = 0,
        REQUEST,
        SEARCH,
        BACK,
    }

    public GameObject[] tabList;
    public GameObject       prefabFirendList;
    public UIScrollList scrFirendList;

    public UIButton[] btnTab;
    public UIDynamicText    txtCount;           // 친구수 / 최대수
    public UIButton     btnTabRecive;           // 받은 요청
    public UIButton     btnTabSend;             // 보낸 요청
    public UIButton     btnSearch;              // 검색
    public GameObject   baseMain;               // 메인 베이스
    public UIButton     btnReturn;              // 돌아가기 버튼

    public UIDynamicText    txtTitle;           // 제목

    public UIButton     imgSearchField;         // 검색 필드
    public UIDynamicText    txtSearchField;     // 검색 텍스트

    public int m_nPage;

    public static bool _RefreshRecomendFriend = true;

    void Awake()
    {
        // Awake runs when the object is first activated, so Data is set before Show calls
        // EventTabMenu.
        for (int i = 0; i < btnTab.Length; ++i)
        {
            btnTab[i].Data = i;
            btnTab[i].SetValueChangedDelegate(EventTabMenu);
        }        
    }

	void Start ()
    {
        btnTabRecive.SetValueChangedDelegate(EventTabRequest);
        btnTabSend.SetValueChangedDelegate(EventTabSend);
        btnSearch.SetValueChangedDelegate(EventTabSearch);
        btnReturn.SetValueChangedDelegate(EventTabReturn);
        imgSearchField.SetValueChangedDelegate(EventTabShowKeyboard);
	}

    void OnEnable()
    {
        M2Web_Social.WebFriendList._EventSuccess            += WebFriendListSuccess;
        M2Web_Social.WebSearchFriend._EventSuccess          += WebSearchFriendSuccess;
        M2Web_Social.WebFriendList_Request._EventSuccess    += WebFriendList_RequestSuccess;
        M2Web_Social.WebFriendList_Reply._EventSuccess      += WebFriendList_ReplySuccess;
        M2Web_Social.WebFriendRequest._EventSuccess         += WebFriendRequestSuccess;
        M2Web_Social.WebFriendDeny._EventSuccess            += WebFriendDenySuccess;
        M2Web_Social.WebFriendCancel._EventSuccess          += WebFriendCancelSuccess;
        M2Web_Social.WebFriendAgree._EventSuccess           += WebFriendAgreeSuccess;
        M2Web_Social.WebFriendRemove._EventSuccess          += WebFriendRemoveSuccess;
        M2Web_Social.WebRecommendFriend._EventSuccess       += WebRecommendFriendSuccess;
    }

    void OnDisable()
    {
        M2Web_Social.WebFriendList._EventSuccess            -= WebFriendListSuccess;
        M2Web_Social.WebSearchFriend._EventSuccess          -= WebSearchFriendSuccess;
        M2Web_Social.WebFriendList_Request._EventSuccess    -= WebFriendList_RequestSuccess;
        M2Web_Social.WebFriendList_Reply._EventSuccess      -= WebFriendList_ReplySuccess;
        M2Web_Social.WebFriendRequest._EventSuccess         -= WebFriendRequestSuccess;
        M2Web_Social.WebFriendDeny._EventSuccess            -= WebFriendDenySuccess;
        M2Web_Social.WebFriendCancel._EventSuccess          -= WebFriendCancelSuccess;
        M2Web_Social.WebFriendAgree._EventSuccess           -= WebFriendAgreeSuccess;
        M2Web_Social.WebFriendRemove._EventSuccess          -= WebFriendRemoveSuccess;
        M2Web_Social.WebRecommendFriend._EventSuccess       -= WebRecommendFriendSuccess;

        // Also stops any coroutines this component started, so none keep running while the popup
        // is hidden.
        StopAllCoroutines();
    }

    void Update()
    {
        // Copies the keyboard text into the search field every frame while the keyboard is open.
        if (m_KeyBoard != null && m_KeyBoard.active == true)
        {
            txtSearchField.Text = m_KeyBoard.text;
        }
    }

    public void Show(eTab tab = eTab.INFO)
    {
        gameObject.SetActive(true);
        txtTitle.Text = M2String.To("TXT_UI_TITLE_COMMUNITY"); 
        // Turns on IME composition for text entry in the search field.
        Input.imeCompositionMode = IMECompositionMode.On; 
        // Passes the tab button itself, so EventTabMenu reads the tab index from its Data. The
        // default tab is INFO.
        EventTabMenu(btnTab[(int)tab]);
    }

    // 리스트에 있는 친구큰거를 지운다.
    void RemoveFriendListItem(long memberid)
    {
        // Scans the list for the first item with this member number, removes only that item and
        // refreshes the scroll. Items with no UIFriendListItem or no data are skipped; if nothing
        // matches, the list is unchanged.
        for (int i = 0; i < scrFirendList.Count; ++i)
        {
            IUIListObject item = scrFirendList.GetItem(i);
            UIFriendListItem friend = item.gameObject.GetComponent<UIFriendListItem>();

            if (friend == null || friend._Data == null)
                continue;

            if (friend._Data._MemberNo == memberid)
            {
                scrFirendList.RemoveItem(i, true);
                scrFirendList.UpdateCamera();
                return;
            }
        }
    }

    #region UI Events
    TouchScreenKeyboard m_KeyBoard = null;

    void EventTabShowKeyboard(IUIObject obj)
    {
        // Opens the keyboard with the current search text; Update mirrors any edits back.
        m_KeyBoard = TouchScreenKeyboard.Open(txtSearchField.Text);
    }

    void EventTabRequest(IUIObject obj)
    {
        // The loading popup stays up until WebFriendList_ReplySuccess hides it.
        UIPopupLoading.instance.Show(30f);

        // The active sub-tab's button is disabled and the other one is enabled.
        btnTabSend.SetControlState(UIButton.CONTROL_STATE.NORMAL);
        btnTabRecive.SetControlState(UIButton.CONTROL_STATE.DISABLED);

        scrFirendList.ClearList(true);

        // The reply arrives in WebFriendList_ReplySuccess, which adds LIST_REPLY items.
        M2Web.SendData(new M2Web_Social.WebFriendList_Reply(1L), true);
    }

    void EventTabSend(IUIObject obj)
    {
        UIPopupLoading.instance.Show(30f);

        btnTabSend.SetControlState(UIButton.CONTROL_STATE.DISABLED);
        btnTabRecive.SetControlState(UIButton.CONTROL_STATE.NORMAL);

        scrFirendList.ClearList(true);

        M2Web.SendData(new M2Web_Social.WebFriendList_Request(1L), true);
    }

    void EventTabSearch(IUIObject obj)
    {
        // Search terms shorter than two characters are rejected with a message and no request; "a"
        // is refused, "ab" is sent.
        if (txtSearchField.Text.Length < 2)
        {
            UIMessageBox.ShowMessageBox("MSG_FRIEND_SEARCH_ERROR_LENGTH");
            return;
        }

        scrFirendList.ClearList(true);

        UIPopupLoading.instance.Show(30f);

        M2Web.SendData(new M2Web_Social.WebSearchFriend(txtSearchField.Text, 1), true);
    }

    void EventTabReturn(IUIObject obj)
    {
        gameObject.SetActive(false);
    }

    void EventTabMenu(IUIObject obj)
    {
        int tab = (int)((IEZDragDrop)obj).Data;

        baseMain.SetActive(true);

        // 컨트롤 상태 업데이트
        for (int i = 0; i < btnTab.Length; ++i)
        {
            // The selected tab's button is disabled so it cannot be pressed again; all other
            // buttons return to normal.
            btnTab[i].SetControlState(tab == i ? UIButton.CONTROL_STATE.DISABLED : UIButton.CONTROL_STATE.NORMAL);
        }

        // 해당하는 탭만 화면에 표시
        for (int i = 0; i < tabList.Length; ++i)
        {
            // Null entries are skipped, so a tab can have no panel of its own.
            if (null == tabList[i])
                continue;

            tabList[i].SetActive(i == tab);
        }

        switch ((eTab)tab)
        {
            case eTab.INFO: // 친구수 / 최대수
                // A placeholder count until WebFriendListSuccess writes the real friend count.
                txtCount.Text = "0 / " + 30;
                scrFirendList.ClearList(true);
                UIPopupLoading.instance.Show(30f);
                M2Web.SendData(new M2Web_Social.WebFriendList(), true);
                break;

            case eTab.REQUEST:  // 받은 요청
                // EventTabRequest ignores its argument, so null is passed.
                EventTabRequest(null);
                break;

            case eTab.SEARCH:   // 친구찾기

                scrFirendList.ClearList(true);

                // 추천인 친구 목록이 없는 경우
                if (M2Web_Social._RecommendList.Count == 0)
                {
                    // A request is sent only when no recommendations are cached;
                    // WebRecommendFriendSuccess fills the list when the reply arrives.
                    M2Web.SendData(new M2Web_Social.WebRecommendFriend(), true);
                    UIPopupLoading.instance.Show(30f);
                }
                else
                {
                    // Cached recommendations are reused without a new request.
                    UpdateRecommendList();
                }

                break;

            case eTab.BACK:
                gameObject.SetActive(false);
                break;
        }
    }

    /// <summary>
    /// Appends to the list without clearing it; the SEARCH tab clears it before this runs or before
    /// the request is sent. Recommended members who are already friends, and the player's own
    /// entry, are left out.
    /// </summary>
    void UpdateRecommendList()
    {
        // 추천인 리스트 보여주기
        for (int i = 0; i < M2Web_Social._RecommendList.Count; ++i)
        {
            // 이미 친구관계이면 건너뛴다
            if (M2Web_Social._RecommendList[i]._FriendStatus == M2Web_Social.CFriendData.eFriendState.FRIEND)
                continue;

            // 자기 자신이면 건너뛴다
            if (M2Web_Social._RecommendList[i]._MemberNo == M2Web._MemberNo)
                continue;

            // 리스트에 해당 친구 추가
            UIFriendListItem item = (UIFriendListItem)scrFirendList.CreateItem(prefabFirendList);
            item.SetData(UIFriendListItem.eType.SEARCH_RECOMMEND, M2Web_Social._RecommendList[i]);
        }
    }
#endregion

    #region Web Events
	void WebFriendListSuccess()
    {
        UIPopupLoading.instance.Hide();

        // Shows the real number of friends in the same "count / 30" form as the placeholder.
        txtCount.Text = M2Web_Social._FriendDataList.Count + " / " + 30;

        // Adds INFO items to the list that the INFO tab cleared.
        foreach (var friendData in M2Web_Social._FriendDataList)
        {
            // 리스트에 해당 친구 추가
            UIFriendListItem item = (UIFriendListItem)scrFirendList.CreateItem(prefabFirendList);
            item.SetData(UIFriendListItem.eType.INFO, friendData);
        }
    }

    // 친구 검색 완료
    void WebSearchFriendSuccess(M2Web_Social.WebSearchFriend.CResult res)
    {
        UIPopupLoading.instance.Hide();

        foreach (var friendData in res._FriendList)
        {
            // 리스트에 해당 친구 추가
            UIFriendListItem item = (UIFriendListItem)scrFirendList.CreateItem(prefabFirendList);
            item.SetData(UIFriendListItem.eType.SEARCH, friendData);
        }
    }

    // 내가 친구신청한 리스트
    void WebFriendList_RequestSuccess(M2Web_Social.WebFriendList_Request.CResult res)
    {
        // Hides the loading popup shown by EventTabSend and adds LIST_REQUEST items to the list
        // that it cleared.
        UIPopupLoading.instance.Hide();

        foreach (var friendData in res._FriendList)
        {
            // 리스트에 해당 친구 추가
            UIFriendListItem item = (UIFriendListItem)scrFirendList.CreateItem(prefabFirendList);
            item.SetData(UIFriendListItem.eType.LIST_REQUEST, friendData);
        }
    }

    // 나에게 온 친구신청 리스트
    void WebFriendList_ReplySuccess(M2Web_Social.WebFriendList_Reply.CResult res)
    {
        UIPopupLoading.instance.Hide();

        foreach (var friendData in res._FriendList)
        {
            // 리스트에 해당 친구 추가
            UIFriendListItem item = (UIFriendListItem)scrFirendList.CreateItem(prefabFirendList);
            item.SetData(UIFriendListItem.eType.LIST_REPLY, friendData);
        }
    }

    void WebFriendRequestSuccess()
    {
        // Only a message is shown; the list is left unchanged.
        UIMessageBox.ShowMessageBox("MSG_FRIEND_REQUEST_SUCCESS"); 
    }

    void WebFriendDenySuccess(long meberno)
    {
        UIMessageBox.ShowMessageBox("MSG_FRIEND_DEND_SUCCESS");       
        // Deny, cancel, agree and remove replies all show their own message, then drop the row for
        // the member number they receive.
        RemoveFriendListItem(meberno);
    }

    void WebFriendCancelSuccess(long meberno)
    {
        UIMessageBox.ShowMessageBox("MSG_FRIEND_CANCEL_SUCCESS");
        RemoveFriendListItem(meberno);
    }

    void WebFriendAgreeSuccess(long meberno)
    {
        UIMessageBox.ShowMessageBox("MSG_FRIEND_AGREE_SUCCESS");
        RemoveFriendListItem(meberno);
    }

    void WebFriendRemoveSuccess(long meberno)
    {
        UIMessageBox.ShowMessageBox("MSG_FRIEND_REMOVE_SUCCESS");
        RemoveFriendListItem(meberno);
    }

    void WebRecommendFriendSuccess()
    {
        // Hides the loading popup shown by the SEARCH tab, then fills the list from the updated
        // cache.
        UIPopupLoading.instance.Hide();

        UpdateRecommendList();
    }
    #endregion
}
