/*
 * Sends Google Analytics Measurement Protocol hits by HTTP POST from one Unity object that
 * survives scene loads. Settings come from the public fields or from Initialize. Awake picks the
 * endpoint and caches the screen size, language and device ID. Each public send call builds the
 * shared base form with createPayload, adds its own fields, and passes it to sendPayload, which
 * posts it and waits in a coroutine. URL and CLIENT_ID are only set in Awake, so sends rely on
 * Awake having run.
 */
using UnityEngine; 
 
using System.Collections;

public class GoogleAnalytics : MonoBehaviour 
{
    #region 생성자..
    public GoogleAnalytics()
    {

    }
    #endregion 생성자..


    #region 프로 퍼티..

    // 싱글톤 접속자..
    public static GoogleAnalytics instance
    {
        get
        {
            // Lookup order: the cached reference, then any instance already in the scene, then a
            // new GameObject that hosts one.
            if ( null == s_this )
            {
                s_this = FindObjectOfType( typeof( GoogleAnalytics ) ) as GoogleAnalytics;
            }

            if ( null == s_this )
            {
                GameObject _ = new GameObject( typeof( GoogleAnalytics ).ToString() );
                s_this = _.AddComponent< GoogleAnalytics >();
            }

            return s_this;
        }
    }

    #endregion 프로 퍼티..

    #region 기타 참조 변수.

    protected static GoogleAnalytics s_this;

    #endregion 기타 참조 변수.

    #region 맴버 변수..

    public bool m_usingSSL;

    // google tracking ID
    public string m_trackingId = string.Empty;

    // 어플리케이션 이름..
    public string m_appName = string.Empty;

    // 어플리케이션 버전..
    public string m_appVersion = string.Empty;

    public bool m_anonymity;

    public bool m_needSystemResolution;

    public bool m_needLanguageInfo;

    #endregion 맴버 변수..


    #region 맴버 함수.

    protected string CLIENT_ID
    {
        get;
        set;
    }

    protected string URL
    {
        get;
        set;
    }

    protected string USER_ID
    {
        get;
        set;
    }

    protected string GOOGLE_DISPLAY_ADS_ID
    {
        get;
        set;
    }
    
    // 스크린 해상도에 대한 정보..
    protected int SCREEN_WID
    {
        get;
        set;
    }

    protected int SCREEN_HEI
    {
        get;
        set;
    }

    // 시스템 언어 설정 정보..
    protected string LANGUAGE
    {
        get;
        set;
    }

    #endregion 맴버 함수.

    #region 맴버 함수..

    #region 유니티 인터페이스 구현부..

    private void Awake() 
    {
        DontDestroyOnLoad( gameObject );

        // The flag is read only here, so changing m_usingSSL after Awake does not change the
        // endpoint.
        if ( m_usingSSL )
            URL = "https://ssl.google-analytics.com/collect";
        else
            URL = "http://www.google-analytics.com/collect";

        // 해상도 정보..
        if ( m_needSystemResolution )
        {
            // The size is captured once, so a later resolution change is not reflected in the
            // hits.
            SCREEN_WID = Screen.width;
            SCREEN_HEI = Screen.height;
        }

        // 시스템 언어 셋팅..
        if ( m_needLanguageInfo )
        {
            LANGUAGE = Application.systemLanguage.ToString();
        }

        // CLIENT ID 만들기..
        CLIENT_ID = SystemInfo.deviceUniqueIdentifier;

        // An empty user ID makes createPayload leave out the uid field until SetUserId supplies
        // one.
        USER_ID = string.Empty;
    }    

	private void Start () 
    {
	    
	}

    #endregion 유니티 인터페이스 구현부..

    // 트래킹 아이디, 어플리케이션 정보 설정..
    public void Initialize( string trackingid, string appName, string appVersion )
    {
        // Safe to call after Awake, because createPayload reads these fields again on every send.
        m_trackingId = trackingid;
        m_appName = appName;
        m_appVersion = appVersion;
    }

    public void SetUserId( string userId )
    {
        USER_ID = userId;
    }

    public void SetGoogleDisplayADsId( string adsId )
    {
        GOOGLE_DISPLAY_ADS_ID = adsId;
    }

    public void StartSession()
    {
        WWWForm tempForm = createPayload();
        // Same base payload as an event hit, plus the session control field set to start.
        tempForm.AddField( "sc", "start" );
        sendPayload( tempForm );
    }

    public void EndSession()
    {
        WWWForm tempForm = createPayload();
        tempForm.AddField( "sc", "end" );
        sendPayload( tempForm );
    }


    // 출처 : https://developers.google.com/analytics/devguides/collection/protocol/v1/
    public void Tracking( string evtType, string evtName, string evtLabel, int evtValue )
    {
        WWWForm tempForm = createPayload();
        tempForm.AddField( "ec", evtType );     // event type
        tempForm.AddField( "ea", evtName );     // event action
        tempForm.AddField( "el", evtLabel );    // event label
        // The value is sent as an integer, and the field is added even when it is zero.
        tempForm.AddField( "ev", evtValue );    // event value
        
        sendPayload( tempForm );
    }

    #endregion 맴버 함수..


    #region 시스템 함수..

    protected WWWForm createPayload()
    {
        WWWForm _ret = new WWWForm();
        // 프로토콜 버전..
        _ret.AddField( "v" , 1 );

        // 트래킹 아이디..
        _ret.AddField( "tid", m_trackingId );

        // 어플리케이션 이름..
        _ret.AddField( "an", m_appName );

        // 어플리케이션의 버전 정보...
        _ret.AddField( "av", m_appVersion );

        // client ID..
        _ret.AddField( "cid", CLIENT_ID );

        // Null or empty IDs are skipped entirely rather than sent as blank fields.
        if ( !string.IsNullOrEmpty( USER_ID ) )
            _ret.AddField( "uid", USER_ID );

        // 해상도 정보..
        if ( m_needSystemResolution )
        {
            // For example, a 1920 by 1080 screen gives "1920x1080". This relies on Awake having
            // cached the size under the same flag.
            _ret.AddField( "sr", SCREEN_WID + "x" + SCREEN_HEI );
        }

        // 언어 정보..
        if ( m_needLanguageInfo )
        {
            _ret.AddField( "ul", LANGUAGE );
        }

        // 익명성..
        if ( m_anonymity )
        {
            // With aip set to 1, the service anonymizes the sender's IP address.
            _ret.AddField( "aip", 1 );
        }

        // 히트 타입 : 이벤트..
        _ret.AddField( "t", "event" );

        // Every hit is marked as hit type event, including the session start and end calls.
        return _ret;
    }

    protected void sendPayload( WWWForm post )
    {
        WWW www = new WWW( URL, post );
        // The coroutine runs on this component, which persists across scenes, so a request
        // survives a scene change.
        StartCoroutine( waitForRequest( www ) );
    }

	protected IEnumerator waitForRequest(WWW www)
    {
        yield return www;

        // check for errors
        if ( www.error != null )
        {
            // Failures are only logged, and the hit is not resent.
            Debug.Log( "WWW Error: " + www.error );
        }
    }


    #endregion 시스템 함수..

}
