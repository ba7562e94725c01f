/*
 * List row for an arena friend's hero. SetData stores the server result and looks up the hero's
 * card row. From it, SetData fills the level and name, the nickname, the point reward, the icon,
 * and the summed attack and HP. Tapping the background passes this item to _EventTab, and tapping
 * the hero icon opens the card viewer. Select disables the background button to mark the chosen
 * row.
 */
using UnityEngine;
using System;
using System.Text;

public class UIArenaFriendListItem : UIListItemContainer {

	public UIButton btnBG;
	public UIButton btnHeroIcon;
	public UIDynamicText txtUserName;
	public UIDynamicText txtHeroName;
	public UIDynamicText txtAtk;
	public UIDynamicText txtHP;
	public UIDynamicText txtPoint;

	public Action<UIArenaFriendListItem> _EventTab;

	public M2Web_Arena.WebFriendHeroList.CResult _Data
	{
		get; protected set;
	}

	protected UIHeroIcon iconHero;

	/// <summary>
	/// The hero icon is created once under the background button before base.Awake runs, and every
	/// later SetData reuses it.
	/// </summary>
	protected override void Awake()
	{
		btnBG.SetValueChangedDelegate(EventTab);
		btnHeroIcon.SetValueChangedDelegate(EventTabHeroIcon);
		if(null == iconHero){
			iconHero = UIHeroIcon.NewIcon();
			iconHero.transform.parent = btnBG.transform;
			iconHero.transform.localPosition = new Vector3(-205f, -19f, -1f);
			iconHero.transform.localRotation = Quaternion.identity;
		}
		base.Awake();
	}

	public void SetData(M2Web_Arena.WebFriendHeroList.CResult result)
	{
		_Data = result;
		CardTableRow cardrow = TableManager._CARD.GetRow(result._HeroCard);
		// If the card row is missing, only _Data changes and every text keeps its previous
		// content, but ScanChildren still runs.
		if(cardrow != null){
			StringBuilder sb = new StringBuilder();
			sb.Append("Lv");
			sb.Append(cardrow.m_Enchant);
			sb.Append(". ");
			sb.Append(M2String.To(cardrow.m_Name));
			txtHeroName.Text = sb.ToString();

			sb = new StringBuilder();
			// The bracketed hex codes are inline color tags: non-friends get a green "[ New ] "
			// prefix, and the nickname is always white.
			if(result._IsFriend == false){
				sb.Append("[#44FF44][ New ] ");
			}
			sb.Append("[#FFFFFF]");
			sb.Append(result._NickName);
			txtUserName.Text = sb.ToString();

			// Friends show +20 points and others +5; when _Enabled is false the point text is
			// cleared.
			if(result._Enabled){
				if(result._IsFriend){
					txtPoint.Text = "+20 Point";
				}
				else {
					txtPoint.Text = "+5 Point";
				}
			}
			else {
				txtPoint.Text = string.Empty;
			}

			iconHero.SetIcon(cardrow.m_Icon, 2);

			DataTableRow data = DataManager.Sum(cardrow);
			if(data != null){
				// "N0" formats with group separators and no decimals, so 12345 becomes "12,345"
				// under a culture that groups with commas.
				txtAtk.Text = data.m_Power.ToString("N0");
				txtAtk.SetColor(new Color(1f, 0.6f, 0.6f));
				txtHP.Text = data.m_MaxHP.ToString("N0");
				txtHP.SetColor(new Color(0.6f, 1f, 0.6f));
			}
		}
		ScanChildren();
	}

	void EventTab(IUIObject obj)
	{
		if(_EventTab != null){
			_EventTab(this);
		}
	}

	void EventTabHeroIcon(IUIObject obj)
	{
		if(_Data == null) return;
		
		UICardViewer.Show(_Data._HeroCard, false);
	}

	public void Select(bool tf)
	{
		// A selected row is shown through the DISABLED state, and deselecting returns it to
		// NORMAL.
		btnBG.SetControlState(tf ? UIButton.CONTROL_STATE.DISABLED : UIButton.CONTROL_STATE.NORMAL);
	}
}
