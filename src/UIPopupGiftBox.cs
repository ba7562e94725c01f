/*
 * Shows the player's pending gifts held in WebPresentData._Datas and sends claim requests for one
 * gift or for all of them. Show activates the popup, which subscribes the three success handlers
 * in OnEnable, and then requests the gift list; WebViewPresentSuccess builds one row per gift.
 * Tapping a row stores it in m_SelectItem and sends a single claim, after a yes/no prompt for
 * table index 5. The single-claim handler removes that row and shows its receive message. The
 * get-all button sends one request, and its handler rebuilds the list from whatever gifts remain.
 * Each handler disables the get-all button once no gifts are left.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Text;

public class UIPopupGiftBox : MonoBehaviour 
{
	public static System.Action<int> _EventValueChanged;
	
	private static UIPopupGiftBox s_this;
	public UIButton btnClose;
	public UIButton btnRewardGetAll;
	public UIDynamicText txtRewardGetAllButton;
	public UIDynamicText txtTitle;
	public UIDynamicText txtNoti;
	public UIScrollList scrList;
	public GameObject prefabBossItem;
	
	/// <summary>
	/// Row whose single claim is pending; set on tap and cleared when the claim response arrives.
	/// </summary>
	private UIGiftListItem m_SelectItem;
	
	private void Awake()
	{
		transform.position = Vector3.zero;		
	}
	
	/// <summary>
	/// Scene object first, then the Resources prefab, or null if the prefab cannot be loaded.
	/// </summary>
	public static UIPopupGiftBox instance
	{
		get
		{
			if (null == s_this)
			{
				s_this = (UIPopupGiftBox)FindObjectOfType(typeof(UIPopupGiftBox));
			}
			if (null == s_this)
			{				
				Object prefab = Resources.Load("Prefabs/UI/Popup/UIPopupGiftBox");
				if (null == prefab)
				{
					return null;
				}
				GameObject go = (GameObject)Instantiate(prefab);
				s_this = go.GetComponent<UIPopupGiftBox>();
			}
			return s_this;
		}
	}
	
	private void Start()
	{
		btnClose.SetValueChangedDelegate(EventClose);
		btnRewardGetAll.SetValueChangedDelegate(EventGetRewardAll);
		
		txtRewardGetAllButton.Text = M2String.To("TXT_UI_GET_ALL");
		txtTitle.Text = M2String.To("MSG_UI_GIFTBOX_TITLE");
		txtNoti.Text = M2String.To("MSG_UI_GIFTBOX_NOTI");
		
	}
	
	private void EventClose(IUIObject obj)
	{
		gameObject.SetActive(false);
	}
	
	private void EventGetRewardAll(IUIObject obj)
	{
		M2Web.SendData(new M2Web_Present.WebReceivePresentAll(), true);
	}
	
	//-------------------------------------------------------------------------------------------
	public void Show()
	{
		gameObject.SetActive(true);
		scrList.ClearList(true);
	
		UIPopupLoading.instance.Show(30);
		M2Web.SendData(new M2Web_Present.WebViewPresent(), true);
	}
	
	//-------------------------------------------------------------------------------------------
	public void Hide()
	{
		gameObject.SetActive(false);
	}
	
	//-------------------------------------------------------------------------------------------
	private void OnEnable()
	{
		M2Web_Present.WebViewPresent._EventSuccess += WebViewPresentSuccess;		
		M2Web_Present.WebReceivePresent._EventSuccess += WebReceivePresentSuccess;
		M2Web_Present.WebReceivePresentAll._EventSuccess += WebReceivePresentAllSuccess;
	}
	private void OnDisable()
	{
		M2Web_Present.WebViewPresent._EventSuccess -= WebViewPresentSuccess;		
		M2Web_Present.WebReceivePresent._EventSuccess -= WebReceivePresentSuccess;
		M2Web_Present.WebReceivePresentAll._EventSuccess -= WebReceivePresentAllSuccess;
	}
	
	private void WebViewPresentSuccess()
	{
		UIPopupLoading.instance.Hide();
		
		bool is_empty_list = (WebPresentData._Count == 0);
		
		if (!is_empty_list)
		{
			foreach (KeyValuePair<int, WebPresentData> pair in WebPresentData._Datas)
			{
				UIGiftListItem go = scrList.CreateItem(prefabBossItem) as UIGiftListItem;
				go.SetData(pair.Value);
				go._EventTab = EventTabPresentRecive;
			}
		}		
		
		// The slider is hidden when UnviewableArea is zero or less, meaning every row fits in
		// view.
		if (scrList.slider)
		{
			scrList.slider.Hide((scrList.UnviewableArea <= 0));
		}
		scrList.UpdateCamera();
		
		btnRewardGetAll.SetControlState(is_empty_list ? UIButton.CONTROL_STATE.DISABLED : UIButton.CONTROL_STATE.NORMAL);
	}
	
	private void WebReceivePresentSuccess()
	{
		// Ignores the response when no row is pending.
		if (null == m_SelectItem) return;

		int select = 0;
		// Finds the scroll index of the pending row by matching _Number, so the same gift is
		// removed from both WebPresentData._Datas and the scroll list.
		for (int i = 0; i < scrList.Count; ++i)
		{
			UIGiftListItem item = (UIGiftListItem)scrList.GetItem(i);
			if (item._Data._Number == m_SelectItem._Data._Number)
			{
				select = i;
				break;
			}
		}
		//스크롤 삭제
		WebPresentData._Datas.Remove(m_SelectItem._Data._Number);
		scrList.RemoveItem(select, true);
		
		//획득 메시지 셋트.
		PresentTableRow row = TableManager._PRESENT.GetRow(m_SelectItem._Data._TableIndex);
		// A message is shown only when the row exists and m_ReceiveMessage is not null, not empty
		// and not the text 0; its [#NAME] placeholder is replaced with the name from
		// M2String.ToName.
		if (row != null && row.m_ReceiveMessage != null && row.m_ReceiveMessage != "0" && row.m_ReceiveMessage != string.Empty)
		{
			StringBuilder message = new StringBuilder();
			message.Append(M2String.To(row.m_ReceiveMessage));
			message.Replace("[#NAME]", M2String.ToName(row));
			UIMessageBox.ShowMessageText(message.ToString(), null);
		}
		m_SelectItem = null;
		
		bool is_empty_list = (WebPresentData._Count == 0);
		btnRewardGetAll.SetControlState(is_empty_list ? UIButton.CONTROL_STATE.DISABLED : UIButton.CONTROL_STATE.NORMAL);
	}
	
	private void WebReceivePresentAllSuccess()
	{
		UIPopupLoading.instance.Hide();
		
		UIMessageBox.ShowMessageBox("MSG_GIFT_GET");
		
		scrList.ClearList(true);
		//리플레쉬
		foreach (KeyValuePair<int, WebPresentData> pair in WebPresentData._Datas)
		{
			UIGiftListItem go = scrList.CreateItem(prefabBossItem) as UIGiftListItem;
			go.SetData(pair.Value);
			go._EventTab = EventTabPresentRecive;
		}
		
		scrList.UpdateCamera();		
		bool is_empty_list = (WebPresentData._Count == 0);		
		btnRewardGetAll.SetControlState(is_empty_list ? UIButton.CONTROL_STATE.DISABLED : UIButton.CONTROL_STATE.NORMAL);
	}

	private void EventTabPresentRecive(UIGiftListItem item)
	{
		m_SelectItem = item;

		// Gifts with table index 5 ask for confirmation first and reach EventUse through the
		// yes/no callback; every other gift is claimed at once.
		if (m_SelectItem._Data._TableIndex == 5)
		{
			UIMessagePopup.ShowMessageBox(string.Empty, M2String.To("TXT_UI_USE_BLESSING_POTION"), UIMessagePopup.eBoxType.YES_NO, EventUse);
		}
		else
		{
			EventUse(true);
		}
	}
	
	private void EventUse(bool tf)
	{
		// A no answer sends nothing, and m_SelectItem stays set until another tap replaces it.
		if (tf)
		{
			M2Web.SendData(new M2Web_Present.WebReceivePresent(m_SelectItem._Data), true);	
		}
	}
}
