using UnityEngine;
using System.Collections;

/// <summary>
/// Scene object that plays the victory/defeat ending clip, then hands control back to the main loop.
/// </summary>
public class GameEndAnimation : MonoBehaviour
{
	public void Play(System.Action onFinished)
	{
		StartCoroutine(CoPlay(onFinished));
	}

	IEnumerator CoPlay(System.Action onFinished)
	{
		animation.Stop();
		animation.Play();

		// At least one frame passes, then the callback waits until the clip has ended.
		do
		{
			yield return null;
		} while (animation.isPlaying);

		if (onFinished != null)
			onFinished();
	}
}
