// Stand-in for the sprite GUI kit (EZ GUI / SpriteManager 2): sprites, text and controls keep what is set
// on them; Tap()/Press()/Release()/Drag() feed a touch to a control as the kit's input would. No rendering.
using UnityEngine;

public interface IEZDragDrop { object Data { get; set; } }
public interface IUIObject : IEZDragDrop { GameObject gameObject { get; } Transform transform { get; } }
public interface IUIListObject { GameObject gameObject { get; } Transform transform { get; } }

public delegate void EZValueChangedDelegate(IUIObject obj);
public delegate void EZInputDelegate(ref POINTER_INFO ptr);
public delegate void EZDragDropDelegate(EZDragDropParams parms);

public struct POINTER_INFO
{
	public enum INPUT_EVENT { NO_CHANGE, PRESS, RELEASE, TAP, TAP_UP }
	public INPUT_EVENT evt;
}

public enum EZDragDropEvent { Drag, DragEnd, DragAndReleaseOutsideTarget, PICKED, DRAGGED, DROPPED }

public struct EZDragDropParams
{
	public EZDragDropEvent evt;
	public IUIObject dragObj;
	public EZDragDropParams(EZDragDropEvent e, IUIObject obj) { evt = e; dragObj = obj; }
}

public class SpriteRoot : MonoBehaviour
{
	public enum WINDING_ORDER { CW, CCW }
	public WINDING_ORDER winding;
	public float width, height;
	public Vector3 offset;
	protected Color m_Color = Color.white;
	protected bool m_Hidden;

	public Color Color { get { return m_Color; } }
	public virtual void SetColor(Color c) { m_Color = c; }
	public virtual void Hide(bool tf) { m_Hidden = tf; }
	public bool IsHidden() { return m_Hidden; }
	public void SetSize(float w, float h) { width = w; height = h; }
	public void SetOffset(Vector3 o) { offset = o; }
}

public class SimpleSprite : SpriteRoot
{
	public Vector2 pixelDimensions, lowerLeftPixel;
	public void SetPixelDimensions(int w, int h) { pixelDimensions = new Vector2(w, h); }
	public void SetLowerLeftPixel(int x, int y) { lowerLeftPixel = new Vector2(x, y); }
	public void SetMaterial(Material m) { renderer.material = m; }
	public void SetTexture(Texture2D t) { renderer.material.mainTexture = t; }
	public void UpdateUVs() { }
}

public class SpriteText : MonoBehaviour
{
	string m_Text = "";
	bool m_Hidden;
	public float offsetZ, characterSize = 1f;
	public Color Color = Color.white;

	public string Text { get { return m_Text; } set { m_Text = value ?? ""; } }
	public void SetColor(Color c) { Color = c; }
	public void Hide(bool tf) { m_Hidden = tf; }
	public bool IsHidden() { return m_Hidden; }
	public void SetCharacterSize(float s) { characterSize = s; }
}

public class AutoSpriteControlBase : SpriteRoot, IUIObject
{
	public object data;
	public bool IsDraggable = true;
	public float cancelDragDuration;
	public GameObject DropTarget;
	public POINTER_INFO.INPUT_EVENT whenToInvoke = POINTER_INFO.INPUT_EVENT.TAP;
	protected bool m_Enabled = true;
	protected EZValueChangedDelegate m_Changed;
	protected EZInputDelegate m_Input;
	protected EZDragDropDelegate m_DragDrop;
	string m_Text = "";
	SpriteText m_SpriteText;

	public object Data { get { return data; } set { data = value; } }
	public virtual bool controlIsEnabled { get { return m_Enabled; } set { m_Enabled = value; } }

	// The label object; made on first use, as the kit's prefab data would hold it.
	public SpriteText spriteText {
		get {
			if (m_SpriteText == null) {
				GameObject go = new GameObject("text");
				go.transform.parent = transform;
				go.transform.localPosition = Vector3.zero;
				m_SpriteText = go.AddComponent<SpriteText>();
				m_SpriteText.Text = m_Text;
				m_SpriteText.Hide(m_Hidden);
			}
			return m_SpriteText;
		}
	}
	public virtual string Text {
		get { return m_Text; }
		set { m_Text = value ?? ""; if (m_SpriteText != null) m_SpriteText.Text = m_Text; }
	}
	public override void Hide(bool tf) { base.Hide(tf); if (m_SpriteText != null) m_SpriteText.Hide(tf); }

	public void SetValueChangedDelegate(EZValueChangedDelegate del) { m_Changed = del; }
	public void SetInputDelegate(EZInputDelegate del) { m_Input = del; }
	public void SetDragDropDelegate(EZDragDropDelegate del) { m_DragDrop = del; }

	protected bool Touchable { get { return controlIsEnabled && !m_Hidden && gameObject.activeInHierarchy; } }

	/// <summary>Stand-in feed: a finger pressing and lifting on the control (PRESS, TAP, TAP_UP).</summary>
	public void Tap() { if (Press()) Release(); }

	/// <summary>Stand-in feed: a finger goes down on the control and stays (PRESS); false when the control takes no touch.</summary>
	public bool Press()
	{
		if (!Touchable) return false;
		Feed(POINTER_INFO.INPUT_EVENT.PRESS);
		return true;
	}

	/// <summary>Stand-in feed: the finger that is down on the control lifts (TAP, TAP_UP), whatever became of the control meanwhile.</summary>
	public void Release()
	{
		Feed(POINTER_INFO.INPUT_EVENT.TAP);
		Feed(POINTER_INFO.INPUT_EVENT.TAP_UP);
	}

	// The kit's input runs inside the engine's frame, which logs what a handler throws and goes on.
	void Feed(POINTER_INFO.INPUT_EVENT e)
	{
		POINTER_INFO ptr = new POINTER_INFO();
		ptr.evt = e;
		try { OnInput(ref ptr); }
		catch (System.Exception x) { Debug.LogException(x); }
	}

	// one drag-and-drop event to the control's delegate
	void DragDrop(EZDragDropEvent evt)
	{
		if (!Touchable || !IsDraggable) return;
		try { if (m_DragDrop != null) m_DragDrop(new EZDragDropParams(evt, this)); }
		catch (System.Exception x) { Debug.LogException(x); }
	}

	/// <summary>Stand-in feed: the control picked up, dragged and let go over dropTarget, each event in the order a finger makes them.</summary>
	public void Drag(GameObject dropTarget)
	{
		foreach (var e in new[] { EZDragDropEvent.PICKED, EZDragDropEvent.Drag, EZDragDropEvent.DRAGGED })
			DragDrop(e);
		DropTarget = dropTarget;
		foreach (var e in new[] { EZDragDropEvent.DROPPED, EZDragDropEvent.DragEnd, EZDragDropEvent.DragAndReleaseOutsideTarget })
			DragDrop(e);
	}

	public virtual void OnInput(ref POINTER_INFO ptr)
	{
		if (m_Input != null) m_Input(ref ptr);
		if (ptr.evt == whenToInvoke && controlIsEnabled) {
			OnInvoke();
			if (m_Changed != null) m_Changed(this);
		}
	}
	protected virtual void OnInvoke() { }
}

public class UIButton : AutoSpriteControlBase
{
	public enum CONTROL_STATE { NORMAL, DISABLED, SELECTED }
	CONTROL_STATE m_State;

	public CONTROL_STATE controlState { get { return m_State; } }
	public void SetControlState(CONTROL_STATE s) { m_State = s; m_Enabled = s != CONTROL_STATE.DISABLED; }
	public override bool controlIsEnabled {
		get { return m_Enabled; }
		set { SetControlState(value ? CONTROL_STATE.NORMAL : CONTROL_STATE.DISABLED); }
	}
}

public class UIListItem : UIButton, IUIListObject { }
public class UIScrollKnob : UIButton { }
public class UITextField : AutoSpriteControlBase { }

public class UIProgressBar : AutoSpriteControlBase
{
	float m_Value;
	public float Value { get { return m_Value; } set { m_Value = Mathf.Clamp01(value); } }
}

public class UISlider : AutoSpriteControlBase
{
	public float defaultValue;
	float m_Value;
	UIScrollKnob m_Knob;
	public float Value { get { return m_Value; } set { m_Value = Mathf.Clamp01(value); } }
	/// <summary>Stand-in feed: a finger drags the knob to value (0..1); the slider reports its new value, as the kit's knob does.</summary>
	public void Slide(float value)
	{
		if (!Touchable) return;
		Value = value;
		try { if (m_Changed != null) m_Changed(this); }
		catch (System.Exception x) { Debug.LogException(x); }
	}
	public UIScrollKnob GetKnob()
	{
		if (m_Knob == null) {
			GameObject go = new GameObject("knob");
			go.transform.parent = transform;
			m_Knob = go.AddComponent<UIScrollKnob>();
		}
		return m_Knob;
	}
}

public class UIStateToggleBtn : AutoSpriteControlBase
{
	public enum eBtnState { BTN_STATE_0, BTN_STATE_1 }
	// The states the prefab would name; a state the code names that is not held yet is added.
	public string[] States = { "on", "off" };
	int m_State;

	public int StateNum { get { return m_State; } }
	public void SetToggleState(int s)
	{
		if (s < 0) s = 0;
		if (s >= States.Length) {
			string[] a = new string[s + 1];
			for (int i = 0; i < a.Length; i++) a[i] = i < States.Length ? States[i] : i.ToString();
			States = a;
		}
		m_State = s;
	}
	public void SetToggleState(string name)
	{
		int i = System.Array.IndexOf(States, name);
		if (i < 0) {
			i = States.Length;
			System.Array.Resize(ref States, i + 1);
			States[i] = name;
		}
		m_State = i;
	}
	public void SetState(int s) { SetToggleState(s); }
	public void ToggleState() { m_State = (m_State + 1) % States.Length; }
	protected override void OnInvoke() { ToggleState(); }
}
