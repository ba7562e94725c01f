/*
 * Lists special scenario groups and, for the group tapped, the stages the player may see along
 * with the group's all-clear present. Each bring-in clears both lists and, after a 0.5 second
 * delay, either asks the server for the group list or reuses the cached WebSpecialScenarioData.
 * Both paths end in WebSpecialListSuccess, which builds the group list. Tapping a group highlights
 * it and fills the stage list and gift icon, and tapping a stage's join opens the info window.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ScreenSpecial : UIScreen
{
    public GameObject prefabSpecialScenarioGroupListItem;
    public GameObject prefabSpecialScenarioStageItem;

    public UIButton btnReturn;
    public UIQuickButtons QuickButtons;
    
    public UIScrollList scrStageList;
    public UIScrollList scrGroupList;

    public UIDynamicText txtGroupTitle;
    public UIDynamicText txtStageTitle;
    public UIDynamicText txtPresentTitle;
    public UIDynamicText txtPresentComment;

    public UIButton imgGiftSlot;
    public GameObject prefabGiftIcon;
    /// <summary>
    /// Created on first use by CreateGiftIcon and reused for every group afterwards.
    /// </summary>
    private UIStateToggleBtn m_GiftIcon;  

    public UIWindowSpecialScenarioInfo wndInfo;

    public UIButton btnHelp;

    public static string _Name
    {
        get
        {
            return typeof(ScreenSpecial).ToString();
        }
    }

    /// <summary>
    /// Holds the open ID of the last tapped group, which is passed to every stage item built for
    /// it.
    /// </summary>
    public int _SelectSpecialStageOpenID
    {
        get; protected set;
    }

    public override string ScreenName()
    {
        return _Name;
    }

    /// <summary>
    /// Static, so the time of the last server request is shared by all instances and kept across
    /// bring-ins.
    /// </summary>
    static private System.DateTime m_LastUpdateTime = new System.DateTime();

    //-------------------------------------------------------     
    protected override void OnAwake()
    {
        btnReturn.SetValueChangedDelegate(EventReturn);
        btnHelp.SetValueChangedDelegate(EventHelp);

        txtGroupTitle.Text     = M2String.To("TXT_UI_SPECIAL_SCENARIO_LIST_TITLE");
        txtPresentTitle.Text   = M2String.To("TXT_UI_SPECIAL_SCENARIO_PRESENT_TITLE");
        txtPresentComment.Text = M2String.To("TXT_UI_SPECIAL_SCENARIO_PRESENT_COMMENT");
    }

	void OnEnable()
	{
        // The server reply comes back through this static event, so a request made in
        // TransitionBringIn builds the list only while the screen is enabled.
        M2Web_Scenario.WebSpecialList._EventSuccess += WebSpecialListSuccess;
	}
	void OnDisable()
	{
        M2Web_Scenario.WebSpecialList._EventSuccess -= WebSpecialListSuccess;
	}

    //-------------------------------------------------------     
    protected override void OnBringIn()
    {
        wndInfo.Hide();
        scrStageList.ClearList(true);
        scrGroupList.ClearList(true);

        txtStageTitle.Text = string.Empty;

        QuickButtons.BringIn();
        StartCoroutine(TransitionBringIn(0.5f));
    }
    //-------------------------------------------------------     
    protected override void OnDismiss()
    {
        QuickButtons.Dissmiss();
    }
    //-------------------------------------------------------    
    private IEnumerator TransitionBringIn( float f )
    {
        yield return new WaitForSeconds(f);

        scrStageList.ClearList(true);
        // A request goes out when the cache is empty, or when the hour has changed since the last
        // request and that request was not made in its first minute. For example, 10:05 then 11:00
        // requests again, but 10:00 then 11:30 does not.
        if (WebSpecialScenarioData._Datas.Count == 0 || ((m_LastUpdateTime.Hour != System.DateTime.Now.Hour) && (m_LastUpdateTime.Minute >= 1)))
        {
            m_LastUpdateTime = System.DateTime.Now;
            // WebSpecialListSuccess hides this popup when the reply arrives.
            UIPopupLoading.instance.Show(30f);
            M2Web.SendData(new M2Web_Scenario.WebSpecialList(), true);
        }
        else
            WebSpecialListSuccess();
    }

    //--------------------------------------------------------------------
    private void EventReturn(IUIObject obj)
    {
        M2Sound.PlayButtonFail();
        ScreenManager.ScreenBringIn(ScreenTown._Name);
    }
    //--------------------------------------------------------------------
    private void EventHelp(IUIObject obj)
    {
		UIMessageBox.ShowMessageBox("MSG_HELP_EVENT");
    }


    //--------------------------------------------------------------------
    private void EventStageListClose(IUIObject obj)
    {

    }
    //--------------------------------------------------------------------
    private void WebSpecialListSuccess()
    {
        UIPopupLoading.instance.Hide();
        scrGroupList.ClearList(true);

        foreach (KeyValuePair<long, WebSpecialScenarioData> item in WebSpecialScenarioData._Datas)
        {
            // Groups whose id is missing from the group table get no list item.
            SpecialScenarioGroupTableRow row = TableManager._SPECIAL_SCENARIO_GROUP.GetRow(item.Value._ScenarioGroup);
            if (row == null)
                continue;

            var data = (UISpecialScenarioGroupItem)scrGroupList.CreateItem(prefabSpecialScenarioGroupListItem);
            data.SetData(item.Value);
            // Every group starts unhighlighted until one is tapped.
            data.UpdateActive(false);
            data._EventTab = EventTabSpecialScenarioGroup;
        }
        
        if (scrGroupList.slider)
            scrGroupList.slider.Hide(scrGroupList.UnviewableArea <= 0f);

        scrGroupList.UpdateCamera();
    }
    
    private void EventTabSpecialScenarioGroup( UISpecialScenarioGroupItem data )
    {
        if( null == data || data._Data == null )
            return;

        _SelectSpecialStageOpenID = data._Data._OpenID;

        for (int i = 0; i < scrGroupList.Count; ++i)
        {
             UISpecialScenarioGroupItem groupItem = scrGroupList.GetItem(i) as UISpecialScenarioGroupItem;
            if (null == groupItem)
                continue;
                
            if( groupItem._Data == null || data._Data == null )
                continue;

            // Only the item whose open ID matches the tapped group is highlighted, and the rest
            // are turned off.
            groupItem.UpdateActive( groupItem._Data._OpenID == data._Data._OpenID );
        }
        
        SpecialScenarioGroupTableRow group_tb = TableManager._SPECIAL_SCENARIO_GROUP.GetRow(data._Data._ScenarioGroup);
        if( group_tb != null )
        {
            txtStageTitle.Text = M2String.To(group_tb.m_GroupName);
            SetGiftIcon( group_tb.m_AllClearPresentTable, group_tb.m_AllClearPresentCount );
        }

        scrStageList.ClearList(true);

        // Sorts the cached stage list in place by stage number, so later taps see it already
        // sorted.
        data._Data._StageList.Sort(new IndexComparer());

        System.Collections.Generic.List<WebSpecialScenarioData.WebSpecialStageData> rows = data._Data._StageList;

        foreach (WebSpecialScenarioData.WebSpecialStageData stage in rows)
        {
            SpecialScenarioStageTableRow stage_tb = TableManager._SPECIAL_SCENARIO.GetRow(stage._StageID);
            if (stage_tb == null)
                continue;

            // Looks up the group's last cleared stage. When it is not in the table, only the first
            // stage is added, marked not cleared, and the loop stops.
            SpecialScenarioStageTableRow clear_stage_tb = TableManager._SPECIAL_SCENARIO.GetRow(data._Data._ClearStage);

            if (clear_stage_tb == null)
            {
                var item = (UISpecialScenarioStageItem)scrStageList.CreateItem(this.prefabSpecialScenarioStageItem);
                item.SetData(_SelectSpecialStageOpenID, stage, false);
                item._EventJoin = EventJoin;

                break;
            }

            // Later stages are inserted at index 0, so the list shows the newest first. With
            // cleared stage number 2 and stages 1 to 5, stages 1 and 2 are added as cleared and 3
            // as not cleared, then the loop stops, showing 3, 2, 1.
            var item2 = (UISpecialScenarioStageItem)scrStageList.CreateItem(this.prefabSpecialScenarioStageItem, 0);
            item2.SetData(_SelectSpecialStageOpenID, stage, (clear_stage_tb.m_StageNumber >= stage_tb.m_StageNumber));
            item2._EventJoin = EventJoin;

            if (clear_stage_tb.m_StageNumber + 1 == stage_tb.m_StageNumber)
                break;
        }

        if (scrStageList.slider)
            scrStageList.slider.Hide(scrStageList.UnviewableArea <= 0f);

        scrStageList.UpdateCamera();
    }

    private void EventJoin( UISpecialScenarioStageItem item )
    {
        // Opens the info window with the stage's open ID, its data and whether it was marked
        // cleared.
        wndInfo.Show( item._OpenID, item._Data, item._IsClear );
    }

    public class IndexComparer : System.Collections.Generic.IComparer<WebSpecialScenarioData.WebSpecialStageData>
    {
        public int Compare(WebSpecialScenarioData.WebSpecialStageData x, WebSpecialScenarioData.WebSpecialStageData y)
        {
            // Stages missing from the table sort after those found, and the rest are ordered by
            // stage number, ascending.
            SpecialScenarioStageTableRow xTb = TableManager._SPECIAL_SCENARIO.GetRow(x._StageID);
            SpecialScenarioStageTableRow yTb = TableManager._SPECIAL_SCENARIO.GetRow(y._StageID);
            if (xTb == null && yTb == null)
                return 0;

            if (xTb == null)
                return 1;
            else if (yTb == null)
                return -1;

            if (xTb.m_StageNumber == yTb.m_StageNumber)
                return 0;
            
            return xTb.m_StageNumber.CompareTo(yTb.m_StageNumber);
        }
    }

    //-------------------------------------------------------
    void CreateGiftIcon()
    {
        if ( m_GiftIcon == null )
        {
            // Parented to imgGiftSlot so it moves with the slot, and sized 60 by 60 once.
            GameObject obj = Instantiate(prefabGiftIcon) as GameObject;
            obj.transform.parent        = imgGiftSlot.transform;
            obj.transform.localPosition = new Vector3( 0.0f, 0.0f, -1.0f );
            obj.transform.localRotation = Quaternion.identity;

            m_GiftIcon = obj.GetComponent<UIStateToggleBtn>();
            m_GiftIcon.SetSize(60f,60f);
        }
    }

    //-------------------------------------------------------   
    void SetGiftIcon(int presend_id, int count)
    {
        CreateGiftIcon();

        PresentTableRow tbl = TableManager._PRESENT.GetRow(presend_id);
        // An unknown present id leaves the icon showing the previous group's state and count.
        if (tbl == null)
            return;

        m_GiftIcon.SetToggleState(tbl.m_Icon);
        // A count of 3 shows as x3.
        m_GiftIcon.Text = "x"+count;
    }
}
