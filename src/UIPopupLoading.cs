/*
 * Shows a loading overlay with a toggling spinner and a pulsing message, and hides itself once its
 * timer passes the limit given to Show. Other popups call Show before a server request and Hide or
 * SafeHide when the response arrives.
 */
using UnityEngine;

public class UIPopupLoading : MonoBehaviour 
{
	private static UIPopupLoading s_this;
	public UIStateToggleBtn imgSpinner;
	public UIStateToggleBtn imgMsg;
	public UIButton imgBG;
	
	public float m_fElpasedTime;
	private float m_fMaximumTime;
	Color m_CR = Color.white;
	
	public static UIPopupLoading instance
	{
		get
		{
			if (null == s_this)
			{
				s_this = (UIPopupLoading)FindObjectOfType(typeof(UIPopupLoading));
			}
			
			if (null == s_this)
			{	
				Object prefab = Resources.Load("Prefabs/UI/loading/UIPopupLoading");
				
				if (null == prefab)
				{
					return null;
				}
				GameObject go = (GameObject)Instantiate(prefab);
				// Only the copy created from the prefab is kept across scene loads.
				DontDestroyOnLoad(go);
				s_this = go.GetComponent<UIPopupLoading>();
			}
			return s_this;
		}
	}
	
	private void Awake()
	{
		transform.position = Vector3.zero;		
	}
	
	private void Start()
	{
	}
	
	private void Update()
	{
		// Advances by twice the fixed timestep on every frame.
		m_fElpasedTime += Time.fixedDeltaTime * 2f;
		
		if (imgMsg)
		{	
			int i = (int)m_fElpasedTime;
			
			// Alpha rises during even whole values and falls during odd ones, e.g. 2.25 gives 0.25
			// and 3.25 gives 0.75.
			if (i%2 == 0)
			{
				m_CR.a = m_fElpasedTime - i;
			}
			else
			{
				m_CR.a = 1 - (m_fElpasedTime - i);
			}
			
			imgMsg.SetColor(m_CR);
		}
		// Hides itself once the timer exceeds the limit from Show, even if no response has
		// arrived.
		if (m_fElpasedTime > m_fMaximumTime)
		{
			Hide();	
		}
		imgSpinner.ToggleState();
	}
	
	public void Show(float max_time = 30)
	{
		m_fMaximumTime = max_time;
		m_fElpasedTime = 0;
		
		gameObject.SetActive(true);
	}

	public void Hide()
	{
		gameObject.SetActive(false);
	}
	
	public static void SafeHide()
	{
		// Reads the cached field rather than instance, so hiding never loads or creates a loading
		// popup.
		if (null == s_this)
		{
			return;
		}
		
		s_this.Hide();
	}
}
