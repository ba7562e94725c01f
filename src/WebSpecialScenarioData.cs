/*
 * Describes one special scenario parsed from a server reply: its stages, built by the nested
 * WebSpecialStageData, sit in _StageList next to the level limit, the all-clear reward and clear
 * progress. All scenarios are kept in the static _Datas table keyed by long.
 */
using System.Collections.Generic;
using System;

public class WebSpecialScenarioData : System.ICloneable
{
	public class WebSpecialStageData
	{
		public int _StageID				{ get; protected set; }
		public int _UseBP				{ get; protected set; }
		public int _RewardPresentTable	{ get; protected set; }
		public int _RewardPresentValue	{ get; protected set; }
		public int _RewardPresentCount	{ get; protected set; }

		public WebSpecialStageData(Dictionary<string, object> data)
		{
			_StageID = M2Web.INT("StageID", data);
			_UseBP = M2Web.INT("UseBP", data);
			_RewardPresentTable = M2Web.INT("RewardPresentTable", data);
			_RewardPresentValue = M2Web.INT("RewardPresentValue", data);
			_RewardPresentCount = M2Web.INT("RewardPresentCount", data);
		}
	}

	public static Dictionary<long, WebSpecialScenarioData> _Datas = new Dictionary<long, WebSpecialScenarioData>();

	public int _OpenID						{ get; protected set; }
	public int _ScenarioGroup				{ get; protected set; }
	public List<WebSpecialStageData> _StageList = new List<WebSpecialStageData>();

	public int _LimitLevel					{ get; protected set; }

	public int _AllClearPresentTable		{ get; protected set; }
	public int _AllClearPresentValue		{ get; protected set; }
	public int _AllClearPresentCount		{ get; protected set; }
	public DateTime _CloseTime				= new DateTime();
	public int _ClearStage					{ get; protected set; }

	private WebSpecialScenarioData()
	{
	}

	public WebSpecialScenarioData(Dictionary<string, object> data)
	{
		_OpenID = M2Web.INT("OpenID", data);
		_ScenarioGroup = M2Web.INT("ScenarioGroup", data);
		List<object> lst = M2Web.LIST("StageList", data);
		// The foreach casts each list element to a dictionary, so an element of any other type
		// throws InvalidCastException.
		foreach (Dictionary<string, object> elem in lst)
		{
			WebSpecialStageData stage = new WebSpecialStageData(elem);
			_StageList.Add(stage);
		}

		_LimitLevel = M2Web.INT("LimitLevel", data);
		_AllClearPresentTable = M2Web.INT("AllClearPresentTable", data);
		_AllClearPresentValue = M2Web.INT("AllClearPresentValue", data);
		_AllClearPresentCount = M2Web.INT("AllClearPresentCount", data);
		_ClearStage = M2Web.INT("ClearStage", data);
		long sec = M2Web.LONG("CloseSec", data);
		// The close time is fixed when the reply is parsed, as local now plus the remaining
		// seconds; e.g. CloseSec 3600 closes one hour after parsing.
		_CloseTime = DateTime.Now.AddSeconds(sec);
	}

	public static WebSpecialScenarioData Empty()
	{
		// A blank instance keeps an empty stage list and a default DateTime close time.
		return new WebSpecialScenarioData();
	}

	public void UpdateClearStage(int idx)
	{
		_ClearStage = idx;
	}

	public object Clone()
	{
		// The copy is shallow, so both instances share one _StageList.
		return MemberwiseClone();
	}
}
