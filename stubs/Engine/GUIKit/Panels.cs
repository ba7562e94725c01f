// Stand-in for the sprite GUI kit (EZ GUI / SpriteManager 2): panels, the UI manager and the tween helpers.
// A panel transition ends in the panel's next frame; tweens apply their end value at once.
using System.Collections.Generic;
using UnityEngine;

public class EZTransition { }

public class UIPanelBase : MonoBehaviour
{
	public delegate void TransitionCompleteDelegate(UIPanelBase panel, EZTransition transition);
	readonly List<TransitionCompleteDelegate> m_Temp = new List<TransitionCompleteDelegate>();
	bool m_Transition, m_Dismissing;

	public bool IsTransitioning { get { return m_Transition; } }
	public void AddTempTransitionDelegate(TransitionCompleteDelegate del) { m_Temp.Add(del); }
	public void BringIn() { gameObject.SetActive(true); m_Transition = true; m_Dismissing = false; }
	public void Dismiss() { m_Transition = m_Dismissing = true; }

	protected virtual void Update()
	{
		if (!m_Transition) return;
		m_Transition = false;
		var dels = m_Temp.ToArray();
		m_Temp.Clear();
		foreach (var d in dels) d(this, null);
		if (m_Dismissing) { m_Dismissing = false; gameObject.SetActive(false); }
	}
}

public class UIPanel : UIPanelBase { }

public class EZCameraSettings { public Camera camera; }

public class UIManager : MonoBehaviour
{
	public static bool _BlockInputLoading;
	public bool _NetworkInput;
	public EZCameraSettings[] uiCameras;
	public Camera rayCamera;
	static UIManager s_Instance;

	static UIManager Find()
	{
		if (s_Instance == null) s_Instance = (UIManager)FindObjectOfType(typeof(UIManager));
		return s_Instance;
	}
	public static bool Exists() { return Find() != null; }
	public static UIManager instance {
		get {
			if (Find() == null) s_Instance = new GameObject("UIManager").AddComponent<UIManager>();
			// The scene's UI camera, as the kit's scene data would set it up.
			if (s_Instance.rayCamera == null) {
				GameObject go = new GameObject("UICamera");
				go.transform.parent = s_Instance.transform;
				s_Instance.rayCamera = go.AddComponent<Camera>();
			}
			if (s_Instance.uiCameras == null || s_Instance.uiCameras.Length == 0)
				s_Instance.uiCameras = new[] { new EZCameraSettings { camera = s_Instance.rayCamera } };
			return s_Instance;
		}
	}
	/// <summary>
	/// This stub always returns false, so no pointer ever counts as over the UI. The kit reports
	/// whether any pointer's ray hit a UI control.
	/// </summary>
	public bool DidAnyPointerHitUI() { return false; }
}

public class EZAnimation
{
	public enum ANIM_MODE { FromTo }
	public enum EASING_TYPE { Linear, EaseOutBack }
	public delegate float Interpolator(float time, float start, float delta, float duration);
	public delegate void CompletionDelegate(EZAnimation anim);

	public static Interpolator GetInterpolator(EASING_TYPE type)
	{
		if (type == EASING_TYPE.EaseOutBack)
			return (t, b, c, d) => { float s = 1.70158f; t = t / d - 1f; return c * (t * t * ((s + 1f) * t + s) + 1f) + b; };
		return (t, b, c, d) => c * t / d + b;
	}
	protected static T Done<T>(T anim, CompletionDelegate start, CompletionDelegate end) where T : EZAnimation
	{
		// Both delegates run before Do returns, so a completion handler already sees the end value
		// applied. In the kit they run later, as the tween starts and as it ends over the
		// following frames.
		if (start != null) start(anim);
		if (end != null) end(anim);
		return anim;
	}
}

public class FadeSpriteAlpha : EZAnimation
{
	public static FadeSpriteAlpha Do(SpriteRoot sprite, ANIM_MODE mode, Color begin, Color dest, Interpolator interp,
		float duration, float delay, CompletionDelegate startDel, CompletionDelegate del)
	{
		Color c = sprite.Color;
		c.a = dest.a;
		sprite.SetColor(c);
		return Done(new FadeSpriteAlpha(), startDel, del);
	}
}

public class AnimateScale : EZAnimation
{
	public static AnimateScale Do(GameObject sub, ANIM_MODE mode, Vector3 begin, Vector3 dest, Interpolator interp,
		float duration, float delay, CompletionDelegate startDel, CompletionDelegate del)
	{
		sub.transform.localScale = dest;
		return Done(new AnimateScale(), startDel, del);
	}
}
