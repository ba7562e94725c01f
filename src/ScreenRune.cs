/*
 * Hosts four rune panels behind tab buttons, with only one panel shown at a time. OnAwake wires
 * each button to a handler that plays a sound, stores the picked tab in m_eState and calls
 * UpdateState. UpdateState marks that button selected, marks the others normal, and shows only the
 * matching panel. Each bring-in starts again on the info tab, and when the panel transition ends
 * the info panel is shown again if that tab is still picked. The return button goes back to the
 * town screen through ScreenManager.
 */
using UnityEngine;

public class ScreenRune : UIScreen
{
	public UIRuneInfo mainRuneInfo;
	public UIRuneMix mainRuneMix;
	public UIRuneShop mainRuneShop;
	public UIRuneEnchant mainRuneEnchant;

    public UIButton btnReturn;
    public UIButton btnRuneInfo;
    public UIButton btnRuneMix;
    public UIButton btnRuneShop;
    public UIButton btnRuneEnchant;
    public UIQuickButtons QuickButtons;

    public static string _Name
    {
        get
        {
            return typeof(ScreenRune).ToString();
        }
    }

    public override string ScreenName()
    {
        return _Name;
    }
    
    //-------------------------------------------------------     
    protected override void OnAwake()
    {
        btnReturn.SetValueChangedDelegate(EventReturn);

        btnRuneInfo.SetValueChangedDelegate(EventRuneInfo);
        btnRuneShop.SetValueChangedDelegate(EventRuneShop);
        btnRuneMix.SetValueChangedDelegate(EventRuneMix);
		btnRuneEnchant.SetValueChangedDelegate(EventRuneEnchant);
    }

    //-------------------------------------------------------
    protected override void OnBringIn()
    {
        QuickButtons.BringIn();

        // Every bring-in resets to the info tab, whatever tab was picked on the last visit.
        m_eState = eButtonState.INFO;
        UpdateState();

        // Registers EventTransitionComplete on the panel's transition, so the info panel and the
        // tutorial check follow the bring-in animation.
        mainPanel.AddTempTransitionDelegate(EventTransitionComplete);
    }
    
    //-------------------------------------------------------
    void EventTransitionComplete(UIPanelBase panel, EZTransition transition)
    {
        // The info panel is shown again after the transition only while the info tab is picked, so
        // a tab picked while the panel was still animating stays the one visible.
        if (m_eState == eButtonState.INFO)
            mainRuneInfo.Show();

        CheckTutorial();
    }

    //-------------------------------------------------------     
    protected override void OnDismiss()
    {
        // Dismisses the quick buttons that OnBringIn brought in, keeping the pair matched.
        QuickButtons.Dissmiss();
    }

    //-------------------------------------------------------
    public enum eButtonState
    {
        INFO,
        SHOP,
        MIX,
        ENCHANT,
    }
    private eButtonState m_eState;

    //-------------------------------------------------------
    void UpdateState()
    {
        // Each case sets all four buttons and all four panels, so the result depends only on
        // m_eState and not on the previous tab. A new tab needs a case here as well as a button, a
        // panel and a handler.
        switch (m_eState)
        {
            case eButtonState.INFO:
                btnRuneInfo.SetControlState(UIButton.CONTROL_STATE.SELECTED);
                btnRuneMix.SetControlState(UIButton.CONTROL_STATE.NORMAL);
                btnRuneShop.SetControlState(UIButton.CONTROL_STATE.NORMAL);
                btnRuneEnchant.SetControlState(UIButton.CONTROL_STATE.NORMAL);

                mainRuneShop.Hide();
                mainRuneMix.Hide();
                mainRuneInfo.Show();
                mainRuneEnchant.Hide();
                break;
            case eButtonState.SHOP:
                btnRuneInfo.SetControlState(UIButton.CONTROL_STATE.NORMAL);
                btnRuneMix.SetControlState(UIButton.CONTROL_STATE.NORMAL);
                btnRuneShop.SetControlState(UIButton.CONTROL_STATE.SELECTED);
                btnRuneEnchant.SetControlState(UIButton.CONTROL_STATE.NORMAL);

                mainRuneMix.Hide();
                mainRuneInfo.Hide();
                mainRuneShop.Show();
                mainRuneEnchant.Hide();
                break;
            case eButtonState.MIX:
                btnRuneInfo.SetControlState(UIButton.CONTROL_STATE.NORMAL);
                btnRuneMix.SetControlState(UIButton.CONTROL_STATE.SELECTED);
                btnRuneShop.SetControlState(UIButton.CONTROL_STATE.NORMAL);
                btnRuneEnchant.SetControlState(UIButton.CONTROL_STATE.NORMAL);

                mainRuneShop.Hide();
                mainRuneInfo.Hide();
                mainRuneMix.Show();
                mainRuneEnchant.Hide();
                break;
            case eButtonState.ENCHANT:
                btnRuneInfo.SetControlState(UIButton.CONTROL_STATE.NORMAL);
                btnRuneMix.SetControlState(UIButton.CONTROL_STATE.NORMAL);
                btnRuneShop.SetControlState(UIButton.CONTROL_STATE.NORMAL);
                btnRuneEnchant.SetControlState(UIButton.CONTROL_STATE.SELECTED);

                mainRuneShop.Hide();
                mainRuneInfo.Hide();
                mainRuneMix.Hide();
                mainRuneEnchant.Show();
                break;
        }
    }

    //-------------------------------------------------------
    void EventRuneInfo(IUIObject obj)
    {
        // The tab handlers differ only in the state they store. Picking the tab already shown
        // replays the sound and reapplies the same states.
        M2Sound.PlayButtonSuc();
        m_eState = eButtonState.INFO;
        UpdateState();
    }
    
    //-------------------------------------------------------
    void EventRuneMix(IUIObject obj)
    {
        M2Sound.PlayButtonSuc();
        m_eState = eButtonState.MIX;
        UpdateState();
    }
    
    //-------------------------------------------------------
    void EventRuneShop(IUIObject obj)
    {
        M2Sound.PlayButtonSuc();
        m_eState = eButtonState.SHOP;
        UpdateState();
    }

    //-------------------------------------------------------
    void EventRuneEnchant(IUIObject obj)
    {
		M2Sound.PlayButtonSuc();
		m_eState = eButtonState.ENCHANT;
		UpdateState();
    }

    //-------------------------------------------------------
    void EventReturn(IUIObject obj)
    {
        // Plays the fail sound. ScreenManager dismisses the screen it last brought in before
        // showing the town.
        M2Sound.PlayButtonFail();

        ScreenManager.ScreenBringIn(ScreenTown._Name);
    }

    //-------------------------------------------------------
    // Tutorial
    void CheckTutorial()
    {

    }


    //-------------------------------------------------------
    void EventTalkEnd()
    {

    }

}
