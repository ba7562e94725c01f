/*
 * Defines the shared base for battle units, which tracks living units in static lists and decides
 * when each unit can attack, use a skill or move. Create resets a spawned or pooled unit, copies
 * stats from an owner, starts its timers and effects, and registers it with ADD. OnDisable
 * unregisters it again. Each frame, Update advances the lifetime, skill-cooldown, attack-delay and
 * recovery timers. The first Update of a frame also runs one pairwise range check over all
 * targeting units, and LateUpdate clears the guard so the check runs again next frame. ReturnState
 * and OnSkillEnd read those readiness flags to choose the unit's next state.
 */
using UnityEngine;
using System.Collections.Generic;
[RequireComponent(typeof(BaseAnimation))]
[RequireComponent(typeof(BaseBuff  ))]
[RequireComponent(typeof(StateMachine))]
public abstract class BaseAction : MonoBehaviour
{
    /// <summary>
    /// ADD and REMOVE raise these static events for any unit, and OnBeginUnitDead raises
    /// _EventBeginDead.
    /// </summary>
    public static event System.Action<BaseAction>   _EventAddUnit;
    public static event System.Action<BaseAction>   _EventRemoveUnit;
    public static event System.Action<BaseAction>   _EventBeginDead;
    public        event System.Action<BaseAction>   _EventTakeDamaged;
    public        System.Action                     _EventRevival;
    //container
    private static bool m_bIsAttackColliderChecked = false;
    /// <summary>
    /// Units whose _Data._IsTargeting is true go in _TARGET_LIST and all others in
    /// _NON_TARGET_LIST. Only _TARGET_LIST takes part in the pairwise range check.
    /// </summary>
    public static List<BaseAction> _TARGET_LIST = new List<BaseAction>();
    public static List<BaseAction> _NON_TARGET_LIST = new List<BaseAction>();
    public  List<BaseAction> _TargetingList = new List<BaseAction>();
    public bool _IsMove = false;

    public enum eEffectType
    {
        HIT,
        ATTACK0,
        CREATE,
        SKILL,
        SKILL_HIT,
        FOLLOW,
        DAMAGE,
        DEAD,
        AURA,
        AURA_MAX,
    }
    /// <summary>
    /// SetResourceList fills this map. Create, GetEffectHit and CreateFollowEffect read it with the
    /// indexer, which throws if a key was never added, so SetResourceList must run before Create.
    /// </summary>
    public Dictionary<eEffectType, string>  _EFFECTS = new Dictionary<eEffectType, string>();

    protected BaseAction() {}

    //static method
    public static void ADD(BaseAction a)
    {
        // A null unit is ignored. A unit already in its list is not added twice, and then
        // _EventAddUnit is not raised again.
        if(null == a)
            return;

        if (a._Data._IsTargeting)
        {
            if(_TARGET_LIST.Contains(a))
                return;
            _TARGET_LIST.Add(a);
        }
        else
        {
            if(_NON_TARGET_LIST.Contains(a))
                return;
            _NON_TARGET_LIST.Add(a);
        }

        if (null != _EventAddUnit)
            _EventAddUnit(a);
    }

    public static void REMOVE(BaseAction a)
    {
        if(null == a)
            return;

        // The list is picked from the current _IsTargeting flag. _EventRemoveUnit is raised even
        // when the unit was not in the list.
        if (a._Data._IsTargeting)
            _TARGET_LIST.Remove(a);
        else
            _NON_TARGET_LIST.Remove(a);

        if (null != _EventRemoveUnit)
            _EventRemoveUnit(a);
    }

    public static void CLEAR()
    {
        // Empties both lists without raising _EventRemoveUnit.
        _TARGET_LIST.Clear();
        _NON_TARGET_LIST.Clear();
    }

    public static void UpdateAttackCollider()
    {
        // All Update calls in a frame run before any LateUpdate, so only the first unit's call
        // gets past this guard.
        if (false == m_bIsAttackColliderChecked)
        {
            m_bIsAttackColliderChecked = true;

            // A snapshot array keeps the loops steady if a FindTargetList override changes the
            // list.
            BaseAction[] temp = _TARGET_LIST.ToArray();
            for (int i = 0; i < temp.Length; i++)
            {
                temp[i].m_bReadyattack = false;
            }

            // Each unordered pair is visited once and tested in both directions. A flag stops
            // being re-tested once it is true, so a unit ends ready if any opposing unit is inside
            // its own range. For example, with units A, B and C, A is tested against B and then
            // against C only if B failed.
            for (int i = 0; i < temp.Length; i++)
            {
                for (int j = i + 1; j < temp.Length; j++)
                {
                    if (false == temp[i].m_bReadyattack)
                        temp[i].m_bReadyattack = temp[i].FindTargetList(temp[j]);
                    if (false == temp[j].m_bReadyattack)
                        temp[j].m_bReadyattack = temp[j].FindTargetList(temp[i]);
                }
            }
        }
    }

    // properties
    public BaseAnimation        _Ani            { get; protected set; }   // 애니메이션
    public BaseData             _Data           { get; protected set; }   // 데이타
    public BaseBuff             _Buff           { get; protected set; }   // 버프 이펙트
    public StateMachine         _StateMachine;
    protected MaterialColor     _MaterialController;
    public Transform            _Transform;

    public float                _PosX           {
        get {
            return _Transform.position.x;
        }
        set {
            Vector3 temp = _Transform.position;
            temp.x = value;
            _Transform.position = temp;
        }
    }
    public Vector3              _Pos            {
        get {
            return _Transform.position;
        }
        set {
            _Transform.position = value;
        }
    }
    /// <summary>
    /// _ColliderL is the higher-x edge (PosX + m_UnitSize) and _ColliderR the lower. With PosX 4
    /// and size 1 they are 5 and 3. Both return 0 when no data table is loaded.
    /// </summary>
    public float _ColliderL
    {
        get {
            if (null == _Data || null == _Data._DataTable)
                return 0.0f;
            return _PosX + _Data._DataTable.m_UnitSize;
        }
    }
    public float _ColliderR
    {
        get {
            if (null == _Data || null == _Data._DataTable)
                return 0.0f;
            return _PosX - _Data._DataTable.m_UnitSize;
        }
    }
    public Vector3 _SummonPos
    {
        get {
            // Uses the effect point named su_point when one was registered, otherwise the unit's
            // own position.
            Transform trn = GetEffectPoint("su_point");
            if (null != trn)
                return trn.position;
            return _Pos;
        }
    }
    public float                _AbsPosX  {
        get  { 
            // Multiplies x by the alliance's direction, so distance is measured along that side's
            // forward axis.
            return _Transform.position.x * DEFINE.Direction(_Data._Alliance).x;
        }
    }
    
    public int _CreateIndex { get;  protected set;  }   // 생성된 순번
    public int _CardIndex   { get;  protected set;  }   // 카드 고유 인덱스
    public bool _SkillMoveSection { get; set; }         // 스킬 동작 구간에 이동하는지?
    /// <summary>
    /// Create sets the move clip speed to _MoveSpeed divided by this value. SetResourceList
    /// overwrites it from the resource table.
    /// </summary>
    private float m_fMovePitch = 1.0f;                  // 이동속도를 애니에 세팅될 속도 비율로 환산

    /// <summary>
    /// Shared by every unit and incremented on each Create, so _CreateIndex gives spawn order
    /// across all units.
    /// </summary>
    private static int s_CreateIndex = 0;
    protected bool m_bRevivalUnit = false;              // 한번 죽었다 되살아나는 유닛인지?
    public  int m_nRevivalCount = 0;                    // 되살아낳 횟수
    public bool _IsRevivalUnit 
    {
        // Heroes count as revival units even when m_bRevivalUnit is false.
        get { return m_bRevivalUnit || _Data._IsHero; }
    }

    public LcTimer m_tmLifeTime = new LcTimer();        // 수명
    public LcTimer m_tmSkillCoolTime = new LcTimer();       // 스킬 쿨타임
    public LcTimer m_tmAttackDelay = new LcTimer();         // 공격 딜레이
    protected Dictionary<string, Transform> m_EffectPoint = new Dictionary<string, Transform>();
    public Transform GetEffectPoint(string key)
    {
        if (m_EffectPoint.ContainsKey(key))
            return m_EffectPoint[key];
        return null;
    }

    protected void InsertEffectKey(ref Transform[] temp, string key)
    {
        if (m_EffectPoint.ContainsKey(key))
            return;
        // The first call for a key wins. If no transform in temp has that name, null is stored and
        // GetEffectPoint then returns null for that key.
        m_EffectPoint.Add(key, System.Array.Find(temp,tr => tr.name == key));
    }

    public Vector3 _StartPosition   //최초 위치
    {
        get {  return m_vStartPosition;  }
        set {  m_vStartPosition = value;  }
    }
    protected Vector3 m_vStartPosition = Vector3.zero;
    
    private System.Collections.Generic.Dictionary<int, int> m_AbilityCount = new System.Collections.Generic.Dictionary<int, int>();
    private System.Collections.Generic.List<EffectBase> m_EffectFollow = new System.Collections.Generic.List<EffectBase>();

    /// <summary>
    /// Interval between HP regeneration ticks in UpdateRecovery.
    /// </summary>
    private LcTimer m_tmRecoveryTime = new LcTimer(1.0f);

    public string _ResourcePath { get; set; }   //리소스폴더에서 어떤것으로 로드되었는지 
    public int  _Score { get; set; }
    public int _AttackMulitiple { get; set; }
    // Unity methods
    public void Awake()
    {
        //cache
        _Ani            = GetComponent<BaseAnimation>();
        // Components are cached once here. RequireComponent guarantees the animation, buff and
        // state machine, but MaterialColor may be missing, which is why later uses check
        // _MaterialController first.
        _Data           = GetComponent<BaseData>();
        _Buff           = GetComponent<BaseBuff>();
        _StateMachine   = GetComponent<StateMachine>();
        _MaterialController = GetComponent<MaterialColor>();
        _Transform      = transform;

        //animation 
        _Ani._MainData = this;

        // Subscribed once per object, so a pooled unit reused through Create keeps one handler.
        m_tmLifeTime._EventFinish += EventLifeTimeEnd;

        OnAwake();
    }
    protected virtual void OnAwake()
    {
    }

    protected virtual void OnEnable()
    {
    }
    protected virtual void OnDisable()
    {
        // Disabling, for example when the unit is returned to the pool, removes it from the static
        // lists so other units stop testing it.
        if (null != _TargetingList)
            _TargetingList.Clear();
        REMOVE(this);
    }
    public HeroController _Controller
    {
        get {
            // GetComponent runs on every access. Create destroys this component, so after Create
            // this returns null.
            return GetComponent<HeroController>();
        }
    }
    public void Create(CardTableRow tb, string resID, Vector3 pos, BaseAction owner)
    {
        if (null != tb)
            _CardIndex = tb.m_UniqueIndex;
        // The post-increment gives the first unit index 0.
        _CreateIndex = s_CreateIndex++ ;
        _ResourcePath = resID;
        _Pos = pos;

        _Owner = owner;
        // Units whose card index is in the web multiple list get the shared multiple power, and
        // all others get 0.
        if (WebCardData._MultipleCardList.Contains(_CardIndex))
            _AttackMulitiple = WebCardData._MultiplePower;
        else
            _AttackMulitiple = 0;

        HeroController hero = GetComponent<HeroController>();
        if (hero)
            Destroy(hero);

        if (owner)
        {
            // Summoned units inherit the owner's power and critical stats. The unit's own values
            // are kept when there is no owner.
            _Data._Power = owner._Data._Power;
            _Data._CriticalChance = owner._Data._CriticalChance;
            _Data._CriticalPower = owner._Data._CriticalPower;
        }
        _Data._Immune = false;

        _Buff.Clear();
        _StateMachine.Create(this);
        
        // Resets the attack delay timer and attack clip speed from the data's attack speed.
        ChangeAttackSpeed(_Data._AttackSpeed);
        if (_MaterialController)
        {
            _MaterialController.ClearColor();
            _MaterialController.Start();
        }

        // Example: _MoveSpeed 3 and m_fMovePitch 1.5 give a move clip speed of 2. A pitch of 0 or
        // less leaves the clip speed unchanged.
        if (m_fMovePitch > 0)
            _Ani.SetAnimationSpeed(BaseAnimation._MOVE, (_Data._MoveSpeed / m_fMovePitch));

        // The lifetime timer only starts for positive lifetimes. When it finishes,
        // EventLifeTimeEnd removes the unit.
        if (_Data._LifeTime > 0.0f)
        {
            m_tmLifeTime.Set(_Data._LifeTime, true);
            m_tmLifeTime.Reset();
        }

        // 스킬 쿨타임 세팅
        m_tmSkillCoolTime.Set(_Data._SkillCoolTime);
        // The cooldown is marked ready at spawn, so the first skill can be used right away.
        m_tmSkillCoolTime.Ready();

        m_bReadyattack = false;

        m_nRevivalCount = 0;

        // 시작위치
        m_vStartPosition = pos;

        //create
        int[] abs = _Data.GetAbility(BaseData.eAbilityType.START);
        // Start abilities run before OnCreate and before the unit is registered with ADD.
        for (int i = 0; i < abs.Length; i++)
            AbilityManager.Play(abs[i], this);
        _TargetingList.Clear();
        m_AbilityCount.Clear();
        OnCreate();
        // Registering after OnCreate lets subclass setup finish before _EventAddUnit listeners see
        // the unit.
        ADD(this);

        // ex) 마스터 이펙트 
        if (null != tb)
        {
            // The max aura is only for heroes with a revolution level above 0. Facing and element
            // come from the card row only when one is given, and a summon faces the same way as
            // its owner.
            if( tb.m_RevolutionLevel > 0 && _Data._IsHero)
                M2Effect.Play(_EFFECTS[eEffectType.AURA_MAX], this);
                
            _Data._ElementalType = tb.m_ElementalType;
            if (owner)
                _IsTurnAround = owner._IsTurnAround;
            else
                _IsTurnAround = tb.m_TurnAround != 0;

            // Facing is shown by mirroring the x scale, which RotateScale also relies on.
            transform.localScale = (_IsTurnAround)? new Vector3(-1.0f, 1.0f, 1.0f) : new Vector3(1.0f, 1.0f, 1.0f);

            if (_Data._HpBar)
                _Data._HpBar.SetDir((_IsTurnAround) ? Vector3.left : Vector3.right);
        }
        // Aura and create effects play for every unit. A null or empty name is passed on to
        // M2Effect as it is.
        M2Effect.Play(_EFFECTS[eEffectType.AURA], this);
        M2Effect.Play(_EFFECTS[eEffectType.CREATE], this);
        CreateFollowEffect();
    }
    protected virtual void OnCreate()
    {
        
    }

    void Update()
    {
        if (!TimeManager._IsGameAlive)
            return;

        // Runs the per-frame pairwise check if no unit has run it yet this frame.
        UpdateAttackCollider();

        m_tmLifeTime.Update();        
        // Shows the lifetime progress as a normalised value.
        _Data.SetLifeTimeBarValue(m_tmLifeTime.ElapsedNormal());
        m_tmSkillCoolTime.Update();
        m_tmAttackDelay.Update();

        UpdateRecovery();

        OnUpdate();
    }
    protected virtual void OnUpdate()
    {
    }

    void UpdateRecovery()
    {
        // Dead units do not regenerate.
        if (_StateMachine.IsState(State_Dead._Name))
            return;

        m_tmRecoveryTime.Update();
        // Each time the timer runs out it is restarted and one regen amount is added. Units at 0
        // HP or below get nothing.
        if (false == m_tmRecoveryTime.IsProgress())
        {
            m_tmRecoveryTime.Reset();

            if (_Data._HP > 0 && _Data._HpRegen > 0.0f)
                _Data._HP += _Data._HpRegen;
        }
    }

    public void LateUpdate()
    {
        // Clears the shared guard so the next frame's first Update runs the pairwise check again.
        m_bIsAttackColliderChecked = false;
    }

    // methods
    public virtual bool IsReadyAttack()
    {
        // Units that are dead, already attacking, stunned, stopped, asleep or being knocked back
        // cannot start an attack.
        if(_StateMachine.IsState(State_Dead._Name)
        || _StateMachine.IsState(State_Attack._Name) 
        || _StateMachine.IsState(State_Stun._Name) 
        || _StateMachine.IsState(State_Stop._Name) 
        || _StateMachine.IsState(State_Sleep._Name) 
        || _StateMachine.IsState(State_Blow._Name))
            return false;

        // A unit moving against its facing direction cannot attack.
        if (_Data._MoveDirection != _Data._Direction)
            return false;
        
        // Units whose data type is not targeting are scanned against _TARGET_LIST here on demand.
        // Targeting units use the flag cached by UpdateAttackCollider.
        if (false == DEFINE.IsTargeting(_Data._DataType))
        {
            BaseAction[] temp = _TARGET_LIST.ToArray();
            int index = System.Array.FindIndex(temp, FindTargetList);
            return -1 != index;
        }
        return m_bReadyattack;
    }
    public bool IsReadySkill()
    {
        // Same blocks as attack, except skill instead of attack. Also blocked while the cooldown
        // runs or while moving against its facing.
        if (_StateMachine.IsState(State_Dead._Name) 
        ||  _StateMachine.IsState(State_Stun._Name) 
        ||  _StateMachine.IsState(State_Skill._Name) 
        ||  _StateMachine.IsState(State_Stop._Name) 
        ||  _StateMachine.IsState(State_Sleep._Name) 
        ||  _StateMachine.IsState(State_Blow._Name))
            return false;
        if (m_tmSkillCoolTime.IsProgress())
            return false;
        if (_Data._MoveDirection != _Data._Direction)
            return false;

        return true;
    }
    public bool IsReadyMove()
    {
        // Unlike attack and skill, the custom state also blocks movement.
        if (_StateMachine.IsState(State_Dead._Name) 
        ||  _StateMachine.IsState(State_Stun._Name) 
        ||  _StateMachine.IsState(State_Stop._Name) 
        ||  _StateMachine.IsState(State_Sleep._Name) 
        ||  _StateMachine.IsState(State_Skill._Name) 
        ||  _StateMachine.IsState(State_Custom._Name) 
        ||  _StateMachine.IsState(State_Blow._Name))
            return false;

        return true;
    }

    public bool IsAttackTarget()
    {
        if (_Data._IsDead)
            return false;
        return true;
    }

    void EventLifeTimeEnd()
    {
        // Plays the disappear state if the model has a disappear clip, otherwise returns the
        // object to the pool at once under the path it was loaded from.
        if (_Ani.IsClip(BaseAnimation._DISAPPEAR))
            _StateMachine.ChangeState(State_Disappear.instance);
        else
            GameObjectPool.instance.ReturnObject(_ResourcePath, gameObject);
        
    }

    public virtual bool FindTargetList(BaseAction rhs)
    {
        // Allies and dead units are never targets.
        if (_Data._Alliance == rhs._Data._Alliance)
            return false;
        if (rhs._Data._IsDead)
            return false;

        //사거리
        float l = Mathf.Max(_PosX, _PosX - _Data._Sight * _Data._Dir);
        float r = Mathf.Min(_PosX, _PosX - _Data._Sight * _Data._Dir);
        if (rhs._ColliderL < r || rhs._ColliderR > l)
            return false;

        return true;
    }

    //data
    public class DamageInfo
    {
        /// <summary>
        /// Carries the attacker, the damage amount and the blow and penetration values for
        /// TakeDamaged overrides.
        /// </summary>
        public BaseAction _Who;
        public int _Damage;
        public int _BlowChance;
        public int _Penetration;

        public DamageInfo(BaseAction who, int dmg, int blow, int penetration)
        {
            _Who            = who;
            _Damage         = dmg;
            _BlowChance     = blow;
            _Penetration    = penetration;
        }
    }

    public virtual bool TakeDamaged(DamageInfo info)
    {
        // ex) 방어력 관련, 3초 동안 1회..
        int[] abs = _Data.GetAbility(BaseData.eAbilityType.DAMAGED);
        for (int i = 0; i < abs.Length; i++)
            AbilityManager.Play(abs[i], this);


        if (null != _EventTakeDamaged)
            _EventTakeDamaged(this);

        return true;
    }


    // ResisterFocus흡수를 위... 
    public BaseAction _Owner;
        
    
    public virtual void GiveDamaged(BaseAction target, int dmg)
    {
        // Attacker Resister Focus 흡수
        if (_Owner)
            _Owner.GiveDamaged(target, dmg);
    }
    public virtual void TakeMirrorDamaged(int dmg)
    {
        // Attacker Resister Focus 흡수
        if (_Owner)
            _Owner.TakeMirrorDamaged(dmg);
    }

    public virtual void GiveCritical()
    {
    }
    public virtual void TakeCritical()
    { 
        M2Effect.Play("ef_critical_text00", this);
    }
    public virtual bool TakeBlow()
    {
        return true;
    }
    public virtual bool TakeHeal(int heal)
    {
        return true;
    }
    public virtual bool TakeStun(float fTime)
    {
        return true;
    }
    public virtual bool TakeTimeStop(float fTime)
    {
        return true;
    }
    public virtual bool TakeSleep(float fTime)
    {
        return true;
    }
    public virtual bool TakeBuff(BaseAction owner, int idx)
    {
        return true;
    }
    public virtual bool TakeKnockback(float speed)
    {
        return true;
    }
    
    public void ChangeAttackSpeed(float fSpeed)
    {
        // The delay is the table delay divided by speed, jittered by up to 10 percent. Example:
        // delay 2 and speed 2 give 1, then a random value in [0.9, 1.1]. A speed of 0 leaves the
        // delay timer as it was but still sets the attack clip speed to 0.
        if (0.0f != fSpeed)
        {
            float t = _Data._DataTable.m_AttackDelay / fSpeed;
            if (0.0f != t)
            {
                t = Random.Range(t - (t * 0.1f), t + (t * 0.1f));
            }
            m_tmAttackDelay.Set(t);
        }
        _Ani.SetAnimationSpeed(BaseAnimation._ATTACK, fSpeed);
    }

    public bool _IsAttackTarget {
        get {
            if (_Data._IsDead)
                return false;
            return true;
        }
    }

    public bool _IsHealingTarget
    {
        get
        {
            if (_Data._IsDead)
                return false;
            // A living unit is a healing target only when it is below max HP.
            if (_Data._MaxHP == _Data._HP)
                return false;
            return true;
        }
    }

    public virtual void ReturnState()
    {
        // Priority: moving, then waiting out the attack delay, then attacking when ready,
        // otherwise idling. Dead units keep their state.
        if (_StateMachine.IsState(State_Dead._Name))
            return;
        if (_IsMove)
            _StateMachine.ChangeState(State_Move.New(false));
        else if (m_tmAttackDelay.IsProgress())
            _StateMachine.ChangeState(State_Idle_Battle.New());
        else if (IsReadyAttack())
            _StateMachine.ChangeState(State_Attack.instance);
        else
            _StateMachine.ChangeState(State_Idle_Battle.New());
    }
    public virtual void ChangeStateCheckAnimation(string animation_name)
    {
        // While stunned, stopped or asleep, the stun clip plays instead of the requested one.
        if (_StateMachine.IsState(State_Stun._Name)
        ||  _StateMachine.IsState(State_Stop._Name) 
        ||  _StateMachine.IsState(State_Sleep._Name))
            _Ani.PlayAni(BaseAnimation._STUN);
        else
            _Ani.PlayAni(animation_name);
    }
    public void SetResourceList(ResourceTableRow resTable)
    {
        // Dictionary.Add throws on a duplicate key, so this must be called only once per instance.
        _EFFECTS.Add(eEffectType.HIT,        resTable.m_Effect_Hit);
        _EFFECTS.Add(eEffectType.ATTACK0,    resTable.m_Effect_Attack0);
        _EFFECTS.Add(eEffectType.CREATE,     resTable.m_Effect_Create);
        _EFFECTS.Add(eEffectType.SKILL,      resTable.m_Effect_Skill);
        _EFFECTS.Add(eEffectType.SKILL_HIT,  resTable.m_Effect_Skill_Hit);
        _EFFECTS.Add(eEffectType.FOLLOW,     resTable.m_Effect_Follow);
        _EFFECTS.Add(eEffectType.DAMAGE,     resTable.m_Effect_Damage);
        _EFFECTS.Add(eEffectType.DEAD,       resTable.m_Effect_Dead);
        _EFFECTS.Add(eEffectType.AURA, resTable.m_Effect_Aura);
        _EFFECTS.Add(eEffectType.AURA_MAX, resTable.m_Effect_Aura_Max);

        m_fMovePitch = resTable.m_MovePitch;
    }
    public virtual string GetEffectHit()
    {
        // Skill hits use the skill hit effect. Everything else uses the normal hit effect.
        if (_StateMachine.IsState(State_Skill._Name))
            return _EFFECTS[eEffectType.SKILL_HIT];
        return _EFFECTS[eEffectType.HIT];
    }

    private void CreateFollowEffect()
    {
        // Only a null entry skips this. Old follow effects are hidden first so a reused unit does
        // not stack them.
        if (null == _EFFECTS[BaseAction.eEffectType.FOLLOW])
            return;
        HideFollowEffect();

        // The follow entry may list several effect names separated by '/', and each is played and
        // kept for HideFollowEffect.
        string[] names = _EFFECTS[BaseAction.eEffectType.FOLLOW].Split('/');
        for (int i = 0; i < names.Length; i++)
            m_EffectFollow.Add(M2Effect.Play(names[i], this));
    }
    public void HideFollowEffect()
    {
        // Null entries are skipped, and the list is emptied so the effects are not hidden twice.
        for (int i = 0; i < m_EffectFollow.Count; i++)
        {
            if (m_EffectFollow[i] == null)
                continue;
            m_EffectFollow[i].Hide();
        }
        m_EffectFollow.Clear();
    }
    /*유닛이 사라지는 연출이 시작될때*/
    public virtual void OnBeginUnitDead()
    {
        if (null != _EventBeginDead)
            _EventBeginDead(this);
    }

    /*유닛의 모습이 완전이 사라졌을때*/
    public virtual void OnEndUnitDead()
    {
    
    }
    public void IncreaseRevivalCount()
    {
        m_nRevivalCount++;
    }
    public virtual void OnRevival()
    {
        if (null != _EventRevival)
            _EventRevival();
        
    }
    public virtual void OnAttack()
    {
    }
    public virtual void OnAttackEnd()
    {
    }
    public virtual void UseSkill()
    {
        // The voice only plays for heroes. The cooldown is not restarted here.
        PlaySkillVoice();
        _StateMachine.ChangeState(State_Skill.instance);
    }

    public virtual void OnSkillEnd()
    {
        // After a skill the unit attacks straight away if ready, otherwise it falls back to
        // ReturnState.
        if(IsReadyAttack())
            _StateMachine.ChangeState(State_Attack.instance);
        else
            ReturnState();
    }

    public int IncreaseAbilityCount(int abID)
    {
        // Counts uses per ability id. The first call for an id returns 1.
        if (false == m_AbilityCount.ContainsKey(abID))
            m_AbilityCount.Add(abID, 0);
        return ++m_AbilityCount[abID];
    }

    public void ChangeColor(float t, Color cr)
    {
        if (_MaterialController)
        {
            _MaterialController.ChangeColor(t, cr);
        }
    }

    public void ClearParticles()
    {
        ParticleSystem[] ps = GetComponentsInChildren<ParticleSystem>();
        for (int i = 0; i < ps.Length; i++)
            ps[i].Clear(true);
    }

    public void RotateScale(Vector3 dir)
    {
        // Flips the x scale only when it points the wrong way, so repeated calls are harmless.
        // Other directions only update the HP bar.
        if (dir == Vector3.right)
        {
            if (_Transform.localScale.x < 0)
            {
                Vector3 temp = _Transform.localScale;
                temp.x *= -1;
                _Transform.localScale = temp;
            }
        }
        if (dir == Vector3.left)
        {
            if (_Transform.localScale.x > 0)
            {
                Vector3 temp = _Transform.localScale;
                temp.x *= -1;
                _Transform.localScale = temp;
            }
        }

        if (_Data._HpBar)
            _Data._HpBar.SetDir(dir);
    }

    public void PlayAttackSound()
    {
        M2Sound.Play(_Data._DataTable.m_AttackSound);
    }

    public void PlaySkillSound()
    {
        M2Sound.Play(_Data._DataTable.m_SkillSound);
    }

    public void PlayAttackVoice()
    {
        if (!_Data._IsHero)
            return;
        // String.Split always returns at least one entry, so a single name works, and Random.Range
        // with ints excludes the upper bound.
        string[] voices = _Data._DataTable.m_AttackVoice.Split('/');
        if (voices.Length > 0)
            M2Sound.Play(voices[Random.Range(0, voices.Length)]);
    }

    public void PlaySkillVoice()
    {
        if (!_Data._IsHero)
            return;
        string[] voices = _Data._DataTable.m_SkillVoice.Split('/');
        if (voices.Length > 0)
            M2Sound.Play(voices[Random.Range(0, voices.Length)]);
    }

    //static
    public static void VOD_ALL(DEFINE.eAlliance alliance, bool dead = false)
    {
        // Works on a snapshot so state changes cannot disturb the loop. Dead units are skipped,
        // the given alliance goes to the clear state, and others either die at once or play
        // defeat.
        BaseAction[] temp = _TARGET_LIST.ToArray();
        for (int i = 0; i < temp.Length; i++)
        {
            if (temp[i]._StateMachine.IsState(State_Dead._Name))
                continue;

            if (temp[i]._Data._Alliance == alliance)
            {
                temp[i]._StateMachine.ChangeState(State_Clear.instance);
            }
            else
            {
                if(dead)
                    temp[i]._StateMachine.ChangeState(State_Dead.New(0.0f));
                else
                    temp[i]._StateMachine.ChangeState(State_Defeat.instance);
            }
        }
    }

    public static void MOVE_ALL(DEFINE.eAlliance alliance)
    {
        BaseAction[] temp = _TARGET_LIST.ToArray();
        for (int i = 0; i < temp.Length; i++)
        {
            if (temp[i]._StateMachine.IsState(State_Dead._Name))
                continue;

            // Heroes and object-type units stay in place. Only the given alliance's other living
            // units start moving.
            if(temp[i]._Data._IsHero || DEFINE.IsObject(temp[i]._Data._DataType))
                continue;

            if (temp[i]._Data._Alliance == alliance)
                temp[i]._StateMachine.ChangeState(State_Move.New(false));
        }
    }

    /// <summary>
    /// Cached attack readiness written by UpdateAttackCollider and reset by Create.
    /// </summary>
    public bool m_bReadyattack = false;
    
    /// <summary>
    /// Set in Create from the card row or the owner, and shown by a negative x scale.
    /// </summary>
    public bool         _IsTurnAround;    //1Start의 반대 방향?
}
