/*
 * Loads arena reward rows of seven integer columns into a dictionary keyed by the first column.
 * Duplicate keys keep the first row read, missing keys return null from GetRow, and CopyTable
 * clones every row into a new list.
 */
using UnityEngine;
using System.Collections.Generic;

public class ArenaRewardTableRow : BaseTableRow, System.ICloneable {
	public int m_UniqueIndex;
	public int m_Group;
	public int m_Chance;
	public int m_PresentTable;
	public int m_PresentValue;
	public int m_PresentCount;
	public int m_OtherChance;
	
	/// <summary>
	/// Columns map by position, so a line with fewer than seven throws IndexOutOfRangeException,
	/// and unparsable cells leave 0.
	/// </summary>
	public override void DoField(string line) {
		string[] words = line.Split(',');
		int ii = 0;
		
		int.TryParse(words[ii++], out m_UniqueIndex);
		int.TryParse(words[ii++], out m_Group);
		int.TryParse(words[ii++], out m_Chance);
		int.TryParse(words[ii++], out m_PresentTable);
		int.TryParse(words[ii++], out m_PresentValue);
		int.TryParse(words[ii++], out m_PresentCount);
		// OtherChance is the last column here. In the battle reward table it comes fourth, so the
		// two layouts are not interchangeable.
		int.TryParse(words[ii++], out m_OtherChance);
	}
	
	public object Clone() {
		return this.MemberwiseClone();
	}
}

public class ArenaRewardTableList : BaseTableList {
	public Dictionary<int, ArenaRewardTableRow> m_Data;
	
	public ArenaRewardTableList() {
		m_Data = new Dictionary<int, ArenaRewardTableRow>();
	}
	
	public override void SetRow(string line) {
		ArenaRewardTableRow tempData = new ArenaRewardTableRow();
		tempData.DoField(line);
		
		// The first row for a key wins, and later ones are dropped silently.
		if(m_Data.ContainsKey(tempData.m_UniqueIndex))
			return;
		
		m_Data.Add(tempData.m_UniqueIndex, tempData);
	}
	
	public ArenaRewardTableRow GetRow(int index) {
		if(m_Data.ContainsKey(index))
			return m_Data[index];
		
		return null;
	}
	
	public ArenaRewardTableList CopyTable() {
		ArenaRewardTableList tableList = new ArenaRewardTableList();
		
		foreach(KeyValuePair<int, ArenaRewardTableRow> a in m_Data) {
			ArenaRewardTableRow temp = (ArenaRewardTableRow)a.Value.Clone();
			
			tableList.m_Data.Add(temp.m_UniqueIndex, temp);
		}
		return tableList;
	}
}
