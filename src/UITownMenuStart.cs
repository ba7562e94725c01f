/*
 * The start menu for four game modes. Show activates the panel, labels and binds the buttons,
 * slides them in and applies tutorial gating. Hide slides the buttons out and deactivates the
 * panel half a second later. Each mode button hides the menu, brings in its screen (scenario,
 * special, battle or arena) and plays a random voice for that mode.
 */
using UnityEngine;
using System.Collections;

public class UITownMenuStart : MonoBehaviour 
{
	public UIDynamicText	txtTitle;

	public UITownMenuButton btnMode0;
	public	UITownMenuButton btnMode1;
	public UITownMenuButton btnMode2;
	public	UITownMenuButton btnMode3;

	public UIButton	btnClose;
	
	void Start ()
	{
		// Start runs on the first activation only: it places the panel at its parent's origin and
		// binds the close button once.
		transform.localPosition = Vector3.zero;
        btnClose.SetValueChangedDelegate(EventClose);
	}
	void Update()
	{
	}
	
	public void Show()
	{
		gameObject.SetActive(true);
		
		txtTitle.Text = M2String.To("TXT_UI_TOWN_GAME_START_TITLE");
        
		
		
		btnMode0.SetData(M2String.To("TXT_UI_TOWN_GAME_MENU_1_0"), M2String.To("TXT_UI_TOWN_GAME_MENU_1_1"), EventTabMode0);
		btnMode1.SetData(M2String.To("TXT_UI_TOWN_GAME_MENU_2_0"), M2String.To("TXT_UI_TOWN_GAME_MENU_2_1"), EventTabMode1);
		btnMode2.SetData(M2String.To("TXT_UI_TOWN_GAME_MENU_3_0"), M2String.To("TXT_UI_TOWN_GAME_MENU_3_1"), EventTabMode2);
		btnMode3.SetData(M2String.To("TXT_UI_TOWN_GAME_MENU_4_0"), M2String.To("TXT_UI_TOWN_GAME_MENU_4_1"), EventTabMode3);

		// Buttons 0 and 2 slide in from above and buttons 1 and 3 from below; Hide plays the
		// reverse clips.
		btnMode0.StartAnimation(UITownMenuButton.ANI_TOWN_MENU_UP_TO_ZERO);
		btnMode1.StartAnimation(UITownMenuButton.ANI_TOWN_MENU_DOWN_TO_ZERO);
		btnMode2.StartAnimation(UITownMenuButton.ANI_TOWN_MENU_UP_TO_ZERO);
		btnMode3.StartAnimation(UITownMenuButton.ANI_TOWN_MENU_DOWN_TO_ZERO);

		// Gating runs after the buttons are set up so it can disable them. Every branch sets all
		// four buttons, so no state from an earlier Show remains.
		CheckTutorial();
	}
	
	public void Hide()
	{
		btnMode0.StartAnimation(UITownMenuButton.ANI_TOWN_MENU_ZERO_TO_UP);
		btnMode1.StartAnimation(UITownMenuButton.ANI_TOWN_MENU_ZERO_TO_DOWN);
		btnMode2.StartAnimation(UITownMenuButton.ANI_TOWN_MENU_ZERO_TO_UP);
		btnMode3.StartAnimation(UITownMenuButton.ANI_TOWN_MENU_ZERO_TO_DOWN);

		// Restarting by name keeps only one close pending when Hide is called again within 0.5
		// seconds.
		StopCoroutine("StartClose");
		StartCoroutine("StartClose");
	}

	void CheckTutorial()
	{
		// For this step the tutorial pointer is drawn 100 units above the scenario button.
		if(TutorialManager.IsTutorial(TutorialManager.eTutorial.S2_BEGIN_SCENARIO))
        {
            // 시나리오 모드만 활성
            UITutorialPoint.instance.Show((Vector2)(btnMode0.transform.position + new Vector3(0.0f, 100.0f, 0.0f)), 
                M2String.To("TXT_TUTORIAL_SCENARIO"), false);
            btnMode0.SetEnable(true);
            btnMode1.SetEnable(false);
            btnMode2.SetEnable(false);
            btnMode3.SetEnable(false);
		}
        else if (TutorialManager.IsTutorial(TutorialManager.eTutorial.S2_SCENARIO_READY_GET_COUPON_CARD))
        {
//메시지창을 닫아 두면 활성
            UITutorialPoint.instance.Hide(true);
            // The pointer is hidden, and the same scenario-only gating as the first step applies.
            btnMode0.SetEnable(true);
            btnMode1.SetEnable(false);
            btnMode2.SetEnable(false);
            btnMode3.SetEnable(false);
        }
        else if (TutorialManager.IsTutorial(TutorialManager.eTutorial.S2_TOWN_READY_ENCHANT))
        {
            // The enchant-ready and battle-field-ready steps use the same scenario-only gating
            // without a pointer.
            btnMode0.SetEnable(true);
            btnMode1.SetEnable(false);
            btnMode2.SetEnable(false);
            btnMode3.SetEnable(false);
        }
        else if(TutorialManager.IsTutorial(TutorialManager.eTutorial.S2_TOWN_READY_BATTLE_FIELD))
        {
            btnMode0.SetEnable(true);
            btnMode1.SetEnable(false);
            btnMode2.SetEnable(false);
            btnMode3.SetEnable(false);
        }
        else if (TutorialManager.IsTutorial(TutorialManager.eTutorial.S2_TOWN_START_BATTLE_FIELD))
        {
            // 초원의 전투 시작할 때 배틀모드만 활성
            UITutorialPoint.instance.Show((Vector2)(btnMode2.transform.position + new Vector3(0.0f, 100.0f, 0.0f)), 
                M2String.To("TXT_TUTORIAL_BATTLE_START"), false);
            // The pointer above is drawn 100 units over btnMode2, the battle button.
            btnMode0.SetEnable(false);
            btnMode1.SetEnable(false);
            btnMode2.SetEnable(true);
            btnMode3.SetEnable(false);
        }
        else
        {
            // 그 외에는 모두 활성
            btnMode0.SetEnable(true);
            btnMode1.SetEnable(true);
            btnMode2.SetEnable(true);
            btnMode3.SetEnable(true);
        }
	}

	// button event----------------------------------------------
    void EventClose(IUIObject obj)
    {
        Hide();
    }

	void EventTabMode0(IUIObject obj)
	{
		// Each mode handler hides the menu before bringing in its screen, so the slide-out plays
		// while the new screen arrives.
		Hide();
        ScreenManager.ScreenBringIn(ScreenScenario._Name);
        M2Sound.PlayRandomVoice(TableManager._SOUND_MANAGER.m_PlayModeScenario);
	}
	void EventTabMode1(IUIObject obj)
	{
		Hide();
		ScreenManager.ScreenBringIn(ScreenSpecial._Name);
        M2Sound.PlayRandomVoice(TableManager._SOUND_MANAGER.m_PlayModeSpecial);
	}
	void EventTabMode2(IUIObject obj)
	{
		Hide();
		ScreenManager.ScreenBringIn(ScreenBattle._Name);
        M2Sound.PlayRandomVoice(TableManager._SOUND_MANAGER.m_PlayModeBattle);
	}
	void EventTabMode3(IUIObject obj)
	{
        Hide();
        ScreenManager.ScreenBringIn(ScreenArena._Name);
        M2Sound.PlayRandomVoice(TableManager._SOUND_MANAGER.m_PlayModeRanking);
    }	

	IEnumerator 	StartClose()
	{
        yield return new WaitForSeconds(0.5f);
        // The panel is deactivated after 0.5 seconds, which gives the slide-out clips time to
        // play.
        gameObject.SetActive(false);
	}
}
