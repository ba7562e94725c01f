/*
 * Stage list for one battle stage group. Show fills the scroll list from the group's '/'-separated
 * stage indices, shows the clear reward for the current battle level and points the tutorial at
 * the list. Joining a stage first checks BP and the card limit, then records the stage and opens
 * the friend list. Choosing a friend sends the battle start request, and its success event moves
 * the game to the battle scene.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class UIWindowBattleStageList : MonoBehaviour
{
    public UIButton			btnClose;
    public UIButton			imgGiftSlot;
    public UIDynamicText	txtTitle;
	public UIDynamicText 	txtClearTitle;
	public UIDynamicText 	txtClearRewardMessage;
    public UIScrollList scrList;
	public GameObject prefabGiftIcon;
	public GameObject prefabBattleListItem;
    private UIStateToggleBtn 		m_GiftIcon;
	
	private BattleStageGroupTableRow m_Table;
	/// <summary>
	/// Static, so one close handler is shared by every instance of this window.
	/// </summary>
	public static System.Action 	_EventClose;
	
	// Use this for initialization
	void Start ()
	{
		txtClearTitle.Text = M2String.To("TXT_BATTLE_STAGE_LIST_TITLE");
		txtClearRewardMessage.Text = M2String.To("TXT_BATTLE_STAGE_LIST_MESSAGE");
		btnClose.SetValueChangedDelegate(EventClose);
	}
	
	void OnEnable()
	{
		// Subscribed only while enabled, so a hidden list never changes scene when a start request
		// succeeds.
		M2Web_Battle.WebBattleStart._EventSuccess +=  WebWaveStartSuccess;
	}
	
	void OnDisable()
	{
		M2Web_Battle.WebBattleStart._EventSuccess -=  WebWaveStartSuccess;
	}
	
	public void Show(BattleStageGroupTableRow tb)
	{
		if(tb == null)
		{
			Debug.Log("BattleStageGroupTableRow == null");
            return;
		}
		m_Table = tb;
		gameObject.SetActive(true);
		// 타이틀
		txtTitle.Text = M2String.To(tb.m_StageGroupName);
		// List 셋팅 (Add는 사용금지)
        SetList(tb.m_BattleStageList);
		// Gift Icon
		SetGiftIcon(tb.m_BattleStageClearRewardGroup);
		
		CheckTutorial();
	}
	
	public void Hide()
	{
		gameObject.SetActive(false);
	}
	public bool _IsHidden
	{
		get{ return !gameObject.activeSelf; }
	}
	
	void EventClose(IUIObject obj)
	{
		if(_EventClose != null)
		{
			_EventClose();
		}
        Hide();
	}
	
	void CreateGiftIcon()
	{
		if(m_GiftIcon == null)
		{
			GameObject gobj = Instantiate(prefabGiftIcon) as GameObject;
            gobj.transform.parent = imgGiftSlot.transform;
            gobj.transform.localPosition = new Vector3(0f, 0f, -1f);
            gobj.transform.localRotation = Quaternion.identity;
			m_GiftIcon = gobj.GetComponent<UIStateToggleBtn>();
            m_GiftIcon.SetSize(60f, 60f);
		}
	}
	
	void SetList(string list)
	{
		scrList.ClearList(true);
		
		// Pieces that are not integers are skipped: "101/102/x" yields two items.
		string[] divs = list.Split(new char[]{'/'});
		int tmp;
		for(int i = 0; i < divs.Length; i ++)
		{
			if(int.TryParse(divs[i], out tmp))
			{
				UIBattleListItem item = (UIBattleListItem)scrList.CreateItem(prefabBattleListItem);
				item.SetData(tmp);
				item._EventJoin = EventJoin;
			}
		}
		
        if (scrList.slider) {
            // The scroll slider is hidden when all items fit.
            scrList.slider.Hide(scrList.UnviewableArea <= 0.0f);
        }
		scrList.UpdateCamera();
	}
	
	string MakeKey(int group, int level)
	{
		return group + "/" + level;
	}
	
	void SetGiftIcon(int reward_group)
	{
		BattleStageGroupClearRewardTableRow data = null;
		// Reward rows are matched on group and the current battle level through the same
		// "group/level" key, and the first match wins.
		string key = MakeKey(reward_group, M2Web_Battle._PlayBattleLevel);
		foreach(BattleStageGroupClearRewardTableRow tb in TableManager._BATTLE_GROUP_CLEAR_REWARD.m_Data.Values)
		{
			string key2 = MakeKey(tb.m_GroupIndex, tb.m_Level);
			if(key2 == key)
			{
				data = tb;
				break;
			}
		}
		
		// With no reward row for this level, the icon is neither created nor updated.
		if(data == null)
		{
			return;
		}
		CreateGiftIcon();
		PresentTableRow tbp = TableManager._PRESENT.GetRow(data.m_AllClearPresentTable);
		if(tbp == null)
		{
			return;
		}
        m_GiftIcon.SetToggleState(tbp.m_Icon);
        m_GiftIcon.Text = "x" + data.m_AllClearPresentCount;
	}
	
	void EventJoin(BattleStageTableRow tb)
	{
		if(tb == null)
		{
			return;
		}
		// When BP is short, a yes/no popup offers a potion instead of joining.
		if(M2Web_User._BP < tb.m_Bpcost)
		{
			UIMessagePopup.ShowMessageBox(M2String.To("POPUP_TITLE_BP_EMPTY"), M2String.To("POPUP_MESSAGE_BP_EMPTY"), UIMessagePopup.eBoxType.YES_NO, EventMessagePopupBP);
			return;
		}
		if(WebCardData._Count >= DEFINE.MAX_CARD_LIMIT)
		{
			UIMessageBox.ShowMessageBox("MSG_BATTLE_CARDFULL");
			return;
		}
		if(TutorialManager.IsTutorial(TutorialManager.eTutorial.S2_TOWN_START_BATTLE_FIELD))
		{
			UITutorialPoint.instance.Hide(true);
		}
		
		// The stage is recorded before the friend list opens, because EventStart reads it back
		// from MainLoopBattleStage._Stage.
		MainLoopBattleStage.SetStage(m_Table.m_UniqueIndex, tb.m_UniqueIndex);
		
		UIPopupFriendList.instance.Show(UIPopupFriendList.eType.ARENA, EventStart);
	}
	
	void EventStart(UIArenaFriendListItem item)
	{
		// Ignored while loading, so repeated picks do not send a second start request.
		if(UILoading._IsLoading){ return; }
		
		// The scene changes only in WebWaveStartSuccess, after the server accepts this request.
		M2Web.SendData(new M2Web_Battle.WebBattleStart(m_Table.m_UniqueIndex, MainLoopBattleStage._Stage.m_UniqueIndex, M2Web_Battle._PlayBattleLevel, 0), true);
	}
	
	void WebWaveStartSuccess()
	{
		SceneManager.ChangeScene(SCENE.eScene.BATTLESTAGE);
	}
	
	void EventMessagePopupBP(bool tf)
    {
		if(tf)
		{
			UIPopupUsePotion.instance.Show(M2Web_Item.eItemType.POTION_BP, DEFINE.eBillingIndex.POTIONBPMAX_KINA_1);
		}
    }
	
	void CheckTutorial()
	{
		if(TutorialManager.IsTutorial(TutorialManager.eTutorial.S2_TOWN_START_BATTLE_FIELD) == true)
		{
			UITutorialPoint.instance.Show(new Vector2(-80, 60), M2String.To("TXT_TUTORIAL_BATTLE_SELECT_STAGE"), false);
		}
	}
}
