/*
 * Fills a ranking row from a friend's data, with the name, the score with group separators, and
 * the rank.
 */
using UnityEngine;

public class UIRankingItem : UIListItemContainer
{
	public UIDynamicText txtUserName;
	public UIDynamicText txtRanking;
	public UIDynamicText txtScore;
	public UIButton imgBG;
	public UIStateToggleBtn imgHigh;
	public SimpleSprite spKakaoIcon;
	//------------------------------------------------------------------------------
	public M2Web_Social.CMobageFirendData _Data;

	public void SetData(M2Web_Social.CMobageFirendData data, int ranking)
	{
		_Data = data;

		txtUserName.Text = data._NickName;
		txtScore.Text = data._ArenaScore.ToString("N0");
		txtRanking.Text = ranking.ToString();

		// The row for the logged-in member is drawn in the selected state.
		imgBG.SetControlState(data._MemberNo == M2Web._MemberNo ? UIButton.CONTROL_STATE.SELECTED : UIButton.CONTROL_STATE.NORMAL);
		// Ranks 1 to 3, and any value at or below 3, get the highlight state.
		imgHigh.SetToggleState(ranking <= 3 ? 1 : 0);
	}
}
