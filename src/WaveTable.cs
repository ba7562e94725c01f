/*
 * Parses battle stage wave lines into rows keyed by m_UniqueIndex. SetRow keeps the first line for
 * each index, GetRow returns null for unknown indexes, and CopyTable builds a copy from shallow
 * clones. Integer columns that fail to parse become 0.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

// BattleStageWaveTable Row

public class WaveTableRow : BaseTableRow, ICloneable
{
	public int m_UniqueIndex;
	public int m_GroupID;
	public int m_WaveID;
	public int m_CardID;
	public int m_AddtionTable;
	public float m_DelayTime;
	public float m_SummonPosition;
	public int m_LoopCount;
	public float m_LoopTime;
	public int m_Difficult;
	
	public WaveTableRow() 
	{

	}
	
	/// <summary>
	/// Exactly ten columns are read by position, so the line needs at least ten values or indexing
	/// throws. Any extra values are ignored.
	/// </summary>
	public override void DoField(string line) 
	{
		string[] strArray = line.Split(',');
		int nIndex = 0;
		int.TryParse(strArray[nIndex++], out m_UniqueIndex);
		int.TryParse(strArray[nIndex++], out m_GroupID);
		int.TryParse(strArray[nIndex++], out m_WaveID);
		int.TryParse(strArray[nIndex++], out m_CardID);
		int.TryParse(strArray[nIndex++], out m_AddtionTable);
		// Floats are parsed with the invariant culture, so "1.5" reads the same in every locale.
		float.TryParse(strArray[nIndex++], NumberStyles.Float, CultureInfo.InvariantCulture, out m_DelayTime);
		float.TryParse(strArray[nIndex++], NumberStyles.Float, CultureInfo.InvariantCulture, out m_SummonPosition);
		int.TryParse(strArray[nIndex++], out m_LoopCount);
		float.TryParse(strArray[nIndex++], NumberStyles.Float, CultureInfo.InvariantCulture, out m_LoopTime);
		int.TryParse(strArray[nIndex++], out m_Difficult);
	}
	
	public object Clone()
	{
		return MemberwiseClone();
	}
}

public class WaveTableList : BaseTableList
{
	public Dictionary<int, WaveTableRow> m_Data;
	
	public WaveTableList() 
	{
		m_Data = new Dictionary<int, WaveTableRow>();
	}
	
	/// <summary>
	/// A later line with an index that is already stored is dropped silently, so the first
	/// definition of each wave row is kept.
	/// </summary>
	public override void SetRow(string line) 
	{
		WaveTableRow WaveData = new WaveTableRow();
		WaveData.DoField(line);
		if (m_Data.ContainsKey(WaveData.m_UniqueIndex))
			return;
		
		m_Data.Add(WaveData.m_UniqueIndex, WaveData);
	}

	public WaveTableRow GetRow(int index)
	{
		if(m_Data.ContainsKey(index))
			return m_Data[index];
		
		return null;
	}

	/// <summary>
	/// Each clone copies only ints and floats, so the copied table shares no mutable state with
	/// this one.
	/// </summary>
	public WaveTableList CopyTable() {
		WaveTableList o = new WaveTableList();

		foreach(KeyValuePair<int, WaveTableRow> kv in this.m_Data) {
			WaveTableRow row = (WaveTableRow)kv.Value.Clone();
			o.m_Data.Add(row.m_UniqueIndex, row);
		}

		return o;
	}
}
