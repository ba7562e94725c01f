/*
 * Shows the remaining cooldown as whole seconds and hides the counter and its background when the
 * time is zero. The text changes only when the truncated value changes, e.g. 2.7 and 2.1 both show
 * 2. Each change to 3 or less plays a scale pulse from 2.2 down to 1 over 0.2 seconds.
 */
using UnityEngine;

public class UICardCoolTime : MonoBehaviour
{
    public SpriteText txtCoolTime;
    public UIButton imgBG;

    int m_nFrameTime;

    public void SetTime(float time)
    {
        // Zero hides the counter only while the text is visible.
        if (time == 0f && !txtCoolTime.IsHidden())
        { Hide(true); }
        else
        {
            int curFrameTime = (int)time;
            if (m_nFrameTime != curFrameTime)
            {
                m_nFrameTime = curFrameTime;
                txtCoolTime.Text = m_nFrameTime.ToString();
                if(m_nFrameTime <= 3 )
                {
                    AnimateScale.Do(txtCoolTime.gameObject, EZAnimation.ANIM_MODE.FromTo
                        , new Vector3(2.2f, 2.2f, 2.2f), Vector3.one
                        , EZAnimation.GetInterpolator(EZAnimation.EASING_TYPE.EaseOutBack)
                        , 0.2f// cast to second.
                        , 0f, null, null);
                }
            }
        }
    }

    public void Hide(bool tf)
    {
        txtCoolTime.Hide(tf);
        imgBG.Hide(tf);
    }
}
