/*
 * A unit that binds three follow points, starts moving with three idle card effects, and changes
 * its visuals while the LIFE_STEAL buff is active. While that buff holds, each damage it deals
 * plays a blood-steal effect, and its hit effect is replaced. Otherwise the base behaviour
 * applies.
 */
using UnityEngine;

public class ActionJack : ActionUnits
{
    protected override void OnAwake()
    {
        Transform[] list = transform.GetComponentsInChildren<Transform>();

        InsertEffectKey(ref list,"ef_follow_point01");
        InsertEffectKey(ref list,"ef_follow_point02");
        InsertEffectKey(ref list,"ef_follow_point03");

        base.OnAwake();
    }

    protected override void OnCreate()
    {
        _StateMachine.ChangeState(State_Move.New(false));

        // The three idle effects are started once per creation.
        M2Effect.Play("ef_card00_idl",this);
        M2Effect.Play("ef_card01_idl",this);
        M2Effect.Play("ef_card02_idl",this);

        base.OnCreate();
    }

    public override void GiveDamaged(BaseAction target,int dmg)
    {
        if(_Buff._IsBuff(DEFINE.eBuffType.LIFE_STEAL))
        {
            // The extra effect plays on every hit dealt under the buff, before the base damage
            // handling runs.
            M2Effect.Play("ef_U_jack00_bloodsteal",this);
        }

        base.GiveDamaged(target,dmg);
    }

    public override string GetEffectHit()
    {
        if(_Buff._IsBuff(DEFINE.eBuffType.LIFE_STEAL))
        {
            // The replacement is chosen on each call, so it follows the buff as it turns on and
            // off.
            return "ef_U_jack00_bloodsteal_damage";
        }

        return base.GetEffectHit();
    }
}
