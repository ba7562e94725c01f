/*
 * Tracks timed buffs on a unit and turns its data table, item table and active buffs into the
 * unit's live stats. BaseBuff keeps a list of BuffInfo entries for each buff type. Add creates or
 * refreshes those entries from the buff table, and LateUpdate ages them and drops them when their
 * timers end. BaseData requires a BaseBuff on the same object and caches it in Awake. Most of its
 * stat getters go through BaseBuff.Get, so a buff change shows up on the next read with no
 * separate recalculation step. BaseData.Create must run before the stat getters are used, because
 * they all read _DataTable and _ItemTable.
 */
using UnityEngine;
using System.Collections.Generic;

public class BaseBuff : MonoBehaviour
{
    /// <summary>
    /// One applied buff. Add merges entries that share a _UniqueIndex by raising _Overlap rather
    /// than adding a second entry.
    /// </summary>
    public class BuffInfo
    {
        public int          _UniqueIndex;
        public int          _Overlap;
        public int          _OverlapValue;
        private int         m_Value;
        public LcTimer      _Time;
        public EffectBase   _Effect;

        public BuffInfo ( int uniqueIndex, int val, float time, EffectBase eff )
        {
            _UniqueIndex    = uniqueIndex;
            _Value          = val;
            _Time           = new LcTimer ( time );
            _Effect         = eff;
        }

        /// <summary>
        /// The effective value is the base plus one _OverlapValue per stack: base 110 with _Overlap
        /// 2 and _OverlapValue 5 gives 120. _Overlap starts at 0, so a fresh entry reports its base
        /// value.
        /// </summary>
        public int _Value
        {
            get { return m_Value + _Overlap * _OverlapValue; }
            set { m_Value = value; }
        }
    }

    private static readonly Color [] BUFF_COLOR = new Color []
    {
        Color.white,
        Color.red,
        new Color ( 0.35f, 1f, 0.1f ),
        Color.yellow,
        new Color ( 1f, 1f, 1f, 0.5f ),
        new Color ( 0.5f, 0.5f, 1f, 1f ),
    };

    /// <summary>
    /// A type's list is created on its first Add and stays in the map after it empties, so callers
    /// test with _IsBuff rather than ContainsKey.
    /// </summary>
    private Dictionary < DEFINE.eBuffType, List < BuffInfo > > m_BuffList = new Dictionary<DEFINE.eBuffType, List<BuffInfo>>();

    /// <summary>
    /// Types listed here hold percentages around 100, which Get(t, def) splits into increases and
    /// decreases instead of summing.
    /// </summary>
    public bool _IsPersentValue ( DEFINE.eBuffType t )
    {
        switch ( t )
        {
            case DEFINE.eBuffType.DAMAGE:
            case DEFINE.eBuffType.MOVEMENT:
            case DEFINE.eBuffType.MAX_HP:
            case DEFINE.eBuffType.DOT_DAMAGE:
            case DEFINE.eBuffType.ATTACK_SPEED:
            case DEFINE.eBuffType.DOT_DAMAGE_BLOW:
                return true;
            default:
                return false;
        }
    }

    public bool _IsBuff ( DEFINE.eBuffType t )
    {
        return m_BuffList.ContainsKey ( t ) && m_BuffList [ t ].Count > 0;
    }

    /// <summary>
    /// Ticks every buff timer once per frame after Update, then removes the entries whose timers
    /// are no longer in progress.
    /// </summary>
    void LateUpdate()
    {
        foreach ( var pair in m_BuffList )
        {
            for ( int i = 0; i < pair.Value.Count; ++ i )
            {
                pair.Value [ i ]._Time.Update();
            }
            // Removal runs after the timer loop so that entries are not dropped while it is still
            // indexing the list.
            pair.Value.RemoveAll ( v => !v._Time.IsProgress() );
        }
    }

    /// <summary>
    /// Sums the effective values of all active buffs of a type as a flat amount, or returns 0 when
    /// there are none.
    /// </summary>
    public float Get ( DEFINE.eBuffType t )
    {
        if ( !_IsBuff ( t ) )
            return 0f;

        int sum = 0;
        var infos = m_BuffList [ t ].ToArray();
        for ( int i = 0; i < infos.Length; ++ i )
        {
            sum += infos [ i ]._Value;
        }
        return sum;
    }

    /// <summary>
    /// Scales def by the buffs of a type and never returns below 0. Non-percent types add their
    /// values into a rate: 50 and 30 give 80, so def 200 becomes 160. Percent types split their
    /// values into increases (100 or more) and decreases.
    /// </summary>
    public float Get ( DEFINE.eBuffType t, float def )
    {
        if ( !_IsBuff ( t ) )
            return def;

        int rate = 0;
        // The sets keep distinct values only, so two buffs that are both 120 count once.
        var upValues   = new HashSet<int>();
        var downValues = new HashSet<int>();
        var infos = m_BuffList [ t ].ToArray();
        for ( int i = 0; i < infos.Length; ++ i )
        {
            if ( _IsPersentValue ( t ) )
            {
                if ( infos [ i ]._Value >= 100 )
                    upValues.Add ( infos [ i ]._Value );
                else
                    downValues.Add ( infos [ i ]._Value );
            }
            else
            {
                rate += infos [ i ]._Value;
            }
        }

        if ( _IsPersentValue ( t ) )
        {
            int up   = 0;
            int down = 0;
            // Increases stack by their excess over 100: 120 and 130 give 150.
            if ( upValues.Count != 0 )
            {
                up = 100;
                foreach ( var v in upValues )
                    up += v - 100;
            }
            // Decreases subtract their shortfall from 100 and are floored at 0: 70 and 60 give 30,
            // while 30 and 40 would give -30, which clamps to 0.
            if ( downValues.Count != 0 )
            {
                down = 100;
                foreach ( var v in downValues )
                    down -= 100 - v;
                down = Mathf.Max ( 0, down );
            }

            // When both kinds are present their totals are averaged: up 120 and down 80 give 100,
            // which leaves def unchanged.
            if ( upValues.Count > 0 && downValues.Count > 0 )
                rate = ( up + down ) / 2;
            else if ( upValues.Count > 0 || downValues.Count > 0 )
                rate = up + down;
            else
                rate = 1;
        }
        // rate is a percentage, so a rate of 150 turns def 10 into 15.
        return Mathf.Max ( def * rate * 0.01f, 0f );
    }

    /// <summary>
    /// Returns each active value of the type in a new array, or an empty array when there are none,
    /// for callers that need the separate values rather than their sum.
    /// </summary>
    public int[] GetArray ( DEFINE.eBuffType t )
    {
        if ( !_IsBuff ( t ) )
            return new int[0];

        var list  = new List<int>();
        var infos = m_BuffList [ t ].ToArray();
        for ( int i = 0; i < infos.Length; ++ i )
        {
            list.Add ( infos [ i ]._Value );
        }
        return list.ToArray();
    }

    /// <summary>
    /// Applies buff table row buffTableID to this unit; an unknown ID does nothing. If the row's
    /// color index is 1 or more and inside BUFF_COLOR, act is tinted for the buff's active time.
    /// </summary>
    public void Add ( int buffTableID, BaseAction owner, BaseAction act )
    {
        var rw = TableManager._BUFF.GetRow ( buffTableID );
        if ( null == rw )
            return;

        var type = ( DEFINE.eBuffType ) rw.m_BuffType;
        if ( !m_BuffList.ContainsKey ( type ) )
            m_BuffList.Add ( type, new List<BuffInfo>() );

        if ( rw.m_Color > 0 && rw.m_Color < BUFF_COLOR.Length )
            act.ChangeColor ( rw.m_ActiveTime, BUFF_COLOR [ rw.m_Color ] );

        // A buff with the same unique index is refreshed rather than duplicated. Its stack count
        // rises by one up to the row's m_Overlap, its timer restarts and its effect shows again,
        // while its base value stays as first set.
        var info = m_BuffList [ type ].Find ( v => v._UniqueIndex == rw.m_UniqueIndex );
        if ( null != info )
        {
            info._OverlapValue = rw.m_OverlapValue;
            info._Overlap      = Mathf.Min ( rw.m_Overlap, info._Overlap + 1 );
            info._Time.Reset();
            if ( info._Effect )
                info._Effect.Show ( Vector3.zero, rw.m_ActiveTime );
            return;
        }

        var effect = M2Effect.Play ( rw.m_Effect, act );
        if ( effect )
            effect.Show ( Vector3.zero, rw.m_ActiveTime );

        // Damage-over-time values are scaled by the owner's current power as a percentage, with a
        // floor of 1: 50 with power 30 gives 15, and 1 with power 10 gives 1. Without an owner the
        // row value is used as is.
        int val = rw.m_Value;
        if ( type == DEFINE.eBuffType.DOT_DAMAGE && owner )
            val = ( int ) Mathf.Max ( 1f, val * owner._Data._Power * 0.01f );
        if ( type == DEFINE.eBuffType.DOT_DAMAGE_BLOW && owner )
            val = ( int ) Mathf.Max ( 1f, val * owner._Data._Power * 0.01f );

        m_BuffList [ type ].Add ( new BuffInfo ( rw.m_UniqueIndex, val, rw.m_ActiveTime, effect ) );
    }

    /// <summary>
    /// Drops every buff at once. It then hides every effect under this object and reparents each
    /// one to the EffectManager's transform, so none stay children of this unit.
    /// </summary>
    public void Clear()
    {
        m_BuffList.Clear();
        var effects = GetComponentsInChildren < EffectBase > ();
        for ( int i = 0; i < effects.Length; ++ i )
        {
            effects [ i ].Hide();
            effects [ i ].transform.parent = EffectManager.instance.transform;
        }
    }
}

/// <summary>
/// Holds a unit's stats from its data table and equipped item, with buffs from the required
/// BaseBuff applied in the getters. Create fills it and sets up its HP and life bars.
/// </summary>
[RequireComponent ( typeof ( BaseBuff ) )]
public class BaseData : MonoBehaviour
{
	/// <summary>
	/// Indexes m_AbilityList; MAX is only the array length.
	/// </summary>
	public enum eAbilityType
	{
		START,
		ATTACK,
		ATTACK_SUMMON,
		ATTACK_END,
		DAMAGED,
		DESTORY,
		MOVE,
		SKILL,
		SKILL_SUMMON,
        MAX,
	}

    private int       m_nPower;

    private int       m_nCriticalChance;
    private int       m_nCriticalPower;
    private UIHpBar   m_HpBar;
    private UILifeBar m_LifeBar;

    private BaseBuff    m_MainBuff;

    public bool         _IsHero     = false;
    public bool         _IsHome     = false;
	public bool         _IsBoss		= false;
    public bool         _IsFriend   = false;

    private int m_ElementalType;

    public int _ElementalType
    {
        get { return m_ElementalType; }
        set
        {
            if ( _HpBar )
                _HpBar.SetElemnetal ( value );
            m_ElementalType = value;
        }
    }

    private float        m_HP;
    /// <summary>
    /// One list per ability trigger, filled in Create from '/'-separated table strings.
    /// </summary>
    private List < int > [] m_AbilityList = new List<int> [ ( int ) eAbilityType.MAX ];

    public DataTableRow _DataTable { get; protected set; }
    public ItemTableRow _ItemTable { get; protected set; }
    public DEFINE.eAlliance _Alliance { get; private set; }

    /// <summary>
    /// The item move speed is a percent bonus on the table value, and MOVEMENT buffs then scale the
    /// result: 100 with item 20 gives 120 before buffs.
    /// </summary>
    public int _MoveSpeed
    {
        get
        {
            return (int)m_MainBuff.Get( DEFINE.eBuffType.MOVEMENT, PRECENT ( _DataTable.m_MoveSpeed, _ItemTable.m_MoveSpeed ) );
        }
    }

    public int _Dir
    {
        get { return (int)DEFINE.Direction ( _Alliance ).x; }
    }
    public Vector3 _Direction
    {
        get { return DEFINE.Direction ( _Alliance ); }
    }
    public DEFINE.eDataType _DataType
    {
        get { return ( DEFINE.eDataType ) _DataTable.m_DataType; }
    }
    public int _TargetOrder
    {
        get { return _DataTable.m_TargetOrder; }
    }
    public float _DirectionMoveSpeed
    {
        get
        {
            return _MoveSpeed * _MoveDirection.x;
        }
    }
    public float _DirectionSkillMoveSpeed
    {
        get
        {
            return _DataTable.m_SkillMoveSpeed * _MoveDirection.x;
        }
    }

    public float _SkillCoolTime
    {
        // The item cool time is a reduction fraction capped at 1: a base of 10 with 0.3 gives 7,
        // and 1 or more gives 0.
        get { return ( _DataTable.m_SkillCooltime - ( _DataTable.m_SkillCooltime *  Mathf.Min( 1.0f, _ItemTable.m_SkillCoolTime ) )); }
    }

    public float _HP
    {
        get { return m_HP; }
        // Decreases are ignored while _Unbeatable is set, but increases still apply. The stored
        // value is clamped to 0 through _MaxHP and then shown on the HP bar.
        set
        {
           
            if ( value < m_HP && _Unbeatable )
                return;

            m_HP        = Mathf.Max ( value, 0 );
            m_HP        = Mathf.Min ( m_HP, _MaxHP );
            if ( m_HpBar )
                m_HpBar.SetHP ( _MaxHP, _HP );
        }
    }

    public int _HP_PER
    {
        get { return (int)(_HP*100.0f / _MaxHP); }
    }

    public void SetLifeTimeBarValue ( float val )
    {
        if ( m_LifeBar )
            m_LifeBar.SetValue ( val );
    }

    public bool _IsDead
    {
       get { return m_HP <= 0f; }
    }
    public bool _IgnoreKnockback
    {
        get { return (_DataTable.m_IgnoreKnockback  != 0 || _ItemTable.m_IgnoreKnockback != 0) ; }
    }
    public bool _Immune { get; set; }
    public bool _Unbeatable { get; set; }
    public bool _IsTargeting
    {
        get { return DEFINE.IsTargeting ( ( DEFINE.eDataType ) _DataTable.m_DataType ); }
    }
    /// <summary>
    /// The setter writes the data table's base max HP. The getter adds item and card HP and applies
    /// MAX_HP buffs, so reading the value back can differ from what was set.
    /// </summary>
    public int _MaxHP
    {
        get { return ( int ) m_MainBuff.Get ( DEFINE.eBuffType.MAX_HP, _DataTable.m_MaxHP + _ItemTable.m_MaxHP + _ItemTable.m_CardMaxHP ); }   
        set { _DataTable.m_MaxHP = value; }
    }
    public float _Sight
    {
        get { return _DataTable.m_Sight + _ItemTable.m_Sight; }
    }
    /// <summary>
    /// The setter stores the base power. The getter adds item and card power and applies DAMAGE
    /// buffs.
    /// </summary>
    public int _Power
    {
        get { return ( int ) m_MainBuff.Get ( DEFINE.eBuffType.DAMAGE, m_nPower + _ItemTable.m_Power + _ItemTable.m_CardPower ); }
        set { m_nPower = value; }
    }
    public int _DotDamage
    {
        get { return ( int ) m_MainBuff.Get ( DEFINE.eBuffType.DOT_DAMAGE ); }
    }
    public int _DotDamageBlow
    {
        get { return   ( int ) m_MainBuff.Get ( DEFINE.eBuffType.DOT_DAMAGE_BLOW ); }
    }
    public int[] _BuffAttackAbility
    {
        get { return m_MainBuff.GetArray ( DEFINE.eBuffType.ATTACK_ABILITY ); }
    }

    public float _LifeTime
    {
        get { return _DataTable.m_LifeTime; }
    }
    public float _BlowResistance
    {
        get { return ( int ) m_MainBuff.Get ( DEFINE.eBuffType.BLOW_RESISTANCE, _DataTable.m_BlowResistance + _ItemTable.m_BlowResistance ); }
    }
    public float _HpRegen
    {
        get {
            int maxHpVal = 0;
            // m_MaxHpRegen is a fraction of the current max HP, truncated: max HP 500 with 0.02
            // adds 10.
            if ( _ItemTable.m_MaxHpRegen > 0 )
            {
                maxHpVal = ( int ) ( _MaxHP * _ItemTable.m_MaxHpRegen );
            }
            
            return _DataTable.m_HpRegen + _ItemTable.m_HpRegen + ( int ) m_MainBuff.Get ( DEFINE.eBuffType.HP_RECOVERY ) + (int)maxHpVal;
        }
    }
    public int _LifeStealPower
    {
        get { return _DataTable.m_LifeStealPower + _ItemTable.m_LifeStealPower + ( int ) m_MainBuff.Get ( DEFINE.eBuffType.LIFE_STEAL ); }
    }
    public int _CriticalChance
    {
        get { return m_nCriticalChance + _ItemTable.m_CriticalChance; }
        set { m_nCriticalChance = value;}       
    }
    public int _CriticalPower
    {
        get { return m_nCriticalPower + _ItemTable.m_CriticalPower; }
        set { m_nCriticalPower = value;}  
    }
    public int _ResistDamage
    {
        get
        {
            // Total resistance is capped at 80 for heroes and 90 for all other units.
            if ( _IsHero ) return Mathf.Min ( 80, _DataTable.m_ResistDamage + _ItemTable.m_ResistDamage + (int)m_MainBuff.Get ( DEFINE.eBuffType.DEFENCIVE ));
            return Mathf.Min ( 90, _DataTable.m_ResistDamage + _ItemTable.m_ResistDamage + ( int ) m_MainBuff.Get ( DEFINE.eBuffType.DEFENCIVE ) );
        }
    }
    public int _MirrorDamage
    {
        get { return _DataTable.m_MirrorDamage + _ItemTable.m_MirrorDamage; }
    }
    public int _Penetration
    {
        get { return _DataTable.m_Penetration + _ItemTable.m_Penetration; }
    }
    public int[] GetAbility ( eAbilityType t )
    {
        return m_AbilityList [ ( int ) t ].ToArray();
    }

    /// <summary>
    /// Appends each '/'-separated entry of ab to list. An entry that doesn't parse, including the
    /// one entry an empty string yields, is added as 0; a null string adds nothing.
    /// </summary>
    private void GetAbility ( ref List < int > list, string ab )
    {
        if ( null == ab )
            return;
        var strs = ab.Split ( '/' );
        foreach ( var s in strs )
        {
            int val = 0;
            int.TryParse ( s, out val );
            list.Add ( val );
        }
    }
    public float _AttackSpeed
    {
        get
        {
            float val = m_MainBuff.Get ( DEFINE.eBuffType.ATTACK_SPEED, PRECENT(_DataTable.m_AttackSpeed, (int)_ItemTable.m_AttackSpeed ));
            // Attack speed after the item percent and ATTACK_SPEED buffs is capped at 4.
            return Mathf.Min ( val, 4.0f );
        }
    }

    /// <summary>
    /// Adds rate percent of def to def, so PRECENT(100, 15) is 115. The int overload truncates the
    /// bonus, so PRECENT(10, 15) is 11.
    /// </summary>
    public static float PRECENT ( float def, int rate )
    {
        return def + ( def*rate*0.01f );
    }
    public static int PRECENT ( int def, int rate )
    {
        return def + (int)( def * rate * 0.01f );
    }

    /// <summary>
    /// Sets up this unit for alliance e from the summed tables and itemData, and returns false if
    /// the sum yields no row. The alliance, the item table and the flag resets are assigned before
    /// that check. Awake must have run first so the buffed getters can reach m_MainBuff.
    /// </summary>
    public bool Create ( int baseDataTable, int addtionDataTable, int levelDataTable, int enchant, DEFINE.eAlliance e, ItemTableRow itemData )
    {
        _DataTable              = DataManager.Sum ( baseDataTable, addtionDataTable, levelDataTable, enchant );
        _ItemTable              = itemData;
        _Alliance               = e;
        _IsHero                 = false;
        _IsHome                 = false;
		_IsBoss					= false;
        _IsFriend               = false;

        if ( null == _DataTable )
        {
            Debug.Log ( "data table is null : " + baseDataTable );
            return false;
        }

        // if hp bar is created
        if ( DEFINE.IsHpBar ( _DataType ) )
        {
            m_HpBar = gameObject.GetComponentInChildren < UIHpBar > ();
            if ( null == m_HpBar )
            {
                var b = ( _Alliance == DEFINE.eAlliance.LEFT ) ? true : false;
                // An HP bar already among the children is reused; otherwise a prefab chosen by
                // alliance is loaded, parented here and centred.
                var hpbar = Instantiate ( Resources.Load ( b ? "Prefabs/UI/HpBar_P" : "Prefabs/UI/HpBar_E")) as GameObject;
                hpbar.transform.parent = transform;
                hpbar.transform.localPosition = Vector3.zero;

                m_HpBar = hpbar.GetComponentInChildren < UIHpBar > ();
            }
        }
        if ( m_HpBar )
        {
            // An existing bar is hidden when this data type doesn't use one.
            m_HpBar.Hide ( !DEFINE.IsHpBar ( _DataType ) );
            m_HpBar.ShowFrame ( false );
        }

        // Objects with a positive lifetime get a yellow life bar placed below them, starting full.
        if (DEFINE.IsObject(_DataType) && _DataTable.m_LifeTime > 0.0f)
        {
            m_LifeBar = gameObject.GetComponentInChildren<UILifeBar>();
            if (null == m_LifeBar)
            {
                var lifebar = Instantiate(Resources.Load("Prefabs/UI/LifeBar")) as GameObject;
                lifebar.transform.parent = transform;
                lifebar.transform.localPosition = new Vector3 (0, -15, 0 );

                m_LifeBar = lifebar.GetComponentInChildren<UILifeBar>();
                m_LifeBar.SetColor ( Color.yellow );
                m_LifeBar.SetSize ( 80, 2 );
                m_LifeBar.SetValue ( 1 );
            }
        }


        _MoveDirection  = DEFINE.Direction ( _Alliance );
        // _MaxHP is read here, which needs _DataTable, _ItemTable and m_MainBuff already set; the
        // _HP setter then clamps to that value.
        _HP             = _MaxHP;
        _Power          = _DataTable.m_Power;

        _CriticalChance = _DataTable.m_CriticalChance;
        _CriticalPower  = _DataTable.m_CriticalPower;

        // The lists are created once and cleared on every Create, so a reused object keeps no
        // abilities from its previous setup.
        for ( int i = 0; i < m_AbilityList.Length; ++ i )
        {
            if ( null == m_AbilityList [ i ] )
                m_AbilityList [ i ] = new List<int>();
            m_AbilityList [ i ].Clear();
        }

        GetAbility ( ref m_AbilityList [ ( int ) eAbilityType.START ], _DataTable.m_StartAbility );
        GetAbility ( ref m_AbilityList [ ( int ) eAbilityType.ATTACK ], _DataTable.m_AttackAbility );
        // Attack abilities are added from the unit first and then from the item.
        GetAbility ( ref m_AbilityList [ ( int ) eAbilityType.ATTACK ], _ItemTable.m_AttackAbility );
        GetAbility ( ref m_AbilityList [ ( int ) eAbilityType.ATTACK_SUMMON ], _DataTable.m_AttackSummon );
        GetAbility ( ref m_AbilityList [ ( int ) eAbilityType.ATTACK_END ], _DataTable.m_AttackEndAbility );
        GetAbility ( ref m_AbilityList [ ( int ) eAbilityType.MOVE ], _DataTable.m_MoveAbility );
        GetAbility ( ref m_AbilityList [ ( int ) eAbilityType.DAMAGED ], _DataTable.m_DamageAbility );
        GetAbility ( ref m_AbilityList [ ( int ) eAbilityType.DESTORY ], _DataTable.m_DestoryAbility );
        GetAbility ( ref m_AbilityList [ ( int ) eAbilityType.SKILL ], _DataTable.m_SkillAbility );
        GetAbility ( ref m_AbilityList [ ( int ) eAbilityType.SKILL_SUMMON ], _DataTable.m_SkillSummon );

        return true;
    }

    /// <summary>
    /// Only the attack list needs rebuilding, because the getters read every other item stat from
    /// _ItemTable each time.
    /// </summary>
    public void SetItemTable ( ItemTableRow itemData )
    {
        _ItemTable = itemData;
        // Rebuilds the attack list from the unit's own abilities followed by the new item's.
        m_AbilityList [ ( int ) eAbilityType.ATTACK ].Clear();
        GetAbility ( ref m_AbilityList [ ( int ) eAbilityType.ATTACK ], _DataTable.m_AttackAbility );
        GetAbility ( ref m_AbilityList [ ( int ) eAbilityType.ATTACK ], _ItemTable.m_AttackAbility );
    }

    public UIHpBar _HpBar { get { return m_HpBar; } }

    public Vector3 _MoveDirection { get; set; }


    void Awake()
    {
        // Caches the BaseBuff that RequireComponent places on this object; every buffed stat
        // getter reads through it.
        m_MainBuff      = GetComponent < BaseBuff > ();
        _Immune         = false;
    }
}
