/*
 * A component on an animated skill object that plays the "skl_mov" clip under an alias and relays
 * its progress to four callbacks. Awake registers start, effect and end events at normalized times
 * 0, 0.89 and 1. Update calls the update callback each frame while the clip plays. StartAnimation
 * places the object's parent at a given x and restarts the clip. Reading _PosX gives this object's
 * own world x, which is what a follower copies during the clip.
 */
using UnityEngine;
using System.Collections.Generic;
using LcUtil;

public class AnimationTerrSkill : MonoBehaviour
{
    private const string ANIMATION_SKILL_MOV = "ANIMATION_SKILL_MOV";

    public System.Action _EventAnimationStart;
    public System.Action _EventAnimationUpdate;
    public System.Action _EventAnimationEffect;
    public System.Action _EventAnimationEnd;

    public float _PosX
    {
        set
        {
            // Setting moves the parent, not this object, and is ignored when there is no parent.
            if(transform.parent)
            {
                Vector3 pos = transform.parent.transform.position;
                pos.x = value;
                transform.parent.transform.position = pos;
            }
        }
        // Reads this object's own world x, which includes any motion the clip applies under the
        // parent.
        get { return transform.position.x; }
    }

    void Awake()
    {
        List<LcAnimation.LcAnimationEvent> eventList = new List<LcAnimation.LcAnimationEvent>();
        eventList.Add(new LcAnimation.LcAnimationEvent("AnimationEventStart",0f));
        eventList.Add(new LcAnimation.LcAnimationEvent("AnimationEventEnd",1f));
        eventList.Add(new LcAnimation.LcAnimationEvent("AnimationEventEffect",0.89f));
        // The events fire in order of time: start at 0, effect at 0.89, end at 1.
        LcAnimation.SetEvent(animation, "skl_mov",ANIMATION_SKILL_MOV, eventList.ToArray());
    }
    void Update()
    {
        if(animation)
        {
            // The update callback runs only while the aliased clip is playing.
            if(animation.IsPlaying(ANIMATION_SKILL_MOV) == true)
            {
                if(_EventAnimationUpdate != null)
                {
                    _EventAnimationUpdate();
                }
            }
        }
    }

    void AnimationEventStart()
    {
        if(_EventAnimationStart != null)
        {
            _EventAnimationStart();
        }
    }

    void AnimationEventEnd()
    {
        if(_EventAnimationEnd != null)
        {
            _EventAnimationEnd();
        }
    }

    void AnimationEventEffect()
    {
        if(_EventAnimationEffect != null)
        {
            _EventAnimationEffect();
        }
    }

    public void StartAnimation(float x)
    {
        // Places the parent at the caster's x first, so the clip's motion starts from there.
        _PosX = x;
        if(animation)
        {
            // Stopping before playing restarts the clip from the beginning even if it is already
            // running.
            animation.Stop(ANIMATION_SKILL_MOV);
            animation.Play(ANIMATION_SKILL_MOV);
        }
    }
}
