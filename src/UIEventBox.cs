/*
 * Plays a scripted dialogue. Show pauses the game, loads the event rows of a group and shows the
 * first line, and each mouse release then takes the next row off the front of the list. A row sets
 * the speaker name, background music, two portraits and a delayed voice, and OnGUI draws its text
 * from play_row. Rows with empty or "0" text are skipped. When the list runs out, the close
 * callback runs once and the box hides and unpauses.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class UIEventBox : MonoBehaviour
{
	public UIDynamicText	txtName;
	public UIButton btnNext;
	public UIButton imgComma;
	public Camera	playCamera;
	public Transform trPortraitPos;
	public GameObject objUIPortrait;
	
	protected UIPortrait	PortraitLeft;
	protected UIPortrait	PortraitRight;
	
	public System.Action		_EventTalkEnd;
	
	// Singleton instance
	private static UIEventBox s_this = null;
	public static UIEventBox instance
	{
		get
		{
			
			if (null == s_this)
				s_this = FindObjectOfType(typeof(UIEventBox)) as UIEventBox;
			if ( null == s_this )
				Instantiate(Resources.Load("Prefabs/UI/Window/UIEventBox"));
			return s_this;
		}
	}

	/// <summary>
	/// Portraits are 330 square and placed 240 to the left and right of the centre and 77 up.
	/// </summary>
	private static readonly Vector3	PORTRAIT_SIZE 			= new Vector3(330f, 330f);
	private static readonly Vector3	PORTRAIT_OFFSET 		= new Vector3(240f, 77f);
	protected List<EventTableRow>		m_PlayEventList			= new List<EventTableRow>();
	
	public static void Show(int idx, bool oncam = false, System.Action closeeve = null)
	{
		instance.ShowWindow(idx, oncam, closeeve);
	}

	public static bool _IsSafeShow
	{
		get
		{
			if ( null == s_this )
				return false;
			return s_this.gameObject.activeSelf;
		}
	}
	
	// awake
	void Awake()
	{
		s_this = this;
		DontDestroyOnLoad(this);
		
		GameObject		pt	= (GameObject)Instantiate(objUIPortrait);
		pt.transform.parent	= trPortraitPos;
		pt.transform.localPosition	= Vector3.zero;
		pt.transform.localRotation	= Quaternion.identity;
		PortraitLeft			= pt.GetComponent<UIPortrait>();
		PortraitLeft.Init(new Vector3(-PORTRAIT_OFFSET.x, PORTRAIT_OFFSET.y, 1f), PORTRAIT_SIZE, 15);
			
		GameObject		pt2	= (GameObject)Instantiate(objUIPortrait);
		pt2.transform.parent	= trPortraitPos;
		pt2.transform.localPosition	= Vector3.zero;
		pt2.transform.localRotation	= Quaternion.identity;
		PortraitRight			= pt2.GetComponent<UIPortrait>();
		PortraitRight.Init(new Vector3(PORTRAIT_OFFSET.x, PORTRAIT_OFFSET.y, 1f), PORTRAIT_SIZE, 15);
	}
	
	// start
	void Start()
	{
		LcScreenCamera.ChangeCameraRect(playCamera);
		m_tmComma._EventFinish += EventComma;
	}

	void EventComma()
	{
		if (imgComma.IsHidden())
			imgComma.Hide(false);
		else
			imgComma.Hide(true);
	}
	
	void ShowWindow(int idx , bool oncamera , System.Action closeeve)
	{
		// The pause is keyed by this object's name and lifted in Hide. An idx of 0 keeps the
		// current event list instead of loading a group.
		TimeManager.GamePause( this.gameObject.name , true );
		
		// Event Table
		if ( 0 != idx )
			m_PlayEventList = TableManager._EVENT.GetGroup(idx);
		
		_EventTalkEnd = closeeve;
		play_row	= null;
		gameObject.SetActive(true);
		playCamera.enabled = oncamera;
		// Aligns the box camera horizontally with the main camera; its y and z stay as they are.
		Vector3 pos = playCamera.transform.position;
		pos.x		= Camera.main.transform.position.x;
		playCamera.transform.position = pos;
		NextPage();		
	}
	
	void			Update()
	{
		// Any release of the left mouse button advances. The comma timer is driven here each
		// frame, and each time it finishes EventComma toggles the comma image, which makes it
		// blink.
		if ( Input.GetMouseButtonUp(0) )
			NextPage();
		m_tmComma.Update();
	}
	
	protected LcTimer m_tmComma = new LcTimer(0.3f, true, true);
	
	private void	NextPage()
	{
		if ( null == m_PlayEventList )
		{
			this.Hide();
			return;
		}
		
		if ( m_PlayEventList.Count == 0 )
		{
			if ( null != _EventTalkEnd )
			{
				_EventTalkEnd();
				_EventTalkEnd = null;
			}
			
			this.Hide();
			return;
		}
		// Rows are consumed from the front, so the list shrinks by one per page. A text-less row
		// recurses to the next one, so a run of such rows is skipped in one call.
		play_row				= m_PlayEventList[0];
		m_PlayEventList.RemoveAt(0);
		
		if ( null == play_row )
		{
			this.Hide();
			return;
		}
		
		// Text only skip
		if ( string.IsNullOrEmpty( play_row.m_Text ) || play_row.m_Text == "0" )
		{
			NextPage();
			return;
		}
		
		txtName.Text = play_row.m_Name;
		
		// PlayVoice is the box's only coroutine, so stopping them all drops the voices still
		// pending from earlier lines.
		StopAllCoroutines();
		StartCoroutine(PlayVoice(play_row.m_PlayVoice, play_row.m_VoiceDelay));		
		
		// Music restarts only when the row names a different track from the one playing.
		if ( M2Sound._PlayBGM != play_row.m_BGM  )
			M2Sound.Play(play_row.m_BGM);
		
		// Each portrait gets its image and rotation; the flag is true only on the side whose index
		// equals m_Actor (0 left, 1 right).
		PortraitLeft.Show( play_row.m_Image0, play_row.m_Actor==0, play_row.m_ImageRotation0 );
		PortraitRight.Show( play_row.m_Image1, play_row.m_Actor==1, play_row.m_ImageRotation1 );
	}
	
	IEnumerator			PlayVoice(string key, float delay)
	{
		// The voice waits for any loading screen to end and then for the row's delay, and stops
		// the previous voice before playing.
		while(UILoading._IsLoading)
			yield return null;
		
		yield return new WaitForSeconds(delay);
		M2Sound.StopVoice();
		M2Sound.Play(key);
	}
	
	
	private void			Hide()
	{
		TimeManager.GamePause( this.gameObject.name , false );
		gameObject.SetActive(false);
		
	}
	
	EventTableRow			play_row;
	private void OnGUI()
	{
		if(null != play_row)
		{
			if(string.IsNullOrEmpty(play_row.m_Text) ||
				play_row.m_Text == "0")
				return;
			
			GUIStyle style = new GUIStyle(GUI.skin.box);
	        // Font size scales with screen height, e.g. 1080 px gives (int)37.8 = 37. The label
	        // starts 10% in from the left and 70% of the way down.
	        style.fontSize = (int)(Screen.height * 0.035f);
			style.alignment = TextAnchor.UpperLeft;
			style.normal.background = null;
			GUI.Label(new Rect(Screen.width * 0.1f, Screen.height - (Screen.height * 0.3f), Screen.width, 200), play_row.m_Text, style);
		}
	}
}
