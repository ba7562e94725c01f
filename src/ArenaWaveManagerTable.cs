/*
 * Loads arena wave control rows from comma-separated lines into a dictionary keyed by the first
 * column. SetRow keeps the first row per key, GetRow returns null on a miss, and CopyTable yields
 * independent row clones.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Globalization;

public class ArenaWaveManagerTableRow : BaseTableRow, System.ICloneable {
	public int m_UniqueIndex;
	public int m_RankGroupID;
	public int m_MonsterGroupID;
	public int m_Type;
	public string m_KeyMonster;
	public int m_Chance;
	public float m_TimeLimit;
	public int m_TimeScore;
	public int m_DefaultScore1;
	public int m_DefaultScore2;
	public int m_DefaultScore3;
	public int m_BossChanceScore;
	public int m_ArenaReward;
	
	/// <summary>
	/// Reads 13 columns by position. Fewer throws IndexOutOfRangeException, and any number that
	/// fails to parse becomes 0.
	/// </summary>
	public override void DoField(string line) {
		string[] words = line.Split(',');
		int ii = 0;
		
		int.TryParse(words[ii++], out m_UniqueIndex);
		int.TryParse(words[ii++], out m_RankGroupID);
		int.TryParse(words[ii++], out m_MonsterGroupID);
		int.TryParse(words[ii++], out m_Type);
		// The key monster cell is kept as raw text. A comma inside it would shift every following
		// column by one.
		m_KeyMonster = words[ii++];
		int.TryParse(words[ii++], out m_Chance);
		// The time limit uses the invariant culture, so 30.5 parses the same on comma-decimal
		// locales.
		float.TryParse(words[ii++], NumberStyles.Float, CultureInfo.InvariantCulture, out m_TimeLimit);
		int.TryParse(words[ii++], out m_TimeScore);
		int.TryParse(words[ii++], out m_DefaultScore1);
		int.TryParse(words[ii++], out m_DefaultScore2);
		int.TryParse(words[ii++], out m_DefaultScore3);
		int.TryParse(words[ii++], out m_BossChanceScore);
		int.TryParse(words[ii++], out m_ArenaReward);
	}
	
	public object Clone() {
		return this.MemberwiseClone();
	}
}

public class ArenaWaveManagerTableList : BaseTableList {
	public Dictionary<int, ArenaWaveManagerTableRow> m_Data;
	
	public ArenaWaveManagerTableList() {
		m_Data = new Dictionary<int, ArenaWaveManagerTableRow>();
	}
	
	public override void SetRow(string line) {
		ArenaWaveManagerTableRow tempData = new ArenaWaveManagerTableRow();
		tempData.DoField(line);
		
		// When a key repeats, only the first row is kept and later ones are dropped silently.
		if(m_Data.ContainsKey(tempData.m_UniqueIndex))
			return;
		
		m_Data.Add(tempData.m_UniqueIndex, tempData);
	}
	
	public ArenaWaveManagerTableRow GetRow(int index) {
		if(m_Data.ContainsKey(index))
			return m_Data[index];
		
		return null;
	}
	
	public ArenaWaveManagerTableList CopyTable() {
		ArenaWaveManagerTableList tableList = new ArenaWaveManagerTableList();
		
		foreach(KeyValuePair<int, ArenaWaveManagerTableRow> a in m_Data) {
			// All fields are numbers or immutable strings, so the clone is fully separate.
			ArenaWaveManagerTableRow temp = (ArenaWaveManagerTableRow)a.Value.Clone();
			
			tableList.m_Data.Add(temp.m_UniqueIndex, temp);
		}
		return tableList;
	}
}
