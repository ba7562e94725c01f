/*
 * List-row counterpart: a text label plus the UIListItem on the same object as background, hidden
 * together.
 */
using UnityEngine;
using System.Collections;

public class UITextListItem : MonoBehaviour
{
    public UIDynamicText txt;
    protected UIListItem imgBG;

    void Awake()
    {
        this.imgBG = this.GetComponent<UIListItem>();
    }

    void Start()
    {
    }

    public void Hide(bool tf)
    {
        this.txt.Hide(tf);
        this.imgBG.Hide(tf);
    }

    public void SetText(string str)
    {
        this.txt.Text = str;
    }

    /// <summary>
    /// Waits for the end of the frame, then sizes the background to the text's pixel size.
    /// </summary>
    IEnumerator IESetSize()
    {
        yield return new WaitForEndOfFrame();

        imgBG.SetSize(this.txt.pixelSize.x, this.txt.pixelSize.y);
    }
}
