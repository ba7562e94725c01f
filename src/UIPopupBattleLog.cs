/*
 * Shows a popup listing battle log entries for one boss. Show activates the popup, empties the
 * list and sends a battle log request. The rows are filled in by the success handler, which is
 * subscribed only while the popup is enabled. Title and message texts are set once in Start.
 */
using System.Collections.Generic;
using UnityEngine;

public class UIPopupBattleLog : MonoBehaviour
{
    private static UIPopupBattleLog s_this = null;

    public UIButton btnClose = null;

    public UIDynamicText txtTitle = null;

    public UIDynamicText txtMsg = null;

    public UIScrollList scrList = null;

    public GameObject prefabBattleLogItem = null;

    public static UIPopupBattleLog instance
    {
        get
        {
            if (null == s_this)
                s_this = FindObjectOfType(typeof(UIPopupBattleLog)) as UIPopupBattleLog;

            if (null == s_this)
            {
                Object prefab = Resources.Load("Prefabs/UI/Popup/UIPopupBattleLog");
                if (null == prefab)
                    return null;

                GameObject obj = Instantiate(prefab) as GameObject;
                s_this = obj.GetComponent<UIPopupBattleLog>();
            }

            return s_this;
        }
    }

    void Awake()
    {
        transform.position = Vector3.zero;
    }

    // Use this for initialization
    void Start()
    {
        btnClose.SetValueChangedDelegate(EventClose);

        txtTitle.Text = M2String.To("MSG_UI_BOSS_LOG_TITLE");
        txtMsg.Text = M2String.To("MSG_UI_BOSS_LOG_MESSAGE");
    }

    void EventClose(IUIObject obj)
    {
        gameObject.SetActive(false);
    }

    public void Show(WebBossData data)
    {
        gameObject.SetActive(true);

        // Clear List
        scrList.ClearList(true);

        // Sent after SetActive(true), so OnEnable has already subscribed the success handler when
        // the request goes out.
        M2Web.SendData(new M2Web_Boss.WebBossBattleLog(data), true);
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }

    void OnEnable()
    {
        M2Web_Boss.WebBossBattleLog._EventSuccess += WebBossBattleLogSuccess;
    }

    void OnDisable()
    {
        M2Web_Boss.WebBossBattleLog._EventSuccess -= WebBossBattleLogSuccess;
    }

    void WebBossBattleLogSuccess(M2Web_Boss.WebBossBattleLog.CResult[] list)
    {
        foreach (var res in list)
        {
            UIBattleLogItem item = scrList.CreateItem(prefabBattleLogItem) as UIBattleLogItem;
            item.SetData(res);
        }

        // The slider is hidden when the rows fit, that is when UnviewableArea is zero or less.
        if (scrList.slider)
            scrList.slider.Hide(scrList.UnviewableArea > 0 ? false : true);

        scrList.UpdateCamera();
    }
}
