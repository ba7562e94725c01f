/*
 * Displays one card: a sprite with a frame prefab instantiated as a child, and a button whose
 * drag-drop events are forwarded to a delegate the owner registers. Awake must run before SetData,
 * SetEnable, SetAlpha or SetColor, because it creates the frame those calls use. Enable state,
 * color and alpha are applied to both the main sprite and the frame so the two stay in step.
 */
using UnityEngine;

public class UICard : MonoBehaviour
{
    public CardTableRow _Table;
    public object _Data;
    SimpleSprite m_Main;
    public UIButton _BTN;
    public bool _IsEnable
    { get { return (_BTN.controlState != UIButton.CONTROL_STATE.DISABLED); } }
    UICardFrame m_Frame;

    protected EZDragDropDelegate dorpdel;

    public Vector2 DEFAULT_SIZE = new Vector2(180, 250);

    void Awake()
    {
        m_Main = GetComponent<SimpleSprite>();

        GameObject obj = (GameObject)GameObject.Instantiate(Resources.Load("Prefabs/UI/Card/frame"));
        obj.transform.parent = transform;
        obj.transform.localRotation = Quaternion.identity;
        obj.transform.localScale = Vector3.one;
        // Offsets the frame one unit along negative z from the card's origin.
        obj.transform.localPosition = Vector3.back;
        m_Frame = obj.GetComponent<UICardFrame>();

        // The button must already be assigned in the inspector, since Awake registers the drop
        // handler on it.
        _BTN.SetDragDropDelegate(EventDrop);
    }

    void EventDrop(EZDragDropParams parms)
    {
        switch (parms.evt)
        {
            case EZDragDropEvent.DragEnd:
                {
                    // On drag end the card root moves to where the button was dragged, before the
                    // owner's delegate sees the event.
                    transform.position = _BTN.transform.position;
                }
                break;
        }
        if (dorpdel != null) dorpdel.Invoke(parms);
    }

    public void SetDragDropDelegate(EZDragDropDelegate del)
    { dorpdel = del; }

    public void SetData(CardTableRow tb)
    {
        if (tb == null) return;
        m_Frame.SetData(tb);
    }

    public void SetEnable(bool tf)
    {
        // Returns early when the button already matches the requested state, so sprite and frame
        // colors are not reapplied every call.
        if (_IsEnable == tf) return;
        _BTN.SetControlState(tf ? UIButton.CONTROL_STATE.NORMAL : UIButton.CONTROL_STATE.DISABLED);
        m_Main.SetColor(tf ? Color.white : Color.gray);
        m_Frame.SetEnable(tf);
    }

    public void Hide(bool tf)
    { gameObject.SetActive(!tf); }

    public void SetAlpha(float a)
    {
        Color cr = m_Main.Color;
        cr.a = a;
        m_Main.SetColor(cr);
        m_Frame.SetColor(cr);
    }

    public void SetColor(Color cr)
    {
        m_Main.SetColor(cr);
        m_Frame.SetColor(cr);
    }

    void Start()
    {
    }

    public void SetSize(Vector2 size)
    { SetCardSize(size); }

    void SetCardSize(Vector2 size)
    {
        // Does nothing if no SimpleSprite was found in Awake.
        if (null == m_Main) return;
        Vector3 scale = Vector3.one;
        // Scale is relative to DEFAULT_SIZE, e.g. a size of (90,125) against (180,250) gives a
        // local scale of (0.5,0.5,1).
        scale.x = size.x / DEFAULT_SIZE.x;
        scale.y = size.y / DEFAULT_SIZE.y;
        transform.localScale = scale;
    }
}
