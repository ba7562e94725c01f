/*
 * Plays a card refine sequence in which the two input cards appear and then the resulting card
 * replaces them. A tap closes the sequence and opens the card viewer on the result. Show resets
 * the view and stores the result in m_Card; ShowParticle waits 1 second and shows the inputs, and
 * ShowCard waits 8 more seconds before showing the result and enabling objTouchScreen. Update
 * reacts to a released mouse button only while objTouchScreen is active, so taps during the 9
 * seconds of animation are ignored.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DirectionCardRefine : MonoBehaviour
{
	public UICardSlot prevSlot;
	public UICardSlot sacrSlot;
	public UICardSlot nextSlot;
	public UIButton imgTitle;
	public GameObject objTouchScreen;
	public GameObject objBackGround;
	public GameObject objMainParticle;
	ParticleSystem[] psBackground;
	ParticleSystem[] psMainParticle;
	WebCardData m_Card;
	void Awake()
	{
		psBackground = objBackGround.GetComponentsInChildren<ParticleSystem>();
		psMainParticle = objMainParticle.GetComponentsInChildren<ParticleSystem>();
		prevSlot.Init(0, new Vector2(200f, 280f));
		sacrSlot.Init(0, new Vector2(200f, 280f));
		nextSlot.Init(0, new Vector2(200f, 280f));
		transform.localPosition = Vector3.zero;
	}

	void EventOK(IUIObject obj)
	{
		Hide();
		UICardViewer.Show(m_Card, false);
	}

	// Update is called once per frame
	void Update()
	{
		// Input is polled here rather than through a button, so any release of the primary mouse
		// button closes the view once the result is shown.
		if (objTouchScreen.activeSelf)
		{
			if (Input.GetMouseButtonUp(0))
			{
				Hide();
				UICardViewer.Show(m_Card, false);
			}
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

	public void Show(int prev, int sacr, WebCardData result)
	{
		gameObject.SetActive(true);
		imgTitle.gameObject.SetActive(false);
		objTouchScreen.SetActive(false);
		prevSlot.Hide();
		sacrSlot.Hide();
		nextSlot.Hide();
		m_Card = result;
		foreach (ParticleSystem ps in psBackground)
		{
			if (ps)
			{
				ps.Play();
			}
		}
		// Main particles are cleared here and only started after the 1 second delay.
		foreach (ParticleSystem ps in psMainParticle)
		{
			if (ps)
			{
				ps.Clear();
				ps.Stop();
			}
		}

		StartCoroutine(ShowParticle(prev, sacr));
	}
	IEnumerator ShowParticle(int prev, int sacr)
	{
		yield return new WaitForSeconds(1f);
		foreach (ParticleSystem ps in psMainParticle)
		{
			if (ps)
			{
				ps.Play();
			}
		}

		prevSlot.Show(prev, false);
		sacrSlot.Show(sacr, false);
		StartCoroutine(ShowCard());
	}
	IEnumerator ShowCard()
	{
		yield return new WaitForSeconds(8f);
		nextSlot.Show(m_Card);
		prevSlot.Hide();
		sacrSlot.Hide();
		imgTitle.gameObject.SetActive(true);
		objTouchScreen.SetActive(true);
		M2Sound.Play("FX_VOICE_98");

	}
}
