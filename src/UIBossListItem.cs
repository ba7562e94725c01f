/*
 * Row in the boss list. SetData copies a WebBossData into the texts, HP bar and icon, and sets the
 * reward and result toggles. It also sets whether the join button shows and when the countdown
 * ends. Join and log taps pass the stored data to _EventTabJoin and _EventTabLog. SetData
 * refreshes the remaining time once, so the owner must call UpdateTime repeatedly to keep the
 * countdown moving.
 */
using UnityEngine;
using System;

public class UIBossListItem : UIListItemContainer {

	/// <summary>
	/// These values are cast to int and passed to SetToggleState, so their order must match the
	/// states set up on the toggle images.
	/// </summary>
	public enum eResultState : int
	{
		NONE = 0,
		COMPLETE = 1,
		FAIL = 2,
	}

	/// <summary>
	/// COMPLETE_GET and COMPLETE_GOTTEN select the reward image for a reward that can be claimed
	/// and one already claimed.
	/// </summary>
	public enum eRewardState : int
	{
		NONE = 0,
		COMPLETE_GET = 1,
		COMPLETE_GOTTEN = 2,
	}

	public UIButton btnBG;
	public UIDynamicText txtUserName;
	public UIDynamicText txtBossName;
	public UIDynamicText txtScore;
	public UIDynamicText txtBonusDamage;
	public UIDynamicText txtLogButton;
	public SpriteText txtBP;
	public SpriteText txtLimitTime;
	public SpriteText txtRank;

	public UIStateToggleBtn imgRewardState;
	public UIStateToggleBtn imgResultState;
	public UIButton imgBonus;

	public UIProgressBar hpBar;

	public UIButton btnJoin;
	public UIButton btnLog;

	private DateTime m_EndTime;
	public Action<WebBossData> _EventTabJoin;
	public Action<WebBossData> _EventTabLog;

	private WebBossData m_Data = WebBossData.Empty();
	private Color txtColor = new Color(0.9f, 0.77f, 0.5f);

	private UIHeroIcon heroicon = new UIHeroIcon();

	public override void Start()
	{
		btnJoin.SetValueChangedDelegate(EventTabJoin);
		btnLog.SetValueChangedDelegate(EventTabLog);
		txtLogButton.Text = M2String.To("TXT_UI_BATTLE_LOG");
		base.Start();
	}

	public void SetData(WebBossData data)
	{
		m_Data = data;

		txtRank.Text = data._Rank.ToString();
		txtUserName.Text = data._Nick;

		BossStageTableRow stage = TableManager._BOSS_STAGE.GetRow(data._BossStageID);
		SetBossData(stage.m_BossCardID, data._Rank, data._BossCurrHP, data._BossMaxHP );
		SetHeroIcon(stage.m_BossIcon, WebBossData.eState.BATTLE == data._State);
		txtBossName.Text = M2String.To(stage.m_StageName);
		txtBP.Text = data._BPCost.ToString();

		// Join shows only while the war runs.
		btnJoin.transform.localScale = WebBossData.eState.BATTLE == data._State ? Vector3.one : Vector3.zero;

		// Only GOTTEN and GET show a reward state; any other reward value shows NONE.
		switch(data._Reward){
		case WebBossData.eReward.GOTTEN:
			imgRewardState.SetToggleState((int)eRewardState.COMPLETE_GOTTEN);
			break;
		case WebBossData.eReward.GET:
			imgRewardState.SetToggleState((int)eRewardState.COMPLETE_GET);
			break;
		default:
			imgRewardState.SetToggleState((int)eRewardState.NONE);
			break;
		}

		// Only LOSE and WIN show a result image; BATTLE and every other state show NONE.
		switch(data._State){
		case WebBossData.eState.LOSE:
			imgResultState.SetToggleState((int)eResultState.FAIL);
			break;
		case WebBossData.eState.WIN:
			imgResultState.SetToggleState((int)eResultState.COMPLETE);
			break;
		default:
			imgResultState.SetToggleState((int)eResultState.NONE);
			break;
		}

		txtScore.Text = M2String.To("MSG_UI_BOSS_BATTLE_COUNT") + " : " + data._WarCount.ToString("N0");
		// The bonus grows by 10% per war. For example, 3 wars shows "+30%" in yellow with the
		// bonus image visible, while 0 wars shows red text and hides the image.
		if(data._WarCount > 0) {
			txtBonusDamage.Text = M2String.To("TXT_UI_BOSS_DAMAGE_BONUS") + "+" + (data._WarCount * 10) + "%";
			txtBonusDamage.SetColor(Color.yellow);
			imgBonus.transform.localScale = Vector3.one;
		}
		else {
			txtBonusDamage.Text = M2String.To("TXT_UI_BOSS_DAMAGE_BONUS_NOT");
			txtBonusDamage.SetColor(Color.red);
			imgBonus.transform.localScale = Vector3.zero;
		}

		// Rows that are not in BATTLE get a gray boss name and rank, and a disabled background.
		bool activeflag = WebBossData.eState.BATTLE == data._State;
		txtBossName.SetColor(activeflag ? Color.white : Color.gray);
		txtRank.SetColor(activeflag ? txtColor : Color.gray);
		btnBG.SetControlState(activeflag ? UIButton.CONTROL_STATE.NORMAL : UIButton.CONTROL_STATE.DISABLED);

		// The remaining seconds are turned into an absolute local end time, so UpdateTime can
		// recompute the countdown on each call without the server value.
		m_EndTime = DateTime.Now.AddSeconds(data._RemainTime);
		UpdateTime();
		ScanChildren();
	}

	private void SetHeroIcon(string icon, bool isbattle)
	{
		if(null == heroicon){
			heroicon = UIHeroIcon.NewIcon();
			heroicon.transform.parent = btnBG.transform;
			heroicon.transform.localPosition = new Vector3(-220f, -22f, -1f);
			heroicon.transform.localRotation = Quaternion.identity;
		}
		heroicon.SetIcon(icon, 1);
		heroicon.SetSize(95f, 95f);
		heroicon.SetColor(isbattle ? Color.white : Color.gray);
	}

	private void SetBossData(int bossid, int rank, int hp, int maxhp)
	{
		// The rate is the ratio hp/maxhp. For example, 450 of 1000 gives 0.45 on the bar and the
		// text "45%", with "f0" rounding to whole percent.
		float rate = Mathf.Min(100f, (hp * 1f) / maxhp);

		hpBar.Value = rate;
		hpBar.Text = (rate * 100).ToString("f0") + "%";
	}

	void EventTabJoin(IUIObject obj)
	{
		if(_EventTabJoin != null){
			_EventTabJoin(m_Data);
		}
	}

	void EventTabLog(IUIObject obj)
	{
		if(_EventTabLog != null){
			_EventTabLog(m_Data);
		}
	}

	public void UpdateTime()
	{
		// Once the end time has passed, the text reads "00:00:00" in gray. Otherwise it shows
		// hours, minutes and seconds in white. The color is set only when it differs from the
		// current one.
		TimeSpan span = m_EndTime - DateTime.Now;
		if(span.TotalSeconds <= 0){
			txtLimitTime.Text = "00:00:00";
			if(txtLimitTime.Color != Color.gray) txtLimitTime.SetColor(Color.gray);
		}
		else {
			txtLimitTime.Text = SB.Str(span.Hours.ToString("00"), ":", span.Minutes.ToString("00"), ":", span.Seconds.ToString("00"));
			if(txtLimitTime.Color != Color.white) txtLimitTime.SetColor(Color.white);
		}
	}
}
