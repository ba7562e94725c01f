/*
 * Boss battle result window. Show pauses the game and fills in the rank, boss name, portrait,
 * retry cost and HP bar from the war result. It chooses the victory or defeat elements by whether
 * the boss's HP reached zero, then passes the result on to MainLoopBossStage's boss data. Update
 * counts down to the end time every frame. Retry checks BP and sends a start-war request, and that
 * request's success handler loads the boss scene. The help button sends a friend push. The web
 * success handlers are subscribed only while the window is enabled.
 */
using UnityEngine;

public class UIWindowResult_boss : MonoBehaviour
{
	public UIButton		imgVictory;		// 승리
	public UIButton		imgDefeat;		// 패배.
	public GameObject	prefabPortrait;
	public Transform	trPortraitPos;
	protected UIPortrait	m_Portrait;
	public UIButton		btnRetry;
	public UIButton		btnOK;
	public UIDynamicText		btnRetry_text;
	public UIDynamicText		btnOK_text;
	public UIButton imgRetryBP;
	public UIButton		btnHelpPush;
	public UIDynamicText		txtBossName;
	public UIDynamicText		txtRank;
	public UIDynamicText		txtBossResultMessage;
	public SpriteText		txtTime;
	public Animation aniBG;
	public Animation aniAlphaBG;
	public UIStateToggleBtn	imgMark;
	public UIProgressBar barHp;

	System.DateTime m_EndTime;
	long m_WarID;

	void Awake()
	{
	}

	// Use this for initialization
	void Start()
	{
		btnRetry.SetValueChangedDelegate(EventRetry);
		btnOK.SetValueChangedDelegate(EventOK);
		btnOK_text.Text = M2String.To("TXT_UI_EXIT");
		btnHelpPush.SetValueChangedDelegate(EventPushHelp);

		// The portrait is created once and reused by every later Show.
		if(null == m_Portrait)
		{
			GameObject portrait_obj = (GameObject)Instantiate(prefabPortrait);
			portrait_obj.transform.parent = trPortraitPos;
			portrait_obj.transform.localRotation = Quaternion.identity;
			m_Portrait = portrait_obj.GetComponent<UIPortrait>();
			m_Portrait.Init(new Vector3(0.0f, 0.0f, 1.0f), new Vector2(250.0f, 250.0f), 9);
		}

		// 전투 내용쪽 표시..
		txtBossResultMessage.Text = M2String.To("TXT_BOSS_RESULT_SUCCESS");
	}

	void EventOK(IUIObject obj)
	{
		TimeManager.GamePause(name, false);
		GameObjectPool.instance.HideAll();
		SceneManager.ChangeScene(SCENE.eScene.TOWN);
	}

	void EventPushHelp(IUIObject obj)
	{
		M2Web.SendData(new M2Web_Boss.WebBossFriendPush(), true);
		btnHelpPush.Hide(true);
	}

	void OnEnable()
	{
		// Subscribing here and removing in OnDisable means the handlers run only while the window
		// is active and are never added twice.
		M2Web_Boss.WebStartBossWar._EventSuccess += WebStartBossWarSuccess;
		M2Web_Boss.WebBossFriendPush._EventSuccess += WebBossFriendPushSuccess;
	}

	void OnDisable()
	{
		M2Web_Boss.WebStartBossWar._EventSuccess -= WebStartBossWarSuccess;
		M2Web_Boss.WebBossFriendPush._EventSuccess -= WebBossFriendPushSuccess;
	}

	// Update is called once per frame
	void Update()
	{
		UpdateTime();
	}

	void UpdateTime()
	{
		// A past or current end time shows 00:00:00. Otherwise, 1 hour 5 minutes 9 seconds would
		// show 01:05:09.
		System.TimeSpan ts = m_EndTime - System.DateTime.Now;
		if(ts.TotalSeconds <= 0.0)
		{
			txtTime.Text = "00:00:00";
		}
		else
		{
			txtTime.Text = ts.Hours.ToString("00") + ":" + ts.Minutes.ToString("00") + ":" + ts.Seconds.ToString("00");
		}
	}

	public void Show(BossStageTableRow tb, int rank, System.DateTime time, M2Web_Boss.WebEndBossWar.CResult result)
	{
		TimeManager.GamePause(name, true);
		transform.position = new Vector3(0.0f, 0.0f, 350.0f);
		gameObject.SetActive(true);

		aniBG.Play();
		aniAlphaBG.Play();
		aniAlphaBG.renderer.enabled = false;

		m_EndTime = time;
		txtRank.Text = "RANK " + rank.ToString();
		btnRetry_text.Text = tb.m_Bpcost.ToString() + " " + M2String.To("TXT_UI_RETRY");
		txtBossName.Text = M2String.To(tb.m_StageName);

		// tf is true when the boss was killed; it then hides the retry button, its cost and the BP
		// icon.
		bool tf = (result._BossCurrHP <= 0);
		btnRetry.Hide(tf);
		btnRetry_text.Hide(tf);
		imgRetryBP.Hide(tf);
		// Asking friends for help is offered only for the player's own boss while it is still
		// alive.
		if(MainLoopBossStage._BossData._IsMyBoss == false || tf == true)
			btnHelpPush.Hide(true);
		else
			btnHelpPush.Hide(false);
		imgDefeat.Hide(tf);
		imgVictory.Hide(!tf);
		txtBossResultMessage.Hide(tf);
		// The mark shows state 1 for a kill and 0 otherwise.
		imgMark.SetToggleState(tf ? 1 : 0);

		if(m_Portrait)
			m_Portrait.Show(tb.m_BossIcon, true, 0);

		// A maximum HP of 0 skips the bar update. Otherwise, 3000 of 12000 gives 0.25 and the
		// label "25%".
		if(result._BossMaxHP != 0)
		{
			float percent = ((float)result._BossCurrHP / ((float)result._BossMaxHP));
			barHp.Value = percent;
			barHp.Text = (percent*100.0f).ToString("f0") + "%";
		}

		// The stored boss data is updated only after the fields above have been filled from the
		// result.
		MainLoopBossStage._BossData.UpdateData(result);
	}

	// 화면 비활성화
	public void Hide()
	{
		TimeManager.GamePause(name, false);
		gameObject.SetActive(false);
	}

	void EventRetry(IUIObject obj)
	{
		BossStageTableRow boss_table = TableManager._BOSS_STAGE.GetRow(MainLoopBossStage._BossData._BossStageID);
		if(boss_table == null)
			return;

		// The own boss costs m_Bpcost and a friend's boss costs m_Bphelpcost.
		int bp = MainLoopBossStage._BossData._IsMyBoss ? boss_table.m_Bpcost : boss_table.m_Bphelpcost;
		if(M2Web_User._BP < bp)
		{
			// Answering yes opens the BP potion purchase window.
			UIMessagePopup.ShowMessageBox(M2String.To("POPUP_TITLE_BP_EMPTY"), M2String.To("POPUP_MESSAGE_BP_EMPTY"),
					UIMessagePopup.eBoxType.YES_NO, EventMessagePopupBP);
			return;
		}

		// The scene change waits for WebStartBossWarSuccess rather than happening here.
		M2Web.SendData(new M2Web_Boss.WebStartBossWar(MainLoopBossStage._BossData), true);
	}

	void EventMessagePopupBP(bool tf)
	{
		if(tf)
		{
			UIPopupUsePotion.instance.Show(M2Web_Item.eItemType.POTION_BP, DEFINE.eBillingIndex.POTIONBPMAX_KINA_1);
		}
	}

	void WebStartBossWarSuccess(M2Web_Boss.WebStartBossWar.CResult result)
	{
		TimeManager.GamePause(name, false);
		GameObjectPool.instance.HideAll();
		SceneManager.ChangeScene(SCENE.eScene.BOSS);
	}

	void WebBossFriendPushSuccess()
	{
		UIMessageBox.ShowMessageBox("MSG_FRIEND_PUSH_SUCCESS");
	}
}
