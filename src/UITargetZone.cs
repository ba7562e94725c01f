/*
 * Wraps the UIButton on the same object as a zone marker that can be shown at a given width,
 * hidden, or moved along x.
 */
using UnityEngine;

[RequireComponent(typeof(UIButton))]
public class UITargetZone : MonoBehaviour
{
    private UIButton m_Frame = null;
    public UIButton _Frame
    {
        get { return m_Frame; }
    }

    void Awake()
    {
        m_Frame = GetComponent<UIButton>();
    }

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    public void Show(float val)
    {
        if (null == _Frame)
            return;

        // A width of 0 hides the frame instead of sizing it; any other value sets the width and
        // keeps the current height.
        if (val == 0)
        {
            _Frame.Hide(true);
            return;
        }

        _Frame.SetSize(val, _Frame.height);
        _Frame.Hide(false);
    }

    public void Hide()
    {
        if (null == _Frame)
            return;

        _Frame.Hide(true);
    }

    public void MovePosition(float x)
    {
        Vector3 pos = transform.localPosition;
        // Only x changes; y and z keep their values.
        pos.x = x;
        transform.localPosition = pos;
    }
}
