/*
 * Shows a modal text box whose frame grows to fit the message. ShowMessage places the box at the
 * UI camera, sets the text and, one frame later, resizes the centre frame and moves the corner and
 * edge pieces. Any mouse release hides it and runs the optional close callback.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UIMessageBox : MonoBehaviour {

	public UIButton imgCenterFrame;
	public UIButton imgUL, imgUR, imgDL, imgDR, imgLineR, imgLineL,imgLineT,imgLineB;
	public UIDynamicText txtMessage;
	
	private float m_fWidth , m_fHeight;
	
	private static UIMessageBox s_this = null;
	public static UIMessageBox instance
	{
		get
		{
			
			if (null == s_this)
				s_this = FindObjectOfType(typeof(UIMessageBox)) as UIMessageBox;
			
			if (null == s_this)
			{
				// Awake here does not set s_this, so the getter takes the component from the new
				// object itself.
				GameObject go = Instantiate(Resources.Load("Prefabs/UI/Window/UIMessageBox")) as GameObject;
				s_this = go.GetComponent<UIMessageBox>();
			}
			return s_this;
		}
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
	
	void Awake()
	{
		DontDestroyOnLoad(this);
	}
	
	
	/// <summary>
	/// Keys without a message-table row are shown as literal text.
	/// </summary>
	public static void ShowMessageBox( string key )
	{
		MessageboxTableRow tr = TableManager._MESSAGEBOX.GetRow( key );
		
		if ( null == tr )
		{
			ShowMessageText( key );
			return;
		}
		
		instance.ShowMessage( tr.m_MessageJp );
	}
	
	private System.Action _EventClose;
	public static void ShowMessageText( string text , System.Action eve = null )
	{
		if ( null == text )
			return;
		
		instance._EventClose = eve;
		instance.ShowMessage(text);
	}
	
	void ShowMessage( string msg )
	{
		gameObject.SetActive( true );
		
		Vector3 pos		= UIManager.instance.uiCameras[0].camera.transform.position;
		pos.z			-= 10f;
		this.transform.position	= pos;
		
		txtMessage.Text			= msg;
		
		StopCoroutine( "IEUpdateSize" );
		// Restarting by name drops a resize still pending from an earlier message.
		StartCoroutine( "IEUpdateSize" );
		
	}
	
	IEnumerator IEUpdateSize()
	{
		// Waits to the end of the frame so pixelSize reflects the new text. 100 is added as
		// padding, e.g. 300 by 80 text gives a 400 by 180 frame with corner offsets of ±200 and
		// ±90.
		yield return new WaitForEndOfFrame();
		
		m_fWidth			= (float)txtMessage.pixelSize.x + 100;
		m_fHeight			= (float)txtMessage.pixelSize.y + 100;
		UpdateBoxSize();
	}
	
	void UpdateBoxSize()
	{
		imgCenterFrame.SetSize(m_fWidth , m_fHeight);
		
		imgUL.SetOffset(new Vector3(-(m_fWidth/2f), m_fHeight/2f));
		imgUR.SetOffset(new Vector3(m_fWidth/2f, m_fHeight/2f));
		imgDL.SetOffset(new Vector3(-(m_fWidth/2f), -(m_fHeight/2f)));
		imgDR.SetOffset(new Vector3(m_fWidth/2f, -(m_fHeight/2f)));
	
		imgLineT.SetOffset(new Vector3(0, -(m_fHeight/2f)));
		imgLineB.SetOffset(new Vector3(0, m_fHeight/2f));
		imgLineL.SetOffset(new Vector3(-(m_fWidth/2f), 0));
		imgLineR.SetOffset(new Vector3(m_fWidth/2f, 0));
	
		// Edges are 50 units thick and span the full width or height.
		imgLineT.SetSize(m_fWidth, 50);
		imgLineB.SetSize(m_fWidth, 50);
		imgLineL.SetSize(50, m_fHeight);
		imgLineR.SetSize(50, m_fHeight);
	}
	
	
	void Update()
	{
		if ( Input.GetMouseButtonUp(0) )
			Hide();
	}
	
	
	void Hide()
	{
		// The callback is cleared before it runs, so a callback that opens another box keeps that
		// box's own callback.
		System.Action eve = _EventClose;
		_EventClose = null;
		
		gameObject.SetActive(false);
		
		if ( null != eve )
			eve();
	}
}
