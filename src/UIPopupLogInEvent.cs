/*
 * Shows a monthly login-event board. Show keeps the login-event table rows for the current month,
 * lays out one slot per row in a six-column grid, and starts loading a banner image from the patch
 * server. While the banner sprite is active, StartDirection waits. After a click hides the banner,
 * one stamp is created per logged-in day, staggered by 0.1 s, with only the last one animated, and
 * a gift message follows when a reward is due. Update counts clicks after a delay that grows with
 * the login-day count and hides the board on the second click, destroying the slots and stamps it
 * created.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class UIPopupLogInEvent : MonoBehaviour
{
    static UIPopupLogInEvent s_this = null;
    /// <summary>
    /// Returns the cached instance, else one found in the scene, else one instantiated from a
    /// Resources prefab; returns null if the prefab cannot be loaded.
    /// </summary>
    public static UIPopupLogInEvent instance
    {
        get
        {
            if (null == s_this)
                s_this = FindObjectOfType(typeof(UIPopupLogInEvent)) as UIPopupLogInEvent;

            if (null == s_this)
            {
                var obj = Resources.Load("Prefabs/UI/Popup/UIPopupLogInEvent");

                if (null == obj)
                    return null;

                GameObject go = Instantiate(obj) as GameObject;
                s_this = go.GetComponent<UIPopupLogInEvent>();
            }

            return s_this;
        }
    }

    /// <summary>
    /// True only when an instance is cached and its GameObject is active; unlike instance, it never
    /// searches for or creates one.
    /// </summary>
    public static bool _IsSafeShow
    {
        get
        {
            if (s_this == null)
                return false;
            else
                return s_this.gameObject.activeSelf;
        }
    }

    public Transform trStampStartPosition;

    public GameObject prefabStamp;
    public GameObject prefabLoginEventSlot;

    public GameObject objTabScreen;

    public UIDynamicText       txtTitle;
    public SimpleSprite        spLoginEvent;
    private float              m_fElapsedTime;
    /// <summary>
    /// Counts clicks made after the start delay; Hide runs once it reaches 2.
    /// </summary>
    private int                m_nTouchCount = 0;

    void Awake()
    {
        this.transform.position = Vector3.zero;        
    }

    void Start()
    {
        var month = System.DateTime.Now.Month;
        txtTitle.Text = M2String.To("TXT_UI_LOGIN_EVENT_TITLE").Replace("[#MONTH]", month.ToString());
    }

    void Update()
    {
        if (UILoading._IsLoading == true)
            return;

        if( !spLoginEvent.gameObject.activeSelf ) 
        {
	        m_fElapsedTime += Time.deltaTime;

            // The delay grows with login days: 10 days gives 1.5 + 10 × 0.1 = 2.5 s before the tab
            // screen appears and clicks start to count.
            float fRealtimeStartDelayTime = 1.5f + M2Web_Event._UserLoginDay * 0.1f;

	        if( m_fElapsedTime > fRealtimeStartDelayTime && objTabScreen.activeSelf == false ) {
		        objTabScreen.SetActive(true);
	        }

	        if( m_fElapsedTime > fRealtimeStartDelayTime && Input.GetMouseButtonUp(0) ) {
		        m_nTouchCount++;

		        if( m_nTouchCount >= 2 )
                    Hide();
            }
        }
        else
        {
            // While the banner is shown, a click only dismisses it, which releases StartDirection
            // and starts the elapsed-time count on the next frame.
            if( Input.GetMouseButtonUp(0) )
                spLoginEvent.gameObject.SetActive(false);
        }
    }

    void OnEnable()
    {
    }

    void OnDisable()
    {
    }

    List<GameObject> m_DestoryList = new List<GameObject>();

    void Hide()
    {
        gameObject.SetActive(false);

        // Removes the slots and stamps made by Show and CreateStamp, so the next Show starts with
        // an empty grid.
        for( int i=0; i<m_DestoryList.Count; ++i)
            Destroy(m_DestoryList[i].gameObject);
        m_DestoryList.Clear();
    }

    public void Show(string url, bool have_reward)
    {
        int month = System.DateTime.Now.Month;

        List<LoginEventTableRow> list = new List<LoginEventTableRow>(TableManager._LOGIN_EVENT.m_Data.Values);
        List<LoginEventTableRow> data = list.FindAll((LoginEventTableRow rhs) => { return rhs.m_Month_set == month; });

        // With no rows for this month, the popup is deactivated and nothing is loaded or started.
        if (data.Count == 0)
        {
            Hide();
            return;
        }

        gameObject.SetActive(true);

        objTabScreen.SetActive(false);

        StartCoroutine(StartDirection(have_reward));

        StartCoroutine( LoadImage( PatchManager.PatchRootURL + url,
            spLoginEvent));

        txtTitle.Text = M2String.To("TXT_UI_LOGIN_EVENT_TITLE").Replace("[#MONTH]", month.ToString());

  		foreach( LoginEventTableRow row in data )
        {
            GameObject obj = Instantiate(prefabLoginEventSlot) as GameObject;
            obj.transform.parent = trStampStartPosition;
            // Day numbers are 1-based and laid out six per row: day 8 becomes index 7, which is
            // column 1, row 1, so x = 118 and y = -112.
            obj.transform.localPosition = new Vector3( (row.m_Day_set-1) % 6 * 118, (row.m_Day_set-1) / 6 * -112, -10f);
            obj.transform.localRotation = Quaternion.identity;

            m_DestoryList.Add(obj);

            UILoginEventSlot component = obj.GetComponent<UILoginEventSlot>();
            component.Set(row);
        }

        // Resetting the timer restarts the delay for the tab screen and click counting on each
        // Show.
        m_fElapsedTime = 0f;
    }

    IEnumerator StartDirection(bool have_reward)
    {
        while (spLoginEvent.gameObject.activeSelf == true)
        {
            yield return null;
        }

        for (int i = 0; i < M2Web_Event._UserLoginDay; ++i)
        {
            // Each stamp waits idx × 0.1 s so the stamps appear in sequence; only the stamp for
            // the latest day plays its animation.
            StartCoroutine(CreateStamp(i, i == M2Web_Event._UserLoginDay - 1));
        }

        if (have_reward == true)
            StartCoroutine(MessagePopup());
    }

    IEnumerator CreateStamp(int idx, bool play)
    {
        yield return new WaitForSeconds(idx*0.1f);

        GameObject obj = Instantiate(prefabStamp) as GameObject;
        obj.transform.parent = trStampStartPosition;
        // Uses the same grid as the slots, so stamp idx 0 lands on day 1, but at a different depth
        // (z = -15 instead of -10).
        obj.transform.localPosition = new Vector3((idx % 6) * 118, (idx / 6) * -112, -15f);
        obj.transform.localRotation = Quaternion.identity;

        m_DestoryList.Add(obj);

        if (play)
            obj.animation.Play();
    }

    IEnumerator MessagePopup()
    {
        // Starts at the same time as the stamps but waits longer: with 5 days it waits 0.5 + 0.5 =
        // 1.0 s, while the last stamp waits 0.4 s.
        yield return new WaitForSeconds( 0.5f + M2Web_Event._UserLoginDay*0.1f );

        UIMessageBox.ShowMessageBox("MSG_LOGIN_EVENT_GIFT");

        objTabScreen.SetActive(true);
    }

    IEnumerator LoadImage(string path, SimpleSprite sp)
    {
        using( WWW www = new WWW(path) )
        {
            yield return www;
            if( www.error == null )
            {
                // LoadImageIntoTexture replaces the 64×64 contents and size with the downloaded
                // image. On a download error the sprite keeps its previous image.
                Texture2D texture = new Texture2D(64, 64, TextureFormat.ARGB32, false);
                www.LoadImageIntoTexture(texture);

                sp.renderer.material.mainTexture = texture;
                sp.SetPixelDimensions(texture.width, texture.height);
                sp.SetMaterial(sp.renderer.material);
                sp.SetLowerLeftPixel(0, 0);
            }
        }
    }
}
