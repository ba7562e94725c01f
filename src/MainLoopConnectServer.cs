/*
 * Holds message, progress bar and timer fields; its Awake and Update do nothing.
 */
using UnityEngine;

public class MainLoopConnectServer : MonoBehaviour
{
	public SpriteText txtMsg;
	public UIProgressBar barProgress;

	public float m_fElapsedTime = 0;

	void Awake()
	{
	}

	void Update()
	{
	}
}
