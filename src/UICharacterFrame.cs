/*
 * Shows one hero's status: an HP bar while the hero is alive, and a revival bar, countdown and
 * soul break button while its state machine is in State_Dead. Each frame Update picks one of
 * these, and EnableUI or DisableUI swaps the visible widgets when the hidden state no longer
 * matches. The follow button asks the MapSystem to start following.
 */
using UnityEngine;

public class UICharacterFrame : MonoBehaviour
{
    public UIButton btnFollow;
    public UISlider barHp;
    public UISlider barRevival;
    public UIButton btnSoulBreak;
    public BaseAction m_TargetHero;
    public UIDynamicText txtRevivalMsg;
    public UIButton imgLive;
    public UIButton imgDeath;

    UIHeroIcon heroicon;

    float m_LastHP;

    void Awake()
    {
        // The hero icon is created from a prefab and parented here, 16 units to the left.
        heroicon = UIHeroIcon.NewIcon();
        heroicon.transform.parent = transform;
        heroicon.transform.localPosition = new Vector3(-16f, 0f, 0f);
        heroicon.transform.localRotation = Quaternion.identity;
    }

    void Start()
    {
        btnFollow.SetValueChangedDelegate(EventFollowClick);
    }

    void Update()
    {
        if (null == m_TargetHero) return;
        // The hero counts as dead only while its current state is a State_Dead.
        var state = m_TargetHero._StateMachine._CurrentState as State_Dead;
        if (null == state)
        { UpdateHeroHp();}
        else
        {
            UpdateHeroRevival(state._RevivalTime);
        }
    }

    void EventFollowClick(IUIObject obj)
    {
        MapSystem map = DEFINE.Find<MapSystem>();
        if (map) map.StartFollow();
    }

    public void SetHeroIcon(string id)
    {
        if (heroicon)
        {
            heroicon.SetIcon(id, 2);
        }
    }

    public void UpdateHeroHp()
    {
        // Both bars must be assigned, or nothing is updated.
        if (null == barHp || null == barRevival) return;

        //update UI
        if(barHp.IsHidden()){EnableUI();}
        else if(!barRevival.IsHidden()){DisableUI();}

        // The bar is only rewritten when HP changes since the last frame.
        if (m_LastHP == m_TargetHero._Data._HP) return;

        m_LastHP = m_TargetHero._Data._HP;
        // The bar value is the HP fraction, e.g. 30 of 120 gives 0.25.
        barHp.Value = m_LastHP / m_TargetHero._Data._MaxHP;
        barHp.Text = m_LastHP.ToString();
    }


    public void UpdateHeroRevival(LcTimer tm)
    {
        if (null == barHp || null == barRevival) return;

        if(barRevival.IsHidden()) DisableUI();
        else if(!barHp.IsHidden()) EnableUI();

        barRevival.Value = tm.ReverseElapsedNormal();
        // The placeholder in the localized message gets the remaining time truncated to whole
        // seconds, e.g. 4.8 shows 4.
        txtRevivalMsg.Text = M2String.To("TXT_UI_REVIVAL_HERO").Replace("[#TIME]", ((int)tm.remain).ToString());
    }

    void EnableUI()
    {
        barRevival.Hide(true);
        btnSoulBreak.Hide(true);
        barHp.Hide(false);

        heroicon.SetColor(Color.white);
        imgDeath.Hide(true);
        imgLive.Hide(false);
        txtRevivalMsg.Text = string.Empty;
    }

    void DisableUI()
    {
        barRevival.Hide(false);
        btnSoulBreak.Hide(false);
        barHp.Hide(true);

        // The dead layout tints the hero icon light red.
        heroicon.SetColor(new Color(1f, 0.7f, 0.7f));
        imgDeath.Hide(false);
        imgLive.Hide(true);
        txtRevivalMsg.Text = string.Empty;
    }

}
