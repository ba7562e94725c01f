/*
 * Base for battle units. Each frame it ticks a damage-over-time timer, passes attack speed changes
 * on, and pulses a guardian aura buff to nearby allies. TakeDamaged turns an incoming DamageInfo
 * into HP loss through a blow roll, resistance, and sleep, boss and element modifiers, then
 * reports back to the attacker for life steal and reflection. The status entry points refuse
 * immune units or units in certain states, then add a global state or replace the current one.
 */
using System.Collections.Generic;
using System;
using UnityEngine;

public abstract class ActionUnits : BaseAction
{
    #region Member Value

    public LcTimer m_tmDotDamage = new LcTimer(1f, false, true); // Dot = Damage Over Time

    /// <summary>
    /// Last speed passed to ChangeAttackSpeed. OnCreate zeroes it so the first update resends any
    /// nonzero speed.
    /// </summary>
    private float m_nLastAttackSpeed;

    protected List<int> m_AruaList = new List<int>();
    /// <summary>
    /// Replaced by a new looping timer in CreateAura on every create.
    /// </summary>
    protected LcTimer m_tmAuraTime = new LcTimer(AURA_TIME);
    private const float AURA_TIME = 0.5f;

    /// <summary>
    /// Static, so one value scales damage to every boss.
    /// </summary>
    public static float _BossMul = 0.0f;

    #endregion Member Value

    #region Constants

    public static readonly Color COLOR_DAMAGE = new Color(1f, 0.3f, 0.3f);

    #endregion Constants

    #region Initialize

    protected override void OnAwake()
    {
        Transform[] trans = transform.GetComponentsInChildren<Transform>();

        InsertEffectKey(ref trans, "damage_point");
        InsertEffectKey(ref trans, "ef_point");
        InsertEffectKey(ref trans, "su_point");
        InsertEffectKey(ref trans, "st_point");
        InsertEffectKey(ref trans, "ef_follow_point");
        InsertEffectKey(ref trans, "ef_follow_point00");
        InsertEffectKey(ref trans, "ef_follow_point01");

        InsertEffectKey(ref trans, "hp_point");

        // Both handlers run on each finish, and each does nothing while its data value is zero.
        m_tmDotDamage._EventFinish += EventDotDamage;
        m_tmDotDamage._EventFinish += EventDotDamageBlow;
    }

    protected override void OnCreate()
    {
        Transform tran = GetEffectPoint("hp_point");

        if (null != tran && null != _Data._HpBar)
        {
            _Data._HpBar.transform.parent = tran;
            _Data._HpBar.transform.localPosition = Vector3.zero;
        }

        m_nLastAttackSpeed = 0f;

        this.transform.localScale = Vector3.one;

        // 가디언 오라 스킬
        CreateAura();

        base.OnCreate();
    }

    #endregion Initialize

    #region Update Method

    protected override void OnUpdate()
    {
        m_tmDotDamage.Update();

        UpdateAttackSpeed();

        UpdateAura();

        base.OnUpdate();
    }

    // 가디언 오라 스킬
    private void CreateAura()
    {
        // Clearing first drops the ids from a previous spawn of a reused unit.
        m_AruaList.Clear();

        string[] aruaString = _Data._DataTable.m_Aura.Split('/');

        foreach (string aura in aruaString)
        {
            int aruaValie = 0;

            // "12/0/abc/34" yields 12 and 34, and an empty string yields no ids.
            if (int.TryParse(aura, out aruaValie) && aruaValie != 0)
                m_AruaList.Add(aruaValie);
        }

        // A fresh timer drops the PlayAura handler added on an earlier create, so a reused unit
        // fires it only once per period.
        m_tmAuraTime = new LcTimer(AURA_TIME);
        m_tmAuraTime.Loop(true);
        m_tmAuraTime._EventFinish += PlayAura;
    }

    private void PlayAura()
    {
        if (0 == m_AruaList.Count)
            return;

        // Looks up allies of this unit around its position and buffs them with all parsed ids at
        // once.
        BaseAction[] targetList = TargetManager.GetTargetList(DEFINE.eTargetType.MINE_ALLIANCE, this, _Pos, 400, 100, 0.0f);

        AbilityManager.TakeBuff(this, targetList, 100, m_AruaList.ToArray());
    }

    protected virtual void UpdateAura()
    {
        m_tmAuraTime.Update();
    }

    #endregion Update Method

    #region Revival

    public override void OnRevival()
    {
        // Puts the unit back at its start point with full HP and no buffs before the base revival
        // runs.
        this.transform.localPosition = _StartPosition;

        _StateMachine.ChangeState(State_Idle_Battle.New());

        _Data._HP = _Data._MaxHP;
        _Buff.Clear();

        base.OnRevival();
    }

    #endregion Revival

    #region Update Method

    private void UpdateAttackSpeed()
    {
        if (!_Data)
            return;

        // ChangeAttackSpeed is called only when the speed has changed.
        if (m_nLastAttackSpeed == _Data._AttackSpeed)
            return;

        m_nLastAttackSpeed = _Data._AttackSpeed;

        ChangeAttackSpeed(m_nLastAttackSpeed);
    }

    public void EventDotDamage()
    {
        if (!_Data)
            return;

        if (0 != _Data._DotDamage)
        {
            // The source is the unit itself with no blow chance and penetration -1. TakeDamaged
            // therefore skips resistance, life steal and reflection, and a same-element pair
            // leaves the damage unchanged.
            BaseAction.DamageInfo info = new BaseAction.DamageInfo(this, _Data._DotDamage, 0, -1);

            TakeDamaged(info);
        }
    }

    public void EventDotDamageBlow()
    {
        if (!_Data)
            return;

        if (0 != _Data._DotDamageBlow)
        {
            // The blow chance is the truncated resistance rolled against that same resistance.
            // With resistance 50, any roll under 50 in 0..50 causes a blow; with resistance 0,
            // none does.
            BaseAction.DamageInfo info = new BaseAction.DamageInfo(this, _Data._DotDamageBlow, (int)_Data._BlowResistance, -1);

            TakeDamaged(info);
        }
    }

    #endregion Update Method
    
    #region Was Attack

    public override bool TakeDamaged(BaseAction.DamageInfo info)
    {
        if (_StateMachine.IsState(State_Dead._Name))
            return false;

        // 타게팅이 불가하면 리턴
        if (false == _Data._IsTargeting) 
            return false;

        // A higher _BlowResistance widens the roll and lowers the odds that info._BlowChance beats
        // it.
        if (UnityEngine.Random.Range(0f, _Data._BlowResistance) < info._BlowChance) 
            TakeBlow();

        int penetration = 0;

        if (-1 != info._Penetration)
            penetration = Mathf.Max(0, _Data._ResistDamage - info._Penetration);

        // Resistance works as a percent. Damage 200 with resistance 30 and penetration 10 leaves
        // 20% resistance, so 200 - 40 = 160, which becomes 240 while sleeping.
        int damage = Mathf.Max(0, info._Damage - (int)(penetration * info._Damage * 0.01f));

        // 수면 상태가 되면 받는 피해 50% 증가
        if (_StateMachine.IsState(State_Sleep._Name))
            damage = (int)(damage * 1.5f);

        // Bosses add the attacker's _AttackMulitiple times the damage, then the shared _BossMul
        // share of that sum.
        if (_Data._IsBoss)
        {
            if (null != info._Who)
            {
                damage += (damage * info._Who._AttackMulitiple);
                damage += (int)(damage * _BossMul);
            }
        }
        // 속성격파 적용
        if (info._Who)
        {
            // Fire beats Earth, Earth beats Water and Water beats Fire for 1.5 times damage, and
            // the reversed pairs take 0.6 times. For example, 240 from Water onto Fire becomes
            // 360.
            switch (info._Who._Data._ElementalType)
            {
                case (int)DEFINE.eElemental.Fire:
                {
                    if ((int)DEFINE.eElemental.Earth == _Data._ElementalType)
                        damage = (int)(damage * 1.5f); // 50 % 대미지 보정

                    if ((int)DEFINE.eElemental.Water == _Data._ElementalType)
                        damage = (int)(damage * 0.6f); // 40% 대미지 감소
                }
                    break;
                case (int)DEFINE.eElemental.Earth:
                {
                    if ((int)DEFINE.eElemental.Water == _Data._ElementalType)
                        damage = (int)(damage * 1.5f); // 50 % 대미지 보정

                    if ((int)DEFINE.eElemental.Fire == _Data._ElementalType)
                        damage = (int)(damage * 0.6f); // 40% 대미지 감소
                }
                    break;
                case (int)DEFINE.eElemental.Water:
                {
                    if ((int)DEFINE.eElemental.Fire == _Data._ElementalType)
                        damage = (int)(damage * 1.5f); // 50 % 대미지 보정

                    if ((int)DEFINE.eElemental.Earth == _Data._ElementalType)
                        damage = (int)(damage * 0.6f); // 40% 대미지 감소
                }
                    break;
            }
        }

        ChangeColor(0.07f, COLOR_DAMAGE);

        _Data._HP -= damage;

        if (_Data._IsDead)
        {
            _StateMachine.ChangeState(State_Dead.New(GameManager.GetRevivalTime(m_nRevivalCount)));
        }

        // Self-inflicted damage, such as DoT, skips the attacker callbacks.
        if (null != info._Who && this != info._Who)
        {
            if (null != info._Who)
            {
                info._Who.GiveDamaged(this, damage);

                if (0 < _Data._MirrorDamage)
                {
                    M2Effect.Play("ef_reflect_text00", this);
                    // Reflection is a percent of the damage dealt, capped at this unit's max HP:
                    // mirror 20 on 240 damage returns 48.
                    info._Who.TakeMirrorDamaged((int)Mathf.Min(_Data._MirrorDamage * damage * 0.01f, _Data._MaxHP));
                }
            }
        }
        
        return base.TakeDamaged(info);
    }

    /// <summary>
    /// Reflected damage bypasses resistance and all modifiers and never reflects again, so two
    /// mirror units cannot bounce damage back and forth.
    /// </summary>
    public override void TakeMirrorDamaged(int dmg)
    {
        if (false == _Data._IsTargeting) // 타게팅 불가하면 리턴
            return;

        if (_StateMachine.IsState(State_Dead._Name))
            return;

        if (DEFINE.IsObject(_Data._DataType))
            return;

        _Data._HP -= dmg;

        if (_Data._IsDead)
        {
            _StateMachine.ChangeState(State_Dead.New(GameManager.GetRevivalTime(m_nRevivalCount)));
        }

        base.TakeMirrorDamaged(dmg);
    }

    public override void GiveDamaged(BaseAction target, int dmg)
    {
        // Life steal is a percent of the damage dealt and only works while this unit is alive: 10
        // on 240 damage heals 24.
        if (0 < _Data._LifeStealPower && 0 < _Data._HP)
        {
            int lifeStealPower = (int)(_Data._LifeStealPower * dmg * 0.01f); // 흡혈력

            _Data._HP += lifeStealPower;
        }

        base.GiveDamaged(target, dmg);
    }

    public override bool TakeBlow()
    {
        if (_Data._Immune)
            return false;

        if (_StateMachine.IsState(State_Skill._Name) || _StateMachine.IsState(State_Stop._Name) ||
            _StateMachine.IsState(State_Knockback._Name) || _StateMachine.IsState(State_Stun._Name))
            return false;

        // The blow runs as a global state beside the current one.
        _StateMachine.AddGlobalState(State_Blow.instance);

        return base.TakeBlow();
    }

    public override bool TakeHeal(int heal)
    {
        _Data._HP += heal;

        return base.TakeHeal(heal);
    }

    public override bool TakeStun(float time)
    {
        if (false == _Data._IsTargeting) // 타게팅 불가하면 리턴
            return false;

        if (_Data._Immune)
            return false;

        if (_StateMachine.IsState(State_Skill._Name) || _StateMachine.IsState(State_Stop._Name))
            return false;

        // Object types keep their current state and only pass the stun to the base.
        if (DEFINE.IsObject(_Data._DataType))
            return base.TakeStun(time);

        _StateMachine.AddGlobalState(State_Stun.New(time));

        return base.TakeStun(time);
    }

    public override bool TakeTimeStop(float time)
    {
        if (false == _Data._IsTargeting) // 타게팅 불가하면 리턴
            return false;

        if (DEFINE.IsObject(_Data._DataType))
            return base.TakeTimeStop(time);

        // Time stop ignores _Immune and replaces the current state instead of adding a global one.
        _StateMachine.ChangeState(State_Stop.New(time));

        return base.TakeTimeStop(time);
    }

    public override bool TakeSleep(float time)
    {
        if (false == _Data._IsTargeting) // 타게팅 불가하면 리턴
            return false;

        if (_Data._Immune)
            return false;

        if (_StateMachine.IsState(State_Skill._Name) || _StateMachine.IsState(State_Stop._Name))
            return false;

        if (DEFINE.IsObject(_Data._DataType))
            return base.TakeSleep(time);

        // While sleep is active, TakeDamaged raises incoming damage by half.
        _StateMachine.AddGlobalState(State_Sleep.New(time));

        return base.TakeSleep(time);
    }

    public override bool TakeBuff(BaseAction owner, int idx)
    {
        _Buff.Add(idx, owner, this);

        return base.TakeBuff(owner, idx);
    }

    public override bool TakeKnockback(float speed)
    {
        if (_Data._IgnoreKnockback)
            return false;

        if (_Data._Immune)
            return false;

        // In these states the knockback is reported as accepted, but the state stays unchanged.
        if (_StateMachine.IsState(State_Dead._Name) || _StateMachine.IsState(State_Stop._Name) || _StateMachine.IsState(State_Skill._Name))
            return true;

        _StateMachine.ChangeState(State_Knockback.New(speed));

        return base.TakeKnockback(speed);
    }

    public override void OnAttackEnd()
    {
        if (true == _Data._IsFriend)
        {
            // Integer Range(0, 100) returns 0 to 99, so a friendly unit with its skill ready casts
            // it on 30 of 100 attack ends.
            if (IsReadySkill() && UnityEngine.Random.Range(0, 100) < 30)
                UseSkill();
        }

        base.OnAttackEnd();
    }
    #endregion Was Attack
}
