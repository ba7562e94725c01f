/*
 * Battle result window. Show fills the level line, the stage title and the experience bar, lists
 * the reward cards, and pauses the game under the window's name. Each Update then counts the coin
 * and experience labels up toward GameManager's totals. EventOK unpauses, hides the pooled objects
 * and loads the town scene on its battle screen. EventDeck does the same but opens the deck
 * screen's enchant tab.
 */
using UnityEngine;
using System.Text;

public class UIWindowResult_battle : MonoBehaviour
{
	public UIButton btnOK;
	public UIDynamicText btnOK_text;

	public UIDynamicText	txtCoin;
	public UIDynamicText	txtExp;
	public UIDynamicText	txtTitle;
	public UIDynamicText	txtLv;
	public UIDynamicText	msgRewardCard;
	public UIDynamicText	msgLevelUp;
	public UIDynamicText	msgExp;
	public UIDynamicText	msgCoin;
	public UISlider		barExp;
	public UIScrollList	scrCardList;
	public GameObject		prefabCardContainer;
	public Animation aniBG;
	public Animation aniAlphaBG;

	void Awake()
	{
	}

	// Use this for initialization
	void Start()
	{
		btnOK.SetValueChangedDelegate(EventOK);

		btnOK_text.Text = M2String.To("TXT_UI_EXIT");
		txtCoin.Text = "0";
		txtExp.Text = "0";
		msgExp.Text = M2String.To("TXT_UI_EXP_E");
		msgCoin.Text = M2String.To("TXT_UI_GOLD_E");
		msgRewardCard.Text = string.Empty;
	}

	// Update is called once per frame
	void Update()
	{
		UpdateCoinText();
		UpdateExpText();
	}

	float m_fAnimationCoin = 0.0f;
	/// <summary>
	/// The count rises by half the total per second, with a minimum of 1, so it finishes in about
	/// two seconds. For example, 500 coins rise at 250 per second.
	/// </summary>
	float _AnimationCoinSpeed{ get{ return Mathf.Max(1.0f, GameManager._GetCoin/2); } }

	float m_fAnimationExp = 0.0f;
	/// <summary>
	/// The same rule applies to experience, truncated to a whole number before the minimum is
	/// applied.
	/// </summary>
	float _AnimationExpSpeed{ get{ return Mathf.Max(1, (int)(GameManager._GetExp/2)); } }

	void UpdateCoinText()
	{
		// The clamp below makes the value land exactly on the total, so this equality stops
		// further updates.
		if(m_fAnimationCoin == GameManager._GetCoin)
			return;

		// At 250 per second and 60 frames per second, each frame adds about 4.17.
		m_fAnimationCoin += _AnimationCoinSpeed * Time.deltaTime;
		if(m_fAnimationCoin > GameManager._GetCoin)
			m_fAnimationCoin = GameManager._GetCoin;
		// Truncated to a whole number and shown with group separators.
		txtCoin.Text = ((int)m_fAnimationCoin).ToString("N0");
	}

	void UpdateExpText()
	{
		if(m_fAnimationExp == GameManager._GetExp)
			return;

		m_fAnimationExp += _AnimationExpSpeed * Time.deltaTime;
		if(m_fAnimationExp > GameManager._GetExp)
			m_fAnimationExp = GameManager._GetExp;
		txtExp.Text = ((int)m_fAnimationExp).ToString("N0");
	}

	void UpdateCardList()
	{
		// Clears earlier items so that showing the window again does not duplicate the cards.
		scrCardList.ClearList(true);

		int[] list = GameManager._GetCard.ToArray();
		foreach(int i in list)
		{
			UICardContainer card = (UICardContainer)scrCardList.CreateItem(prefabCardContainer);
			card.Show(i, new Vector2(120.0f, 170.0f));
			card.HideInfoButton(true);
		}

		Vector2 viewable_area = scrCardList.viewableArea;
		// Each card takes 130 units, capped at 670. Three cards give 390, and six cards would give
		// 780 and are capped at 670.
		viewable_area.x = Mathf.Min(670, list.Length * 130);
		scrCardList.viewableArea = viewable_area;
		// Touch scrolling is enabled only from five cards up.
		scrCardList.touchScroll = (list.Length >= 5);
		msgRewardCard.Text = M2String.To("TXT_UI_REWARD_CARD").Replace("[#COUNT]", GameManager._GetCard.Count.ToString());

		scrCardList.UpdateCamera();
	}

	void EventOK(IUIObject obj)
	{
		TimeManager.GamePause(name, false);
		GameObjectPool.instance.HideAll();
		UITownMain.s_StartScreen = UITownMain.eStartScreen.BATTLE;
		SceneManager.ChangeScene(SCENE.eScene.TOWN);
	}

	void EventDeck(IUIObject obj)
	{
		TimeManager.GamePause(name, false);
		GameObjectPool.instance.HideAll();
		UITownMain.s_StartScreen = UITownMain.eStartScreen.DECK;
		ScreenDeck.s_StartTab = ScreenDeck.eButtonState.ENCHANT;
		SceneManager.ChangeScene(SCENE.eScene.TOWN);
	}

	// 화면 활성화
	public void Show(int stageidx, int start_lv)
	{
		gameObject.SetActive(true);
		// Reset so the counters replay from zero on every Show.
		m_fAnimationCoin = 0;
		m_fAnimationExp = 0;
		// The level-up message is visible only when the level changed during the battle.
		msgLevelUp.Hide(start_lv == M2Web_User._Level);

		StringBuilder sb = new StringBuilder();
		sb.Append(start_lv);
		sb.Append(" > ");
		// The new level is prefixed with a color code only when it differs from the starting
		// level.
		sb.Append(start_lv == M2Web_User._Level ? string.Empty : "[#00FF00]");
		sb.Append(M2Web_User._Level);

		txtLv.Text = sb.ToString();

		sb = new StringBuilder();
		sb.Append(GameManager._StageName);
		sb.Append(" (");
		sb.Append(M2String.To("TXT_BATTLE_LEVEL"));
		sb.Append(" ");
		sb.Append(M2Web_Battle._PlayBattleLevel);
		sb.Append(")");

		txtTitle.Text = sb.ToString();

		AccountTableRow curr_lv_row = TableManager._ACCOUNT.GetRow(M2Web_User._Level);
		if(curr_lv_row != null)
		{
			long next_exp = 0;
			// m_Exp is a string. If parsing fails, next_exp stays 0, and SetExp then draws a full
			// bar.
			long.TryParse(curr_lv_row.m_Exp, out next_exp);
			SetExp(M2Web_User._Exp, next_exp);
		}

		aniBG.Play();
		aniAlphaBG.Play();
		aniAlphaBG.renderer.enabled = false;

		transform.position = new Vector3(0.0f, 0.0f, 650.0f);

		// 카드 보상 정보 표시
		UpdateCardList();

		// Pausing comes last, after the window is fully set up.
		TimeManager.GamePause(name, true);
	}

	// 화면 비활성화
	public void Hide()
	{
		TimeManager.GamePause(name, false);
		gameObject.SetActive(false);
	}

	public void SetExp(long exp, long max)
	{
		if(null == barExp)
			return;
		if(max != 0)
		{
			// This is an integer percentage capped at 100; for example, 450 of 1000 gives 45,
			// which becomes 0.45 on the slider.
			long percent = (long)Mathf.Min(100.0f, exp*100/max);
			// The default value is set together with the current value, so both match.
			barExp.defaultValue = percent * 0.01f;
			barExp.Value = percent * 0.01f;
		}
		else
			barExp.Value = 1.0f;
	}
}
