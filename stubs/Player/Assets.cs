// Stand-in for the build's animation clip assets (no clip files exist): the clips an object's Animation holds, by a
// class the object carries, with a length in seconds, a wrap mode and the events authored in them (handler names as
// the code defines them). Only clips whose length or events the code waits on; any other clip name is missing.
using UnityEngine;

namespace StubPlayer
{
	public static class Assets
	{
		public static void Register()
		{
			// a unit (BaseAnimation's clip names and handlers)
			Animation.RegisterClip(typeof(BaseAnimation), BaseAnimation._IDLE, 1f, WrapMode.Loop);
			Animation.RegisterClip(typeof(BaseAnimation), BaseAnimation._IDLE_BATTLE, 1f, WrapMode.Loop);
			Animation.RegisterClip(typeof(BaseAnimation), BaseAnimation._STUN, 1f, WrapMode.Loop);
			Animation.RegisterClip(typeof(BaseAnimation), BaseAnimation._MOVE, 1f, WrapMode.Loop, ("AnimationEventMoveS", 0f), ("AnimationEventMoveE", 1f));
			Animation.RegisterClip(typeof(BaseAnimation), BaseAnimation._ATTACK, 1f, WrapMode.Once,
				("AnimationEventAttackHitEffect", 0.4f), ("AnimationEventAttackHit", 0.5f), ("AnimationEventAttackEnd", 1f));
			Animation.RegisterClip(typeof(BaseAnimation), BaseAnimation._SKILL, 1.5f, WrapMode.Once,
				("AnimationEventSkillMoveS", 0.2f), ("AnimationEventSkillHit", 0.7f), ("AnimationEventSkillMoveE", 0.8f), ("AnimationEventSkillEnd", 1.5f));
			Animation.RegisterClip(typeof(BaseAnimation), BaseAnimation._BLOW, 0.5f, WrapMode.Once, ("AnimationEventDamageEnd", 0.5f));
			Animation.RegisterClip(typeof(BaseAnimation), BaseAnimation._DEAD, 1f, WrapMode.Once, ("AnimationEventDeadEnd", 1f));
			Animation.RegisterClip(typeof(BaseAnimation), BaseAnimation._DISAPPEAR, 1f, WrapMode.Once, ("AnimationEventDisappearEnd", 1f));

			// the loading screen's fades (the code adds the event that starts the scene load at fadeout's end)
			Animation.RegisterClip(typeof(UILoading), "fadeout", 0.5f, WrapMode.Once);
			Animation.RegisterClip(typeof(UILoading), "fadein", 0.5f, WrapMode.Once);

			// a card in the battle's hand (the code adds the events at the ends of drg and sta)
			Animation.RegisterClip(typeof(UICardBase), "idl", 1f, WrapMode.Loop);
			Animation.RegisterClip(typeof(UICardBase), "nact", 1f, WrapMode.Loop);
			Animation.RegisterClip(typeof(UICardBase), "tuh", 0.2f, WrapMode.Once);
			Animation.RegisterClip(typeof(UICardBase), "drg", 0.3f, WrapMode.Once);
			Animation.RegisterClip(typeof(UICardBase), "sta", 0.3f, WrapMode.Once);

			// the card list's slide (its hide clip ends by deactivating it) and the screens' quick buttons (the same)
			Animation.RegisterClip(typeof(UICardList), "show", 0.3f, WrapMode.Once);
			Animation.RegisterClip(typeof(UICardList), "hide", 0.3f, WrapMode.Once, ("AnimationEventHideComplete", 0.3f));
			Animation.RegisterClip(typeof(UIQuickButtons), "list_btn_on", 0.3f, WrapMode.Once);
			Animation.RegisterClip(typeof(UIQuickButtons), "list_btn_off", 0.3f, WrapMode.Once, ("EventQuickEnd", 0.3f));

			// the prologue's and epilogue's panels: a tap is taken once the panel's fade is over
			Animation.RegisterClip(typeof(PrologueImage), "prologue_fadein", 0.5f, WrapMode.Once, ("EventFadeInEnd", 0.5f));
			Animation.RegisterClip(typeof(PrologueImage), "prologue_fadeout", 0.5f, WrapMode.Once, ("EventFadeOutEnd", 0.5f));
		}
	}
}
