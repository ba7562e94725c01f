/*
 * Shows one special scenario stage with its localized name, BP cost and a CLEAR or NEW mark, and
 * passes itself to _EventJoin when the join button is pressed.
 */
using UnityEngine;
using System;

public class UISpecialScenarioStageItem : UIListItemContainer
{
	public UIButton btnJoin;
	public UIDynamicText txtName;
	public UIDynamicText btnJoin_text;
	public SpriteText txtBP;
	public SpriteText txtClear;

	WebSpecialScenarioData.WebSpecialStageData m_Data;
	public Action<UISpecialScenarioStageItem> _EventJoin;

	public WebSpecialScenarioData.WebSpecialStageData _Data { get { return m_Data; } }
	public int _OpenID { get; protected set; }
	public bool _IsClear { get; protected set; }
	//------------------------------------------------------------------------------

	public override void Start()
	{
		btnJoin_text.Text = M2String.To("TXT_UI_BATTLE_JOIN");

    btnJoin.SetValueChangedDelegate(EventJoin);
		base.Start();
	}

	public void SetData(int openid, WebSpecialScenarioData.WebSpecialStageData data, bool isClear)
	{
		// The open id and clear flag are stored before the null checks, so they hold the new
		// values even when the texts are not updated.
		_OpenID = openid;
		_IsClear = isClear;
		m_Data = data;
		// A null entry or an unknown stage id returns early and leaves the previous texts on a
		// reused row.
		if (m_Data == null) return;
		SpecialScenarioStageTableRow table = TableManager._SPECIAL_SCENARIO.GetRow(m_Data._StageID);
		if (table == null) return;
		txtName.Text = M2String.To(table.m_StageName);
		txtBP.Text = m_Data._UseBP.ToString();
		// Cleared stages show green "CLEAR!" and all others show yellow "NEW!".
		txtClear.Text = isClear ? "CLEAR!" : "NEW!";
		txtClear.SetColor(isClear ? Color.green : Color.yellow);
	}

	void EventJoin(IUIObject obj)
	{
        if (_EventJoin != null) _EventJoin(this);
	}
}
