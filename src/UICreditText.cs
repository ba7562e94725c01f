/*
 * Wraps a dynamic text with set-only Text and Size, and destroys its own object when an animation
 * event calls EventAnimationEnd.
 */
using UnityEngine;

public class UICreditText : MonoBehaviour
{
    public UIDynamicText txt;

    public string Text
    { set { txt.Text = value; } }

    public float Size
    { set { txt.Size = value; } }

    void Start()
    {

    }

    void Update()
    {

    }

    void EventAnimationEnd()
    {
        Object.Destroy(gameObject);
    }
}
