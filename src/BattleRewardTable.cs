/*
 * Loads battle reward rows of seven integer columns into a dictionary keyed by the first column.
 * SetRow keeps the first row per key, GetRow returns null for missing keys, and CopyTable produces
 * independent clones.
 */
using UnityEngine;
using System.Collections.Generic;

public class BattleRewardTableRow : BaseTableRow, System.ICloneable {
	public int m_UniqueIndex;
	public int m_Group;
	public int m_Chance;
	public int m_OtherChance;
	public int m_PresentTable;
	public int m_PresentValue;
	public int m_PresentCount;
	
	/// <summary>
	/// Columns map by position. A line with fewer than seven throws IndexOutOfRangeException, and
	/// cells that fail to parse become 0.
	/// </summary>
	public override void DoField(string line) {
		string[] words = line.Split(',');
		int ii = 0;
		
		int.TryParse(words[ii++], out m_UniqueIndex);
		int.TryParse(words[ii++], out m_Group);
		int.TryParse(words[ii++], out m_Chance);
		// OtherChance comes fourth here, before the present columns. The arena reward table puts
		// it last.
		int.TryParse(words[ii++], out m_OtherChance);
		int.TryParse(words[ii++], out m_PresentTable);
		int.TryParse(words[ii++], out m_PresentValue);
		int.TryParse(words[ii++], out m_PresentCount);
	}
	
	public object Clone() {
		return this.MemberwiseClone();
	}
}

public class BattleRewardTableList : BaseTableList {
	public Dictionary<int, BattleRewardTableRow> m_Data;
	
	public BattleRewardTableList() {
		m_Data = new Dictionary<int, BattleRewardTableRow>();
	}
	
	public override void SetRow(string line) {
		BattleRewardTableRow tempData = new BattleRewardTableRow();
		tempData.DoField(line);
		
		// A later line with the same key is ignored without notice.
		if(m_Data.ContainsKey(tempData.m_UniqueIndex))
			return;
		
		m_Data.Add(tempData.m_UniqueIndex, tempData);
	}
	
	public BattleRewardTableRow GetRow(int index) {
		if(m_Data.ContainsKey(index))
			return m_Data[index];
		
		return null;
	}
	
	public BattleRewardTableList CopyTable() {
		BattleRewardTableList tableList = new BattleRewardTableList();
		
		foreach(KeyValuePair<int, BattleRewardTableRow> a in m_Data) {
			BattleRewardTableRow temp = (BattleRewardTableRow)a.Value.Clone();
			
			tableList.m_Data.Add(temp.m_UniqueIndex, temp);
		}
		return tableList;
	}
}
