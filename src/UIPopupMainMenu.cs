/*
 * Main-menu popup that wires the menu buttons at indices 0 to 12 to handlers, which open other
 * popups, open external pages or send tracking calls, and it disables or hides the entries that
 * are not offered. Start binds the buttons and builds the version label once. Show reactivates the
 * menu, updates the serial-code entry on iOS and closes the card list. While the menu is enabled,
 * it listens to the card list's selection event, and a selection simply closes the card list.
 */
using UnityEngine;
using System.Text;

public class UIPopupMainMenu : MonoBehaviour
{
    static UIPopupMainMenu s_this = null;
    /// <summary>
    /// Cached instance, else one found in the scene, else one instantiated from the prefab; returns
    /// null if the prefab is missing.
    /// </summary>
    public static UIPopupMainMenu instance
    {
        get
        {
            if (null == s_this)
                s_this = FindObjectOfType(typeof(UIPopupMainMenu)) as UIPopupMainMenu;

            if (null == s_this)
            {
                var obj = Resources.Load("Prefabs/UI/Popup/UIPopupMainMenu");

                if (null == obj)
                    return null;

                GameObject go = Instantiate(obj) as GameObject;
                s_this = go.GetComponent<UIPopupMainMenu>();
            }

            return s_this;
        }
    }

    public UIButton[] btnMenu;
    public UIButton   btnReturn;

    public SpriteText txtGameVersion;

    // Use this for initialization
    void Start()
    {
        btnReturn.SetValueChangedDelegate(EventTabReturn);
        btnMenu[0].SetValueChangedDelegate(EventTabNotifiction);
        // Indices 1, 2 and 6 get no handler and are disabled. They are hidden below, together with
        // 4, 9 and 12.
        btnMenu[1].SetControlState(UIButton.CONTROL_STATE.DISABLED);
        btnMenu[2].SetControlState(UIButton.CONTROL_STATE.DISABLED);
        btnMenu[3].SetValueChangedDelegate(EventTabFriendList);
        btnMenu[4].SetValueChangedDelegate(EventTabInvateMobageFriend);
        btnMenu[5].SetValueChangedDelegate(EventTabCardAlbum);
        btnMenu[6].SetControlState(UIButton.CONTROL_STATE.DISABLED);

        btnMenu[7].SetValueChangedDelegate(EventTabSerialCode);
        btnMenu[8].SetValueChangedDelegate(EventTabFAQ);
        btnMenu[9].SetValueChangedDelegate(EventTabCommunity);

        btnMenu[10].SetValueChangedDelegate(EventTabOption);
        btnMenu[11].SetValueChangedDelegate(EventTabAbout);

        btnMenu[12].SetValueChangedDelegate(EventTabSNS);

        // Hiding here also covers 4, 9 and 12, whose handlers were bound above, so those entries
        // are not reachable from the menu.
        btnMenu[1].Hide(true);
        btnMenu[2].Hide(true);
        btnMenu[4].Hide(true);
        btnMenu[6].Hide(true);
        btnMenu[9].Hide(true);
        btnMenu[12].Hide(true);

        SetVersion();
    }

    public void Show()
    {
        gameObject.SetActive(true);

        // On iOS the serial-code entry is shown or hidden according to the server flag; on other
        // platforms it keeps its earlier visibility.
        if (Application.platform == RuntimePlatform.IPhonePlayer)
            btnMenu[7].Hide(!M2Web_Town._EnableSerialCode);

        UICardList.Hide();
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }

    public void OnEnable()
    {
        // Subscribed in OnEnable and removed in OnDisable, so the static event holds no handler
        // while the menu is inactive.
        UICardList._EventButtonSelect += EventCardListButtonSelect;
    }

    public void OnDisable()
    {
        UICardList._EventButtonSelect -= EventCardListButtonSelect;
    }

    void EventTabFriendList(IUIObject obj)
    {
        UIPopupCommunity.instance.Show(UIPopupCommunity.eTab.INFO);
    }

    void EventTabCardList(IUIObject obj)
    {
        M2Sound.PlayButtonSuc();
        UICardList.Show(UICardList.eState.SHOW_ALL);
    }

    void EventTabNotifiction(IUIObject obj)
    {
        UIPopupNotice.instance.Show();

        M2Sound.PlayButtonSuc();
    }

    void EventTabAbout(IUIObject obj)
    {
        M2Sound.PlayButtonSuc();

        // Development builds open a different page from release builds.
        if (Debug.isDebugBuild == true)
            Application.OpenURL("http://forum.example/forum-1529-1.html");
        else
            Application.OpenURL("http://support.example/");
    }

    void EventTabSerialCode(IUIObject obj)
    {
        M2Sound.PlayButtonSuc();

        UIPopupSerialCode.instance.Show();
    }

    void EventTabCommunity(IUIObject obj)
    {
        //커뮤니티 facebook 대문으로 연동

        Application.OpenURL("https://www.facebook.com/ExampleGamePage/");
    }

    void EventTabCardAlbum(IUIObject obj)
    {
        UIPopupAlbum.instance.Show();
    }

    void EventTabInvateMobageFriend(IUIObject obj)
    {
        M2Sound.PlayButtonSuc();
    }

    void EventTabFAQ(IUIObject obj)
    {
        M2Sound.PlayButtonSuc();
        UIPopupFAQ.instance.Show();

        M2SDK.Tracking("show_faq", string.Empty, false);
    }

    void EventTabSNS(IUIObject obj)
    {
        M2Sound.PlayButtonSuc();
        UIPopupSNS.instance.Show();

        M2SDK.Tracking("show_facebook", string.Empty, false);
    }

    void EventTabOption(IUIObject obj)
    {
        UIPopupOption.instance.Show();
    }

    void EventTabReturn(IUIObject obj)
    {
        // Closing plays the fail sound, as the options popup's return button also does.
        M2Sound.PlayButtonFail();
        Hide();
    }

    void EventCardListButtonSelect(UICardList.CResData data)
    {
        UICardList.Hide();
    }

    /// <summary>
    /// Builds a label of the form "Game Version G.S.C_[type]_(CSV:major_minor)(Y-M-D)". Month and
    /// day are not zero-padded, so March appears as 3, not 03.
    /// </summary>
    void SetVersion()
    {
        StringBuilder buf = new StringBuilder();

        buf.Append("Game Version ");
        buf.Append(BuildInfo._GAME_VERSION ) ;
        buf.Append(".");
        buf.Append(BuildInfo._SERVER_VERSION);
        buf.Append(".");
        buf.Append(BuildInfo._VERSION_CODE);
        buf.Append("_[");
        buf.Append(BuildInfo._SERVER_TYPE);
        buf.Append("]_");
        buf.Append("(CSV:");
        buf.Append(PatchManager.instance.MajorVer);
        buf.Append("_");
        buf.Append(PatchManager.instance.MinorVer);
        buf.Append(")");
        buf.Append("(");
        buf.Append(LcBuild.BUILD_DATE.Year);
        buf.Append("-");
        buf.Append(LcBuild.BUILD_DATE.Month);
        buf.Append("-");
        buf.Append(LcBuild.BUILD_DATE.Day);
        buf.Append(")");

        // Only non-release servers append the server type name, with no separator.
        if (M2Web._ServerType != M2Web.eServerType.RELEASE)
            buf.Append(M2Web._ServerType);

        txtGameVersion.Text = buf.ToString();
    }
}
