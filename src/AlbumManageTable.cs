/*
 * Loads album rows of three integer columns into a dictionary keyed by the first column. Duplicate
 * keys keep the first row read, lookups of missing keys return null, and CopyTable clones each row
 * into a new list.
 */
using UnityEngine;
using System.Collections.Generic;

public class AlbumTableRow : BaseTableRow, System.ICloneable {
	public int m_UniqueIndex;
	public int m_CardIndex;
	public int m_LinkIndex;
	
	/// <summary>
	/// Fewer than three columns throws IndexOutOfRangeException, and unparsable cells become 0.
	/// </summary>
	public override void DoField(string line) {
		string[] words = line.Split(',');
		int ii = 0;
		
		int.TryParse(words[ii++], out m_UniqueIndex);
		int.TryParse(words[ii++], out m_CardIndex);
		int.TryParse(words[ii++], out m_LinkIndex);
	}
	
	public object Clone() {
		return this.MemberwiseClone();
	}
}

public class AlbumTableList : BaseTableList {
	public Dictionary<int, AlbumTableRow> m_Data;
	
	public AlbumTableList() {
		m_Data = new Dictionary<int, AlbumTableRow>();
	}
	
	public override void SetRow(string line) {
		AlbumTableRow tempData = new AlbumTableRow();
		tempData.DoField(line);
		
		// A non-numeric key cell parses to 0, so several such rows collapse to the first one.
		if(m_Data.ContainsKey(tempData.m_UniqueIndex))
			return;
		
		m_Data.Add(tempData.m_UniqueIndex, tempData);
	}
	
	public AlbumTableRow GetRow(int index) {
		if(m_Data.ContainsKey(index))
			return m_Data[index];
		
		return null;
	}
	
	public AlbumTableList CopyTable() {
		AlbumTableList tableList = new AlbumTableList();
		
		foreach(KeyValuePair<int, AlbumTableRow> a in m_Data) {
			AlbumTableRow temp = (AlbumTableRow)a.Value.Clone();
			
			// The row is keyed again by its own index, which matches the source key for rows added
			// through SetRow.
			tableList.m_Data.Add(temp.m_UniqueIndex, temp);
		}
		return tableList;
	}
}
