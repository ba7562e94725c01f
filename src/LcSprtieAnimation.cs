/*
 * Plays a sprite-sheet animation on this object's renderer by shifting the material's texture
 * offset one cell at a time. Start shrinks the texture scale to a single cell. Update counts down
 * AnimationSpeed seconds between frames and calls SetFrameOffset. After the last frame, OnEndFrame
 * either keeps looping or stops play, and in both cases it notifies the callback set by SetEvent.
 */
using UnityEngine;

public class LcSprtieAnimation : MonoBehaviour
{
	public string resourcePath {
		get;
		set;
	}
	
	public int XCount = 1;
	public int YCount = 1;
	public int MaxFrame =1;
	//x count y count 가로 세로 이미지 수
	//max frame 이미지 수
	public float AnimationSpeed = 0.01f;
	public bool LoopAnimation = true;

	public bool UseDeltaTime = true;
	//true Time.deltaTime   slow 현상 있을수도 있음
	//false Time.realtimeSinceStartup
	
	private bool m_bPlay;
	
	private float m_fDealtime; 
	private float XScale;
	private float YScale;
	private int m_nFrame;
	private int m_nLoopCount;
	private float m_fLastTime;
	
	
	public delegate void DelegateEndFrame(LcSprtieAnimation me);//플레이끝났을때 호출할 함수
	private DelegateEndFrame m_event;

	

	void Start ()
    {
		m_fDealtime = 0f;
		Vector3 scale = Vector3.zero;
		// With XCount 4 and YCount 2, each cell covers 0.25 by 0.5 of the texture.
		scale.x = XScale = 1f/XCount;
		scale.y = YScale = 1f/YCount;
		renderer.material.mainTextureScale = scale;
		renderer.material.mainTextureOffset = Vector2.zero;
		m_nFrame = 0;
		m_bPlay = true;
		m_nLoopCount = 0;
		m_fLastTime = Time.realtimeSinceStartup;
	}
	
	
	void Update ()
	{
		if(!m_bPlay)
			return;
		
		if(m_fDealtime <= 0)
		{
			SetFrameOffset(m_nFrame);
			m_nFrame++;
		
			// Reached right after frame MaxFrame-1 is shown, so a non-looping animation stays on
			// its last frame.
			if(m_nFrame >= MaxFrame)
			{
				m_nFrame = 0;
				OnEndFrame();
			}
			
			m_fDealtime = AnimationSpeed;
		}
		else if(UseDeltaTime)
		{
			m_fDealtime -= Time.deltaTime;
		}
		else
		{
			m_fDealtime -= Time.realtimeSinceStartup - m_fLastTime;
			m_fLastTime = Time.realtimeSinceStartup;
		}
	}
	
	
	private void SetFrameOffset(int frame)
	{
		m_nFrame = frame;
		
		// Cells run left to right, top row first: with XCount 4 and YCount 2, frame 5 gives x 0.25
		// and y 1 - 2*0.5 = 0.
		renderer.material.mainTextureOffset = 
			new Vector2(((int)(m_nFrame%XCount))*XScale, 1 - (int)(m_nFrame/XCount +1)*YScale);
	}
	
	
	
	public void ReStart()
	{
		SetFrameOffset(0);
		m_fDealtime = 0f;
		m_bPlay = true;
		
		m_nLoopCount = 0;
		m_fLastTime = Time.realtimeSinceStartup;
	}
	
	public void SetEvent(DelegateEndFrame e)
	{
		m_event = e;
	}	
	
	private void OnEndFrame()
	{
		m_nLoopCount ++;
		m_bPlay = LoopAnimation;
		
		if(m_event != null)
			m_event(this);
	}

}
