using System.Collections.Generic;

/// <summary>
/// One booster offer of Scenario/ClearBoosterList: the billing row it sells and the scenario
/// stage whose clear unlocks it.
/// </summary>
public class WebBoosterData
{
	public static List<WebBoosterData> _TicketBooster = new List<WebBoosterData>();
	public static List<WebBoosterData> _KinaBooster1 = new List<WebBoosterData>();
	public static List<WebBoosterData> _KinaBooster10 = new List<WebBoosterData>();
	public static List<WebBoosterData> _KinaBooster_Sale = new List<WebBoosterData>();
	public static bool _KinaBoosterSale = false;

	public string _BillingName { get; protected set; }							// [BillingName]
	public int _ScenarioClear { get; protected set; }							// [ScenarioClear]

	public WebBoosterData(Dictionary<string, object> data)
	{
		_BillingName = M2Web.STRING("BillingName", data);
		_ScenarioClear = M2Web.INT("ScenarioClear", data);
	}
}
