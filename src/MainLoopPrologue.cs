/*
 * Plays the prologue like the epilogue, with panels whose lines come from PROLOGUE_<page+1>, and
 * ends by switching to the tutorial scene. It also plays one voice clip per line. Clip keys come
 * from the sound table's column for the current page, which exists for the first five pages only.
 * Each column is split on '/' and indexed by the current line. PlaySound runs whenever the page or
 * line changes, and each clip waits until the loading screen is gone.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


public class MainLoopPrologue : MonoBehaviour
{
    public PrologueImage[]          panels;
    public UIDynamicText            txtCommnet;

    private int                     m_nPage;
    private int                     m_nTextLine;
    private string[]                m_lineText;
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
        // Volumes are fixed here before any prologue audio starts.
        LcAudio._VolumeBGM = 0.5f;
        LcAudio._VolumeFX  = 1f;

        foreach(PrologueImage image in panels)
        {
           image.Hide();
        }

        txtCommnet.Text = string.Empty;

        _PlayPage.FadeIn();
        m_lineText = M2String.To("PROLOGUE_1").Split('/');
        txtCommnet.animation.Play();

		PlaySound();
        M2Sound.Play("BGM04_Event");
        M2SDK.Tracking("animation", "prologue", true);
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

        if(null != _PlayPage && _PlayPage.animation.isPlaying)
        {
            return;
        }

        if (Input.GetMouseButtonUp(0))
        {
            NextText();
        }

        // Checked after the click, so going past the last line turns the page in the same frame.
        if(m_nTextLine >= m_lineText.Length)
        {
            NextPage();
        }

        if(m_nPage >= panels.Length)
        {
            m_bEnd = true;
            SceneManager.ChangeScene(SCENE.eScene.TUTORIAL);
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
            m_lineText = M2String.To("PROLOGUE_" + (m_nPage + 1)).Split('/');
        }
        else
        {
            m_lineText = new string[0];
        }
        
        m_nTextLine = 0;
		// Runs after the line resets to 0, so the new page's first clip plays; NextText just
		// before it finds no key past the old page's end and stays silent.
		PlaySound();
    }
    //---------------------------------------------------
    void NextText()
    {
        txtCommnet.animation.Stop();
        txtCommnet.animation.Play();

        ++m_nTextLine;
		PlaySound();
    }

	void PlaySound()
	{
		if(!audio)
		{
			return;
		}

		string[] allSound = null;
		SoundManagerTableRow sheet = TableManager._SOUND_MANAGER;
		
		// Pages past index 4 have no column, so allSound stays null and nothing plays.
		switch(m_nPage)
		{
			case 0: allSound = sheet.m_ProloguePage1.Split('/'); break;
			case 1: allSound = sheet.m_ProloguePage2.Split('/'); break;
			case 2: allSound = sheet.m_ProloguePage3.Split('/'); break;
			case 3: allSound = sheet.m_ProloguePage4.Split('/'); break;
			case 4: allSound = sheet.m_ProloguePage5.Split('/'); break;
		}

		if(allSound == null)
		{
			return;
		}
		// A line with no matching key plays no clip.
		if(allSound.Length <= m_nTextLine)
		{
			return;
		}

		StartCoroutine(PlayClip(allSound[m_nTextLine]));
	}

	IEnumerator PlayClip(string key)
	{
		// Waits frame by frame while UILoading._IsLoading holds; then stops the current clip, so a
		// new line cuts off the previous voice.
		while(UILoading._IsLoading)
		{
			yield return null;
		}
		AudioClip clip = M2Sound.GetClip(key);

		audio.volume = 1f;
		audio.Stop();
		audio.clip = clip;
		audio.Play();
	}
}
