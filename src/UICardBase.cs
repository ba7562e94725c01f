/*
 * Runs one card in the player's hand: it builds the card visual and a cooldown counter, decides
 * each frame whether the card can be played, and turns a drag released on the summon zone into a
 * play. Initialize must be called before the first Update, since it creates the card visual and
 * sets the cooldown. Usability needs a table row, enough soul in the deck and a finished cooldown.
 * After a play, animation events at the end of the drop clip and then the start clip reset the
 * cooldown and bring the card back to idle. Static events let other code react to picks, plays and
 * drops of any card.
 */
using UnityEngine;
using System;

public class UICardBase : MonoBehaviour
{
    public CardTableRow _Table{get;protected set;}
    public BaseDeck _MainDeck{get;protected set;}

    //Component
    UICard m_CardUI;
    UICardCoolTime m_CoolTimeUI;

    //Reference
    UISummonZone summonZone;
    UITargetZone targetZone;

    //Working Data
 
    LcTimer m_tmCoolTime = new LcTimer();

    /// <summary>
    /// Names of the clips on this object's Animation component; each state of the card is shown by
    /// playing one of them.
    /// </summary>
    protected static string START = "sta";
    protected static string DROP = "drg";
    protected static string IDLE = "idl";
    protected static string TOUCH = "tuh";
    protected static string NONACTIVE = "nact";
    /// <summary>
    /// Stores the usability seen in the previous LateUpdate.
    /// </summary>
    bool prevUsebleState = false;
    Vector3 m_vDropPos = Vector3.zero;

    /// <summary>
    /// Static, so a subscriber hears about every card instance, not just one.
    /// </summary>
    public static event Action _EvenPickCard;
    public static event Action<int> _EventPlayCard;
    public static event Action<EZDragDropEvent> _EventDrop;

    void Awake()
    {
        // Puts this object and its children on layer 9, the same layer used for the play effect.
        DEFINE.ChangeObjectLayer(gameObject, 9);

        summonZone = DEFINE.Find<UISummonZone>();
        targetZone = DEFINE.Find<UITargetZone>();

        // A time factor of 1 places each event at the very end of its clip, so the drop clip calls
        // EventAnimationEndUsing and the start clip calls EventAnimationEndStart when they finish.
        SetEvent(DROP, "EventAnimationEndUsing", 1f);
        SetEvent(START, "EventAnimationEndStart", 1f);

        
        GameObject obj = (GameObject)GameObject.Instantiate(Resources.Load("Prefabs/UI/Main/UICardCoolTime"));
        m_CoolTimeUI = obj.GetComponent<UICardCoolTime>();
        m_CoolTimeUI.transform.parent = transform;
        // Places the cooldown counter 80 units along z from the card root.
        m_CoolTimeUI.transform.localPosition = new Vector3(0f, 0f, 80f);
    }

    void Start()
    {
        { // initialize hands
            // Returns when Initialize has not run yet, since the card visual only exists after it.
            if (null == m_CardUI) return;
            m_CardUI.SetEnable(_IsUseble);
            animation.Play(_IsUseble ? IDLE : NONACTIVE);
        }
    }

    public void Initialize(BaseDeck deck, string ui, CardTableRow tb, float cooltime)
    {
        _Table = tb;
        _MainDeck = deck;
        {
            UnityEngine.Object rc = Resources.Load(ui);
            if (null == rc) rc = Resources.Load("Prefabs/UI/Card/empty");
            GameObject obj = (GameObject)GameObject.Instantiate(rc);
            // The card visual is parented under the first child of the first child, so the prefab
            // must have that hierarchy.
            obj.transform.parent = transform.GetChild(0).GetChild(0);
            obj.transform.localPosition = Vector3.zero;
            m_CardUI = obj.GetComponent<UICard>();        
            m_CardUI.SetData(tb);
            m_CardUI.SetSize(DEFINE.CARD_SIZE);
            m_CardUI.SetDragDropDelegate(EventDrop);
        }

        {
            // The cooldown is shortened by the fraction given, capped at 1: a row cooldown of 10
            // with 0.3 gives 10 - 3 = 7, and 1 or more gives 0.
            m_tmCoolTime.Set(tb.m_CoolTime - (tb.m_CoolTime * Mathf.Min(1f, cooltime)));
            m_tmCoolTime.Ready();
        }
    }
    
    void Update()
    {
        m_tmCoolTime.Update();
        // Pushes the remaining cooldown to the counter each frame.
        m_CoolTimeUI.SetTime(m_tmCoolTime.remain);
    }

    void LateUpdate()
    {
        bool tf = _IsUseble;
        if (prevUsebleState != tf)
        {
            prevUsebleState = tf;
        }
        // Runs in LateUpdate so color follows soul and cooldown changes made during Update.
        UpdateColor(tf);
    }

    void UpdateColor(bool useble)
    {
        if (null == m_CardUI) return;

        // While the drop clip plays the card fades out with it, e.g. half way through gives alpha
        // 0.5; otherwise the enable state tracks usability.
        if (animation.IsPlaying(DROP))
        { m_CardUI.SetAlpha(1f - animation[DROP].normalizedTime); }
        else
        { m_CardUI.SetEnable(useble); }

        // Switches between idle and non-active only when one of them is already playing, so touch,
        // drop and start clips are not cut off.
        if (animation.IsPlaying(IDLE) || animation.IsPlaying(NONACTIVE))
        { animation.Play(useble ? IDLE : NONACTIVE); }
    }

    public bool _IsUseble
    {
        get{
            if (_Table == null) return false;
            // The deck's soul must cover the card's cost before it can be played.
            if (_MainDeck._Soul < _Table.m_SC) return false;
            if (m_tmCoolTime.IsProgress()) return false;
            return true;
        }
    }

    void EventDrop(EZDragDropParams parms)
    {
        switch (parms.evt)
        {
            // Starting a drag shows the summon zone, moves the target marker under the card, shows
            // the card's summon area and plays the touch clip.
            case EZDragDropEvent.Drag:
                {
                    summonZone.Play(true);
                    targetZone.MovePosition(transform.position.x);
                    targetZone.Show(_Table.m_SummonArea);
                    animation.Play(TOUCH);
                    if (_EvenPickCard != null) _EvenPickCard();
                }
                break;
            case EZDragDropEvent.DragEnd:
                {
                    // The root takes the dragged visual's position and the visual is set back 50
                    // units below the root.
                    transform.position = m_CardUI.transform.position;
                    targetZone.MovePosition(transform.position.x);
                    m_CardUI.transform.localPosition = new Vector3(0f, -50f, 0f);
                }
                break;
            case EZDragDropEvent.DragAndReleaseOutsideTarget:
                {
                    summonZone.Play(false);
                    targetZone.Hide();
                    // Only a release outside any drop target goes on to try a play; subscribers to
                    // the static drop event are told of every event.
                    EventDrop();
                }
                break;
        }
        if (_EventDrop != null) _EventDrop(parms.evt);
    }

    void EventDrop()
    {
        // The loop runs at most once: each failed check breaks out to the reset below, and only a
        // successful play returns before it.
        while (true)
        {
            if(TimeManager._IsGameAlive == false) break;
            if(_IsUseble == false) break;

            if(m_CardUI._BTN.DropTarget == null) break;
            // The drop target must carry a UISummonZone for the card to be played.
            if(m_CardUI._BTN.DropTarget.GetComponent<UISummonZone>() == null) break;

            StartPlay();
            return;
        }
        // A refused drop puts the card back at its slot and picks idle or non-active.
        transform.localPosition = Vector3.zero;
        animation.Play(_IsUseble ? IDLE : NONACTIVE);
    }
    public void ReadyTime()
    {
        m_tmCoolTime.Ready();
    }
    void StartPlay()
    {
        // A card with a summon area lands where it was dropped: its position is turned into screen
        // space by the UI ray camera, then into world space by the main camera.
        if (_Table.m_SummonArea != 0)
        {
            Vector3 pos = UIManager.instance.rayCamera.WorldToScreenPoint(transform.position);
            
            m_vDropPos = Camera.main.ScreenToWorldPoint(pos);
        }
        else
        {
            // Without a summon area the card lands at the deck's summon x with a fixed y of -180.
            m_vDropPos = new Vector3(_MainDeck._SummonPosition, -180f);
        }

        // Soul is spent before the card is used.
        _MainDeck.UseSoul(_Table.m_SC);
        _MainDeck.UseCard(_Table, m_vDropPos);
        if (_EventPlayCard != null) _EventPlayCard(_Table.m_UniqueIndex);

        m_CoolTimeUI.Hide(true);
        m_CardUI.SetEnable(false);
        M2Sound.Play(_Table.m_UsingSound);
        // The drop clip ends in EventAnimationEndUsing, registered in Awake.
        animation.Play(DROP);


        EffectBase effect = M2Effect.Play("DRAG_CARD", transform);
        if (effect)
        {
            DEFINE.ChangeObjectLayer(effect.gameObject, 9);
        }
    }

    /// <summary>
    /// Returns the card to its slot, plays the start clip and resets the cooldown; the start clip's
    /// end then calls EventAnimationEndStart.
    /// </summary>
    void EventAnimationEndUsing()
    {
        transform.localPosition = Vector3.zero;
        animation.Play(START);
        m_tmCoolTime.Reset();
        m_CardUI.SetAlpha(1f);
        m_CardUI.SetEnable(_IsUseble);
    }

    /// <summary>
    /// Shows the cooldown counter again and settles the card into idle or non-active.
    /// </summary>
    void EventAnimationEndStart()
    {
        bool tf = _IsUseble;
        m_CardUI.SetAlpha(1f);
        m_CardUI.SetEnable(tf);
        m_CoolTimeUI.Hide(false);
        animation.Play(tf ? IDLE : NONACTIVE);
    }

    public void SetEvent(string clipName, string funcName, float time)
    {
        AnimationEvent evt = new AnimationEvent();
        evt.functionName = funcName;
        // The time factor is a fraction of the clip length, e.g. 0.5 on a 2 second clip puts the
        // event at 1 second; a missing clip gives length 0.
        evt.time = GetLenth(clipName) * time;
        SetEvent(clipName, evt);
    }

    public void SetEvent(string clipName, AnimationEvent eve)
    {
        // Without an Animation component or the named clip, no event is added.
        if (!animation){ return;}

        AnimationClip clip = animation.GetClip(clipName);
        if (null == clip) return;
        clip.AddEvent(eve);
    }

    public float GetLenth(string clipName)
    {
        if (!animation) { return 0f; }
        AnimationClip clip = animation.GetClip(clipName);
        if (null == clip) return 0f;
        return clip.length;
    }
}
