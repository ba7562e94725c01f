using UnityEngine;

/// <summary>
/// Press-and-hold hero control: a press raises _EventButtonDown and the finger lifting raises
/// _EventButtonUp, besides the kit's own tap delegate.
/// </summary>
public class UIControllButton : UIButton
{
	public EZValueChangedDelegate _EventButtonDown;
	public System.Action _EventButtonUp;

	public void EnableButton(bool tf)
	{
		SetControlState(tf ? CONTROL_STATE.NORMAL : CONTROL_STATE.DISABLED);
	}

	/// <summary>
	/// A press needs an enabled button. The release is raised even when the button was disabled
	/// meanwhile (the hero controller disables the direction being held), so a hold always ends.
	/// </summary>
	public override void OnInput(ref POINTER_INFO ptr)
	{
		base.OnInput(ref ptr);

		if (ptr.evt == POINTER_INFO.INPUT_EVENT.PRESS)
		{
			if (controlIsEnabled && _EventButtonDown != null)
				_EventButtonDown(this);
		}
		else if (ptr.evt == POINTER_INFO.INPUT_EVENT.TAP_UP)
		{
			if (_EventButtonUp != null)
				_EventButtonUp();
		}
	}
}
