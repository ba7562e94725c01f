/*
 * Plays the card enchant sequence and shows the stat changes. Show resets bars, slot and
 * particles, fills the before and after stat texts, and starts ShowParticle. ShowParticle
 * schedules the base card, one effect and one experience tick per sacrifice, and the final card
 * reveal, all as delayed coroutines. Ticks move the experience bar, wrap it past full with
 * level-up effects, and flash the glow bar. Once the result card is shown, the touch layer lets a
 * click call Hide, which stops every child particle system and fires the one-shot hide event.
 */
using UnityEngine;
using System;
using System.Collections;
using static M2Web_Card;

public class DirectionCardEnchant : MonoBehaviour
{
	/// <summary>
	/// Spacing between successive sacrifice effects and experience ticks, in seconds.
	/// </summary>
	private const float EFFECT_CREATE_TIME = 0.3f;
	/// <summary>
	/// Delay of the first sacrifice effect, counted from the moment ShowParticle resumes.
	/// </summary>
	private const float EFFECT_START_DELAY = 0.5f;
	
	public UICardSlot mainSlot;
	public UIButton blockFront;
	public UIProgressBar barExp;
	public UIProgressBar barExpGlow;
	
	public GameObject objInfo;
	public GameObject objcardehchant00;
	public GameObject objTouchScreen;
	public SpriteText[] txtPrev;
	public SpriteText[] txtNext;
	
	public GameObject objBackGround;
	public GameObject objMainParticle;
	public GameObject objOutline;
	public GameObject objLevelUp;

	public UIStateToggleBtn[] spriteArrow;
	
	ParticleSystem[] psBackground;
	ParticleSystem[] psMainParticle;
	ParticleSystem[] psLevelUp;
	ParticleSystem[] psOutline;
	
	void Awake()
	{
		transform.localPosition = Vector3.zero;
		psBackground = objBackGround.GetComponentsInChildren<ParticleSystem>();
		psMainParticle = objMainParticle.GetComponentsInChildren<ParticleSystem>();
		psOutline = objOutline.GetComponentsInChildren<ParticleSystem>();
		psLevelUp = objLevelUp.GetComponentsInChildren<ParticleSystem>();

		mainSlot.Init(0, new Vector2(200f, 280f), false);
	}

	void Start()
	{
	}

	void Update()
	{
		if (objTouchScreen.activeSelf && Input.GetMouseButtonUp(0))
		{
			Hide();
		}
	}

	public void Hide()
	{
		var parts = gameObject.GetComponentsInChildren<ParticleSystem>();
		foreach (ParticleSystem p in parts)
		{
			if (p)
			{
				p.Clear();
				p.Stop();
			}
		}
		// The event is static, so handlers added by any caller run on the next Hide of any
		// instance and are then dropped.
		if (_EventHide != null)
		{
			_EventHide();
			_EventHide = null;
		}

		gameObject.SetActive(false);
	}

  private static readonly Color COLOR_UP = new Color(0.5f, 1f, 0.5f);
  private static readonly Color COLOR_NONE = Color.white;
  public static event Action _EventHide;
	public void Show(WebEnchantCard.CResult info)
	{
		gameObject.SetActive(true);
		objTouchScreen.SetActive(false);
		mainSlot.ShowEmpty();
		barExp.gameObject.SetActive(false);
		barExpGlow.gameObject.SetActive(false);
		// Both bars start at the starting experience ratio; ShowExp adds to barExp's current value
		// from here.
		barExp.Value = info._StartExpPer;
		barExpGlow.Value = info._StartExpPer;
		objInfo.SetActive(false);
		
		foreach (ParticleSystem ps in psBackground)
		{
			if (ps)
			{
				ps.Play();
			}
		}
		foreach (ParticleSystem ps in psLevelUp)
		{
			if (ps)
			{
				ps.Clear();
				ps.Stop();
			}
		}
		foreach (ParticleSystem ps in psMainParticle)
		{
			if (ps)
			{
				ps.Clear();
				ps.Stop();
			}
		}
		foreach (ParticleSystem ps in psOutline)
		{
			if (ps)
			{
				ps.Clear();
				ps.Stop();
			}
		}

	  // The texts are filled right away, even though objInfo stays hidden until ShowCard turns it
	  // on.
	  SetText(info._StartIndex, info._Result._TableIndex);

		StartCoroutine(ShowParticle(info));
    blockFront.Hide(true);
	}

	IEnumerator ShowParticle(WebEnchantCard.CResult info)
	{
		yield return new WaitForSeconds(1.0f);

    foreach (ParticleSystem ps in psMainParticle)
    {
      if (ps)
      {
        ps.Play();
      }
    }
    // ShowBase shows the starting card 0.4 seconds later and also reveals both bars.
    StartCoroutine(ShowBase(info._StartIndex));

		for (int i = 0; i < info._SacrificeCount; ++i)
		{
      // Example with 3 sacrifices: effects fire 0.5, 0.8 and 1.1 seconds after this point, and
      // experience ticks 0.95 seconds after each effect, at 1.45, 1.75 and 2.05.
      StartCoroutine(ShowEffect(i * EFFECT_CREATE_TIME + EFFECT_START_DELAY));
			// Each tick adds an equal share of the total gain, level-ups included. With UpCount 1,
			// start 0.4 and end 0.7, the gain is 1.3 and each of 3 ticks adds about 0.433. With
			// zero sacrifices the loop body never runs, so the division never happens.
			StartCoroutine(ShowExp(0.95f + i * EFFECT_CREATE_TIME + EFFECT_START_DELAY, (info._UpCount + info._EndExpPer - info._StartExpPer) / info._SacrificeCount));
		}
		// For n sacrifices this is 1.2 + 0.3n, which is 0.05 seconds after the last tick. With 3
		// sacrifices it is 2.1 seconds.
		float fProgressTime = 0.7f + (info._SacrificeCount * EFFECT_CREATE_TIME + EFFECT_START_DELAY);
		StartCoroutine(ShowCard(fProgressTime, info));
    // The glow bar stays hidden until the first tick briefly shows it.
    barExpGlow.Hide(true);
	}

  IEnumerator ShowBase(int index)
  {
    yield return new WaitForSeconds(0.4f);
    mainSlot.Show(index, false);

    foreach (ParticleSystem ps in psOutline)
    {
      if (ps)
      {
        ps.Play();
      }
    }
    barExp.gameObject.SetActive(true);
    barExpGlow.gameObject.SetActive(true);
  }

	IEnumerator ShowCard(float f, WebEnchantCard.CResult info)
	{
		yield return new WaitForSeconds(f);

    mainSlot.Show(info._Result);

		objTouchScreen.SetActive(true);
		objInfo.SetActive(true);
		// Uses the legacy animation component on objInfo to play its entrance.
		objInfo.animation.Play();
		M2Sound.Play("FX_VOICE_96");
    StartCoroutine(UpdateArrow());
	}

	IEnumerator ShowEffect(float f)
	{
		yield return new WaitForSeconds(f);

		if (mainSlot)
		{
			// A fresh copy of the effect is made per sacrifice under the card slot and is
			// destroyed after 3 seconds.
			GameObject obj = (GameObject)Instantiate(objcardehchant00);
			obj.transform.parent = mainSlot.transform;
			obj.transform.localPosition = Vector3.zero;
			obj.transform.localRotation = Quaternion.identity;
			Destroy(obj, 3.0f);
		}
	}

	IEnumerator ShowExp(float f, float value)
	{
		yield return new WaitForSeconds(f);
    float exp = barExp.Value;
		exp += value;
    M2Sound.Play("Fx_UI16_AbsorbCD");
    // Past full, only the fractional part is kept and the glow bar is pinned full. For example
    // 0.833 + 0.433 = 1.267 becomes 0.267. A value of exactly 1 does not wrap.
    if (exp > 1f)
		{
			exp -= (int)exp;
      barExpGlow.Value = 1f;
			foreach (ParticleSystem ps in psLevelUp)
			{
				if (ps)
				{
					ps.Clear();
					ps.Stop();
					// Clear and Stop before Play restart the level-up burst even if the previous
					// one is still running.
					ps.Play();
				}
			}
			M2Sound.Play("Fx_UI07_SpecUp");
		}
    else barExpGlow.Value = exp;
    barExp.Value = exp;
    barExpGlow.Hide(false);
    // The glow bar shows the new value for 0.1 seconds per tick, then HideExpGlow hides it again.
    StartCoroutine(HideExpGlow());
	}

  IEnumerator HideExpGlow()
  {
    yield return new WaitForSeconds(0.1f);
    barExpGlow.Hide(true);
  }

  /// <summary>
  /// Toggles every arrow every 0.1 seconds and reschedules itself, so it keeps blinking until the
  /// GameObject is deactivated and Unity stops its coroutines.
  /// </summary>
  IEnumerator UpdateArrow()
  {
    yield return new WaitForSeconds(0.1f);
    foreach (UIStateToggleBtn table in spriteArrow)
    {
      table.ToggleState();
    }
    StartCoroutine(UpdateArrow());
  }

	
  /// <summary>
  /// Fills up to five rows in this order: enchant, max HP, power, SC, cool time. A row is skipped
  /// when either text array is too short. If either table row is missing, no text changes.
  /// </summary>
  void SetText(int prev, int next)
  {
    CardTableRow prevTable = TableManager._CARD.GetRow(prev);
    CardTableRow nextTable = TableManager._CARD.GetRow(next);
    if (prevTable == null || nextTable == null) return;
    DataTableRow prevData = DataManager.Sum(prevTable);
    DataTableRow nextData = DataManager.Sum(nextTable);
    
    int descIndex = 0;
    if (txtPrev.Length > descIndex && txtNext.Length > descIndex)
    {
      txtPrev[descIndex].Text = prevTable.m_Enchant.ToString();
      txtNext[descIndex].Text = nextTable.m_Enchant.ToString();
      // For these first three rows a larger next value is shown in green.
      txtNext[descIndex].Color = prevTable.m_Enchant < nextTable.m_Enchant ? COLOR_UP : COLOR_NONE;
    }
    descIndex++;
    if (txtPrev.Length > descIndex && txtNext.Length > descIndex)
    {
      txtPrev[descIndex].Text = prevData.m_MaxHP.ToString();
      txtNext[descIndex].Text = nextData.m_MaxHP.ToString();
      txtNext[descIndex].Color = prevData.m_MaxHP < nextData.m_MaxHP ? COLOR_UP : COLOR_NONE;
    }
    descIndex++;
    if (txtPrev.Length > descIndex && txtNext.Length > descIndex)
    {
      txtPrev[descIndex].Text = prevData.m_Power.ToString();
      txtNext[descIndex].Text = nextData.m_Power.ToString();
      txtNext[descIndex].Color = prevData.m_Power < nextData.m_Power ? COLOR_UP : COLOR_NONE;
    }
    descIndex++;
    if (txtPrev.Length > descIndex && txtNext.Length > descIndex)
    {
      txtPrev[descIndex].Text = prevTable.m_SC.ToString();
      txtNext[descIndex].Text = nextTable.m_SC.ToString();
      // For SC and cool time the comparison is reversed: a smaller next value counts as the
      // improvement and is shown in green.
      txtNext[descIndex].Color = prevTable.m_SC > nextTable.m_SC ? COLOR_UP : COLOR_NONE;
    }
    descIndex++;
    if (txtPrev.Length > descIndex && txtNext.Length > descIndex)
    {
      txtPrev[descIndex].Text = prevTable.m_CoolTime.ToString();
      txtNext[descIndex].Text = nextTable.m_CoolTime.ToString();
      txtNext[descIndex].Color = prevTable.m_CoolTime > nextTable.m_CoolTime ? COLOR_UP : COLOR_NONE;
    }
  }
}
