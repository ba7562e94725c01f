/*
 * Shows the player's health, soul and cool-time potion counts on three buttons and spends one
 * potion on each tap. Each handler ignores the tap when its count is 0 or less. Otherwise it sends
 * a use-item request named by a fixed billing row, applies the potion through GameManager and
 * lowers the count.
 */
using UnityEngine;

public class UIPotion : MonoBehaviour
{
	public UIButton btnPotion_Hp;
	public UIButton btnPotion_Soul;
	public UIButton btnPotion_CT;

	// Use this for initialization
	void Start()
	{
		btnPotion_Hp.SetValueChangedDelegate(EventTabPotionHP);
		// Labels read the counts once here; after that, each handler rewrites its own label when
		// it spends a potion.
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
		// The row is looked up on every tap, and its billing name is what the request carries.
		BillingTableRow dummy = TableManager._BILLING.GetRow(12);
		M2Web.SendData(new M2Web_Item.WebUseItem(dummy.m_BillingName));
		GameManager.UsePotion_Health();
		// The stored count is decremented here and the label shows it.
		M2Web_User._Potion_HP--;
		btnPotion_Hp.Text = M2Web_User._Potion_HP.ToString();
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
		M2Web_User._Potion_SP--;
		btnPotion_Soul.Text = M2Web_User._Potion_SP.ToString();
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
		M2Web_User._Potion_CoolTime--;
		btnPotion_CT.Text = M2Web_User._Potion_CoolTime.ToString();
	}

	// Update is called once per frame
	void Update()
	{
	}
}
