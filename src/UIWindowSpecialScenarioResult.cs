using UnityEngine;

/// <summary>
/// Result screen after a special scenario stage: victory or defeat image, the stage name and the
/// stage reward. OK returns to the town's special screen.
/// </summary>
public class UIWindowSpecialScenarioResult : MonoBehaviour
{
	public UIButton imgVictory;
	public UIButton imgDefeat;
	public UIButton btnOK;

	public UIDynamicText txtTitle;
	public UIDynamicText txtReward;
	public UIDynamicText btnOK_text;

	// Bound in Awake: the window is hidden at once and may be shown and tapped before a Start.
	void Awake()
	{
		btnOK.SetValueChangedDelegate(EventOK);
		btnOK_text.Text = M2String.To("TXT_UI_EXIT");
	}

	void EventOK(IUIObject obj)
	{
		// Releases the pause taken in Show before the scene changes.
		TimeManager.GamePause(gameObject.name, false);
		GameObjectPool.instance.HideAll();
		UITownMain.s_StartScreen = UITownMain.eStartScreen.SPECIAL;
		SceneManager.ChangeScene(SCENE.eScene.TOWN);
	}

	void Show(SpecialScenarioStageTableRow stage, bool clear)
	{
		imgVictory.Hide(!clear);
		imgDefeat.Hide(clear);
		txtTitle.Text = M2String.To(stage.m_StageName);
		txtReward.Text = string.Empty;

		TimeManager.GamePause(gameObject.name, true);
		transform.position = new Vector3(0, 0, 650);
		gameObject.SetActive(true);
	}

	/// <summary>
	/// Shows the stage reward as name and count, e.g. "Coin x500"; a repeated clear shows the
	/// stage's repeat text instead.
	/// </summary>
	public void ShowWindow(SpecialScenarioStageTableRow stage, M2Web_Scenario.WebSpecialClear.CResult result)
	{
		Show(stage, true);
		if (result._Repeat)
		{
			txtReward.Text = M2String.To(stage.m_RepeatRewardText);
			return;
		}
		PresentTableRow tb = TableManager._PRESENT.GetRow(result._PresentTable);
		if (tb != null)
			txtReward.Text = M2String.ToName(tb) + " x" + result._PresentCount;
	}

	public void ShowFail(SpecialScenarioStageTableRow stage)
	{
		Show(stage, false);
	}

	public void HideWindow()
	{
		TimeManager.GamePause(gameObject.name, false);
		gameObject.SetActive(false);
	}
}
