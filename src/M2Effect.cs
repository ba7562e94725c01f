/*
 * Plays effects by their effect table key through EffectManager, returning null when the key has
 * no table row.
 */
using UnityEngine;

public class M2Effect {
    /// <summary>
    /// Uses the point on the action named by m_Point, or the action's own transform if that point
    /// is missing. m_PathTurn is chosen when the action is turned around.
    /// </summary>
    public static EffectBase Play(string key, BaseAction act)
    {
        if (key == null)
            return null;

        EffectTableRow effect_t = TableManager._EFFECT.GetRow(key);
        if (effect_t == null)
            return null;

        //카드의 이펙트 위치를 가져옴
        Transform pos = act.GetEffectPoint(effect_t.m_Point);
        if (null == pos)
            pos = act.transform;


        string path = (act._IsTurnAround) ? effect_t.m_PathTurn : effect_t.m_Path;


        // With m_Follow 1 the effect is attached to the transform; otherwise it plays at a copy of
        // the current world position.
        if (effect_t.m_Follow == 1 )
            return EffectManager.instance.PlayEffect(path, pos, effect_t.m_LocalRotationIdentity);
        else
            return EffectManager.instance.PlayEffect(path, pos.position);
    }
    

    /// <summary>
    /// The effect is attached to the given transform and uses the row's normal path.
    /// </summary>
    public static EffectBase Play(string key, Transform tr)
    {
        EffectTableRow effect_t = TableManager._EFFECT.GetRow(key);
        if (effect_t == null)
            return null;

        return EffectManager.instance.PlayEffect(effect_t.m_Path, tr, effect_t.m_LocalRotationIdentity);
    }

    /// <summary>
    /// Plays at a fixed world position, which defaults to the origin.
    /// </summary>
    public static EffectBase Play(string key, Vector3 pos = default(Vector3))
    {
        if (key == null)
            return null;

        
        EffectTableRow effect_t = TableManager._EFFECT.GetRow(key);
        if (effect_t == null)
            return null;

        return EffectManager.instance.PlayEffect(effect_t.m_Path, pos);
    }
}
