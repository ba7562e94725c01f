/*
 * Plays a timed card reveal. Show resets the touch layer, title and card slot, stores the card and
 * starts the background particles, then starts a two-step coroutine chain. One second later the
 * main particles and animations start, and 1.2 seconds after that the card, title and touch layer
 * appear with a voice clip. Releasing the mouse while the touch layer is active hides the whole
 * effect and opens the card viewer for the stored card.
 */
using UnityEngine;
using System.Collections;

public class DirectionCardArousal : MonoBehaviour
{
	public UICardSlot mainSlot;
	public UIButton imgTitle;

	public GameObject objTouchScreen;
	public GameObject objBackGround;
	public GameObject objMainParticle;

  public UIButton blockfront;
	
	ParticleSystem[] psBackground;
	ParticleSystem[] psMainParticle;

  Animation[] aniMain;
	
	void Awake()
	{
		psBackground = objBackGround.GetComponentsInChildren<ParticleSystem>();
		psMainParticle = objMainParticle.GetComponentsInChildren<ParticleSystem>();
    aniMain = objMainParticle.GetComponentsInChildren<Animation>();
		// The slot is set up once, before any Show call, so later Show and Hide calls on it act on
		// a ready slot.
		mainSlot.Init(0, new Vector2(200f, 280f), false);
		transform.localPosition = Vector3.zero;
	}

	void Update()
	{
		// The touch layer is switched on only at the end of ShowCard, so clicks during the reveal
		// are ignored.
		if (objTouchScreen.activeSelf && Input.GetMouseButtonUp(0))
		{
			Hide();
			// m_Card is not cleared by Hide, so the viewer still gets the card that was shown.
			UICardViewer.Show(m_Card, false);
		}
	}

	public void Hide()
	{
		foreach (ParticleSystem ps in psBackground)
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
		gameObject.SetActive(false);
	}

	WebCardData m_Card;

	public void Show(WebCardData result)
	{
		gameObject.SetActive(true);
		objTouchScreen.SetActive(false);
		imgTitle.gameObject.SetActive(false);

		mainSlot.Hide();
    m_Card = result;
    // Animations are stopped here so that ShowParticle's Stop and Play restart them from the
    // beginning.
    foreach (Animation ani in aniMain)
    {
      ani.Stop();
    }
		foreach (ParticleSystem ps in psBackground)
		{
			if (ps)
			{
				ps.Play();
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
    blockfront.Hide(true);

		StartCoroutine(ShowParticle());
	}

	IEnumerator ShowParticle()
	{
		yield return new WaitForSeconds(1.0f);
		
		foreach (ParticleSystem ps in psMainParticle)
		{
			if (ps)
			{
				ps.Play();
			}
		}
    foreach (Animation ani in aniMain)
    {
      ani.Stop();
      ani.Play();
    }
		StartCoroutine(ShowCard());
	}

	IEnumerator ShowCard()
	{
		yield return new WaitForSeconds(1.2f);
		
		mainSlot.Show(m_Card);
		objTouchScreen.SetActive(true);
		imgTitle.gameObject.SetActive(true);
		
		M2Sound.Play("FX_VOICE_97");
	}
}
