/*
 * Arena result window. Show pauses the game, fills one gift icon per progress slot and activates
 * the window. Each frame, Update counts the three score labels up to ArenaWaveManager's values and
 * fills the rank bar, revealing gift icons as slots are reached. A slot's reward comes from the
 * server result when it lists one, otherwise from a weighted random pick in the arena reward
 * table. Awake registers the window so that the static ShowWindow and HideWindow can reach it.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class UIWindowAreanResult : MonoBehaviour
{
	private static UIWindowAreanResult	s_this;

	public SpriteText		txtMonsterBonus;
	public SpriteText		txtTimeBonus;
	public SpriteText		txtTotalScore;
	public SpriteText		msgScore0;
	public SpriteText		msgScore1;
	public SpriteText		msgTotalScore;
	public SpriteText		msgTextScore;
	public SpriteText		msgTextProgress;
	public UIButton			btnTown;
	
	private float			m_fAnimationMonster;
	private float			m_fAnimationTime;
	private float			m_fAnimationTotal;
	
	// progress
	public Animation	aniBG;
	public Animation	aniAlphaBG;
	public UISlider 	progress;
	public UIStateToggleBtn[] imgProgress;
	public GameObject 	prefabGiftSlot;
	/// <summary>
	/// Rank shown on the progress bar; it starts at -1 and climbs toward ArenaWaveManager._Rank.
	/// </summary>
	private float		m_fAnimationProgressRank = -1;
	private Dictionary<int, UIStateToggleBtn> 	m_GiftIcon = new Dictionary<int, UIStateToggleBtn>();

	/// <summary>
	/// Reward rows grouped by m_Group, each row weighted by m_OtherChance; the cache is static, so
	/// every window shares it.
	/// </summary>
	private static Dictionary<int, CChanceData<ArenaRewardTableRow>> s_ArenaChance = new Dictionary<int, CChanceData<ArenaRewardTableRow>>();
	
	
	void Awake()
	{
		s_this = this;
	}
	// Use this for initialization
	void Start ()
	{
		btnTown.SetValueChangedDelegate(EventOK);
		
		txtMonsterBonus.Text = "0";
		txtTimeBonus.Text = "0";
		txtTotalScore.Text = "0";
		
		msgTotalScore.Text = M2String.To("TXT_UI_ARENA_TOTAL_SCORE");
		msgScore0.Text = M2String.To("TXT_UI_ARENA_SCORE_0");
		msgScore1.Text = M2String.To("TXT_UI_ARENA_SCORE_1");
		msgTextScore.Text = M2String.To("TXT_UI_ARENA_TEXT_SCORE");
		msgTextProgress.Text = M2String.To("TXT_UI_ARENA_TEXT_PROGRESS");
	}
	
	// Update is called once per frame
	void Update ()
	{
		UpdateText(txtMonsterBonus,		ref m_fAnimationMonster, ArenaWaveManager._Score_Monster);
		UpdateText(txtTimeBonus,		ref m_fAnimationTime, ArenaWaveManager._Score_Time);
		UpdateText(txtTotalScore,		ref m_fAnimationTotal, ArenaWaveManager._TotalScore);
		UpdateProgress();
	}
	
	int GetAnimationSpeed(int data, int va)
	{
		// Integer division floored at 1: a target of 1000 climbs 500 per second, so it takes about
		// two seconds; a target of 1 climbs 1 per second.
		return Mathf.Max(1, data / va);
	}
	
	void UpdateText(SpriteText txt, ref float val, int maxval)
	{
		if(val == maxval)
		{
			return;
		}
		val += GetAnimationSpeed(maxval, 2) * Time.deltaTime;
		if(val > maxval)
		{
			val = (float)maxval;
		}
		txt.Text = ((int)val).ToString("N0");
	}
	
	void UpdateProgress()
	{
		// At the final rank every gift icon is revealed, including icons of slots that the bar
		// leaves unfilled.
		if(m_fAnimationProgressRank == ArenaWaveManager._Rank)
		{
			// progress gift icon 보여주기
			foreach(KeyValuePair<int, UIStateToggleBtn> item in m_GiftIcon)
			{
				if(item.Value.IsHidden() == true)
				{
					item.Value.Hide(false);
				}
			}
			return;
		}
		m_fAnimationProgressRank += GetAnimationSpeed(ArenaWaveManager._Rank, 2) * Time.deltaTime;
		if(m_fAnimationProgressRank > ArenaWaveManager._Rank)
		{
			m_fAnimationProgressRank = ArenaWaveManager._Rank;
		}
		
		// Below the max rank the bar trails by one step: with _MaxRank 5 and _Rank 3 it ends at
		// (3-1)/5 = 0.4, and at rank 5 it ends full.
		if(ArenaWaveManager._Rank >= ArenaWaveManager._MaxRank)
		{
			progress.Value = (m_fAnimationProgressRank * 1f) / ArenaWaveManager._MaxRank;
		}else{
			progress.Value = ((m_fAnimationProgressRank - 1) * 1f) / ArenaWaveManager._MaxRank;
		}
		
		for(int i = 0; i < imgProgress.Length; i ++)
		{
			// Slot i lights once the bar covers i+1 slots; with 5 slots and 0.4 filled, slots 0
			// and 1 light.
			bool bShow = ((progress.Value * imgProgress.Length) >= (i+1));
			// progress image
			imgProgress[i].SetToggleState(bShow ? 1 : 0);
			
			// progress gift icon 보여주기
			if(m_GiftIcon.ContainsKey(i))
			{
				m_GiftIcon[i].Hide(!bShow);
			}
		}
	}
	
	void EventOK(IUIObject obj) {
		// 정지된것을 풀어줌
		TimeManager.GamePause(gameObject.name, false);
		GameObjectPool.instance.HideAll();
		StopCoroutine("ShowAllReward");
		SceneManager.ChangeScene(SCENE.eScene.TOWN);
	}
	
	void Show(M2Web_Arena.WebEndArena.CResult res)
	{
		InitChance();
		transform.position = new Vector3(0f, 0f, 650f);
		// 모든 게임을 멈춤
		TimeManager.GamePause(gameObject.name, true);
		gameObject.SetActive(true);
		aniBG.Play();
		aniAlphaBG.Play();
		aniAlphaBG.renderer.enabled = false;
		
		for(int i = 0; i < imgProgress.Length; i ++)
		{
			CreateIcon(i, imgProgress[i].transform);
			
			int nPresent = 0;
			int nCount = 0;
			
			// 보상 정보가 있으면 해당 보상을 사용 함
			if(res._PresentList.Count > i)
			{
				nPresent = res._PresentList[i]._PresentTable;
				nCount = res._PresentList[i]._PresentCount;
			}
			// 보상 정보가 없으면 확률로 보상을 구함
			else
			{
				List<int> keys = new List<int>(s_ArenaChance.Keys);
				// The fallback draws from the i-th group in the dictionary's key order; slots
				// beyond the group count keep a hidden, empty icon.
				if(keys.Count <= i)
				{
					continue;
				}
				
				ArenaRewardTableRow data = s_ArenaChance[keys[i]].GetRandom();
				if(data == null)
				{
					continue;
				}
				nPresent = data.m_PresentTable;
				nCount = data.m_PresentCount;
			}
			
			PresentTableRow tb = TableManager._PRESENT.GetRow(nPresent);
			if(tb == null)
			{
				continue;
			}
			
			m_GiftIcon[i].SetToggleState(tb.m_Icon);
			m_GiftIcon[i].Text = "x" + nCount.ToString();
		}
	}
	
	void CreateIcon(int idx, Transform parent)
	{
		// Icons are made once per slot and reused on later shows; new icons start hidden until
		// UpdateProgress reveals them.
		if(m_GiftIcon.ContainsKey(idx))
		{
			return;
		}
		GameObject go = Instantiate(prefabGiftSlot) as GameObject;
		go.transform.parent = parent;
		go.transform.localPosition = new Vector3(0f, -18, 1f);
		go.transform.localRotation = Quaternion.identity;
		m_GiftIcon.Add(idx, go.GetComponent<UIStateToggleBtn>());
		m_GiftIcon[idx].Hide(true);
		m_GiftIcon[idx].SetSize(80f, 80f);
		m_GiftIcon[idx].spriteText.offsetZ = -2f;
	}
	
	public static bool ShowWindow(M2Web_Arena.WebEndArena.CResult res)
	{
		// Unity's object-to-bool test is false when no window has registered through Awake or when
		// it has been destroyed.
		if(s_this == false)
		{
			return false;
		}
		s_this.Show(res);
		return true;
	}
	
	public static void HideWindow()
	{
		if(s_this == false)
		{
			return;
		}
		TimeManager.GamePause(s_this.gameObject.name, false);
		s_this.gameObject.SetActive(false);
	}
	
	void InitChance()
	{
		if(s_ArenaChance.Count > 0)
		{
			return;
		}
		foreach(ArenaRewardTableRow tb in TableManager._ARENA_REWARD.m_Data.Values)
		{
			if(s_ArenaChance.ContainsKey(tb.m_Group) == false)
			{
				s_ArenaChance.Add(tb.m_Group, new CChanceData<ArenaRewardTableRow>());
			}
			s_ArenaChance[tb.m_Group].AddData(tb, tb.m_OtherChance);
		}
	}
}
