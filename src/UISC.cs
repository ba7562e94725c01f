/*
 * Shows SC as a "current/max" text and a slider, and plays a button sound when the charge button
 * is pressed.
 */
using UnityEngine;

public class UISC : MonoBehaviour
{
	public SpriteText txtSC;
	public UISlider barSC;
	public UIButton btnCharge;

	void Start()
	{
		if (btnCharge)
			btnCharge.SetValueChangedDelegate(EventChargeSC);
	}

	void Update()
	{

	}

	void OnEnable()
	{

	}

	void OnDisable()
	{

	}

	void EventChangedSC(int sc)
	{
	}

	void EventChargeSC(IUIObject obj)
	{
		M2Sound.PlayButtonSuc();
	}

	void SetSCText(int sc, int maxsc)
	{
		if (!txtSC) return;

		var buf = new System.Text.StringBuilder();
		buf.Append(sc);
		buf.Append("/");
		buf.Append(maxsc);
		txtSC.Text = buf.ToString();

		// When maxsc is 0 the slider is left as it was, so the division never runs on zero; the
		// text is still updated.
		if (barSC && maxsc != 0)
		{
			float val; barSC.Value = val = (float)sc / (float)maxsc;
			barSC.defaultValue = val;
		}
	}
}
