/*
 * Lists the stages of one scenario group and opens the stage info window for a chosen entry. Show
 * sets the group title and then takes one of two paths. During the scenario-start tutorial it
 * lists the tutorial's first stage and points at it. Otherwise it builds the list from the group's
 * slash-separated stage ids. Closing is blocked during the tutorial; otherwise it fires the static
 * _EventClose and then hides the window.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class UIWindowScenarioStageList : MonoBehaviour {
    public UIButton btnClose;
    public UIDynamicText txtTitle;

    public UIDynamicText txtClearTitle;
    public UIScrollList scrList;
    public GameObject prefabScenarioListItem;

    public UIWindowScenarioInfo wndInfo;

    protected bool m_bIsTutorial = false;

    public static System.Action _EventClose;
    #region UNITY
    void Start()
    {
        txtClearTitle.Text =  M2String.To ("TXT_SCENARIO_STAGE_LIST_TITLE");
        btnClose.SetValueChangedDelegate(EventClose);
    }
    #endregion UNITY

    #region PUBLIC METHODS
    public void Show( ScenarioGroupTableRow tb )
    {
        if( tb == null ){
            Debug.Log( "BattleStageGroupTableRow == null" );
            return;
        }

        this.gameObject.SetActive(true);

        txtTitle.Text = M2String.To( tb.m_StageGroupName );

        m_bIsTutorial = this.CheckTutorial();
        if (m_bIsTutorial == false)
        {
            SetList( tb.m_StageList );
        }
    }

    // Hide
    public void Hide()
    {
        this.gameObject.SetActive(false);
    }

    public bool _IsHidden
    {
        get
        {
            return !this.gameObject.activeSelf;
        }
    }
    #endregion
    #region PRIVATE METHODS
    private void EventClose(IUIObject obj)
    {
		if( m_bIsTutorial ) return;

        if (_EventClose != null)
        {
            _EventClose();
        }

        Hide();
    }

    public class ScenarioComparer : IComparer<ScenarioStageTableRow>
    {
        public int Compare(ScenarioStageTableRow a, ScenarioStageTableRow b)
        {
            // Null rows sort after all others, and non-null rows sort by m_OpenRule in descending
            // order, so 1,3,2 becomes 3,2,1.
            if (a == null || b == null) return (a == null ? 1 : 0) - (b == null ? 1 : 0);
            return b.m_OpenRule.CompareTo(a.m_OpenRule);
        }
    }

    private void SetList( string list )
    {
        scrList.ClearList(true);

        ScenarioStageTableRow SsTableRow = TableManager._SCENARIO_STAGE.GetRow(M2Web_Scenario._ClearStageIndex);
        List<ScenarioStageTableRow> _listTemp = new List<ScenarioStageTableRow>();
		// Ids that fail int parsing are skipped. Ids with no table row still add a null, which the
		// loop below skips.
		string[] idlist = list.Split('/');
		foreach( string s in idlist ){
			int id=0;
			if( int.TryParse( s , out id ) ){
				_listTemp.Add( TableManager._SCENARIO_STAGE.GetRow( id ) );				
			}
		}
        _listTemp.Sort(new ScenarioComparer());

        // Without a row for the last cleared stage, the list is rebuilt from the tutorial's
        // first-scenario value instead.
        if (SsTableRow == null)
        {
            SetList(TutorialManager._Data.m_Clear_Scenario_1);
        }
        else
        {
            for (int i = 0; i < _listTemp.Count; ++i)
            {
                if (_listTemp[i] == null)
                {
                    continue;
                }

                // Stages at or below the cleared open rule are appended as CLEAR in descending
                // order. The stage exactly one step past it is inserted at the top as NEW, and
                // later stages are left out. For example, cleared rule 3 with rules 5,4,3,2,1
                // gives 4 (NEW), 3, 2, 1.
                if (SsTableRow.m_OpenRule >= _listTemp[i].m_OpenRule)
                {
                    UIScenarioListItem item = (UIScenarioListItem)scrList.CreateItem(prefabScenarioListItem);
                    item.SetData(_listTemp[i].m_UniqueIndex, UIScenarioListItem.eState.CLEAR);
                    item._EventJoin = EventJoin;
                }
                else if (SsTableRow.m_OpenRule + 1 == _listTemp[i].m_OpenRule)
                {
                    UIScenarioListItem item = (UIScenarioListItem)scrList.CreateItem(prefabScenarioListItem, 0);
                    item.SetData(_listTemp[i].m_UniqueIndex, UIScenarioListItem.eState.NEW);
                    item._EventJoin = EventJoin;
                }
            }
        }

        // 슬라이드 바가 필요없을때는 hide
        if (scrList.slider)
        {
            // The slider is hidden when nothing lies outside the view.
            scrList.slider.Hide((0.0f >= scrList.UnviewableArea));
        }

        scrList.UpdateCamera();
    }

    /// <summary>
    /// Lists a single stage as NEW, without the slider and camera update that the string overload
    /// does.
    /// </summary>
    private void SetList(int stageid)
    {
        scrList.ClearList(true);

        UIScenarioListItem item = (UIScenarioListItem)scrList.CreateItem(prefabScenarioListItem);
        item.SetData(stageid, UIScenarioListItem.eState.NEW);
        item._EventJoin = EventJoin;
    }

    private void EventJoin( ScenarioStageTableRow tb )
    {
        wndInfo.Show( tb );
    }

    private bool CheckTutorial()
    {
        if( TutorialManager.IsTutorial(TutorialManager.eTutorial.S2_BEGIN_SCENARIO) ){
            SetList( TutorialManager._Data.m_Clear_Scenario_1 );

            // The pointer is shown only if the tutorial list produced an item.
            if( this.scrList.Count>0 )
                UITutorialPoint.instance.Show( this.scrList.GetItem(0).transform , M2String.To("TXT_TUTORIAL_SCENARIO_SELECT_STAGE") , false );

            return true;
        }
        return false;
    }
    #endregion
}
