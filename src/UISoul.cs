/*
 * Each frame compares the player deck's soul value with the last one seen. On a change it redraws
 * the "current/max" text and bar, and on a drop it plays a usage animation.
 */
using UnityEngine;
using System.Text;

public class UISoul : MonoBehaviour
{
	public SpriteText txtSoul;
	public SpriteText txtUse;
	public UIProgressBar barSoul;
	public UIButton btnCharge;

	BaseDeck m_Deck;
	/// <summary>
	/// Starting at -1 forces the first Update to draw, as long as the soul value is not -1.
	/// </summary>
	int m_nLastSoul = -1;

	void Start()
	{
		m_Deck = DEFINE.Find<DeckPlayer>();
		txtUse.Hide(true);
	}

	void Update()
	{
		if (null == m_Deck) return;
		if (m_nLastSoul != m_Deck._Soul)
		{
			// Only a drop triggers the animation. Going from 10 to 7 shows "-3", while the first
			// frame's jump from -1 shows nothing.
			UseAnimation((int)m_Deck._Soul - m_nLastSoul);
			m_nLastSoul = (int)m_Deck._Soul;

			if (m_Deck)
				SetText(m_Deck._Soul, m_Deck._MaxSoul);
		}
	}

	protected void UseAnimation(int val)
	{
		if (val >= 0) return;
		txtUse.Text = val.ToString();
		txtUse.Hide(false);

		if (animation)
			animation.Play();
	}

  void SetText(float sc, float maxsc)
  {
    if (!txtSoul) return;

    var buf = new System.Text.StringBuilder();

    // Both values are truncated to whole numbers for display, while the bar uses the exact ratio.
    buf.Append((int)sc);
    buf.Append("/");
    buf.Append((int)maxsc);
    txtSoul.Text = buf.ToString();

    if (barSoul)
      barSoul.Value = (float)sc / (float)maxsc;
  }
}
