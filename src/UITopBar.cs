/*
 * Drives the in-game top bar: BP every frame, level and experience in Start or on request, plus
 * the widgets that SetMode turns on, such as the wave toggle in battle, the boss HP bar in boss
 * fights and the score in arena. Update polls game state every frame and calls the updater for the
 * current mode. The wave, boss HP and BP updaters cache the last value, so they redraw only on
 * change. The arena score is rewritten every frame.
 */
using System.Text;
using UnityEngine;

public class UITopBar : MonoBehaviour
{
    public enum eMode
    {
        SCENARIO    = 0,
        ARENA       = 1,
        BATTLE      = 2,
        BOSS        = 3,
    }

    public UIDynamicText txtTitle = null;
    public SpriteText txtLevel = null;
    public SpriteText txtScore = null;
    public UISlider barExp = null;
    public UIProgressBar barBP = null;
    public UISlider barBossHp = null;
    public SpriteText txtBpTime = null;
    public UIButton imgRank = null;
    public UIButton imgArena = null;
    public UIButton btnPause = null;
    public UIStateToggleBtn imgWave = null;

    /// <summary>
    /// Defaults to BATTLE until SetMode is called. SCENARIO has no mode updater, so Update then
    /// refreshes only BP.
    /// </summary>
    private eMode _Mode = eMode.BATTLE;

    private int m_nLastWave = -1;
    private long m_LastBP = -1;
    private float m_LastHP = 0f;
    /// <summary>
    /// Public copy of the remaining BP time, cut to int, refreshed each frame by UpdateBP.
    /// </summary>
    public int remain = 0;

    public void SetMode(eMode mode)
    {
        _Mode = mode;

        // The rank image shows in both BATTLE and BOSS; each other widget belongs to one mode.
        barBossHp.Hide(!(_Mode == eMode.BOSS));
        imgRank.Hide(!(_Mode == eMode.BATTLE || _Mode == eMode.BOSS));
        imgArena.Hide(!(_Mode == eMode.ARENA));
        imgWave.Hide(!(_Mode == eMode.BATTLE));
        txtScore.Hide(!(_Mode == eMode.ARENA));

        txtScore.Text = "0";
    }

    // Use this for initialization
    void Start()
    {
        UpdateExp();
        UpdateLevel();

        btnPause.SetValueChangedDelegate(EventPause);
    }

    public void UpdateExp()
    {
        AccountTableRow account = TableManager._ACCOUNT.GetRow(M2Web_User._Level);
        if (null != account)
        {
            long exp = 0;
            // The level's experience cap is stored as text. A failed parse leaves 0, which SetExp
            // shows as 100%.
            long.TryParse(account.m_Exp, out exp);

            SetExp(M2Web_User._Exp, exp);
        }
    }

    public void UpdateLevel()
    {
        SetLevel(M2Web_User._Level);
    }

    public void SetTitle(string str)
    {
        if (null == str || null == txtTitle)
            return;

        txtTitle.Text = str;
    }

    // Update is called once per frame
    void Update()
    {
        switch (_Mode)
        {
            case eMode.BATTLE: UpdateWave();        break;
            case eMode.BOSS: UpdateBossHp();        break;
            case eMode.ARENA: UpdateArenaScore();   break;
        }

        UpdateBP();
    }

    void OnEnable()
    {

    }

    void OnDisable()
    {

    }

    public void SetLevel(int level)
    {
        if (null == txtLevel)
            return;

        txtLevel.Text = level.ToString();
    }

    public void SetRank(int rank)
    {
        if (null == imgRank)
            return;

        imgRank.Text = rank.ToString();
    }

    public void SetArenaWave(int wave)
    {
        if (null == imgArena)
            return;

        imgArena.Text = wave.ToString();
    }

    public void SetExp(long exp, long max)
    {
        if (null == barExp)
            return;

        if (max != 0)
        {
            // Whole-number percent capped at 100: exp 450 of max 1000 gives 45, so the bar is set
            // to 0.45.
            long val = (long)Mathf.Min(100f, (float)(exp * 100 / max));
            barExp.Text = SB.Str(new object[] { val, "%" });
            barExp.defaultValue = val * 0.01f;
            barExp.Value = val * 0.01f;
        }
        else
        {
            barExp.Text = "100%";
            barExp.Value = 1.0f;
        }
    }

    void UpdateWave()
    {
        if (m_nLastWave == GameManager._LastWave)
            return;

        m_nLastWave = GameManager._LastWave;

        if (null == imgWave || imgWave.IsHidden())
            return;

        // The toggle state index is the wave number itself.
        imgWave.SetToggleState(m_nLastWave);
    }

    void UpdateBossHp()
    {
        if (null == GameManager._EnemyBase)
            return;

        if (m_LastHP == GameManager._EnemyBase._HP)
            return;

        // m_LastHP is updated only after these checks pass, so a hidden bar or a max HP of zero is
        // retried every frame.
        if (null == barBossHp || barBossHp.IsHidden())
            return;

        if (GameManager._EnemyBase._MaxHP == 0)
            return;

        m_LastHP = GameManager._EnemyBase._HP;
        
        // percentage is the damage taken: HP 300 of 1200 gives (1200 - 300) * 100 / 1200 = 75, so
        // the bar shows 0.25 and the text 25%.
        float percentage = (GameManager._EnemyBase._MaxHP - m_LastHP) * 100 / GameManager._EnemyBase._MaxHP;

        barBossHp.defaultValue = 1f - percentage * 0.01f;
        barBossHp.Value = 1f - percentage * 0.01f;
        barBossHp.Text = SB.Str(new object[] { (int)(100f - percentage), "%" });
    }

    void UpdateBP()
    {
        long BP = M2Web_User._BP;
        if (m_LastBP != BP)
        {
            m_LastBP = BP;
            // Multiplying by 1f forces float division: 3 of 5 gives 0.6.
            barBP.Value = BP / (M2Web_User._MaxBP * 1f);
            barBP.Text = SB.Str(new object[] { BP, "/", M2Web_User._MaxBP });
        }

        long remains = M2Web_User._RemainBp;
        remain = (int)remains;
        if (remains != 0 && M2Web_User.BP_CHARGE_TIME != 0)
        {
            // Time to the next charge as minutes and two-digit seconds: remains 725 with a charge
            // time of 300 gives 125, shown as 2:05.
            long remainTime = remains % M2Web_User.BP_CHARGE_TIME;
            StringBuilder timeString = new StringBuilder();
            timeString.Append(remainTime / 60);
            timeString.Append(":");
            timeString.Append((remainTime % 60).ToString("d2"));
            txtBpTime.Text = timeString.ToString();
        }
        else
        {
            // The empty text is written only when the label isn't already empty.
            if (txtBpTime.Text != string.Empty)
                txtBpTime.Text = string.Empty;
        }
    }

    void UpdateArenaScore()
    {
        // Unlike the other updaters, this rewrites the text every frame.
        txtScore.Text = ArenaWaveManager._TotalScore.ToString("N0");
    }

    void EventPause(IUIObject obj)
    {
        // Pause is ignored once the game is no longer alive.
        if (false == TimeManager._IsGameAlive)
            return;

        UIWindowPause.ShowWindow(new Vector3(0, 0, 600));
    }

    void EventLevelChanged(int lv)
    {
        SetLevel(lv);
    }
}
