/*
 * Holds one row of six integer columns, which DoField reads by position. A short line throws
 * IndexOutOfRangeException, and a failed parse leaves 0. Clone gives a fully separate copy because
 * every field is an int.
 */
using UnityEngine;

public class BattleStageGroupClearRewardTableRow : BaseTableRow, System.ICloneable {
	public int	m_UniqueIndex;
    public int	m_GroupIndex;
    public int	m_Level;
    public int	m_AllClearPresentTable;
    public int	m_AllClearPresentValue;
    public int	m_AllClearPresentCount;
	
	public override void DoField(string line) {
		string[] words = line.Split(',');
		int ii = 0;
		
		int.TryParse(words[ii++], out m_UniqueIndex );
		int.TryParse(words[ii++], out m_GroupIndex );
		int.TryParse(words[ii++], out m_Level );
		int.TryParse(words[ii++], out m_AllClearPresentTable );
		int.TryParse(words[ii++], out m_AllClearPresentValue );
		int.TryParse(words[ii++], out m_AllClearPresentCount );
	}
	
	public object Clone() {
		return this.MemberwiseClone();
	}
}
