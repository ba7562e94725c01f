/*
 * Plays table-driven abilities for a BaseAction. Play looks up an ability row and decides, by
 * chance and by a per-caster use counter, whether the ability fires. On failure it may play a
 * fallback ability instead; on success it gathers targets once and applies each configured effect
 * in a fixed order. Each Take* helper applies one effect to at most a given number of targets from
 * that shared array. The Summon overloads create cards through every deck whose alliance matches
 * the caster, and they need Init to have run, since the deck list stays null until then.
 */
using UnityEngine;
using System.Collections.Generic;

// 어빌리티 자체 매니져..
public class AbilityManager
{
    /// <summary>
    /// Caches every BaseDeck in the scene into the static decks field; decks created later are not
    /// included until Init runs again.
    /// </summary>
    public static void Init()
    {
        decks = Object.FindObjectsOfType(typeof(BaseDeck)) as BaseDeck[];
    }

    /// <summary>
    /// Returns true only when the ability actually fires; a zero ID, a missing row, a failed roll,
    /// a skipped count or a null target list all return false.
    /// </summary>
    public static bool Play(int abID, BaseAction parent)
    {
        if (abID == 0)
            return false;

        AbilityTableRow rowAb = TableManager._ABILITY.GetRow(abID);
        if (rowAb == null)
            return false;


        bool bNeedFaild = false;

        // Random.Range with ints excludes 100, so the roll is 0 to 99; with m_Probablity 30, rolls
        // 0 to 30 pass and rolls 31 to 99 fail.
        if (rowAb.m_Probablity < Random.Range(0, 100))
        {
            bNeedFaild = true;
        }

        // With m_Count 3 the ability only fires when the value returned by IncreaseAbilityCount is
        // a multiple of 3. The counter is still raised when the probability roll has already
        // failed.
        if (rowAb.m_Count > 1)
        {
            int nAbCount = parent.IncreaseAbilityCount(abID);
            if (nAbCount % rowAb.m_Count != 0)
            {
                bNeedFaild = true;
            }
        }

        if (bNeedFaild)
        {
            // The fallback is skipped when it is zero or the same ID, and Play still returns false
            // after a fallback runs.
            if (rowAb.m_FailAbility != 0 && rowAb.m_FailAbility != abID)
            {
                // 실패 했을때 폴백 어빌리티 수행...
                Play(rowAb.m_FailAbility, parent);
            }
            return false;
        }

        BaseAction[] Target = TargetManager.GetTargetList((DEFINE.eTargetType)rowAb.m_TargetType, parent, parent._Pos, rowAb.m_TargetArea, rowAb.m_TargetCount, rowAb.m_TargetOffset);
        if (Target == null)
            return false;

        // All effects share the one Target array and run in this order. TakeHealing sorts that
        // array in place, so the effects after it walk the targets in the healing order.
        if (rowAb.m_Healing > 0)
        {
            TakeHealing(parent, Target, (int)(parent._Data._Power * rowAb.m_Healing), rowAb.m_TargetCount);
        }

		if (rowAb.m_KnockBack > 0)
        {
            TakeKnockBack(parent, Target, rowAb.m_TargetCount, rowAb.m_KnockBack);
        }

        if (rowAb.m_Stun > 0)
        {
            TakeStun(parent, Target, rowAb.m_TargetCount, rowAb.m_Stun);
        }

        // The buff field holds IDs joined by '/'; for example "3/x/7" gives buffs 3 and 7, because
        // parts that fail to parse are dropped.
        if (rowAb.m_BuffIndex != string.Empty && rowAb.m_BuffIndex != "0")
        {
            string[] strBufValues = rowAb.m_BuffIndex.Split(new char[] { '/' });
            List<int> outValues = new List<int>();
            for (int i = 0; i < strBufValues.Length; ++i)
            {
                int nVal = 0;
                if (int.TryParse(strBufValues[i], out nVal))
                {
                    outValues.Add(nVal);
                }
            }

            if (outValues.Count > 0)
            {
                TakeBuff(parent, Target, rowAb.m_TargetCount, outValues.ToArray());
            }
        }

        if (rowAb.m_CameraShake != 0f)
        {
            CameraEffect.instance.Play(rowAb.m_CameraShake);
        }

        // Summons once per deck on the caster's alliance. The offset is multiplied by the caster's
        // direction, so an offset of 50 with a direction of -1 moves the spawn 50 units toward
        // negative x.
        if (decks != null && rowAb.m_Summon != 0)
        {
            for (int i = 0; i < decks.Length; ++i)
            {
                if (decks[i]._Alliance == parent._Data._Alliance)
                {
                    var pos = TargetManager.GetTargetPosition((DEFINE.eTargetType)rowAb.m_TargetType, parent, parent._SummonPos);
                    pos.x += rowAb.m_TargetOffset * parent._Data._Dir;

                    Summon(decks[i], pos, rowAb.m_Summon, parent);
                }
            }
        }

        if (rowAb.m_Skill != 0 && parent.IsReadySkill())
        {
            parent.UseSkill();
        }

        if (rowAb.m_TimeStop > 0f)
        {
            TakeTimeStop(parent, Target, rowAb.m_TargetCount, rowAb.m_TimeStop);
        }

        if (rowAb.m_Damage > 0f)
        {
            TakeDamaged(parent, Target, rowAb.m_DamageType, (int)(parent._Data._Power * rowAb.m_Damage), rowAb.m_TargetCount, rowAb.m_BlowChance);
        }

        if (rowAb.m_BackStep != 0 && parent.IsReadyMove())
        {
            parent._StateMachine.ChangeState(State_BackStep.New(rowAb.m_BackStep));
        }

        if (rowAb.m_Sleep > 0f)
        {
            TakeSleep(parent, Target, rowAb.m_TargetCount, rowAb.m_Sleep);
        }

        M2Sound.Play(rowAb.m_SoundFX);

        return true;
    }

    /// <summary>
    /// Damages the first count targets in array order, converting power through TypeToPower for
    /// each target's damage type.
    /// </summary>
    public static void TakeDamaged(BaseAction p, BaseAction[] targets, int ablilitytype, int power, int count, int powerhit)
    {
        int nCurrentCount = 0;

        for (int i = 0; i < targets.Length; ++i)
        {
            if(nCurrentCount >= count)
                break;

            M2Effect.Play(p.GetEffectHit(), targets[i]);

            int value = TypeToPower(power, ablilitytype, (int)targets[i]._Data._DataTable.m_DamageType);

            // \\ 치명타러 체크해봅니다.
            if (Random.Range(0, 100) < p._Data._CriticalChance)
            {
                // A critical hit adds CriticalPower percent on top, so a value of 200 with
                // CriticalPower 50 deals 200 + 100 = 300. Both the target and the caster are
                // notified after the damage lands.
                BaseAction.DamageInfo info = new BaseAction.DamageInfo(p, value + (int)((float)value * ((float)p._Data._CriticalPower * 0.01f)), powerhit, p._Data._Penetration);
               targets[i].TakeDamaged(info);
               targets[i].TakeCritical();
               p.GiveCritical();    // \\ 자기가 입힌 공격..
            }
            else
            {
                BaseAction.DamageInfo info = new BaseAction.DamageInfo(p, value, powerhit, p._Data._Penetration);
                targets[i].TakeDamaged(info);
            }

            ++nCurrentCount;
        }

        return;
    }

    /// <summary>
    /// Targets are reordered by TargetManager.comparerHealing before the first count are healed,
    /// and the caller's array keeps that new order.
    /// </summary>
    public static void TakeHealing(BaseAction p, BaseAction[] targets, int power, int count)
    {
        int nCurrentCount = 0;

        System.Array.Sort(targets, TargetManager.comparerHealing);
        for (int i = 0; i < targets.Length; ++i)
        {
            if (nCurrentCount >= count)
                break;

            targets[i].TakeHeal(power);
            ++nCurrentCount;
        }
    }

    public static void TakeStun(BaseAction p, BaseAction[] targets, int count, float time)
    {
        int nCurrentCount = 0;

        for (int i = 0; i < targets.Length; ++i)
        {
            if (nCurrentCount >= count)
                break;

            targets[i].TakeStun(time);
            ++nCurrentCount;
        }
    }

    public static void TakeTimeStop(BaseAction p, BaseAction[] targets, int count, float time)
    {
        int nCurrentCount = 0;

        for (int i = 0; i < targets.Length; ++i)
        {
            if (nCurrentCount >= count)
                break;

            targets[i].TakeTimeStop(time);
            ++nCurrentCount;
        }
    }

    /// <summary>
    /// Targets not yet asleep are chosen first, and already sleeping targets are held in outReturn.
    /// Those only get the sleep again if the count is still not filled: with count 2 and targets
    /// [sleeping A, B, C], B and C are chosen.
    /// </summary>
    public static void TakeSleep(BaseAction p, BaseAction[] targets, int count, float time)
    {
        List<BaseAction> outReturn = new List<BaseAction>();
        int nCurrentCount = 0;

        for (int i = 0; i < targets.Length; ++i)
        {
            if (nCurrentCount >= count)
                break;

            if (targets[i]._StateMachine.IsState(State_Sleep._Name))
            {
                outReturn.Add(targets[i]);
                continue;
            }

            targets[i].TakeSleep(time);
            ++nCurrentCount;
        }

        for (int i = 0; i < outReturn.Count; ++i)
        {
            if (nCurrentCount >= count)
                break;

            outReturn[i].TakeSleep(time);
            ++nCurrentCount;
        }
    }

    public static void TakeKnockBack(BaseAction p, BaseAction[] targets, int count, float speed)
    {
        int nCurrentCount = 0;

        for (int i = 0; i < targets.Length; ++i)
        {
            if (nCurrentCount >= count)
                break;

            targets[i].TakeKnockback(speed);
            ++nCurrentCount;
        }
    }

    /// <summary>
    /// Targets whose data type is OBJECT are skipped and do not use up the count; each counted
    /// target gets every buff ID in the given order.
    /// </summary>
    public static void TakeBuff(BaseAction p, BaseAction[] targets, int count, params int[] buffs)
    {
        int nCurrentCount = 0;
        for (int i = 0; i < targets.Length; ++i)
        {
            if (nCurrentCount >= count)
                break;

            if (targets[i]._Data._DataType == DEFINE.eDataType.OBJECT)       // 타겟이 객체이면 버프를 제외시킨다.
                continue;

            foreach (int nBuffID in buffs)
                targets[i].TakeBuff(p, nBuffID);
            ++nCurrentCount;
        }
    }

    public static void Summon(BaseDeck deck, Vector3 pos, int val, BaseAction parent)
    {
        var rowCard = TableManager._CARD.GetRow(val);
        if (rowCard == null)
            return;

        deck.CreateMainObject(rowCard, pos, false, parent);
    }

    /// <summary>
    /// This overload and the next one summon through every deck of the caster's alliance. This one
    /// uses pos and the next uses the caster's _SummonPos, and both do nothing before Init has
    /// filled decks.
    /// </summary>
    public static void Summon(Vector3 pos, int val, BaseAction parent)
    {
        if (decks == null)
            return;

        for (int i = 0; i < decks.Length; ++i)
        {
            if (decks[i]._Alliance == parent._Data._Alliance)
                Summon(decks[i], pos, val, parent);
        }
    }

    public static void Summon(int val, BaseAction parent)
    {
        if (decks == null)
            return;

        for (int i = 0; i < decks.Length; ++i)
        {
            if (decks[i]._Alliance == parent._Data._Alliance)
                Summon(decks[i], parent._SummonPos, val, parent);
        }
    }

    /// <summary>
    /// Scales power by the first damage-table row that matches the ability type and the target's
    /// data type, reading m_Value as a percentage. Power 200 with m_Value 150 gives 300; with no
    /// matching row the power is returned unchanged.
    /// </summary>
    public static int TypeToPower(int power, int abilitytype, int datatype)
    {
        // The damage table is copied into the list on first use; while that table is empty, the
        // copy is tried again on every call.
        if (m_DamageTableList.Count == 0)
        {
            m_DamageTableList = new List<DamageTableRow>(TableManager._DMG.m_Data.Values);
        }

        var dt = m_DamageTableList.Find(rhs => (rhs.m_AbilityType == abilitytype) && (rhs.m_DataType == datatype));
        if (dt != null)
        {
            return (int)(power * dt.m_Value * 0.01f);
        }

        return power;
    }
    static BaseDeck[] decks = null;
    static List<DamageTableRow> m_DamageTableList = new List<DamageTableRow>();
}
