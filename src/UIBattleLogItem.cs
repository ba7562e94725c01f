/*
 * One boss battle log entry. It shows the level, war count, score, nickname, a lucky mark and the
 * hero's icon.
 */
using UnityEngine;

public class UIBattleLogItem : UIListItemContainer {

	public UIButton btnBG;
	public UIButton imgLucky;
	public UIDynamicText txtLevel;
	public UIDynamicText txtUserName;
	public UIDynamicText txtCount;
	public UIDynamicText txtScore;

	private UIHeroIcon heroicon;

	public void SetData(M2Web_Boss.WebBossBattleLog.CResult data)
	{
		// The lucky mark is hidden by scaling it to zero rather than deactivating it.
		imgLucky.transform.localScale = data._Lucky ? Vector3.one : Vector3.zero;

		txtLevel.Text = data._Level.ToString();
		txtCount.Text = data._WarCount.ToString();
		txtScore.Text = data._Score.ToString("N0");
		txtUserName.Text = data._Nick;
		SetHeroIcon((int)data._HeroCard);
		ScanChildren();
	}

	/// <summary>
	/// The icon is created once, at a fixed offset under btnBG, and reused. An unknown hero id
	/// leaves any previous icon as it was.
	/// </summary>
	private void SetHeroIcon(int heroid)
	{
		CardTableRow row = TableManager._CARD.GetRow(heroid);
		if(row != null) {
			if(null == heroicon){
				heroicon = UIHeroIcon.NewIcon();
				heroicon.transform.parent = btnBG.transform;
				heroicon.transform.localPosition = new Vector3(-186f, 0f, -1f);
				heroicon.transform.localRotation = Quaternion.identity;
			}
			heroicon.SetIcon(row.m_Icon, 2);
		}
	}
}
