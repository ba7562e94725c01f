/*
 * Loads scene index 0 when an animation event calls EventAnimationEnd.
 */
using UnityEngine;

public class MainLoopCI : MonoBehaviour
{
	void Start ()
	{
	
	}
	
	void Update ()
	{
	
	}

	void EventAnimationEnd()
	{
		Application.LoadLevel(0);
	}
}
