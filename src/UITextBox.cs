/*
 * Pairs a text label with the UIButton on the same object as its background, hiding both together.
 */
using UnityEngine;

public class UITextBox : MonoBehaviour
{
    public UIDynamicText txt;
    protected UIButton imgBG;

    void Awake()
    {
        this.imgBG = this.GetComponent<UIButton>();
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
}
