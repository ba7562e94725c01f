/*
 * Advances the sibling UIStateToggleBtn to its next state every m_fTime seconds, default 0.1, by
 * accumulating frame time and resetting it to zero on each step.
 */
using UnityEngine;

[RequireComponent(typeof(UIStateToggleBtn))]
public class UISprite : MonoBehaviour
{
    private UIStateToggleBtn m_Main;
    public float m_fTime = 0.1f;
    private float m_fLoopTime;

    void Awake()
    {
        this.m_Main = GetComponent<UIStateToggleBtn>();
    }

    void Start ()
    {
	
	}

    void Update()
    {
        this.m_fLoopTime += Time.deltaTime;

        // Resetting to zero drops any overshoot, so slow frames stretch the interval.
        if (this.m_fLoopTime >= this.m_fTime)
        {
            this.m_fLoopTime = 0.0f;

            this.m_Main.ToggleState();
        }
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }

    public void Show()
    {
        gameObject.SetActive(true);
    }
}
