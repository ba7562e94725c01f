/*
 * Top bar for account values. Start fills in the level, coin, cash and experience bar once. After
 * that, the coin and cash labels follow the user events subscribed while the bar is enabled, and
 * Update recomputes BP and its charge timer every frame. The buttons open the main menu, the BP
 * potion, profile and purchase popups.
 */
using UnityEngine;
using System.Text;

public class UIGlobalInfo : MonoBehaviour
{

    public UIButton btnReturn;
    public UIButton btnCash;
    public UIButton btnCoin;
    public UIButton btnBP;
    public UIButton btnEdit;

    public UIProgressBar barExp;
    public UIProgressBar barBP;

    public SpriteText txtBpTime;
    public SpriteText txtLevel;
    public SpriteText txtCoin;
    public SpriteText txtCash;




    void Awake()
    {

    }
    void Start()
    {
        InitEvent();
		
		txtLevel.Text = M2Web_User._Level.ToString();

        txtCoin.Text = M2Web_User._Coin.ToString("N0");
		txtCoin.SetColor(DEFINE.crCoin);
        txtCash.Text = M2Web_User._MCoin.ToString("N0");

        UpdateExp();
    }
    void UpdateExp()
    {
        AccountTableRow acctRow = TableManager._ACCOUNT.GetRow(M2Web_User._Level);
        if(acctRow == null)
	    {
		    return;
	    }
	
	    long nextExp = 0;
	    // m_Exp is text; if it cannot be parsed, nextExp stays 0 and the bar shows full.
	    long.TryParse(acctRow.m_Exp, out nextExp);
        if (nextExp != 0)
        {
            // Integer division floors before the cap: 450 exp against 1200 gives 45000/1200 = 37,
            // so the bar shows "37%" and 0.37. Anything at or past the target caps at 100.
            long vf = (long)Mathf.Min((float)(M2Web_User._Exp * 100 / nextExp), 100f);
            barExp.Text = SB.Str(vf, "%");
            barExp.Value = vf * 0.01f;
        }
        else
        {
            barExp.Text = "100%";
		    barExp.Value = 1f;
        }
    }

    void OnEnable()
    {
		M2Web_User._EventChangedCoin += EventChangeCoin;
		M2Web_User._EventChangedMCoin += EventChangedPoint;
    }
    void OnDisable()
    {
		M2Web_User._EventChangedCoin -= EventChangeCoin;
		M2Web_User._EventChangedMCoin -= EventChangedPoint;
    }

    void EventChangeCoin(long val)
    {
        txtCoin.Text = val.ToString("N0");
    }

    void EventChangedPoint(long point)
    {
        // The passed value is ignored, and the label reads _MCoin directly.
        txtCash.Text = M2Web_User._MCoin.ToString("N0");
    }


    void Update()
    {
        UpdateBP();

    }
    void UpdateBP()
    {
        long bp = M2Web_User._BP;
        // Multiplying by 1f makes the division floating point, so 3 of 5 BP gives 0.6 rather than
        // 0.
        barBP.Value = bp / (M2Web_User._MaxBP * 1f);
        barBP.Text = SB.Str(bp, "/", M2Web_User._MaxBP);

        long remainBPChargeTime = M2Web_User._RemainBp;
        if (remainBPChargeTime != 0 && M2Web_User.BP_CHARGE_TIME != 0)
        {
            // The remainder is the time left for the next single point, printed as minutes and
            // two-digit seconds. For example, 700 remaining with a charge time of 300 gives 100,
            // shown as "1:40".
            long bpTime = remainBPChargeTime % M2Web_User.BP_CHARGE_TIME;

            StringBuilder txt = new StringBuilder();
            txt.Append(bpTime / 60);
            txt.Append(":");
            txt.Append((bpTime % 60).ToString("d2"));
            txtBpTime.Text = txt.ToString();
        }
        else
        {
            // The label is cleared only when it is not already empty, so it is not rewritten every
            // frame.
            if (txtBpTime.Text != string.Empty)
            {
                txtBpTime.Text = string.Empty;
            }
        }
    }

	//Button Event----------------------------------------------
	void InitEvent()
	{
		btnReturn.SetValueChangedDelegate(EventTabReturn);
		btnBP.SetValueChangedDelegate(EventTabBP);
        btnEdit.SetValueChangedDelegate(EventTabMyInfo);
        btnCash.SetValueChangedDelegate(EventTabCash);
	}
	void EventTabReturn(IUIObject obj)
	{
        // 카드리스트가 열려 있으면 들어가면 안된다.
        if (UICardList._IsShow)
        {
            UIMessageBox.ShowMessageBox("MSG_MENU_OPEN_ERROR_CARDLIST");
            return;
        }
        UIPopupMainMenu.instance.Show();
	}
	void EventTabBP(IUIObject obj)
	{
        UIPopupUsePotion.instance.Show(M2Web_Item.eItemType.POTION_BP, DEFINE.eBillingIndex.POTIONBPMAX_KINA_1);
	}
	void EventTabMyInfo(IUIObject obj)
	{
        UIPopupMyInfo.instance.Show();
    }
    void EventTabCash(IUIObject obj)
    {
        // Development builds return here and never open the purchase popup.
        if (Debug.isDebugBuild)
        {
            return;
        }
        UIPopupPurchase.instance.Show();
    }
}
