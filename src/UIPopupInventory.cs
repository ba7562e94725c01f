/*
 * Runs a shop popup that shows three views in one scroll list: owned potion counts plus a package
 * entry, the buy options for one potion type, and the package list. ShowItemList builds the first
 * view. A potion row's buy tap calls ShowBuyList, and the package row's tap calls ShowPackageList,
 * which only sends a request and leaves the drawing to WebShopItemListSuccess. Buy taps send
 * WebOrder requests, and a successful package order requests the package list again so it is
 * redrawn. The back button is hidden on the first view and returns to it from the others; the
 * handlers are subscribed only while the popup is active.
 */
using UnityEngine;
using System.Collections.Generic;


public class UIPopupInventory : MonoBehaviour 
{
	private static UIPopupInventory s_this;
	public UIButton btnClose;
	public UIButton btnBack;
	public UIDynamicText btnBack_text;
	public UIDynamicText txtTitle;
	public UIScrollList scrItemList;
	public GameObject prefabPotionCountListItem;
	public GameObject prefabPotionBuyListItem;
	public GameObject prefabPackageItem;
	public GameObject prefabPackageListItem;
	
	private void Awake()
	{
		transform.position = Vector3.zero;		
	}
	
	public static UIPopupInventory instance
	{
		get
		{
			if (null == s_this)
			{
				s_this = (UIPopupInventory)FindObjectOfType(typeof(UIPopupInventory));
			}
			if (null == s_this)
			{				
				Object prefab = Resources.Load("Prefabs/UI/Popup/UIPopupInventory");
				if (null == prefab)
				{
					return null;
				}
				GameObject go = (GameObject)Instantiate(prefab);
				s_this = go.GetComponent<UIPopupInventory>();
			}
			return s_this;
		}
	}
	
	private void Start()
	{
		txtTitle.Text = M2String.To("MSG_UI_INVENTORY_TITLE");
		
		btnClose.SetValueChangedDelegate(EventTabClose);
		btnBack.SetValueChangedDelegate(EventTabBack);
		btnBack_text.Text = M2String.To("TXT_UI_BACK");
	}
	
	private void OnEnable()
	{
		M2Web_Order._EventOrderSuccess += WebOrderSuccess;
		M2SDK._EventPurchaseSuccess +=EventPruchase;		
		M2Web_Order.WebShopItemList._EventSuccess += WebShopItemListSuccess;
	}
	
	private void OnDisable()
	{
		M2Web_Order._EventOrderSuccess -= WebOrderSuccess;
		M2SDK._EventPurchaseSuccess -= EventPruchase;		
		M2Web_Order.WebShopItemList._EventSuccess -= WebShopItemListSuccess;
	}
	
	private void EventChangeCash(long val)
	{
	}
	
	public void ShowItemList()
	{
		gameObject.SetActive(true);
		scrItemList.ClearList(true);
	
		// Counts come from M2Web_User and are cast from long to int for each row.
		Dictionary<M2Web_Item.eItemType, long> dic = new Dictionary<M2Web_Item.eItemType, long>();
		dic.Add(M2Web_Item.eItemType.POTION_HP, M2Web_User._Potion_HP);
		dic.Add(M2Web_Item.eItemType.POTION_SOUL, M2Web_User._Potion_SP);
		dic.Add(M2Web_Item.eItemType.POTION_CT, M2Web_User._Potion_CoolTime);
		dic.Add(M2Web_Item.eItemType.POTION_BP, M2Web_User._Potion_BpMax);
		
	    foreach (KeyValuePair<M2Web_Item.eItemType, long> pair in dic) 
		{
			UIPotionCountListItem go = (UIPotionCountListItem)scrItemList.CreateItem(prefabPotionCountListItem);
			go.SetData(pair.Key, (int)pair.Value);
			go._EventTabBuy = this.ShowBuyList;
		}
		
		// Inserted at index 0 so the package entry sits above the potion rows.
		UIPackageItem item = (UIPackageItem)scrItemList.CreateItem(prefabPackageItem, 0);
		item._EventTabBuy = this.ShowPackageList;
		
		if (scrItemList.slider)
		{
			scrItemList.slider.Hide((scrItemList.UnviewableArea <= 0));
		}
		scrItemList.UpdateCamera();
		// Back is hidden on the top view, since there is nothing to return to.
		btnBack.Hide(true);
		btnBack_text.Hide(true);
	}
	
	public void ShowBuyList(M2Web_Item.eItemType t)
	{
		gameObject.SetActive(true);
		scrItemList.ClearList(true);
	
		List<DEFINE.eBillingIndex> list = new List<DEFINE.eBillingIndex>();
		
		// Each potion type offers three billing entries; any other type leaves the list empty, so
		// no rows are shown.
		switch (t)
		{
		case M2Web_Item.eItemType.POTION_BP:
			list.Add(DEFINE.eBillingIndex.POTIONBPMAX_KINA_1);
			list.Add(DEFINE.eBillingIndex.POTIONBPMAX_KINA_5);
			list.Add(DEFINE.eBillingIndex.POTIONBPMAX_KINA_10);
			break;
						
		case M2Web_Item.eItemType.POTION_SOUL:			
			list.Add(DEFINE.eBillingIndex.POTIONSP_KINA_1);
			list.Add(DEFINE.eBillingIndex.POTIONSP_KINA_5);
			list.Add(DEFINE.eBillingIndex.POTIONSP_KINA_10);
			break;
			
		case M2Web_Item.eItemType.POTION_HP:			
			list.Add(DEFINE.eBillingIndex.POTIONHP_KINA_1);
			list.Add(DEFINE.eBillingIndex.POTIONHP_KINA_5);
			list.Add(DEFINE.eBillingIndex.POTIONHP_KINA_10);
			break;
			
		case M2Web_Item.eItemType.POTION_CT:			
			list.Add(DEFINE.eBillingIndex.POTIONCOOLTIME_KINA_1);
			list.Add(DEFINE.eBillingIndex.POTIONCOOLTIME_KINA_5);
			list.Add(DEFINE.eBillingIndex.POTIONCOOLTIME_KINA_10);
			break;
		}
		
	    foreach (DEFINE.eBillingIndex i in list) 
		{
			UIPotionBuyListItem go = scrItemList.CreateItem(prefabPotionBuyListItem) as UIPotionBuyListItem;
			go.SetData(t, i);
			go._EventTabBuy = EventTabBuy;
		}
		scrItemList.UpdateCamera();
		// Back is shown and enabled so that EventTabBack can return to ShowItemList.
		btnBack.Hide(false);
		btnBack_text.Hide(false);
		btnBack.SetControlState(UIButton.CONTROL_STATE.NORMAL);
	}
	
	public void ShowPackageList()
	{
		// Draws nothing itself; the view changes when WebShopItemListSuccess fires, and that
		// handler is subscribed only while the popup is active.
		M2Web.SendData(new M2Web_Order.WebShopItemList(), true);
	}

	private void EventTabBuy(BillingTableRow tb)
	{
	    M2Web.SendData(new M2Web_Order.WebOrder(tb), true);
	}
	
	private void EventTabBuyPackage(M2Web_Order.WebPackageItem package)
	{
		// Refuses the purchase once _BuyCount equals _BuyLimit.
		if (package._BuyCount == package._BuyLimit)
		{
			UIMessageBox.ShowMessageBox("MSG_PACKAGE_BUY_LIMIT");
			return;
		}
		
		// Searches the billing table for a row with the same name and orders the first match; if
		// no row matches, no request is sent.
		foreach(KeyValuePair<int, BillingTableRow> item in TableManager._BILLING.m_Data)
		{
			if (item.Value.m_BillingName == package._BillingName)
			{
				M2Web.SendData(new M2Web_Order.WebOrder(item.Value), true);
				break;
			}
		}
	}

	private void EventTabClose(IUIObject obj)
	{
		gameObject.SetActive(false);
	}
	
	private void EventTabBack(IUIObject obj)
	{
		ShowItemList();
	}
	
	private void EventPruchase(bool tf)
	{	
		// Hides the spinner whatever the purchase result.
		UIPopupLoading.SafeHide();
	}
	
	private void WebOrderSuccess(string billing_name)
	{
		UIMessageBox.ShowMessageBox("MSG_BUY_ITEM_SUCCESS");		
		UIPopupLoading.SafeHide();
		
		// Refreshes the package list only when the purchased billing name belongs to a package, so
		// a potion purchase keeps the current view.
		foreach (M2Web_Order.WebPackageItem item in M2Web_Order._PackageList)
		{
			if (item._BillingName == billing_name)
			{
				M2Web.SendData(new M2Web_Order.WebShopItemList(), true);
				break;
			}
		}	
	}
	
	private void WebShopItemListSuccess()
	{	
		UIPopupLoading.SafeHide();
		scrItemList.ClearList(true);
		
	    foreach (M2Web_Order.WebPackageItem item in M2Web_Order._PackageList) 
		{
			UIPackageListItem go = scrItemList.CreateItem(prefabPackageListItem) as UIPackageListItem;
			go.SetData(item);
			go._EventTabBuy = EventTabBuyPackage;
		}
		scrItemList.UpdateCamera();
		btnBack.Hide(false);
		btnBack_text.Hide(false);
		btnBack.SetControlState(UIButton.CONTROL_STATE.NORMAL);
	}
}
