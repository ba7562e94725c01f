/*
 * Row for one battle stage. SetData shows the stage name, the BP cost and a clear label, and the
 * join button passes the stage row to _EventJoin.
 */
using UnityEngine;
using System;

public class UIBattleListItem : UIListItemContainer {
	public UIButton btnJoin;
	public UIDynamicText btnJoin_text;
	public UIDynamicText txtName;
	public UIDynamicText txtBP;
	public UIDynamicText txtClear;

	public Action<BattleStageTableRow> _EventJoin;

	private BattleStageTableRow m_Table;

	public override void Start()
	{
		btnJoin_text.Text = M2String.To("TXT_UI_BATTLE_JOIN");
		btnJoin.SetValueChangedDelegate(EventJoin);
		base.Start();
	}

	public void SetData(int stageidx)
	{
		// An unknown stage index leaves m_Table null and the texts unchanged, so a join tap then
		// passes null to the callback.
		m_Table = TableManager._BATTLE_STAGE.GetRow(stageidx);
		if(m_Table == null) return;

		txtName.Text = M2String.To(m_Table.m_StageName);
		txtBP.Text = m_Table.m_Bpcost.ToString();

		// When _IsBattleLevel is false every stage is labeled cleared. Otherwise only stages that
		// WebBattleData reports as cleared get the label.
		if(M2Web_Battle._IsBattleLevel){
			if(WebBattleData.IsClear(stageidx)) {
				txtClear.Text = M2String.To("TXT_UI_BATTLE_STAGE_CLEAR");
			}
			else {
				txtClear.Text = string.Empty;
			}
		}
		else {
			txtClear.Text = M2String.To("TXT_UI_BATTLE_STAGE_CLEAR");
		}
	}

	void EventJoin(IUIObject obj)
	{
		if(_EventJoin != null){
			_EventJoin(m_Table);
		}
	}
}
