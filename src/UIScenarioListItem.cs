/*
 * Shows one scenario stage row with its localized name and a coloured status, and passes the
 * stage's table row to _EventJoin when the join button is pressed.
 */
using UnityEngine;
using System;

public class UIScenarioListItem : UIListItemContainer
{
	public enum eState
	{
		NONE,
		CLEAR,
		NEW,
	}

	public UIButton btnJoin;
	public UIDynamicText txtName;
	public SpriteText txtState;
	public Action<ScenarioStageTableRow> _EventJoin;
	//------------------------------------------------------------------------------
	ScenarioStageTableRow m_Table;

	public override void Start()
	{
		btnJoin.SetValueChangedDelegate(EventJoin);
		base.Start();
	}

	public void SetData(int stageidx, eState state)
	{
		m_Table = TableManager._SCENARIO_STAGE.GetRow(stageidx);
		// A missing row leaves the old texts in place but stores null, so a later join passes null
		// to the callback.
		if (null == m_Table) return;

		txtName.Text = M2String.To(m_Table.m_StageName);

		switch (state)
		{
      // NONE clears the text without changing its colour, so a colour left by an earlier state
      // stays.
      case eState.NONE: txtState.Text = string.Empty; break;
			case eState.CLEAR: txtState.Text = "Clear!"; txtState.SetColor(Color.green); break;
      case eState.NEW: txtState.Text = "NEW!"; txtState.SetColor(Color.yellow); break;
		}
	}

	void EventJoin(IUIObject obj)
	{
		if (_EventJoin != null) _EventJoin(m_Table);
	}
}
