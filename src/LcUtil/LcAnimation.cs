/*
 * Copies a clip on a legacy Animation component under a new name and adds animation events to the
 * copy. Each event sits at a fraction of the source clip's length. The public overloads build the
 * events, and the private overload copies the clip for a single event. GetLenth supplies the
 * length and gives 0 when the component or the clip is absent.
 */
using UnityEngine;

namespace LcUtil
{
	public class LcAnimation
	{
		public class LcAnimationEvent
		{
			public string _functionName;
			public float _normalizeTime;

			public LcAnimationEvent()
			{

			}

			public LcAnimationEvent( string func , float time )
			{
				_functionName = func;
				_normalizeTime = time;
			}
		}

		/// <summary>
		/// Removes any clip already registered as newName, so each call rebuilds the copy with only
		/// these events. Example: with a 2-second clip, a normalized time of 0.25 puts the event at
		/// 0.5 seconds.
		/// </summary>
		public static void	SetEvent(  Animation ani , string clipName , string newName , params LcAnimationEvent[] evelist )
		{
			AnimationClip clip = ani.GetClip( clipName );

			if( null == clip )
				return;

			if( null != ani.GetClip(newName) )
				ani.RemoveClip(newName);
				
			ani.AddClip( clip , newName );
			
			foreach( var eve in evelist )
			{
				AnimationEvent awakeEvent2 = new AnimationEvent();
				awakeEvent2.functionName = eve._functionName;
		        awakeEvent2.time = GetLenth( ani , clipName ) * eve._normalizeTime;
		        ani.GetClip( newName ).AddEvent( awakeEvent2 );
			}
		}

		public static void	SetEvent( Animation ani , string clipName , string newName , string funcName , float time  )
		{
			AnimationEvent awakeEvent = new AnimationEvent();
			awakeEvent.functionName = funcName;
	        awakeEvent.time = GetLenth( ani , clipName ) * time;
			
			SetEvent( ani , clipName , newName , awakeEvent );
		}

		/// <summary>
		/// Unlike the params overload, this one returns when newName already exists, so no event is
		/// added.
		/// </summary>
		static void SetEvent( Animation ani , string clipName , string newName , AnimationEvent eve )
		{
			if( false == ani )
				return;

			AnimationClip clip = ani.GetClip( clipName );
			
			if( null == clip )
				return;

			if( null != ani.GetClip( newName ) )
				return;
			
			ani.AddClip( clip , newName );
			
	        ani.GetClip( newName ).AddEvent (eve );
		}
		
		public static float GetLenth( Animation ani , string clipName )
		{
			if( false == ani )
				return 0f;
				
			AnimationClip clip = ani.GetClip( clipName );
			
			if( null == clip )
				return 0f;
				
			return clip.length;
		}
	}
}
