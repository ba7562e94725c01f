/*
 * World map panel: SetArea shows one area image and hides the rest, Show activates it and replays
 * the fade-in clip when an Animation component exists.
 */
using UnityEngine;

public class UIWorldmap : MonoBehaviour
{
    public UIButton imgBG;
    public UIButton[] imgArea;
    public UIDynamicText txtTitle;

    void Awake()
    { }

    void Start()
    { }

    void Update()
    { }

    /// <summary>
    /// Sets the currently active "Area" (zero based)
    /// </summary>
    /// <param name="area"></param>
    public void SetArea(int area)
    {
        // An out-of-range area, e.g. -1, hides every area image.
        for (int i = 0; i < imgArea.Length; i++)
        {
            if (area == i)
                imgArea[i].Hide(false);
            else
                imgArea[i].Hide(true);
        }
    }

    public void Hide(bool tf)
    {
        gameObject.SetActive(!tf);
    }

    public void Show()
    {
        gameObject.SetActive(true);

        // Stopping first restarts the fade-in from the beginning on repeat calls.
        if (this.animation != null)
        {
            this.animation.Stop();
            this.animation.Play("world_map_fade_in");
        }
    }

    public void SetTitle(string title)
    {
        this.txtTitle.Text = title;
    }

    public void SetColor(Color cr)
    {
        this.imgBG.SetColor(cr);
    }
}
