/*
 * Drives the title scene. Start plays a voice, resets tutorials and pooled objects, clears patches
 * when the stored patch number differs from PATCH_MAJOR, and starts a coroutine that asks the URL
 * server for configuration. A reply starting with '#' is a notice, shown with an optional update
 * link; any other reply becomes the config URL and leads to the system version check. Passing that
 * check reveals the login button and starts login: debug builds use a device-derived ID, others go
 * through the SDK. A successful web login loads scene index 2.
 */
using UnityEngine;
using System.Collections;

public class MainLoopTitle : MonoBehaviour
{
    public UIButton btnLogin;

    public static bool _IsTutorialSkip;
    protected static long m_LoginID = 0;
    private string m_UpatedURL = string.Empty;

	// Use this for initialization
	void Start ()
    {
        LcAudio.PlayClipAtRes("Voice/FX_VOICE_1003");

        TutorialManager.ResetTutorial();
        GameObjectPool.instance.HideAll();
        GameObjectPool.instance.GabageCollecting();

        // A missing key reads as 0, so a first run also clears patches; with a stored 3 and
        // PATCH_MAJOR 4, patches are cleared once and 4 is stored.
        if (PlayerPrefs.GetInt("PATCH_MAJOR", 0) != PATCH_MAJOR)
        {
            PlayerPrefs.SetInt("PATCH_MAJOR", PATCH_MAJOR);
            PatchManager.instance.ClearPatch();
        }

        btnLogin.Hide(true);
        btnLogin.SetValueChangedDelegate(EventTabLogin);        
        StartCoroutine(URL_SERVER());
        M2SDK.Tracking("page_login", string.Empty, false);
    }

    void OnEnable()
    {  
        M2Web_Auth.WebLogin._LoginSuc += WebLoginSuccess;
        M2Web._EventSystemVersionCheckSuccess += WebSystemVersionCheckSuccess;

        M2SDK._EventLoginProccessSuccess += EventLoginProccessSuccess;
    }
    
    void OnDisable()
    {
        M2Web_Auth.WebLogin._LoginSuc -= WebLoginSuccess;
        M2Web._EventSystemVersionCheckSuccess -= WebSystemVersionCheckSuccess;
        
        M2SDK._EventLoginProccessSuccess -= EventLoginProccessSuccess;
    }

    /// <summary>
    /// Static, so it keeps its value across later visits to the title scene: the version check is
    /// requested once per process, and later replies call the success handler directly.
    /// </summary>
    private static bool m_bCheckSystem = false;
    IEnumerator URL_SERVER()
    { 
        // The request carries the game and server versions joined by a dot.
        using (WWW www = new WWW(M2Web.PHP_CONNECT_URL_SERVER.combine(BuildInfo._GAME_VERSION, ".", BuildInfo._SERVER_VERSION))) 
        { 
            yield return www; 

            if (www.error == null) 
            {
                if (www.text != string.Empty)
                {
                    if (www.text[0] == '#')
                    {
                        // The notice is the text before the first '@', with its leading '#'
                        // removed by Remove(0, 1). With exactly one '@', the rest is stored as the
                        // update link that EventUpdateURL opens when the box is closed.
                        string[] temp = www.text.Split('@');
                        if (temp.Length == 0)
                        {
                            //점검 없음.
                        }
                        else
                        {
                            if (temp.Length == 2)
                            {
                                m_UpatedURL = temp[1];
                            }

                            UIMessagePopup.ShowMessageBox(string.Empty, temp[0].Remove(0, 1), UIMessagePopup.eBoxType.OK, EventUpdateURL);
                        }
                    }
                    else
                    {
                        M2Web.PHP_URL_CONFIG_INFO = www.text;
                        if (false == m_bCheckSystem)
                        {
                            m_bCheckSystem = true;
                            M2Web.CheckSystemVersion();
                        }
                        else
                        {
                            WebSystemVersionCheckSuccess();
                        }
                    }
                }
                else
                {
                    Debug.Log("URL_SERVER : www.text == null");
                }
            }
            else
            {
                TextAsset txt = (TextAsset)Resources.Load("Text/NetworkError", typeof(TextAsset));
                if (txt)
                {
                    UIMessagePopup.ShowMessageBox("Network Error", txt.text, UIMessagePopup.eBoxType.OK, EventExit);
                }
                else
                {
                    UIMessagePopup.ShowMessageBox("Network Error", www.error, UIMessagePopup.eBoxType.OK, EventExit);
                }
            }
        }
    }
    
    private void WebSystemVersionCheckSuccess()
    {
        Debug.Log("WebSystemVersionCheckSuccess");
        btnLogin.Hide(false);

        // Debug builds skip the SDK and log in directly with a device-derived ID.
        if (Debug.isDebugBuild)
        {
            CBLogin();
        }
        else
        {
            M2SDK.StartLoginProcess();
        }
    }

    public const int PATCH_MAJOR = 4;
    
    private void EventTabLogin(IUIObject obj)
    {
        if (Debug.isDebugBuild)
        {
            CBLogin();
        }
        else
        {
            M2SDK.StartReLogin();
        }
    }

    private void CBLogin()
    {
        if(Debug.isDebugBuild)
        {
            // The member number is the device's unique ID with dashes removed, parsed as a long,
            // so long.Parse throws unless that is a decimal number in range. The nickname is "T"
            // plus the last five digits (1234567 gives "T34567"), and the session ticket is the ID
            // followed by "_ST".
            m_LoginID = long.Parse(UUID.GetUniqueID().Dash_Trim());

            M2Web._MemberNo = m_LoginID;
            M2Web._NickName = "T" + (m_LoginID % 100000);
            M2Web._SessionTicket = m_LoginID + "_ST";
            M2Web.SendData(new M2Web_Auth.WebLogin(), true);

            EllatecPluginManager.MAT.Login(m_LoginID.ToString(), M2Web._NickName);
            EllatecPluginManager.GA.StartSession(m_LoginID.ToString());
        }
    }
    
    /// <summary>
    /// A successful SDK login sends the web login. On failure, a Yes/No box appears only if the
    /// error text asset loads, and Yes retries through StartReLogin.
    /// </summary>
    private void EventLoginProccessSuccess(bool tf)
    {
        GUILog.Log("EventLoginProccessSuccess", GUILog.eType.NONE);

        if (tf)
        {
            Debug.Log("M2Web.SendData(new M2Web_Auth.WebLogin())");
            M2Web.SendData(new M2Web_Auth.WebLogin(), true);
        }
        else
        {
            TextAsset txt = (TextAsset)Resources.Load("Text/NetworkError", typeof(TextAsset));
            if (null != txt)
            {
                UIMessagePopup.ShowMessageBox("LoginError", txt.text, UIMessagePopup.eBoxType.YES_NO, EventLoginError);
            }
        }
    }

    private void WebLoginSuccess()
    {
        Debug.Log("EventLoginProccessSuccess");
        Application.LoadLevel(2);
    }

    private void EventLoginError(bool tf)
    {
        if (tf)
        {
            M2SDK.StartReLogin();
        }
        else
        {

        }
    }

    private void EventExit(bool tf)
    {
        Application.Quit();
    }

    private void EventUpdateURL(bool tf)
    {
        // Without an update link, closing the notice does nothing; otherwise the link is opened
        // and the application quits.
        if (m_UpatedURL == string.Empty)
        {
            return;
        }
        
        Application.OpenURL(m_UpatedURL);
        Application.Quit();
    }

    void OnGUI()
    {

    }
}
