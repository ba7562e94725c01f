/*
 * Tutorial pointer overlay, created on demand from a prefab and shared through instance. Show
 * moves the pointer, the four blockers and an optional text bubble to a screen position and shifts
 * the overlay texture to match, then resizes the bubble after the frame ends. Update blinks the
 * pointer by toggling its state, with a long hold in pull mode. Hide toggles the object's active
 * state, which _IsShow and _IsSafeShow report.
 */
using UnityEngine;
using System.Collections;

public class UITutorialPoint : MonoBehaviour
{
    private static UITutorialPoint s_this;
    /// <summary>
    /// Finds an existing pointer in the scene first and loads the TutorialPoint prefab only when
    /// none exists.
    /// </summary>
    public static UITutorialPoint instance
    {
        get
        {
            if (null == s_this)
            {
                s_this = UnityEngine.Object.FindObjectOfType(typeof(UITutorialPoint)) as UITutorialPoint;
            }

            if (null == s_this)
            {
                GameObject obj = (GameObject)UnityEngine.Object.Instantiate(Resources.Load("Prefabs/Tutorial/TutorialPoint"));
                s_this = obj.GetComponent<UITutorialPoint>();
            }

            return s_this;
        }
    }
    /// <summary>
    /// Never creates a pointer, so callers can test visibility without instantiating one; false
    /// when none exists yet.
    /// </summary>
    public static bool _IsSafeShow
    {
        get
        {
            if (s_this == null)
                return false;

            return s_this._IsShow;
        }
    }

    public UIButton blockerL;
    public UIButton blockerR;
    public UIButton blockerT;
    public UIButton blockerB;
    public UIStateToggleBtn pointer;
    public UIButton textArea;
    public UIDynamicText txtMsg;

    public bool m_bPull;

    private float m_fLoopTime;
	
	void Awake ()
    {
	}

    public void Show(Vector2 pos, string txt = "", bool ispull = false)
    {
        // 블럭텍스쳐 오프셋
        Vector2 offset = new Vector2();
        // The texture offset is the position scaled by 1400 by 800, e.g. (-265, -270) gives
        // (-0.189, -0.3375).
        offset.x = pos.x / 1400.0f;
        offset.y = pos.y / 800.0f;
        this.renderer.material.mainTextureOffset = offset;

        // 스프라이트 위치 설정 
        Vector3 posWithGap = (Vector3)pos;
        // The pointer sits one unit deeper than this object, and the text bubble 80 right, 80 up
        // and 10 deeper than the pointer.
        posWithGap.z = this.transform.position.z + 1.0f;
        this.pointer.transform.position = posWithGap;
        this.textArea.transform.position = posWithGap + new Vector3(80.0f, 80.0f, 10.0f);

        // 텍스트
        if (txt == string.Empty || txt.Length == 0)
        {
            this.textArea.Hide(true);
            this.txtMsg.Text = string.Empty;
        }
        else
        {
            this.textArea.Hide(false);
            this.txtMsg.Text = txt;
        }

        this.m_bPull = ispull;

        // 블럭 위치
        this.blockerL.transform.position = posWithGap;
        this.blockerR.transform.position = posWithGap;
        this.blockerT.transform.position = posWithGap;
        this.blockerB.transform.position = posWithGap;

        // Show
        this.Hide(false);

        // Stops any pending resize so only the latest message's size is applied.
        this.StopCoroutine("IEUpdateSize");
        StartCoroutine("IEUpdateSize");
    }

    IEnumerator IEUpdateSize()
    {
        yield return new WaitForEndOfFrame();

        // Pads the bubble 30 wide and 20 high around the rendered text.
        textArea.SetSize(this.txtMsg.pixelSize.x + 30.0f, this.txtMsg.pixelSize.y + 20.0f);
    }

    public void Show(Transform tr, string txt = "", bool ispull = false)
    {
        Vector3 pos = tr.position;
        Show((Vector2)pos, txt, ispull);
    }

    void Update()
    {
        this.m_fLoopTime += Time.deltaTime;

        // In pull mode state 0 lasts 0.3 s and the other state 1.5 s; otherwise every state lasts
        // 0.3 s.
        if (this.m_bPull == true)
        {   
            if (this.pointer.StateNum == (int)UIStateToggleBtn.eBtnState.BTN_STATE_0)
            {
                if (this.m_fLoopTime >= 0.3f)
                {
                    this.m_fLoopTime = 0.0f;

                    this.pointer.ToggleState();
                }
            }
            else
            {
                if (this.m_fLoopTime >= 1.5f)
                {
                    this.m_fLoopTime = 0.0f;

                    this.pointer.ToggleState();
                }
            }
        }
        else
        {
            if (this.m_fLoopTime >= 0.3f)
            {
                this.m_fLoopTime = 0.0f;

                this.pointer.ToggleState();
            }
        }
    }

    public bool _IsShow
    {
        get
        {
            return this.gameObject.activeSelf;
        }
    }

    /// <summary>
    /// Defaults to hiding; Hide(false) shows. m_fLoopTime is not reset, so blinking resumes from
    /// its stored time.
    /// </summary>
    public void Hide(bool tf = true)
    {
        this.gameObject.SetActive(!tf);
    }
}
