/*
 * Loads arena rank reward rows of five integer columns into a dictionary keyed by the first
 * column. SetRow parses through DoField and keeps the first row per key. GetRow returns null for
 * unknown keys. CopyTable builds an independent copy of every row.
 */
using UnityEngine;
using System.Collections.Generic;

public class ArenaRankRewardTableRow : BaseTableRow, System.ICloneable {
	public int m_UniqueIndex;
	public int m_People_Number;
	public int m_Ranking_Number;
	public int m_PresentID;
	public int m_PresentCount;
	
	/// <summary>
	/// Needs at least five columns, or indexing throws IndexOutOfRangeException. Extra columns are
	/// ignored, and a cell that fails to parse leaves 0.
	/// </summary>
	public override void DoField(string line) {
		string[] words = line.Split(',');
		int ii = 0;
		
		int.TryParse(words[ii++], out m_UniqueIndex);
		int.TryParse(words[ii++], out m_People_Number);
		int.TryParse(words[ii++], out m_Ranking_Number);
		int.TryParse(words[ii++], out m_PresentID);
		int.TryParse(words[ii++], out m_PresentCount);
	}
	
	public object Clone() {
		return this.MemberwiseClone();
	}
}

public class ArenaRankRewardTableList : BaseTableList {
	public Dictionary<int, ArenaRankRewardTableRow> m_Data;
	
	public ArenaRankRewardTableList() {
		m_Data = new Dictionary<int, ArenaRankRewardTableRow>();
	}
	
	public override void SetRow(string line) {
		ArenaRankRewardTableRow tempData = new ArenaRankRewardTableRow();
		tempData.DoField(line);
		
		// Rows whose key repeats an earlier one are discarded, and a non-numeric key becomes 0.
		if(m_Data.ContainsKey(tempData.m_UniqueIndex))
			return;
		
		m_Data.Add(tempData.m_UniqueIndex, tempData);
	}
	
	public ArenaRankRewardTableRow GetRow(int index) {
		if(m_Data.ContainsKey(index))
			return m_Data[index];
		
		return null;
	}
	
	public ArenaRankRewardTableList CopyTable() {
		ArenaRankRewardTableList tableList = new ArenaRankRewardTableList();
		
		foreach(KeyValuePair<int, ArenaRankRewardTableRow> a in m_Data) {
			// MemberwiseClone is a complete copy because every field is a value type.
			ArenaRankRewardTableRow temp = (ArenaRankRewardTableRow)a.Value.Clone();
			
			tableList.m_Data.Add(temp.m_UniqueIndex, temp);
		}
		return tableList;
	}
}
