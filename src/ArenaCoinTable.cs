/*
 * Loads arena coin rows of three integer columns into a dictionary keyed by the first column.
 * SetRow keeps the first row for each key, GetRow returns null on a miss, and CopyTable gives a
 * new list of cloned rows.
 */
using UnityEngine;
using System.Collections.Generic;

public class ArenaCoinTableRow : BaseTableRow, System.ICloneable {
	public int m_UniqueIndex;
	public int m_WaveNumber;
	public int m_WaveCoin;
	
	/// <summary>
	/// Columns map by position. A short line throws IndexOutOfRangeException, and unparsable cells
	/// leave 0.
	/// </summary>
	public override void DoField(string line) {
		string[] words = line.Split(',');
		int ii = 0;
		
		int.TryParse(words[ii++], out m_UniqueIndex);
		int.TryParse(words[ii++], out m_WaveNumber);
		int.TryParse(words[ii++], out m_WaveCoin);
	}
	
	public object Clone() {
		return this.MemberwiseClone();
	}
}

public class ArenaCoinTableList : BaseTableList {
	public Dictionary<int, ArenaCoinTableRow> m_Data;
	
	public ArenaCoinTableList() {
		m_Data = new Dictionary<int, ArenaCoinTableRow>();
	}
	
	public override void SetRow(string line) {
		ArenaCoinTableRow tempData = new ArenaCoinTableRow();
		tempData.DoField(line);
		
		// Later duplicates of a key are ignored without notice.
		if(m_Data.ContainsKey(tempData.m_UniqueIndex))
			return;
		
		m_Data.Add(tempData.m_UniqueIndex, tempData);
	}
	
	public ArenaCoinTableRow GetRow(int index) {
		if(m_Data.ContainsKey(index))
			return m_Data[index];
		
		return null;
	}
	
	public ArenaCoinTableList CopyTable() {
		ArenaCoinTableList tableList = new ArenaCoinTableList();
		
		foreach(KeyValuePair<int, ArenaCoinTableRow> a in m_Data) {
			// All fields are ints, so the clone shares nothing with the source row.
			ArenaCoinTableRow temp = (ArenaCoinTableRow)a.Value.Clone();
			
			tableList.m_Data.Add(temp.m_UniqueIndex, temp);
		}
		return tableList;
	}
}
