/*
 * Runs one side's soul resource, hand and summoning. Initialize sets the alliance, the summon
 * position and the item offsets for max soul and soul recovery, then loads the base soul values
 * for the user's account level. It then appends the deck and calls the subclass hook. Subclasses
 * call UpdateSoul each frame to regenerate soul. UseCard or CreateMainObject takes a pooled
 * object, sets up its BaseData and action script, and places it.
 */
using UnityEngine;
using System.Collections.Generic;

public abstract class BaseDeck : MonoBehaviour
{
    protected DEFINE.eAlliance      m_eAlliance;

    private float m_fSoul;
    protected float m_fMaxSoul;

    /// <summary>
    /// Setting soul caps it at _MaxSoul but doesn't floor it; UseSoul floors at 0 instead.
    /// </summary>
    public float    _Soul { get { return m_fSoul; } set { m_fSoul = Mathf.Min ( value, _MaxSoul ); } }

    public void     UseSoul ( float f )
    {
        m_fSoul = Mathf.Max ( 0.0f, m_fSoul - f );
    }

    protected float m_fMaxSoulOffset;
    public float    _MaxSoul { get {  return  m_fMaxSoul + m_fMaxSoulOffset ; } }

    protected float m_fSoulRecovery;
    protected float m_fSoulRecoveryOffset;
    public float    _SoulRecovery { get { return  m_fSoulRecovery + m_fSoulRecoveryOffset ;  } }

    private List < int > m_ListHand = new List<int>();

    public int[] _ListHand{ get { return m_ListHand.ToArray(); } }

    protected float m_fSummonPosition;
    public float    _SummonPosition {  get { return m_fSummonPosition; } set { m_fSummonPosition = value; } }

    public DEFINE.eAlliance _Alliance { get { return m_eAlliance; } }

    private ItemTableRow m_ItemData = new ItemTableRow();
    /// <summary>
    /// StartSoulBuff restarts this timer, and while it runs UpdateSoul multiplies recovery.
    /// </summary>
    private LcTimer m_tmSoulBuff = new LcTimer ( 3.0f, true  );

    public void StartSoulBuff ()
    {
        //buff on
        m_tmSoulBuff.Reset();
    }


    /// <summary>
    /// Only the card fields of itemData are copied into m_ItemData, which summoned units may later
    /// receive. A null itemData leaves the offsets and m_ItemData unchanged.
    /// </summary>
    public void Initialize ( DEFINE.eAlliance e, ItemTableRow itemData, float summonpos, int[] deck )
    {
        m_eAlliance = e;
        m_fSummonPosition = summonpos;

        if ( itemData != null )
        {
            m_fMaxSoulOffset        = itemData.m_MaxSoul;
            m_fSoulRecoveryOffset   = itemData.m_SoulRecovery;
            m_ItemData.m_CardMaxHP = itemData.m_CardMaxHP;
            m_ItemData.m_CardPower = itemData.m_CardPower;
            m_ItemData.m_CardCoolTime = itemData.m_CardCoolTime;
        }
        SetData ( M2Web_User._Level );
        SetDeck ( deck );
        OnInitialize();
    }
    protected virtual void OnInitialize()
    {
    }
    /// <summary>
    /// Appends to the hand rather than replacing it, then passes the given cards to _EventSetDeck
    /// listeners.
    /// </summary>
    public void SetDeck ( int[] deck )
    {

        m_ListHand.AddRange ( deck );
        if ( _EventSetDeck != null )
        {
            _EventSetDeck.Invoke ( deck );
        }
    }

    /// <summary>
    /// Adds recovery scaled by frame time, then caps soul at _MaxSoul. The normal rate is
    /// _SoulRecovery, or ten times that during the soul buff. With soulbreak the rate is five times
    /// _SoulRecovery during the buff and nothing otherwise. For example, recovery 2 over a 0.1 s
    /// frame adds 0.2, or 2 with the buff.
    /// </summary>
    protected void UpdateSoul ( bool soulbreak )
    {
        m_tmSoulBuff.Update();
        if ( soulbreak )
        {
            m_fSoul     += ( ( m_tmSoulBuff.IsProgress() ) ? _SoulRecovery * 5 : 0f ) * Time.deltaTime;
        }
        else
        {
            m_fSoul     += ( ( m_tmSoulBuff.IsProgress() ) ? _SoulRecovery * 10 : _SoulRecovery ) * Time.deltaTime;
        }
        m_fSoul     = Mathf.Min ( m_fSoul, _MaxSoul );
    }

    public event System.Action < int [ ] >  _EventSetDeck;

    void OnEnable ()
    {
    }

    void OnDisable ()
    {
    }

    /// <summary>
    /// Base soul values come from the account table row for the given level; a missing row leaves
    /// them as they were.
    /// </summary>
    private void SetData ( int lv )
    {
        var row = TableManager._ACCOUNT.GetRow ( lv );
        if ( row != null )
        {
           m_fSoulRecovery = row.m_SoulRecovery;
           m_fMaxSoul      = row.m_MaxSoul;
        }
    }
    public GameObject UseCard ( CardTableRow tb, Vector3 pos )
    {
        if ( null == tb )
            return null;

        OnUseCard();
        return CreateMainObject ( tb, pos, false, null );
    }

    protected virtual void OnUseCard()
    {

    }

    private  Dictionary < int, int > m_UnitPosition = new Dictionary<int, int>();

    /// <summary>
    /// Returns the set-up object, or null when the card, the resource row or a pooled object is
    /// missing. It also returns null when BaseData.Create fails, and in that case the object goes
    /// back to the pool.
    /// </summary>
    public GameObject CreateMainObject ( CardTableRow tb, Vector3 pos, bool heros, BaseAction owner = null )
    {
        if ( null == tb )
            return null;

        var rs = TableManager._RESOURCE.GetRow ( tb.m_ResourceTable );
        if ( null == rs )
            return null;

        var o = GameObjectPool.instance.GetGameObject ( rs.m_UniqueIndex );
        if ( null == o ) 
            return null;

        bool bCreate = false;

        var d = o.GetComponent < BaseData > ();
        if ( null == d ) d = o.AddComponent < BaseData > ();
        if ( d )
        {
            if ( heros )
            {
                // Heroes use the equipped item. Other cards get the deck's card bonuses only when
                // m_AddtiveRune is non-zero, and an empty item row otherwise.
                bCreate = d.Create ( tb.m_HeroDataTable, tb.m_AddtionDataTable, tb.m_LevelDataTable, tb.m_Enchant, m_eAlliance, ItemManager.GetEquipItem(true) );    
            }
            else
            {
                if (tb.m_AddtiveRune != 0 )
                {
                    bCreate = d.Create(tb.m_DataTable, tb.m_AddtionDataTable, tb.m_LevelDataTable, tb.m_Enchant, m_eAlliance, m_ItemData);    
                }
                else
                {
                    bCreate = d.Create(tb.m_DataTable, tb.m_AddtionDataTable, tb.m_LevelDataTable, tb.m_Enchant, m_eAlliance, new ItemTableRow());    
                }
                
            }
            

            d._IsHero = heros;
        }

        if ( ! bCreate )
        {
            GameObjectPool.instance.ReturnObject ( rs.m_UniqueIndex, o.gameObject );
            return null;
        }

        // The action component's type is named by the card's script field. A component added here
        // also receives the resource row.
        var act = o.GetComponent ( tb.m_ActionScript ) as BaseAction;
        if ( null == act ) 
        {
            act = o.AddComponent ( tb.m_ActionScript ) as BaseAction;
            act.SetResourceList ( rs );
        }
        if ( act )
        {
            if ( heros )
            {
                act.Create ( tb, rs.m_UniqueIndex, pos, owner );
            }
            else
            {
                if ( d._DataType == DEFINE.eDataType.UNIT )
                {
                    // Each deck card keeps a counter that rises by 2 per summon. Then y = (counter
                    // % 7) * 10 - 210, so counters 2, 4, 6 and 8 give -190, -170, -150 and -200.
                    if ( false == m_UnitPosition.ContainsKey ( tb.m_DeckUniqueID ) )
                        m_UnitPosition.Add(tb.m_DeckUniqueID, 0);

                    m_UnitPosition[tb.m_DeckUniqueID] += 2;
                    pos.y = ((m_UnitPosition[tb.m_DeckUniqueID] % 7) * 10) + -210;
                    pos.z = DEFINE.YtoZ(m_UnitPosition[tb.m_DeckUniqueID], pos.y);

                    act.Create(tb, rs.m_UniqueIndex, pos, owner);
                }
                else
                {
                    act.Create(tb, rs.m_UniqueIndex, DEFINE.DataPosition(d._DataType, pos), owner);
                }
            }

            // Plays a summon effect chosen by alliance for units and a single effect for objects;
            // other types get none.
            switch (d._DataType)
            {
                case DEFINE.eDataType.UNIT: if ((int)d._Alliance == 0) M2Effect.Play("SUMMON_UNIT_0", act);
                    else
                        M2Effect.Play("SUMMON_UNIT_1", act);
                    break;
                case DEFINE.eDataType.OBJECT: M2Effect.Play("SUMMON_UNIT_2", act);
                    break;
            }
        }
        return o;
    }
}
