/*
 * Options popup that binds the BGM and effect volume sliders and the vibration and push toggles to
 * LcAudio, LcUtil.LcVibrate and M2SDK. Show loads the current settings into the controls. The
 * toggle handlers compare the button's state number with the last recorded state, so only real
 * changes are applied. For both toggles, state 0 means on and state 1 means off.
 */
using UnityEngine;

public class UIPopupOption : MonoBehaviour
{
    static UIPopupOption s_this = null;
    public static UIPopupOption instance
    {
        get
        {
            if (null == s_this)
                s_this = FindObjectOfType(typeof(UIPopupOption)) as UIPopupOption;

            if (null == s_this)
            {
                var obj = Resources.Load("Prefabs/UI/Popup/UIPopupOption");

                if (null == obj)
                    return null;

                GameObject go = Instantiate(obj) as GameObject;
                s_this = go.GetComponent<UIPopupOption>();
            }

            return s_this;
        }
    }

    public UIButton      btnReturn;

    public UIStateToggleBtn btnVibarte;
    public UIStateToggleBtn btnPush;

    public UISlider barBGM;
    public UISlider barFX;

    /// <summary>
    /// Last applied toggle states, 0 for on and 1 for off, matching the toggles' state numbers.
    /// </summary>
    private int m_LastVibarteState ;
    private int m_LastPushState;

    void Start()
    {
        btnReturn.SetValueChangedDelegate(EventTabReturn);

        barBGM.SetValueChangedDelegate(EventChangeBGM);
        barFX.SetValueChangedDelegate(EventChangeFX);

        btnVibarte.SetValueChangedDelegate(EventVibrate);

        btnPush.SetValueChangedDelegate(EventPush);
    }

    public void Show()
    {
        gameObject.SetActive(true);

        // Setting both the default and the current value from the stored volume keeps the slider
        // in line with the saved setting.
        barBGM.defaultValue = LcAudio._VolumeBGM;
        barBGM.Value = LcAudio._VolumeBGM;

        barFX.defaultValue = LcAudio._VolumeFX;
        barFX.Value = LcAudio._VolumeFX;

		// Recorded before the toggle is set, so if setting the state raises the change handler,
		// the handler sees no difference and does nothing.
		m_LastVibarteState = (LcUtil.LcVibrate._IsOnVibrate == true) ? 0 : 1;
        btnVibarte.SetToggleState((LcUtil.LcVibrate._IsOnVibrate == true) ? "on" : "off");

		m_LastPushState = (M2SDK._IsEnablePush == true) ? 0 : 1;
        btnPush.SetToggleState((M2SDK._IsEnablePush == true) ? "on" : "off");

        UICardList.Hide();
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }

    void EventChangeBGM(IUIObject obj)
    {
        LcAudio._VolumeBGM = barBGM.Value;
    }

    void EventChangeFX(IUIObject obj)
    {
        LcAudio._VolumeFX = barFX.Value;
    }

    void EventVibrate(IUIObject obj)
    {
        // Ignores events that report the state already applied.
        if( m_LastVibarteState == btnVibarte.StateNum )
			return ;

        m_LastVibarteState = btnVibarte.StateNum;
        LcUtil.LcVibrate._IsOnVibrate = (btnVibarte.StateNum == 0) ? true : false;
        // Plays a vibration right after the setting changes.
        LcUtil.LcVibrate.Play();
    }

    void EventPush(IUIObject obj)
    {
        if (m_LastPushState == btnPush.StateNum)
            return;

        m_LastPushState = btnPush.StateNum;
        // State 0 enables push notifications and state 1 disables them.
        M2SDK.EnablePush( (btnPush.StateNum == 0) ? true : false);
    }

    void EventTabReturn(IUIObject obj)
    {
        M2Sound.PlayButtonFail();
        Hide();
    }
}
