/*
 * Shows the world map with one button per scenario area and opens the stage list window for the
 * area tapped. Area buttons are numbered on awake and animate in on each bring-in. They report
 * taps to EventTabGroup, which focuses the map on that area. When the stage list window raises its
 * close event, the map is reset to area -1.
 */
using UnityEngine;

public class ScreenScenario : UIScreen
{
	public UIWorldmap uiMap;
    public UIQuickButtons QuickButtons;
    public UIScenarioAreaButton[] btnArea;
    public UIButton btnReturn;
    public UIWindowScenarioStageList wndStageList;
	public UIWindowScenarioInfo wndInfo;

    public static string _Name
    {
        get
        {
            return typeof(ScreenScenario).ToString();
        }
    }

    //--------------------------------------------------------------------
    public override string ScreenName()
    {
        return _Name;
    }

    //-------------------------------------------------------     
    protected override void OnAwake()
    {
		uiMap.Hide(true);
		
        for (int i = 0; i < btnArea.Length; ++i)
        {
            // Areas are numbered from 1, so button 0 gets area 1.
            btnArea[i].SetData(i + 1);
            btnArea[i]._EventTab = EventTabGroup;
        }

        btnReturn.SetValueChangedDelegate(EventReturn);
    }

    //-------------------------------------------------------     
    protected override void OnBringIn()
    {
        QuickButtons.BringIn();

		uiMap.SetTitle(M2String.To("TXT_WORLD_TITLE_1"));
		uiMap.Show();
		uiMap.SetColor(Color.white);
		uiMap.SetArea(-1);

        for (int i = 0; i < btnArea.Length; ++i)
        {
            // Starts are staggered from a 0.5 s base plus 0.2 s per index, so buttons 0, 1 and 2
            // start after 0.5, 0.7 and 0.9 seconds.
            btnArea[i].StartAnimation(0.5f + i * 0.2f);
        }

        wndStageList.Hide();
        wndInfo.Hide();
        
        CheckTutorial();
    }
    //-------------------------------------------------------     
    protected override void OnDismiss()
    {
	    uiMap.Hide(true);
	    
        QuickButtons.Dissmiss();

        if( UITutorialPoint._IsSafeShow )
            UITutorialPoint.instance.Hide(true);
    }

    //-------------------------------------------------------
    void OnEnable()
    {
        // _EventClose is static, so the handler is added on enable and removed on disable to keep
        // a disabled screen from reacting.
        UIWindowScenarioStageList._EventClose += EventStageListClose;
    }
    //-------------------------------------------------------
    void OnDisable()
    {
        UIWindowScenarioStageList._EventClose -= EventStageListClose;
    }

    //-------------------------------------------------------
    // 버튼 이벤트 
    //-------------------------------------------------------
    void EventReturn(IUIObject obj)
    {
        M2Sound.PlayButtonFail();
        ScreenManager.ScreenBringIn(ScreenTown._Name);
    }

    void EventTabGroup(ScenarioGroupTableRow tb)
    {
        if (tb == null)
            return;

        // Taps are ignored while the stage list is open, so only one area's list is shown at a
        // time.
        if (!wndStageList._IsHidden)
            return;

		uiMap.SetArea(tb.m_UIArea);
        wndStageList.Show(tb);
    }

    void EventStageListClose()
    {
    	uiMap.SetArea(-1);
    }
    
    //--------------------------------------------------------------------
    // Tutorial
    void CheckTutorial()
    {
        if( TutorialManager.IsTutorial(TutorialManager.eTutorial.S2_BEGIN_SCENARIO) )
        {
            // Points at a fixed screen position while the scenario tutorial step is active.
            UITutorialPoint.instance.Show( new Vector3( 380f, -180f ), M2String.To("TXT_TUTORIAL_SCENARIO_AREA_1"), false );
        }
    }

}
