/*
 * Loads arena stage settings from comma-separated lines into a dictionary keyed by the first
 * column. SetRow fills a row through DoField and keeps only the first row for each key. GetRow
 * returns null for a missing stage, and CopyTable returns a list of independent clones.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Globalization;

public class ArenaStageTableRow : BaseTableRow, System.ICloneable {
	public int m_UniqueIndex;
	public int m_HomeBaseCardID;
	public float m_HomePosition;
	public int m_EnemyBaseCardID;
	public float m_EnemyPosition;
	public string m_CameraLimit;
	public string m_DeadLine;
	public string m_MapResources;
	public string m_BGM;
	public int m_Bpcost;
	public int m_Fcomcost;
	public int m_ArenaBooster;
	
	/// <summary>
	/// Reads 12 columns in order. A shorter line throws IndexOutOfRangeException, and a numeric
	/// cell that fails to parse leaves 0.
	/// </summary>
	public override void DoField(string line) {
		string[] words = line.Split(',');
		int ii = 0;
		
		int.TryParse(words[ii++], out m_UniqueIndex);
		int.TryParse(words[ii++], out m_HomeBaseCardID);
		// The position cells use the invariant culture, so a decimal point is expected regardless
		// of device locale.
		float.TryParse(words[ii++], NumberStyles.Float, CultureInfo.InvariantCulture, out m_HomePosition);
		int.TryParse(words[ii++], out m_EnemyBaseCardID);
		float.TryParse(words[ii++], NumberStyles.Float, CultureInfo.InvariantCulture, out m_EnemyPosition);
		// These four text cells are stored verbatim and unparsed. A value that itself holds a
		// comma would be split and shift every later column.
		m_CameraLimit = words[ii++];
		m_DeadLine = words[ii++];
		m_MapResources = words[ii++];
		m_BGM = words[ii++];
		int.TryParse(words[ii++], out m_Bpcost);
		int.TryParse(words[ii++], out m_Fcomcost);
		int.TryParse(words[ii++], out m_ArenaBooster);
	}
	
	public object Clone() {
		return this.MemberwiseClone();
	}
}

public class ArenaStageTableList : BaseTableList {
	public Dictionary<int, ArenaStageTableRow> m_Data;
	
	public ArenaStageTableList() {
		m_Data = new Dictionary<int, ArenaStageTableRow>();
	}
	
	public override void SetRow(string line) {
		ArenaStageTableRow tempData = new ArenaStageTableRow();
		tempData.DoField(line);
		
		// A repeated stage key is ignored, so the earliest line in the data decides that stage.
		if(m_Data.ContainsKey(tempData.m_UniqueIndex))
			return;
		
		m_Data.Add(tempData.m_UniqueIndex, tempData);
	}
	
	public ArenaStageTableRow GetRow(int index) {
		if(m_Data.ContainsKey(index))
			return m_Data[index];
		
		return null;
	}
	
	public ArenaStageTableList CopyTable() {
		ArenaStageTableList tableList = new ArenaStageTableList();
		
		foreach(KeyValuePair<int, ArenaStageTableRow> a in m_Data) {
			// Fields are numbers and immutable strings, so the clone can be edited without
			// touching the source row.
			ArenaStageTableRow temp = (ArenaStageTableRow)a.Value.Clone();
			
			tableList.m_Data.Add(temp.m_UniqueIndex, temp);
		}
		return tableList;
	}
}
