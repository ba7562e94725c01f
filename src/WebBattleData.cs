using System.Collections.Generic;

/// <summary>
/// A battle-mode stage cleared at the max battle level (Battle/BattleProgress
/// "MaxLevelClearStage", or a wave clear that finished the stage).
/// </summary>
public class WebBattleData
{
	public static List<WebBattleData> _Datas = new List<WebBattleData>();

	public int _GroupIndex { get; protected set; }								// [GroupIndex]
	public int _StageIndex { get; protected set; }								// [StageIndex]

	public WebBattleData(Dictionary<string, object> data)
	{
		_GroupIndex = M2Web.INT("GroupIndex", data);
		_StageIndex = M2Web.INT("StageIndex", data);
	}

	public WebBattleData(int groupIndex, int stageIndex)
	{
		_GroupIndex = groupIndex;
		_StageIndex = stageIndex;
	}

	public static bool IsClear(int stageIndex)
	{
		return _Datas.Exists(rhs => rhs._StageIndex == stageIndex);
	}
}
