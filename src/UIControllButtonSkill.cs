using UnityEngine;

/// <summary>
/// Hero skill button with its cool-time bar, ready frame and ready particle.
/// </summary>
public class UIControllButtonSkill : UIControllButton
{
	public UIButton btnFrame;
	public UIProgressBar barCoolTime;
	public ParticleSystem efReady;

	/// <summary>
	/// 1 while the button shows disabled, 0 otherwise.
	/// </summary>
	public int _StateNum
	{
		get { return (controlState == CONTROL_STATE.DISABLED) ? 1 : 0; }
	}

	public void HideParticle(bool tf)
	{
		if (efReady)
			efReady.gameObject.SetActive(!tf);
	}
}
