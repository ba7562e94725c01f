/*
 * Full-screen loading overlay kept across scenes as a single instance. LoadLevel picks a random
 * tip, blocks input and plays the fade clip; the event at the end of that clip starts a coroutine
 * that loads the scene, waits for a tap and then plays the other clip before unblocking input.
 * _LoadingState records each step, and Update only fades sprites and spins the spinner while a
 * load is in progress.
 */
using UnityEngine;
using System.Collections;

public class UILoading : MonoBehaviour
{
    public UIStateToggleBtn imgSpinner;
    public UIStateToggleBtn imgText;
    public UIDynamicText txtTip;
    public GameObject btnTab;

    string START_ANIMATION = "fadeout";
    string END_ANIMATION = "fadein";

    protected AutoSpriteControlBase[] m_sprites;
    protected UIDynamicText[] m_texts;
    float m_fElpasedTime;
    float m_fStartTime;
    SCENE.eScene m_CurrentScene;

    /// <summary>
    /// The static instance is filled by Awake of the first copy.
    /// </summary>
    static UILoading s_this = null;
    static public UILoading instance
    {
        get
        {
            if (null == s_this) s_this = FindObjectOfType(typeof(UILoading)) as UILoading;
            // The new object is not assigned here; its Awake, which Unity runs during Instantiate
            // for an active object, sets s_this before it is returned.
            if (null == s_this) GameObject.Instantiate(Resources.Load("Prefabs/UI/loading/UILoading"));
            return s_this;
        }
    }

    void Awake()
    {
        // A later copy removes itself so only the first instance stays.
        if (s_this) { // remove if multiple instance
            Destroy(this);
            Destroy(gameObject);
            return;
        }
        s_this = this;
        DontDestroyOnLoad(this);

        AnimationClip clip = animation.GetClip(START_ANIMATION);
        if (clip)
        {
            AnimationEvent evt = new AnimationEvent();
            evt.functionName = "EventLoadingStart";
            // The event sits at the end of the START_ANIMATION clip, so EventLoadingStart runs
            // once that clip has finished.
            evt.time = animation[START_ANIMATION].length;
            clip.AddEvent(evt);
        }
        m_sprites = GetComponentsInChildren<AutoSpriteControlBase>();
        m_texts = GetComponentsInChildren<UIDynamicText>();

        animation.Play(END_ANIMATION);
    }

    void Update()
    {
        // _LoadingState starts as FINISHED, so nothing here runs until Load is called.
        if (false == _IsLoading) return;

        if (animation.IsPlaying(END_ANIMATION))
        { SetAlpha(1f - animation[END_ANIMATION].normalizedTime); }
        if (animation.IsPlaying(START_ANIMATION))
        { SetAlpha(animation[START_ANIMATION].normalizedTime); }

        m_fElpasedTime += Time.deltaTime * 2f;
        if (imgSpinner)
        {
            // Elapsed time runs at twice real time and is multiplied by 50, giving 100 spinner
            // steps per second, e.g. 0.13 seconds gives step 26, state 2 out of 4 states.
            int frame = (int)(m_fElpasedTime * 50f) % imgSpinner.States.Length;
            imgSpinner.SetToggleState(frame);
        }

        // The tap that hides btnTab releases the wait in LoadScene.
        if (btnTab.activeInHierarchy && Input.GetMouseButtonUp(0))
        {
            btnTab.SetActive(false);
        }
    }

    void SetAlpha(float a)
    {
        Color cr = Color.white;
        cr.a = a;
        for (int i = 0; i < m_sprites.Length; i++)
        { m_sprites[i].SetColor(cr); }

        for (int i = 0; i < m_texts.Length; i++)
        { m_texts[i].SetAlpha(a); }
    }

    public static void LoadLevel(SCENE.eScene scene)
    {
        instance.Load(scene);
    }

    void Load(SCENE.eScene scene)
    {
        _LoadingState = eState.WAIT_FADE_OUT;
        m_CurrentScene = scene;
        if(TableManager._TIP != null)
        {
            TipTableRow tiprow = null;
            // Tries up to 100 random row indexes from 1 to Count; if all miss, the previous tip
            // stays.
            for (int i = 0; i < 100; i++)
            {
                int idx = Random.Range(1, TableManager._TIP.m_Data.Count + 1);
                tiprow = TableManager._TIP.GetRow(idx);
                if(tiprow != null)break;
            }

            if(tiprow != null) txtTip.Text = tiprow.m_Jp;
        }
        UIManager._BlockInputLoading = true;
        animation.Play(START_ANIMATION);
        // The overlay starts transparent and fades in with the START_ANIMATION clip.
        SetAlpha(0f);
    }

    void EventLoadingStart()
    {
        m_fStartTime = Time.realtimeSinceStartup;
        m_fElpasedTime = 0f;
        SetAlpha(1f);
        // Starts the load only after the START_ANIMATION clip has finished.
        StartCoroutine(LoadScene(m_CurrentScene));
    }

    /// <summary>
    /// Listed in the order a load passes through; FINISHED is also the default value before any
    /// load.
    /// </summary>
    public enum eState
    {
        FINISHED,
        WAIT_FADE_OUT,
        LOAD_SCENE,
        WAIT_SECOND,
        WAIT_FADE_IN,
    }
    public static eState _LoadingState;

    bool isPlayAnimation
    {
        get
        {
            return animation.IsPlaying(START_ANIMATION) || animation.IsPlaying(END_ANIMATION);
        }
    }

    IEnumerator LoadScene(SCENE.eScene scene)
    {
        UIManager._BlockInputLoading = true;
        _LoadingState = eState.LOAD_SCENE;
        AsyncOperation async = Application.LoadLevelAsync((int)scene);
        btnTab.SetActive(false);
        // Waits until the asynchronous scene load completes.
        yield return async;
      
        _LoadingState = eState.WAIT_SECOND;
        btnTab.SetActive(true);
        // Waits until the player taps, which hides btnTab in Update.
        while (btnTab.activeSelf) 
        { 
            yield return null; 
        }

        _LoadingState = eState.WAIT_FADE_IN;
        animation.Play(END_ANIMATION);
        // Waits until neither clip is playing before clearing the state and unblocking input.
        while (isPlayAnimation)
        {
            yield return null;
        }

        _LoadingState = eState.FINISHED;
        UIManager._BlockInputLoading = false;
    }

    public static bool _IsLoading
    {
        get
        {
            return _LoadingState != eState.FINISHED;
        }
    }
}
