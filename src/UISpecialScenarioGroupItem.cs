/*
 * Shows one special scenario group: hero icon, group name, remaining time, and cleared-stage
 * progress taken from the table rows. Tapping the background reports this item through _EventTab.
 */
using UnityEngine;
using System;

public class UISpecialScenarioGroupItem : UIListItemContainer
{
	public UIButton btnBG;
	public UIDynamicText msgLimitTime;
	public UIDynamicText txtLimitTime;
	public UIDynamicText txtStageName;
	public UIProgressBar progress;
	public Action<UISpecialScenarioGroupItem> _EventTab;
  private UIHeroIcon heroicon;
	//------------------------------------------------------------------------------
	public WebSpecialScenarioData _Data { get; protected set; }
	//------------------------------------------------------------------------------
	public override void Start()
	{
		btnBG.SetValueChangedDelegate(EventTab);
		msgLimitTime.Text = M2String.To("TXT_UI_LIMIT_TIME") + " : ";
		base.Start();
	}

	public void SetData(WebSpecialScenarioData data)
	{
		_Data = data;
		SpecialScenarioGroupTableRow group = TableManager._SPECIAL_SCENARIO_GROUP.GetRow(data._ScenarioGroup);
		// Without a group row, the method returns before any text, progress or ScanChildren
		// update.
		if (null == group) return;

		SetHeroIcon(group.m_HeroIcon);
		txtStageName.Text = M2String.To(group.m_GroupName);

		// Shows only the largest non-zero unit. For example, 1 day and 5 hours shows 1 day, and 3
		// hours 20 minutes shows 3 hours. A time already past has no positive part, so it shows 0
		// minutes.
		var timespan = data._CloseTime - DateTime.Now;
		if (timespan.Days > 0)
			txtLimitTime.Text = M2String.To("TXT_REMAIN") + timespan.Days + M2String.To("TXT_DAY");
		else if (timespan.Hours > 0)
			txtLimitTime.Text = M2String.To("TXT_REMAIN") + timespan.Hours + M2String.To("TXT_HOURS");
		else if (timespan.Minutes > 0)
			txtLimitTime.Text = M2String.To("TXT_REMAIN") + timespan.Minutes + M2String.To("TXT_MINUTES");
		else
			txtLimitTime.Text = M2String.To("TXT_REMAIN") + "0" + M2String.To("TXT_MINUTES");

		SpecialScenarioStageTableRow clearstage = TableManager._SPECIAL_SCENARIO.GetRow(data._ClearStage);
		if (clearstage != null)
		{
			int totalStage = 0;
			int clearStage = 0;
			foreach (WebSpecialScenarioData.WebSpecialStageData stage in data._StageList)
			{
				SpecialScenarioStageTableRow table = TableManager._SPECIAL_SCENARIO.GetRow(stage._StageID);
				// One missing stage row ends SetData here, leaving the progress bar unchanged and
				// skipping ScanChildren.
				if (table == null) return;
				// Stages are counted as cleared by stage number, not by list position. Three of
				// five cleared gives a bar value of 0.6 and "60%".
				if (table.m_StageNumber <= clearstage.m_StageNumber) ++clearStage;
				++totalStage;
			}
			progress.Value = ((float)clearStage / (float)totalStage);
			// Integer division truncates the percentage, so 1 of 3 shows "33%".
			progress.Text = (clearStage * 100 / totalStage).ToString() + "%";
		}
		else
		{
			progress.Value = 0;
			progress.Text = "0%";
		}

		ScanChildren();
	}

	public void UpdateActive(bool tf)
	{
		btnBG.SetControlState(tf ? UIButton.CONTROL_STATE.SELECTED : UIButton.CONTROL_STATE.NORMAL);
	}

	void EventTab(IUIObject obj)
	{
		if (_EventTab != null) _EventTab(this);
	}

  void SetHeroIcon(string icon)
  {
    if (null == heroicon)
    {
      // The icon is created once, on the background button at a fixed offset, and reused on later
      // calls.
      heroicon = UIHeroIcon.NewIcon();
      heroicon.transform.parent = btnBG.transform;
      heroicon.transform.localPosition = new Vector3(-122f, 0f, -1f);
      heroicon.transform.localRotation = Quaternion.identity;
    }
    if (heroicon)
    {
      heroicon.SetIcon(icon, 2);
    }
  }
}
