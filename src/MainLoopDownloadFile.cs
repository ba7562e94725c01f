/*
 * Runs the patch-and-login loading screen. It asks a CDN address for the patch root and lets
 * PatchManager download, with callbacks driving the bar and counter. It then loads texture, table,
 * sound and voice bundles. Once every counted texture load is done, it sends twelve login requests
 * one at a time. Each success event subscribed in OnEnable sends the next request and moves the
 * bar. When the chain is empty it opens the prologue or the town, while tips rotate every five
 * seconds and taps play voice clips.
 */
using System;
using UnityEngine;
using System.IO;
using System.Collections;
using System.Collections.Generic;

public class MainLoopDownloadFile : MonoBehaviour
{
    // resource
    public UIDynamicText    txtMsg;
    public UIDynamicText    txtCount;
    public UIDynamicText    txtTitle;
    public UIDynamicText    txtContent;
    public UIDynamicText    txtProgress;
    public UIProgressBar    barProgress;
    public UIButton         btnTouchArea;
    public AudioClip[] VoiceList;

    /// <summary>
    /// Index into m_TestList of the next tip to show; UpdateContentText wraps it back to 0 once it
    /// passes the end.
    /// </summary>
    private int             m_CommentIndex = 0;
    /// <summary>
    /// Index into VoiceList of the next clip to play; EventTouchArea wraps it to 0 once it reaches
    /// the end.
    /// </summary>
    private int             m_nPlayVoice = 0;
    /// <summary>
    /// Tip entries read in Awake, each expected as "title@content".
    /// </summary>
    private List<string>    m_TestList = new List<string>();

    /// <summary>
    /// Login requests still waiting to be sent: ConnectServer fills it, and the head is removed as
    /// soon as it is sent.
    /// </summary>
    private List<M2Web.IWebData>  LOGIN_DATA = new List<M2Web.IWebData>();
    /// <summary>
    /// Request count taken before the first one is removed, used as the denominator of the bar in
    /// WebStartGame.
    /// </summary>
    private int             m_LoginDataCount = 0;
    void Awake()
    {
        TextAsset text = Resources.Load("Text/LoadingContent") as TextAsset;
        if(text)
        {
            m_TestList.Clear();
            // Entries are separated by '/', so "A@x/B@y" gives two tips; if the asset is missing
            // the list stays empty and no tip is shown.
            string[] allComment = text.text.Split('/');
            foreach (string comment in allComment)
            {
                m_TestList.Add(comment);
            }
        }
    }
    void Start()
    {
		barProgress.Value   = 0;
        txtProgress.Text   = "0%";
        txtMsg.Text        = "Download File";
        txtCount.Text       = "0/0";

		btnTouchArea.SetValueChangedDelegate(EventTouchArea);


        // Tip rotation runs alongside the patch and login flow and does not depend on it.
        StartCoroutine(URL_CDN());
        StartCoroutine(UpdateContentText());
        M2SDK.Tracking("page_patch", string.Empty, false);
    }

    IEnumerator UpdateContentText()
    {
        // With no tips the coroutine only waits and reschedules itself.
        if(m_TestList.Count == 0)
        {
            yield return null;
        }
        else
        {
            if(m_TestList.Count <= m_CommentIndex)
            {
                m_CommentIndex = 0;
            }
            string[] content = m_TestList[m_CommentIndex].Split('@');
			// An entry that does not split into exactly two parts on '@' changes nothing on
			// screen.
			if(content.Length == 2)
			{
	            txtTitle.Text = content[0];
	            txtContent.Text = content[1];
				m_CommentIndex ++;
			}
        }

	    yield return new WaitForSeconds(5.0f);
        // Rather than looping, each pass starts a fresh coroutine after the 5 second wait, so the
        // tip changes every 5 seconds while this behaviour runs coroutines.
        StartCoroutine(UpdateContentText());
    }


    IEnumerator URL_CDN()
    {
        // The CDN base is followed by "<game version>.<server version>", the same string later
        // stored as LocalGameVersion.
        string szPhpTown = M2Web.PHP_CONNECT_URL_CDN + BuildInfo._GAME_VERSION + "." + BuildInfo._SERVER_VERSION;
        WWW www = new WWW(szPhpTown);
        Debug.Log(www.url);
        yield return www;
        
        if (www.error == null)
        {
            Debug.Log(www.text);
            // An empty response body starts neither patching nor login.
            if(www.text != string.Empty)
            {
                // A leading '#' marks a message for the player, shown without the '#' ("#Notice"
                // shows "Notice"), and nothing else is started.
                if(www.text[0] == '#')
                {
                    UIMessagePopup.ShowMessageBox(string.Empty, www.text.Remove(0,1), UIMessagePopup.eBoxType.OK, null);
                }
                else if(PatchManager.instance && PatchManager.instance.PatchProgress == PatchProgressState.ready)
                {
                    PatchManager.PatchRootURL = www.text;    //get url 

                    PatchManager.instance.LocalGameVersion = BuildInfo._GAME_VERSION + "." + BuildInfo._SERVER_VERSION;
                    // Callbacks are registered before CoroutineStartPatch begins waiting for the
                    // readytostart state.
                    PatchManager.instance.GetCurrentPatchVer();
                    PatchManager.instance.SetProgressCallback(UpdateProgress);
                    PatchManager.instance.SetTotalProgressCallback(UpdateTotalProgress);
                    PatchManager.instance.SetPatchErrorCallback(PatchError);
                    StartCoroutine(CoroutineStartPatch());
                }
                else
                {
                    // Without a PatchManager in the ready state, login goes ahead with no
                    // patching.
                    ConnectServer();
                }
            }
        }
        else
        {
            // The text asset is used when present, otherwise the raw error; in both cases OK runs
            // EventExit.
            TextAsset text = Resources.Load("Text/NetworkError") as TextAsset;
            if(text)
            {
                UIMessagePopup.ShowMessageBox("Network Error", text.text, UIMessagePopup.eBoxType.OK, EventExit);
            }
            else
            {
                UIMessagePopup.ShowMessageBox("Network Error", www.error, UIMessagePopup.eBoxType.OK, EventExit);
            }
            GUILog.Log(www.error.ToString(), GUILog.eType.NONE);
        }
    }

    void EventExit(bool tf)
    {
        Application.LoadLevel(1);
    }

    void Update()
    {
    }
    //---------------------------------------------------
    void OnEnable() 
    {
        // Each of the twelve requests built in ConnectServer reports here; a request added there
        // without a subscription would leave the chain waiting forever.
        M2Web_User.WebUserInfo._EventSuccess            += WebStartGame;
        M2Web_Scenario.WebStageProgress._EventSuccess   += WebStartGame;
        M2Web_Rune.WebUserRune._EventSuccess            += WebStartGame;
        M2Web_Card.WebUserCard._EventSuccess            += WebStartGame;
        M2Web_Battle.WebBattleProgress._EventSuccess    += WebStartGame;
        M2Web_Town.WebTownNotifyInfo._EventSuccess      += WebStartGame;
        M2Web_Social.WebFriendList._EventSuccess        += WebStartGame;
        M2Web_Social.WebMobageFriendList._EventSuccess  += WebStartGame;
        M2Web_Scenario.WebSpecialList._EventSuccess     += WebStartGame;
        M2Web_Scenario.WebClearBoosterList._EventSuccess += WebStartGame;
        M2Web_Social.WebGetLinkWord._EventSuccess       += WebStartGame;
        M2Web_Card.WebUserCardDict._EventSuccess        += WebStartGame;
    }
    //---------------------------------------------------
    void OnDisable() 
    {
        // Mirrors OnEnable so a disabled screen no longer reacts to these success events.
        M2Web_User.WebUserInfo._EventSuccess            -= WebStartGame;
        M2Web_Scenario.WebStageProgress._EventSuccess   -= WebStartGame;
        M2Web_Rune.WebUserRune._EventSuccess            -= WebStartGame;
        M2Web_Card.WebUserCard._EventSuccess            -= WebStartGame;
        M2Web_Battle.WebBattleProgress._EventSuccess    -= WebStartGame;
        M2Web_Town.WebTownNotifyInfo._EventSuccess      -= WebStartGame;
        M2Web_Social.WebFriendList._EventSuccess        -= WebStartGame;
        M2Web_Social.WebMobageFriendList._EventSuccess  -= WebStartGame;
        M2Web_Scenario.WebSpecialList._EventSuccess     -= WebStartGame;
        M2Web_Scenario.WebClearBoosterList._EventSuccess-= WebStartGame;
        M2Web_Social.WebGetLinkWord._EventSuccess       -= WebStartGame;
        M2Web_Card.WebUserCardDict._EventSuccess        -= WebStartGame;
    }
    //---------------------------------------------------
    void UpdateTotalProgress(int total, int curr)
    {
        // For example curr 3 of total 10 shows "3/10".
        txtCount.Text = SB.Str(curr, "/", total);
    }
    //---------------------------------------------------
    void UpdateProgress(float value)
    {
        barProgress.Value = value;
        // Value is a 0..1 fraction; 0.456 shows "46%" because "f0" rounds to whole numbers.
        txtProgress.Text  = SB.Str((value*100f).ToString("f0"), "%");
    }
    //-----------------------------------------------------------------------------------------
    IEnumerator CoroutineStartPatch()
    {
        // Polls once per frame; PatchedBundlesList is only read after PatchManager reports
        // readytostart.
        while(PatchManager.instance.PatchProgress != PatchProgressState.readytostart)
        {
            yield return null;
        }

        txtMsg.Text = "Load File";
        for(int i = 0 ; i < PatchManager.instance.PatchedBundlesList.Count ; ++i)
        {
            Debug.Log("--------------" + PatchManager.instance.PatchedBundlesList[i]);
            // "ready_tex_" and "bundle_tex_" names also contain "tex_", so this branch must
            // exclude them: plain texture bundles go to LoadTextureBundle, the other two kinds to
            // SetBundleTexture.
            if(PatchManager.instance.PatchedBundlesList[i].Contains("tex_") &&
               !PatchManager.instance.PatchedBundlesList[i].Contains("ready_tex_") &&
               !PatchManager.instance.PatchedBundlesList[i].Contains("bundle_tex_"))
            {
                // The count is raised before each load request; CoroutineNextScene waits for
                // TexturePool's count to read zero.
                TexturePool.instance.IncreaseLoadRefCount();
                PatchManager.instance.RunLoadBundle(PatchManager.instance.PatchedBundlesList[i], TexturePool.instance.LoadTextureBundle);
            }
            else if(PatchManager.instance.PatchedBundlesList[i].Contains("ready_tex_"))
            {
                TexturePool.instance.IncreaseLoadRefCount();
                PatchManager.instance.RunLoadBundle(PatchManager.instance.PatchedBundlesList[i], TexturePool.instance.SetBundleTexture);
            }
            else if(PatchManager.instance.PatchedBundlesList[i].Contains("bundle_tex_"))
            {
                TexturePool.instance.IncreaseLoadRefCount();
                PatchManager.instance.RunLoadBundle(PatchManager.instance.PatchedBundlesList[i], TexturePool.instance.SetBundleTexture);
            }
        }
        // These three bundles do not raise the texture count, so CoroutineNextScene does not wait
        // on them.
        PatchManager.instance.RunLoadBundle("CSV.unity3d", LoadBundleCSV);
        PatchManager.instance.RunLoadBundle("Sound.unity3d", LoadBundleSound);
        PatchManager.instance.RunLoadBundle("Voice.unity3d", LoadBundleVoice);

        StartCoroutine(CoroutineNextScene());
    }

    void LoadBundleCSV(string name, AssetBundle bundle)
    {
        TableManager.instance.AllLoadTable(bundle);
    }
    
    void LoadBundleSound(string name, AssetBundle bundle)
    {
        LcAudio.SetAssetBundleSound(bundle);
    }
    void LoadBundleVoice(string name, AssetBundle bundle)
    {
        LcAudio.SetAssetBundleVoice(bundle);
    }

    IEnumerator CoroutineNextScene()
    {
        // Login starts only when TexturePool's load count is back to zero.
        while (TexturePool.instance.GetLoadRefCount() != 0)
        {
            yield return null;
        }
        
        ConnectServer();
    }
    
    void PatchError(int e)
    {
        TextAsset text = Resources.Load("Text/PatchError") as TextAsset;
        // If the PatchError asset is missing, no popup appears and the screen stays as it is.
        if(null != text)
        {
            UIMessagePopup.ShowMessageBox("Patch", text.text, UIMessagePopup.eBoxType.OK_CANCEL, EventOK);
        }
    }

    void EventOK(bool tf)
    {
        // Confirming resets the patch state to ready and clears the patch; cancelling skips that,
        // and both then reload scene index 1.
        if(tf)
        {
            PatchManager.instance.PatchProgress = PatchProgressState.ready;
            PatchManager.instance.ClearPatch();
        }
        
        Application.LoadLevel(1);
    }

    void EventTouchArea(IUIObject obj)
    {
        // Needs an AudioSource on this object; taps while a clip is playing are ignored rather
        // than queued.
        if(!audio)
        {
            return;
        }
        if(audio.isPlaying)
        {
            return;
        }
        if(VoiceList.Length <= m_nPlayVoice)
        {
            m_nPlayVoice = 0;
        }
        audio.volume = LcAudio._VolumeFX;
        audio.clip = VoiceList[m_nPlayVoice];
        audio.Play();
        ++m_nPlayVoice;
    }


    void ConnectServer()
    {
        // Cleared so that a repeated call rebuilds the full list of twelve requests.
        LOGIN_DATA.Clear();

        LOGIN_DATA.Add(new M2Web_User.WebUserInfo());

        // 카드
        LOGIN_DATA.Add(new M2Web_Card.WebUserCard());
        // StageProgress
        LOGIN_DATA.Add(new M2Web_Scenario.WebStageProgress());
        // 배틀프로그레스
        LOGIN_DATA.Add(new M2Web_Battle.WebBattleProgress());

        // 현재 보유중인 룬
        LOGIN_DATA.Add(new M2Web_Rune.WebUserRune());

        LOGIN_DATA.Add(new M2Web_Town.WebTownNotifyInfo(false));

        LOGIN_DATA.Add(new M2Web_Social.WebMobageFriendList());
        LOGIN_DATA.Add(new M2Web_Social.WebFriendList());

        // 특별스테이지 리스트
        LOGIN_DATA.Add(new M2Web_Scenario.WebSpecialList());

        // 특찬기 클리어 보급기 리스트
        LOGIN_DATA.Add( new M2Web_Scenario.WebClearBoosterList() );
        // 연동 코드
        LOGIN_DATA.Add( new M2Web_Social.WebGetLinkWord() );

        // 카드 미수집 도감
        LOGIN_DATA.Add( new M2Web_Card.WebUserCardDict() );

        m_LoginDataCount = LOGIN_DATA.Count;

        // 정보보기 성공이 될때까지
        M2Web.SendData(LOGIN_DATA[0], true);
        
        // Only the first request is sent here; removing it leaves just the requests still to send,
        // and WebStartGame sends each next one on success.
        LOGIN_DATA.RemoveAt(0);

        barProgress.Value = 0; 
        txtProgress.Text  = "0%";
        txtMsg.Text       = "Connecting Server";

        // Tables are initialized while the first request is in flight.
        TableManager.instance.Initialize();
    }

    void WebStartGame()
    {
        // With 12 requests, the first success finds 11 left: 1 - 11/12 ≈ 0.083, shown as "8%"; the
        // last success finds 0 and shows "100%".
        barProgress.Value = 1f - (LOGIN_DATA.Count * 1f / m_LoginDataCount);
        txtProgress.Text  = SB.Str((barProgress.Value*100f).ToString("f0"), "%");

        // Requests go strictly one after another, each waiting for the previous one's success.
        if (LOGIN_DATA.Count > 0)
        {
            M2Web.SendData(LOGIN_DATA[0], true);
            LOGIN_DATA.RemoveAt(0);
            return;
        }
        
        StartCoroutine(LoadScene(0.5f));
    }
    //-----------------------------------------------------------------------------------------
    IEnumerator LoadScene(float fTime)
    {
        yield return new WaitForSeconds(fTime);

        txtMsg.Text = "Done";
        // Tutorial state is loaded for the logged-in member before the next scene is chosen.
        TutorialManager.Initialize(M2Web._MemberNo);

        // A player with no cleared stage and no cards gets tutorial records deleted and the
        // prologue; anyone else goes to the town.
        if (M2Web_Scenario._ClearStageIndex == 0 && WebCardData._Count == 0)
        {
            TutorialManager.DeleteAllTutorial();
            SceneManager.ChangeScene(SCENE.eScene.PROLOGUE);
        }
        else
        {
            SceneManager.ChangeScene(SCENE.eScene.TOWN);
        }
    }
    
    void OnGUI()
    {
    }
}
