/// <summary>
/// Billing table rows named by the rune screens; each points at its DEFINE.eBillingIndex row.
/// </summary>
public class Global
{
	public enum OrderBillingIndex
	{
		C_RUNE_UPGRADE	= (int)DEFINE.eBillingIndex.ENCHANTRUNE,
	}
}

/// <summary>
/// Rune shop boxes: box 0 is paid through the platform store (Kina), box 1 with in-game coin.
/// </summary>
public enum BILLING_INDEX
{
	RUNE_BOX_0_DIA	= (int)DEFINE.eBillingIndex.RUNEBOX_KINA_1,
	RUNE_BOX_1_DIA	= (int)DEFINE.eBillingIndex.RUNEBOX_COIN_1,
}
