/*
 * Wraps a legacy Animation component, which BaseAction drives by clip name through the short name
 * constants. PlayAni stops the current clip, raises _EventAnimationChanged, plays the new clip and
 * records its name, and it ignores clips the component lacks. Unity animation events call the
 * private AnimationEvent methods by name, and each relays to a C# event carrying _MainData, which
 * BaseAction sets to the owning unit. SetEvent copies a clip under a new name and attaches an
 * event at a fraction of its length, so the original clip keeps its events.
 */
using System;
using UnityEngine;
[RequireComponent(typeof(UnityEngine.Animation))]
public class BaseAnimation : MonoBehaviour
{
    public const string _MOVE       = "mov";
    public const string _ATTACK     = "atk";
    public const string _IDLE       = "idl";
    public const string _DEAD       = "die";
    public const string _STUN       = "stn";
    public const string _IDLE_BATTLE= "bat_idl";
    public const string _BLOW       = "dmg";
    public const string _SKILL      = "skl";
    public const string _DISAPPEAR  = "tmn";
    public const string _SPELL      = "SPELL";
    public const string _STOP       = "STOP";

    public string       _PlayAniName { get;  protected set; }
    /// <summary>
    /// Passed unchanged to every event listener, so listeners cast it back to the unit.
    /// </summary>
    public object       _MainData;

    public event System.Action<object>  _EventAttackHit;
    public event System.Action<object>  _EventAttackEnd;
    public event System.Action<object>  _EventAttackEffect;
    public event System.Action<object>  _EventDeadEnd;
    public event System.Action<object>  _EventDisappearEnd;
    public event System.Action<object>  _EventDamageEnd;
    public event System.Action<object>  _EventSkillHit;
    public event System.Action<object>  _EventSkillEnd;
    public event System.Action<object>  _EventAnimationChanged;
    public event System.Action<object>  _EventMoveStart;
    public event System.Action<object>  _EventMoveEnd;
    public event System.Action<object>  _EventSkillMoveStart;
    public event System.Action<object>  _EventSkillMoveEnd;

    public void Stop()
    {
        if (!animation)
            return;
        animation.Stop();
    }
    public void PlayAni(string name)                //애니메이션 플레이
    {
        if (!animation)
            return;
        // A missing clip does nothing, so the current clip keeps playing and _PlayAniName is not
        // changed.
        if (null == animation.GetClip(name))
            return;

        if (null != _EventAnimationChanged)
            _EventAnimationChanged(_MainData);

        animation.Stop();
        animation.Play(name);

        _PlayAniName = name;
    }
    public void SetWrapMode(string name, WrapMode mode)
    {
        if (null == animation.GetClip(name))
            return;
        animation[name].wrapMode = mode;
    }
    public void SetAnimationSpeed(string name, float speed) //애니메이션 속도 변경
    {
        if (!animation)
            return;
        if (null == animation.GetClip(name))        
            return;
        // Changes the clip's state speed, which lasts until it is set again.
        animation[name].speed = speed;
    }

    public float GetLenth(string clipName)
    {
        // Returns 0 when there is no component or clip.
        if (!animation)
            return 0f;

        AnimationClip clip = animation.GetClip(clipName);
        if (null == clip)
            return 0f;

        return clip.length;
    }
    public float _NormalizeTime
    {
        get {
            // Returns 0 when nothing has been played or the last clip is gone.
            if (!IsClip(_PlayAniName))
                return 0f;
            return animation[_PlayAniName].normalizedTime;
        }
    }
    public void SetEvent(string clipName, string newName, string funcName, float time)
    {
        // 타격타이밍에 대한 이벤트 추가 
        AnimationEvent evt      = new AnimationEvent();
        evt.functionName        = funcName;
        // The time is a fraction of the clip length. Example: a 1.2-length clip with time 0.5
        // fires at 0.6. A missing source clip gives 0, but the private overload then returns
        // without adding anything.
        evt.time                = GetLenth(clipName) * time;
        SetEvent(clipName, newName, evt);
    }
    private void SetEvent(string clipName, string newName, AnimationEvent eve)
    {
        if (!animation)
            return;

        AnimationClip Clip = animation.GetClip(clipName);
        if (null == Clip)
            return;

        // If the new name already exists, nothing is added, so a second call with the same name
        // keeps the first event.
        if (null != animation.GetClip(newName))
            return;

        //에니메이션 클립을 추가하고 이벤트를 등록함..(기존에 등록되어있는 이벤트 수정 못함..)
        animation.AddClip(Clip, newName);
        animation.GetClip(newName).AddEvent(eve);
    }
    public bool IsClip(string clipName)
    {
        if (!animation)
            return false;
        return animation.GetClip(clipName) != null;
    }

    private void AnimationEventAttackHit()
    {
        if (null != _EventAttackHit)
            _EventAttackHit(_MainData);
    }
    private void AnimationEventAttackHitEffect()
    {
        if (null != _EventAttackEffect)
            _EventAttackEffect(_MainData);
    }
    private void AnimationEventAttackEnd()
    {
        if (null != _EventAttackEnd)
            _EventAttackEnd(_MainData);
    }
    
    private void AnimationEventDeadEnd()
    {
        if (null != _EventDeadEnd)
            _EventDeadEnd(_MainData);
    }
    private void AnimationEventDisappearEnd()
    {
        if (null != _EventDisappearEnd)
            _EventDisappearEnd(_MainData);
    }
    private void AnimationEventDamageEnd()
    {
        if (null != _EventDamageEnd)
            _EventDamageEnd(_MainData);
    }
    private void AnimationEventSkillHit()
    {
        if (null != _EventSkillHit)
            _EventSkillHit(_MainData);
    }
    private void AnimationEventSkillEnd()
    {
        if (null != _EventSkillEnd)
            _EventSkillEnd(_MainData);
    }
    private void AnimationEventSkillMoveS()
    {
        if (null != _EventSkillMoveStart)
            _EventSkillMoveStart(_MainData);
    }

    private void AnimationEventSkillMoveE()
    {
        if (null != _EventSkillMoveEnd)
            _EventSkillMoveEnd(_MainData);
    }


    private void AnimationEventMoveS()
    {
        if (null != _EventMoveStart)
            _EventMoveStart(_MainData);
    }

    private void AnimationEventMoveE()
    {
        if (null != _EventMoveEnd)
            _EventMoveEnd(_MainData);
    }
}
