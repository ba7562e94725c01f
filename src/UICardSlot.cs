/*
 * Shows one card inside a button frame. Init must run first: it stores the slot size and hooks the
 * frame's drag-drop and input delegates. Show looks up the card row, then the resource row, then
 * the illustration row, loads the illustration prefab from Resources and parents its UICard under
 * this object. ShowEmpty and Hide remove that card again. A tap raises _EventTab and may open the
 * card viewer. A drag lifts the slot in z, and a drop onto another slot raises _EventDropped with
 * both slots.
 */
using UnityEngine;
using System;

[RequireComponent(typeof(UIButton))]
public class UICardSlot : MonoBehaviour
{
    public		CardTableRow		_Table				{ get; protected set; }
	protected	UICard		m_CardUI = null;
	protected	WebCardData m_CD				= null;
	public		UIButton	btnFrame;
	public		int			_Index;
	public		Vector2		_Size;
	private		bool		m_bIsDraggble		= false;
	public		int			_CardIndex			= -1;
	protected	bool		m_bStartRotation	= false;
	
	public	WebCardData		_CD				{	get { return m_CD;	}	}
	/// <summary>
	/// The slot counts as empty when no UICard instance is attached: before any Show, after Hide,
	/// or after a lookup in Show fails.
	/// </summary>
	public	bool			_IsEmpty		{	get { return null == ((UICard)m_CardUI);	}	}

	public	Action<UICardSlot>		_EventTab;
	public	Action					_EventPicked;
	public	Action<UICardSlot, UICardSlot>	_EventDropped;
	
	
	public	enum	eTabReturn	:	int	{	NONE,	DONT_VIEWER,	};
	
	#region cycle
	void	Awake()
	{
		btnFrame = GetComponent<UIButton>();
	}

	void	OnEnable()
	{
	}

	void	OnDisable()
	{
	}

	void	EventChangedLock()
	{
	}
	#endregion
	
	#region public 함수들.
	/// <summary>
	/// Holds the z position saved at PICKED, so DRAGGED can offset from it and DROPPED can restore
	/// it.
	/// </summary>
	float	fCurrentZ;
	public	bool		_UseViewer	= true;
	public void Init(int index, Vector2 size, bool viewer = true)
	{
		_Index		= index;
		_Size		= size;
		_UseViewer	= viewer;
		HideMask();
		if(btnFrame)
		{
			btnFrame.Hide(true);
			btnFrame.SetSize(_Size.x, _Size.y);
			btnFrame.SetDragDropDelegate(	EventDragDrop);
			btnFrame.SetInputDelegate(		EventInput);
		}
	}

	public void SetEventInput(EZInputDelegate del)
	{
		if(btnFrame)
			btnFrame.SetInputDelegate(del);;
	}

	public void Show(WebCardData data)
	{
		m_CD = data;
		Show(data._TableIndex, false);
	}
	
	/// <summary>
	/// Only a missing card row falls back to ShowEmpty. A missing resource row, illustration row or
	/// prefab returns early and leaves the frame as it was. The previous UICard is destroyed only
	/// after the resource row is found.
	/// </summary>
	public void	Show(int id, bool protect)
	{
		_CardIndex = id;
		_Table = TableManager._CARD.GetRow(id);
		if(null==_Table)
			{ ShowEmpty();	return; }
		
		ResourceTableRow	tbRes	= TableManager._RESOURCE.GetRow(_Table.m_ResourceTable);
		if(tbRes == null)
		{
			Debug.Log("res" + _Table.m_ResourceTable);
			return;
		}
		
		
		if(null != m_CardUI)
		{
			Destroy(m_CardUI.gameObject);
			Destroy(m_CardUI);
			m_CardUI	= null;
		}

		illustTableRow		tbIllust	= TableManager._ILLUST.GetRow(_Table.m_illustTable);
		if(tbIllust == null)
			return;

		UnityEngine.Object	objLoad = Resources.Load(tbIllust.m_Path);
		if(null == objLoad) {
			return;
		}
		
		GameObject			themeObject	= (GameObject)Instantiate(objLoad);

		m_CardUI = themeObject.GetComponent<UICard>();
		m_CardUI.SetSize(_Size);
		m_CardUI.SetData(_Table);
		
		
		if(null == transform)
			return;
		
		m_CardUI.transform.parent = transform;
		// Sets the card art one unit apart from the frame on local z.
		m_CardUI.transform.localPosition = new Vector3(0f, 0f, 1f);
		
		if(btnFrame)
		{
			btnFrame.Hide(false);
			btnFrame.SetSize(_Size.x, _Size.y);
			// A fully transparent frame lets the card art show through while the button still
			// takes input.
			btnFrame.SetColor(new Color(0f, 0f, 0f, 0f));
			btnFrame.cancelDragDuration = 0f;
			// Reads the flag set by SetDraggable, so SetDraggable has to be called before Show to
			// apply to this card.
			btnFrame.IsDraggable	=	m_bIsDraggble;
		}
	}
	
	public	void ShowMask(Color cr, string txt)
	{
		if(m_CardUI)
			m_CardUI.SetColor(cr);
	}

	public void HideMask()
	{
		if(m_CardUI)
			m_CardUI.SetColor(Color.white);
	}
	
	
	public void ShowEmpty()
	{
		Hide();
		HideMask();
		if(null != btnFrame)
		{
			btnFrame.Hide(false);
			btnFrame.SetSize(_Size.x, _Size.y);
			// An opaque white frame marks the slot as empty, and dragging is switched off.
			btnFrame.SetColor(new Color(1f, 1f, 1f, 1f));
			btnFrame.IsDraggable	=	false;
		}
	}

	public void Hide()
	{
		if(null != m_CardUI)
		{
			Destroy(((UICard)m_CardUI).gameObject);
			m_CardUI = null;
		}
		HideMask();
		// _Table, m_CD and the frame's visibility are cleared only when the card row and its
		// resource row both exist; otherwise they keep their values.
		if(null == _Table)
			return;
		
		ResourceTableRow	tbRes	= TableManager._RESOURCE.GetRow(_Table.m_ResourceTable);
		if(null == tbRes)
			return;
		
		_Table = null;
		m_CD = null;
		
		if(null != btnFrame)
			btnFrame.Hide(true);
	}
	
	private void EventDragDrop(EZDragDropParams parms)
	{
		switch (parms.evt)
		{
		case EZDragDropEvent.PICKED:
			fCurrentZ = this.transform.position.z;
			OnPicked();
			break;
		case EZDragDropEvent.DRAGGED:
			Vector3	v = this.transform.position;
			// Each drag event sets z to 300 beyond the picked z, so a slot picked at z 5 sits at
			// 305 while dragged.
			v.z = fCurrentZ + 300f;
			this.transform.position = v;
			break;
		case EZDragDropEvent.DROPPED:
			Vector3 v1 = this.transform.position;
			v1.z = fCurrentZ;
			this.transform.position = v1;
			OnDropped();
			break;
		}
	}
	
	void OnPicked()
	{
		if(null != _EventPicked)
			_EventPicked();
	}

	void OnDropped()
	{
		// The loop body runs once. Each break exits without raising an event when there is no
		// frame, no drop target, or no UICardSlot on the target.
		while(true)
		{
			if(null == btnFrame)
				break;
			if(null == btnFrame.DropTarget)
				break;
			UICardSlot	slot = btnFrame.DropTarget.GetComponent<UICardSlot>();
			if(null == slot)
				break;
			if(null !=  _EventDropped)
				_EventDropped(this, slot);
			return ;
		}
	}
	
	public	void	SetDraggable(bool tf)
	{
		m_bIsDraggble = tf;
	}
	
	void EventInput(ref POINTER_INFO ptr)
	{
		// Only taps are handled; every other pointer event is ignored.
		if (ptr.evt != POINTER_INFO. INPUT_EVENT.TAP)
		{
			return;
		}
		M2Sound.Play("Fx_UI01_ButtonSuc");
		if(null != _EventTab)
			_EventTab(this);
		if(_UseViewer)
			StartViewer();
	}

	public	void StartViewer()
	{
		if(_IsEmpty)
			return;
		
		// Server card data from Show(WebCardData) takes priority. A slot shown only by table index
		// opens the viewer by that index.
		if(null != m_CD)
			UICardViewer.Show(m_CD, false);
		else
			UICardViewer.Show(_CardIndex, false);
	}

	void	Update()
	{
	}
	#endregion
}
