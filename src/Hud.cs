/*
 * Caches the scene's character frame and top bar in Awake, then forwards the hero and its icon to
 * the frame, so callers must wait until after Awake.
 */
using UnityEngine;

public class Hud : MonoBehaviour
{
	[HideInInspector]
	public UICharacterFrame uiFrame;
	[HideInInspector]
	public UITopBar barTop;
	// Use this for initialization
	void Awake()
	{
		uiFrame = DEFINE.Find<UICharacterFrame>();
		barTop = DEFINE.Find<UITopBar>();
	}
	void Start()
	{

	}
	public void SetHero(BaseAction action)
	{
		uiFrame.m_TargetHero = action;
	}
	public void SetIcon(string icon)
	{
		uiFrame.SetHeroIcon(icon);
	}


	void OnGUI()
	{
	}
}
