/*
 * Lets the player pick a battle level from 0 to M2Web_Battle._MaxBattleLevel with a slider or step
 * buttons, keeping the slider, the label and m_nLevel in step. The level is written to
 * M2Web_Battle._PlayBattleLevel only when Set is tapped.
 */
using UnityEngine;

public class UIWindowBattleLevelChange : MonoBehaviour
{
	public UIButton 	btnSet;
	public UIButton 	btnUp;
	public UIButton 	btnDown;
	
	public UISlider		sldLevel;
	public SpriteText	txtLevel;
	
	protected int		m_nLevel;
	
	void Start()
	{
		sldLevel.SetValueChangedDelegate(EventChangeSlider);
		btnUp.SetValueChangedDelegate(EventTabUp);
		btnDown.SetValueChangedDelegate(EventTabDown);
		btnSet.SetValueChangedDelegate(EventTabSet);
	}
	
	public void Show()
	{
		gameObject.SetActive(true);
		m_nLevel = M2Web_Battle._PlayBattleLevel;
		txtLevel.Text = m_nLevel.ToString();
		UpdateSlider(m_nLevel, M2Web_Battle._MaxBattleLevel);
	}
	
	public void Hide()
	{
		gameObject.SetActive(false);
	}
	public bool _IsHidden
	{
		get{ return !gameObject.activeSelf; }
	}
	
	void EventChangeSlider(IUIObject obj)
	{
		// The slider maps to a level by rounding: a max of 10 and a value of 0.34 give 3. The
		// window redraws only when the rounded level changes.
		int nLv = Mathf.RoundToInt(M2Web_Battle._MaxBattleLevel * sldLevel.Value);
		if(nLv != m_nLevel)
		{
			m_nLevel = nLv;
			txtLevel.Text = m_nLevel.ToString();
			UpdateSlider(m_nLevel, M2Web_Battle._MaxBattleLevel);
		}
	}
	void EventTabUp(IUIObject obj)
	{
		if(m_nLevel == M2Web_Battle._MaxBattleLevel)
		{
			UIMessageBox.ShowMessageBox("MSG_BATTLE_LEVEL_CHANGED_MAX");
			return;
		}
		m_nLevel = Mathf.Min(m_nLevel + 1, M2Web_Battle._MaxBattleLevel);
		txtLevel.Text = m_nLevel.ToString();
		UpdateSlider(m_nLevel, M2Web_Battle._MaxBattleLevel);
	}
	void EventTabDown(IUIObject obj)
	{
		if(m_nLevel == 0)
		{
			UIMessageBox.ShowMessageBox("MSG_BATTLE_LEVEL_CHANGED_MIN");
			return;
		}
		m_nLevel = Mathf.Max(m_nLevel - 1, 0);
		txtLevel.Text = m_nLevel.ToString();
		UpdateSlider(m_nLevel, M2Web_Battle._MaxBattleLevel);
	}
	void EventTabSet(IUIObject obj)
	{
		// Both branches report through a message box, and the window then closes.
		if(M2Web_Battle._PlayBattleLevel != m_nLevel)
		{
			M2Web_Battle._PlayBattleLevel = m_nLevel;
			UIMessageBox.ShowMessageBox("MSG_BATTLE_LEVEL_CHANGED");
		}
		else
		{
			UIMessageBox.ShowMessageBox("MSG_BATTLE_LEVEL_NON_CHANGED");
		}
		Hide();
	}
	
	void UpdateSlider(int lv, int max)
	{
		// A max of 0 would divide by zero, so the slider is centred instead.
		if(max != 0)
		{
			sldLevel.defaultValue = (((float)lv) / ((float)max));
			sldLevel.Value = (((float)lv) / ((float)max));
		}
		else
		{
			sldLevel.defaultValue = 0.5f;
			sldLevel.Value = 0.5f;
		}
	}
}
