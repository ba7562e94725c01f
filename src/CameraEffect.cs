/*
 * Exposes the last awakened component through a static instance, so callers can fire a vibration
 * plus a camera animation, either once or looped for a set time.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// render top에 붙는 스크립트
/// </summary>
[RequireComponent(typeof(Animation))]
public class CameraEffect : MonoBehaviour 
{
	public static CameraEffect instance;
	
	private void Awake()
	{
		instance = this;
	}
	
	public void Play(float fTime)
	{
		LcUtil.LcVibrate.Play();
		
		if(-1 == fTime)
		{
			animation.Play("ef_camera_once");
		}
		else
		{
			animation.Play("ef_camera_loop");
			StartCoroutine(StopAnimation(fTime));
		}
	}
	
	private IEnumerator StopAnimation(float t)
	{
		yield return new WaitForSeconds(t);
		animation.Stop();
	}
}
