using UnityEngine;

public class UIWaveBar : MonoBehaviour
{
    public UISlider sldWave = null;

    // Use this for initialization
    void Start()
    {
        // The knob is disabled so the wave slider can only be read, not dragged.
        UIScrollKnob knob = sldWave.GetKnob();
        if (knob)
            knob.SetControlState(UIButton.CONTROL_STATE.DISABLED);
    }

    // Update is called once per frame
    void Update()
    {

    }

    public void SetValue(int wave, int max)
    {
        // A zero wave or max leaves the slider unchanged, which also avoids dividing by zero.
        if (wave == 0 || max == 0)
            return;

        sldWave.Value = wave * 1.0f / max;
    }
}
