/*
 * Shows a popup listing other players' heroes fetched from the server, lets the player pick one
 * and hands the pick back through a callback. Show resets the popup, stores the callback,
 * activates it and then sends the WebFriendHeroList request. Activation has to come first, because
 * OnEnable is where the success handlers are subscribed. WebFriendHeroListSuccess copies the
 * results into m_List, sorts them with the comparer chosen by UIPopupSortFriend._SortIndex and
 * builds one row per entry except the current member. Tapping a row sets m_SelectItem, and the
 * start button writes that pick into M2Web_User._HelpFriendData before invoking the callback.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIPopupFriendList : MonoBehaviour 
{	
	/// <summary>
	/// Chooses the title texts in Show; ARENA is the only case handled.
	/// </summary>
	public enum eType : int
	{
		ARENA,
	}

	private static UIPopupFriendList s_this;
	public UIDynamicText txtTitleFriendList;
	public GameObject prefabFriendItem;
	public UIScrollList scrFrinedList;
	public UIDynamicText txtFriendMessage;
	public UIDynamicText txtFriedCount;
	public UIDynamicText txtStartButton;
	public UIDynamicText txtSortButton;
	public UIButton btnStart;
	public UIButton btnClose;
	public UIButton btnSort;
	
	/// <summary>
	/// Callback stored by Show and invoked by the start button with the selected row, or with null
	/// when nothing is selected.
	/// </summary>
	public System.Action<UIArenaFriendListItem> _EventStart;
	
	/// <summary>
	/// Last server result, kept so that a sort change can reorder and rebuild the rows without a
	/// new request.
	/// </summary>
	private List<M2Web_Arena.WebFriendHeroList.CResult> m_List = new List<M2Web_Arena.WebFriendHeroList.CResult>();
	
	/////////////////////////////////
	///Sort Method
	/////////////////////////////////
	public class CompareTime : IComparer<M2Web_Arena.WebFriendHeroList.CResult>
	{
		/// <summary>
		/// Orders by _DisableTime ascending; on a tie, false _IsFriend sorts before true, because
		/// bool.CompareTo ranks false lower.
		/// </summary>
		public int Compare(M2Web_Arena.WebFriendHeroList.CResult x, M2Web_Arena.WebFriendHeroList.CResult y)
		{
			if (x._DisableTime == y._DisableTime)
			{
				return x._IsFriend.CompareTo(y._IsFriend);
			}
			return x._DisableTime.CompareTo(y._DisableTime);
		}
	}	
	public class CompareLevel : IComparer<M2Web_Arena.WebFriendHeroList.CResult>
	{
		public int Compare(M2Web_Arena.WebFriendHeroList.CResult x, M2Web_Arena.WebFriendHeroList.CResult y)
		{
			// The arguments are swapped so the list sorts by _Level descending, e.g. levels 3, 9,
			// 5 become 9, 5, 3.
			return y._Level.CompareTo(x._Level);
		}
	}	
	public class CompareATK : IComparer<M2Web_Arena.WebFriendHeroList.CResult>
	{
		public int Compare(M2Web_Arena.WebFriendHeroList.CResult x, M2Web_Arena.WebFriendHeroList.CResult y)
		{
			// Looks up each hero's card row and its summed stats, then compares m_Power with the
			// arguments swapped so the highest power comes first; when either lookup returns null
			// the comparison returns 1.
			CardTableRow tx = TableManager._CARD.GetRow(x._HeroCard);
			CardTableRow ty = TableManager._CARD.GetRow(y._HeroCard);
			if (tx == null || ty == null) return 1;
			
			DataTableRow dx = DataManager.Sum(tx);
			DataTableRow dy = DataManager.Sum(ty);
			if (dx == null || dy == null) return 1;
			return dy.m_Power.CompareTo(dx.m_Power);
		}
	}	
	public class CompareHP : IComparer<M2Web_Arena.WebFriendHeroList.CResult>
	{
		public int Compare(M2Web_Arena.WebFriendHeroList.CResult x, M2Web_Arena.WebFriendHeroList.CResult y)
		{
			// Same lookups as CompareATK, but ranks by m_MaxHP, highest first.
			CardTableRow tx = TableManager._CARD.GetRow(x._HeroCard);
			CardTableRow ty = TableManager._CARD.GetRow(y._HeroCard);
			if (tx == null || ty == null) return 1;
			
			DataTableRow dx = DataManager.Sum(tx);
			DataTableRow dy = DataManager.Sum(ty);
			if (dx == null || dy == null) return 1;
			return dy.m_MaxHP.CompareTo(dx.m_MaxHP);
		}
	}
	/// <summary>
	/// Indexed by UIPopupSortFriend._SortIndex. Both callers skip index 0, so CompareTime is never
	/// applied through them, and index 0 leaves m_List in its current order.
	/// </summary>
	static readonly System.Collections.Generic.IComparer<M2Web_Arena.WebFriendHeroList.CResult>[] SORT_TYPE = 
	{
		new CompareTime(),
		new CompareLevel(),
		new CompareATK(),
		new CompareHP(),
	};

	/// <summary>
	/// Returns the popup already in the scene, otherwise instantiates it from Resources and returns
	/// its component; returns null when the prefab cannot be loaded.
	/// </summary>
	public static UIPopupFriendList instance
	{
		get
		{
			if (null == s_this)
			{
				s_this = (UIPopupFriendList)FindObjectOfType(typeof(UIPopupFriendList));
			}
			if (null == s_this)
			{				
				Object prefab = Resources.Load("Prefabs/UI/Popup/UIPopupFriendList");
				if (null == prefab)
				{
					return null;
				}
				GameObject go = (GameObject)Instantiate(prefab);
				s_this = go.GetComponent<UIPopupFriendList>();
			}
			return s_this;
		}
	}
	
	protected UIArenaFriendListItem m_SelectItem = null;
	
	//-------------------------------------------------------------------------------------------	
	private void Awake()
	{
		// Caches this component so later instance calls return it without searching the scene.
		s_this = this;
	}
	
	//-------------------------------------------------------------------------------------------	
	private void Start()
	{
		btnStart.SetValueChangedDelegate(this.EventStart);
		
		txtStartButton.Text = M2String.To("TXT_UI_TOWN_GAMESTART");
		
		btnClose.SetValueChangedDelegate(this.EventClose);
		
		btnSort.SetValueChangedDelegate(this.EventSort);
	}
	//-------------------------------------------------------------------------------------------
	public void Show(eType e, System.Action<UIArenaFriendListItem> eve)
	{
		scrFrinedList.ClearList(true);
		
		txtFriedCount.Text = "0 / " + 30;
	    
		switch (e)
		{
		case eType.ARENA:
			{
				txtFriendMessage.Text = M2String.To("TXT_UI_ARENA_FRIEND_TITLE");
				txtTitleFriendList.Text = M2String.To("TXT_UI_ARENA_FRIEND_LIST_TITLE");
			}
			break;
		}
		
		m_SelectItem = null;
		
		// Clears any earlier help-friend choice; EventStart sets it again only if a row is picked.
		M2Web_User._HelpFriendData.Empty();
		
		_EventStart = eve;
		
		// The success handler is subscribed in OnEnable, so the popup must be active before the
		// request goes out; the loading spinner is later hidden by WebFriendHeroListSuccess.
		gameObject.SetActive(true);
		UIPopupLoading.instance.Show(30);
		M2Web.SendData(new M2Web_Arena.WebFriendHeroList(), true);
	}
	
	private void OnEnable()
	{
		M2Web_Arena.WebFriendHeroList._EventSuccess += WebFriendHeroListSuccess;
		UIPopupSortFriend._EventValueChanged += EventSortChanged;
	}

	private void OnDisable()
	{
		M2Web_Arena.WebFriendHeroList._EventSuccess -= WebFriendHeroListSuccess;
		UIPopupSortFriend._EventValueChanged -= EventSortChanged;
	}

	private void WebFriendHeroListSuccess(M2Web_Arena.WebFriendHeroList.CResult[] list)
	{
		UIPopupLoading.instance.Hide();
		
		m_List.Clear();
		m_List.AddRange(list);
		// Sorts only for a non-zero index that exists in SORT_TYPE; 0 or an out-of-range index
		// keeps the server order.
		if (UIPopupSortFriend._SortIndex != 0 && UIPopupSortFriend._SortIndex < SORT_TYPE.Length)
		{
			m_List.Sort(SORT_TYPE[UIPopupSortFriend._SortIndex]);
		}
		
		// The current member is skipped before counting, so that member is neither shown nor
		// counted. For example, entries self, friend, friend, stranger give 2 / 30.
		int nFriendCount = 0;		
		for (int i = 0; i < m_List.Count; ++i)
		{
			//현재 유저는 제외 시킨다.
			if (m_List[i]._MemberNo == M2Web._MemberNo) continue;
			if (m_List[i]._IsFriend) ++nFriendCount;

			UIArenaFriendListItem go = (UIArenaFriendListItem)scrFrinedList.CreateItem(prefabFriendItem);
			go.SetData(m_List[i]);
			go._EventTab = this.EventTabFriendSelect;
		}
		
		// The label key is built from the sort index, e.g. index 2 reads TXT_FRIEND_SORT_2.
		txtSortButton.Text = M2String.To("TXT_FRIEND_SORT_" + UIPopupSortFriend._SortIndex);
		txtFriedCount.Text = nFriendCount + " / " + 30;
		
		scrFrinedList.UpdateCamera();

		// During the S2_BEGIN_SCENARIO tutorial, the pointer appears only when at least one row
		// was created.
		if (TutorialManager.IsTutorial(TutorialManager.eTutorial.S2_BEGIN_SCENARIO) &&
		    scrFrinedList.Count > 0)
		{
			UITutorialPoint.instance.Show (new Vector2(0f, 110f), M2String.To("TXT_TUTORIAL_FRIEND_SELECT"), false);
		}
	}

	/// <summary>
	/// Re-sorts the cached m_List and rebuilds the rows without contacting the server; the friend
	/// count text is left unchanged.
	/// </summary>
	private void EventSortChanged(int idx)
	{
		if (UIPopupSortFriend._SortIndex != 0 && UIPopupSortFriend._SortIndex < SORT_TYPE.Length)
		{
			m_List.Sort(SORT_TYPE[UIPopupSortFriend._SortIndex]);
		}
		
		scrFrinedList.ClearList(true);
		for (int i = 0; i < m_List.Count; ++i)
		{
			//현재 유저는 제외 시킨다.
			if (m_List[i]._MemberNo == M2Web._MemberNo) continue;
			
			UIArenaFriendListItem go = (UIArenaFriendListItem)scrFrinedList.CreateItem(prefabFriendItem);
			go.SetData (m_List[i]);
			go._EventTab = this.EventTabFriendSelect;
		}
		
		txtSortButton.Text = M2String.To("TXT_FRIEND_SORT_" + idx);
	}
	
	private void EventTabFriendSelect(UIArenaFriendListItem item)
	{
		// Unity's object truth test skips a null or destroyed previous row, so only one row stays
		// highlighted.
		if (m_SelectItem)
		{
			m_SelectItem.Select(false);
		}
		m_SelectItem = item;
		m_SelectItem.Select(true);
		
		if (TutorialManager.IsTutorial(TutorialManager.eTutorial.S2_BEGIN_SCENARIO))
		{
			UITutorialPoint.instance.Show (new Vector2(0f, -240f), M2String.To("TXT_TUTORIAL_SCENARIO_START"), false);
		}
	}
	
	private void EventStart(IUIObject obj)
	{			
		// The pick is stored before the callback runs, so the callback already sees the current
		// choice.
		if (m_SelectItem)
		{
			M2Web_Arena.WebFriendHeroList.CResult result = m_SelectItem._Data;
			M2Web_User._HelpFriendData.SetData(result);
		}
		else
		{
			M2Web_User._HelpFriendData.Empty();
		}
		
		if (null != _EventStart)
		{
			_EventStart(m_SelectItem);
		}
	}
	
	private void EventClose(IUIObject obj)
	{
		// Only deactivates the popup; the handlers unsubscribe in OnDisable, and _EventStart is
		// not called.
		gameObject.SetActive(false);
	}
	
	private void EventSort(IUIObject obj)
	{
		UIPopupSortFriend.instance.Show();
	}
}
