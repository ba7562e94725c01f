/*
 * Plays the epilogue as a series of image panels, each with lines taken from the localized string
 * EPILOGUE_<page+1> split on '/'. A click moves on one line, but only once the current panel's
 * animation has stopped. After the last line the panel fades out and the next fades in. After the
 * last panel the scene changes to the town.
 */
using UnityEngine;


public class MainLoopEpilogue : MonoBehaviour
{
    public PrologueImage[]          panels;
    public UIDynamicText            txtCommnet;

    /// <summary>
    /// Index into panels; a value equal to panels.Length means every page has been shown.
    /// </summary>
    private int                     m_nPage;
    private int                     m_nTextLine;
    private string[]                m_lineText;
    /// <summary>
    /// Set once the scene change is requested so that Update does nothing afterwards.
    /// </summary>
    private bool                    m_bEnd;
    //---------------------------------------------------
    private PrologueImage _PlayPage
    {
        get 
        {
            if(m_nPage < 0 || m_nPage >= panels.Length)
            {
                return null;
            }
            return panels[m_nPage];
        }
    }
    //---------------------------------------------------
    private string _PlayText
    {
        get 
        {
            // Out of range gives an empty string; after the last panel m_lineText is empty, so the
            // text clears.
            if(m_nTextLine < 0 || m_nTextLine >= m_lineText.Length)
            {
                return string.Empty;
            }

            return m_lineText[m_nTextLine];
        }
    }
    //---------------------------------------------------    
    void Start()
	{
        foreach(PrologueImage image in panels)
        {
            image.Hide();
            image._EventFadeInEnd = EventFadeIn;
        }

        txtCommnet.Text = string.Empty;

        _PlayPage.FadeIn();
        m_lineText = M2String.To("EPILOGUE_1").Split('/');
        txtCommnet.animation.Play();
        
        M2Sound.Play("BGM06_Event_3");
	}
    //---------------------------------------------------
    void EventFadeIn()
    {

    }
    //---------------------------------------------------
    void Update()
    {
        if(m_bEnd)
        {
            return;
        }
        //---------------------------
        if(_PlayText == "0")
        {
            txtCommnet.Text = string.Empty;
        }
        else
        {
            txtCommnet.Text = _PlayText;
        }

        // Text is set before this check, so it updates during a panel animation while clicks are
        // ignored.
        if(null != _PlayPage && _PlayPage.animation.isPlaying)
        {
            return;
        }

        if (Input.GetMouseButtonUp(0))
        {
            NextText();
        }

        // On a page with "A/B", the second click takes the index to 2 and switches page in the
        // same frame.
        if(m_nTextLine >= m_lineText.Length)
        {
            NextPage();
        }

        if(m_nPage >= panels.Length)
        {
            m_bEnd = true;
            SceneManager.ChangeScene(SCENE.eScene.TOWN);
        }
    }
    //---------------------------------------------------
    void NextPage()
    {
        if(null != _PlayPage)
        {
            _PlayPage.FadeOut();
        }

        m_nPage++;

        if(null != _PlayPage)
        {
            _PlayPage.FadeIn();
            // Uses m_nPage + 1, so the second panel (index 1) reads EPILOGUE_2.
            m_lineText = M2String.To("EPILOGUE_" + (m_nPage + 1)).Split('/');
        }
        else
        {
            m_lineText = new string[0];
        }
        m_nTextLine = 0;
    }
    //---------------------------------------------------
    void NextText()
    {
        txtCommnet.animation.Stop();
        txtCommnet.animation.Play();

        ++m_nTextLine;
    }
}
