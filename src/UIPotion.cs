using UnityEngine;

/// <summary>
/// Potion buttons: each tap sends a use request to the server and applies the potion in game.
/// </summary>
public class UIPotion : MonoBehaviour
{
	public UIButton btnPotion_Hp;
	public UIButton btnPotion_Soul;
	public UIButton btnPotion_CT;

	// Use this for initialization
	void Start()
	{
		btnPotion_Hp.SetValueChangedDelegate(EventTabPotionHP);
		btnPotion_Hp.Text = M2Web_User._Potion_HP.ToString();
		btnPotion_Soul.SetValueChangedDelegate(EventTabPotionSoul);
		btnPotion_Soul.Text = M2Web_User._Potion_SP.ToString();
		btnPotion_CT.SetValueChangedDelegate(EventTabPotionCT);
		btnPotion_CT.Text = M2Web_User._Potion_CoolTime.ToString();
	}
	void EventTabPotionHP(IUIObject obj)
	{
		if (M2Web_User._Potion_HP <= 0)
		{
			return;
		}
		// Billing rows 12, 9 and 15 select the HP, soul and cooldown potion items.
		BillingTableRow dummy = TableManager._BILLING.GetRow(12);
		M2Web.SendData(new M2Web_Item.WebUseItem(dummy.m_BillingName));
		GameManager.UsePotion_Health();
		// The label shows the stored count minus one; the stored count is not changed here.
		btnPotion_Hp.Text = (M2Web_User._Potion_HP - 1).ToString();
	}

	void EventTabPotionSoul(IUIObject obj)
	{
		if (M2Web_User._Potion_SP <= 0)
		{
			return;
		}
		BillingTableRow dummy = TableManager._BILLING.GetRow(9);
		M2Web.SendData(new M2Web_Item.WebUseItem(dummy.m_BillingName));
		GameManager.UsePotion_Soul();
		btnPotion_Soul.Text = (M2Web_User._Potion_SP - 1).ToString();
	}

	void EventTabPotionCT(IUIObject obj)
	{
		if (M2Web_User._Potion_CoolTime <= 0)
		{
			return;
		}
		BillingTableRow dummy = TableManager._BILLING.GetRow(15);
		M2Web.SendData(new M2Web_Item.WebUseItem(dummy.m_BillingName));
		GameManager.UsePotion_CT();
		btnPotion_CT.Text = (M2Web_User._Potion_CoolTime - 1).ToString();
	}

	// Update is called once per frame
	void Update()
	{
	}
}
