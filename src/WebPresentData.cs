/*
 * Wraps one present entry parsed from a server reply and keeps all entries in the static _Datas
 * table, keyed by int. The constructor fills in the reason text, swapping its stage placeholder
 * for the stage name.
 */
using System.Collections.Generic;

public class WebPresentData : System.ICloneable
{
	public static Dictionary<int, WebPresentData> _Datas = new Dictionary<int, WebPresentData>();

	public int _TableIndex { get; protected set; }				// [ContentsID]
	public int _Number{ get; protected set; }					// [UID]
	public int _Amount { get; protected set; }					// [Amount]
	public string _PresentReason { get; protected set; }		// [PresentReason]

	protected WebPresentData()
	{
	}

	public WebPresentData(Dictionary<string, object> data)
	{
		_Number = M2Web.INT("UID", data);
		_TableIndex = M2Web.INT("ContentsID", data);
		_Amount = M2Web.INT("Amount", data);

		_PresentReason = M2Web.STRING("PresentReason", data);
		// A missing reason becomes empty text so the Replace below can run on it.
		if (_PresentReason == null)
			_PresentReason = string.Empty;

		int stageID = M2Web.INT("StageID", data);
		BattleStageTableRow row = TableManager._BATTLE_STAGE.GetRow(stageID);
		// With no matching stage row the placeholder stays in the text as sent.
		if (row != null)
		{
			_PresentReason = _PresentReason.Replace("[#STAGE_NAME]", M2String.To(row.m_StageName));
		}
	}

	public static WebPresentData Empty()
	{
		return new WebPresentData();
	}

	public object Clone()
	{
		return MemberwiseClone();
	}

	public static int _Count
	{
		get
		{
			return _Datas.Count;
		}
	}
}
