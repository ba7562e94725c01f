using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// Window shown at each battle wave clear, kept as a single static instance. Mode 0 only has OK;
/// mode 1 lets the player choose the reward for the next wave: part of the soul back, or the buff
/// of the wave just cleared (BattleWaveTable WaveBuff, a BuffTable id).
/// </summary>
public class UIWindowWaveClear : MonoBehaviour
{
	/// <summary>
	/// The choice: _PerSoul is a percent of max soul given back, _BuffList the buff ids for the hero.
	/// </summary>
	public class CInfo
	{
		public float			_PerSoul	= 0f;
		public IEnumerable<int>	_BuffList	= new int[0];
	}

	public UIButton btnOK;
	public UIButton btnSoul;
	public UIButton btnBuff;

	/// <summary>
	/// Percent of max soul the soul choice restores.
	/// </summary>
	public float _SoulPercent = 30f;

	static UIWindowWaveClear s_this = null;

	Action<CInfo> m_EventClose;
	int m_WaveBuff;

	void Awake()
	{
		s_this = this;

		btnOK.SetValueChangedDelegate(EventOK);
		btnSoul.SetValueChangedDelegate(EventSoul);
		btnBuff.SetValueChangedDelegate(EventBuff);

		// Subscribed for the whole life, as the window is hidden between waves.
		BattleWaveManager._EventMonsterWaveEnd += EventMonsterWaveEnd;
	}

	void OnDestroy()
	{
		BattleWaveManager._EventMonsterWaveEnd -= EventMonsterWaveEnd;
	}

	void OnDisable()
	{
		TimeManager.TimePause(name, false);
	}

	void EventMonsterWaveEnd(BattleWaveTableRow tb, int difficult)
	{
		m_WaveBuff = tb.m_WaveBuff;
	}

	void EventOK(IUIObject obj)
	{
		Close(new CInfo());
	}

	void EventSoul(IUIObject obj)
	{
		CInfo info = new CInfo();
		info._PerSoul = _SoulPercent;
		Close(info);
	}

	void EventBuff(IUIObject obj)
	{
		CInfo info = new CInfo();
		info._BuffList = new int[] { m_WaveBuff };
		Close(info);
	}

	/// <summary>
	/// The callback is taken before it runs, so a second tap cannot report the wave twice.
	/// </summary>
	void Close(CInfo info)
	{
		Action<CInfo> ev = m_EventClose;
		m_EventClose = null;
		HideWindow();
		if (ev != null)
			ev(info);
	}

	public static void ShowWindow(int mode, Vector3 pos, Action<CInfo> onClose)
	{
		if (!s_this)
			return;
		s_this.m_EventClose = onClose;
		s_this.btnOK.Hide(mode != 0);
		s_this.btnSoul.Hide(mode == 0);
		s_this.btnBuff.Hide(mode == 0);
		s_this.gameObject.SetActive(true);
		s_this.transform.position = pos;
		TimeManager.TimePause(s_this.name, true);
	}

	public static void HideWindow()
	{
		if (!s_this)
			return;
		s_this.gameObject.SetActive(false);
		TimeManager.TimePause(s_this.name, false);
	}
}
