using UnityEngine;

/// <summary>
/// Highlights the summon area by showing or hiding its button frame.
/// </summary>
public class UISummonZone : MonoBehaviour
{
    private UIButton m_Frame = null;

    void Awake()
    {
        m_Frame = GetComponent<UIButton>();
    }

    // Use this for initialization
    void Start()
    {
        // Starts hidden until Play(true) is called.
        Play(false);
    }

    // Update is called once per frame
    void Update()
    {

    }

    public void Play(bool tf)
    {
        m_Frame.Hide(!tf);
    }
}
