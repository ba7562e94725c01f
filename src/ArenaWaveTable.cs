/*
 * Loads arena wave spawn rows from comma-separated lines into a dictionary keyed by the first
 * column. SetRow parses each line through DoField and keeps the first row for each key. GetRow
 * returns null on a miss, and CopyTable clones every row into a new list.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Globalization;

public class ArenaWaveTableRow : BaseTableRow, System.ICloneable {
	public int m_UniqueIndex;
	public int m_GroupID;
	public int m_MonsterGroup;
	public int m_MonsterID;
	public int m_LevelTable;
	public int m_AddtionTable;
	public int m_Score;
	public float m_StartTime;
	public float m_StartPosition;
	public float m_DelayTimeMax;
	public int m_KeyMon;
	public int m_StartRank;
	
	/// <summary>
	/// Needs 12 columns in this order. A shorter line throws IndexOutOfRangeException, and a failed
	/// parse leaves the field at 0.
	/// </summary>
	public override void DoField(string line) {
		string[] words = line.Split(',');
		int ii = 0;
		
		int.TryParse(words[ii++], out m_UniqueIndex);
		int.TryParse(words[ii++], out m_GroupID);
		int.TryParse(words[ii++], out m_MonsterGroup);
		int.TryParse(words[ii++], out m_MonsterID);
		int.TryParse(words[ii++], out m_LevelTable);
		int.TryParse(words[ii++], out m_AddtionTable);
		int.TryParse(words[ii++], out m_Score);
		// The three time and position cells use the invariant culture, so 2.5 reads correctly
		// whatever the device locale.
		float.TryParse(words[ii++], NumberStyles.Float, CultureInfo.InvariantCulture, out m_StartTime);
		float.TryParse(words[ii++], NumberStyles.Float, CultureInfo.InvariantCulture, out m_StartPosition);
		float.TryParse(words[ii++], NumberStyles.Float, CultureInfo.InvariantCulture, out m_DelayTimeMax);
		int.TryParse(words[ii++], out m_KeyMon);
		int.TryParse(words[ii++], out m_StartRank);
	}
	
	public object Clone() {
		return this.MemberwiseClone();
	}
}

public class ArenaWaveTableList : BaseTableList {
	public Dictionary<int, ArenaWaveTableRow> m_Data;
	
	public ArenaWaveTableList() {
		m_Data = new Dictionary<int, ArenaWaveTableRow>();
	}
	
	public override void SetRow(string line) {
		ArenaWaveTableRow tempData = new ArenaWaveTableRow();
		tempData.DoField(line);
		
		// Duplicate keys keep the first row, and a non-numeric key cell parses to 0.
		if(m_Data.ContainsKey(tempData.m_UniqueIndex))
			return;
		
		m_Data.Add(tempData.m_UniqueIndex, tempData);
	}
	
	public ArenaWaveTableRow GetRow(int index) {
		if(m_Data.ContainsKey(index))
			return m_Data[index];
		
		return null;
	}
	
	public ArenaWaveTableList CopyTable() {
		ArenaWaveTableList tableList = new ArenaWaveTableList();
		
		foreach(KeyValuePair<int, ArenaWaveTableRow> a in m_Data) {
			// Each clone is re-keyed by its own index, which matches the source key for rows added
			// through SetRow.
			ArenaWaveTableRow temp = (ArenaWaveTableRow)a.Value.Clone();
			
			tableList.m_Data.Add(temp.m_UniqueIndex, temp);
		}
		return tableList;
	}
}
