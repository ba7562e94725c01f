/*
 * A menu entry for the town start menu. SetData sets its title, comment and click handler, and
 * StartAnimation plays one of the named slide clips. SetEnable grays the entry out.
 */
using UnityEngine;

public class UITownMenuButton : MonoBehaviour
{
	public const string ANI_TOWN_MENU_ZERO_TO_UP		= "town_menu_zero_to_up";	
	public const string ANI_TOWN_MENU_ZERO_TO_DOWN		= "town_menu_zero_to_down";	
	public const string ANI_TOWN_MENU_UP_TO_ZERO 		= "town_menu_up_to_zero";	
	public const string ANI_TOWN_MENU_DOWN_TO_ZERO 		= "town_menu_down_to_zero";
	
	public UIDynamicText	txtTitle;
	public UIDynamicText	txtComment;
	
	public Animation aniMode;
	public UIButton btnBG;
	public UIButton imgDeco;
	
	void Start ()
	{
		
	}
	void Update()
	{
		
	}
	
	public void	SetData(string title, string comment, EZValueChangedDelegate del)
	{
        txtTitle.Text = title;
        txtComment.Text = comment;
        btnBG.SetValueChangedDelegate(del);
	}

	public void StartAnimation(string ani_mode)
    {
		// Without an assigned Animation nothing plays; stopping first restarts a clip that is
		// already running.
		if(aniMode)
		{
			aniMode.Stop();
			aniMode.Play(ani_mode);
		}
    }

	public void SetEnable(bool tf)
	{
		btnBG.SetControlState(tf ? UIButton.CONTROL_STATE.NORMAL : UIButton.CONTROL_STATE.DISABLED);
		// Disabled entries also tint their decoration gray.
		imgDeco.SetColor(tf ? Color.white : Color.gray);
	}
}
