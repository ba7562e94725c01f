/*
 * Loads extra stat rows from comma-separated lines into a dictionary keyed by the first column.
 * SetRow parses each line through DoField and keeps the first row for each key. GetRow returns
 * null for a missing key. CopyTable returns a new list whose rows are independent clones, so edits
 * to the copy do not reach these rows.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Globalization;

public class AddtionDataTableRow : BaseTableRow, System.ICloneable {
	public int m_UniqueIndex;
	public float m_LifeTime;
	public int m_MaxHP;
	public int m_Power;
	public float m_AttackSpeed;
	public int m_MoveSpeed;
	public int m_Sight;
	public int m_HpRegen;
	public int m_LifeStealPower;
	public int m_CriticalChance;
	public int m_CriticalPower;
	public int m_Penetration;
	public int m_ResistDamage;
	public int m_MirrorDamage;
	public int m_BlowResistance;
	
	/// <summary>
	/// Reads 15 columns in order. A line with fewer throws IndexOutOfRangeException, and any cell
	/// that fails to parse leaves its field at 0.
	/// </summary>
	public override void DoField(string line) {
		string[] words = line.Split(',');
		int ii = 0;
		
		int.TryParse(words[ii++], out m_UniqueIndex);
		// Float cells such as the life time and attack speed use the invariant culture, so 0.5
		// parses the same under any device locale.
		float.TryParse(words[ii++], NumberStyles.Float, CultureInfo.InvariantCulture, out m_LifeTime);
		int.TryParse(words[ii++], out m_MaxHP);
		int.TryParse(words[ii++], out m_Power);
		float.TryParse(words[ii++], NumberStyles.Float, CultureInfo.InvariantCulture, out m_AttackSpeed);
		int.TryParse(words[ii++], out m_MoveSpeed);
		int.TryParse(words[ii++], out m_Sight);
		int.TryParse(words[ii++], out m_HpRegen);
		int.TryParse(words[ii++], out m_LifeStealPower);
		int.TryParse(words[ii++], out m_CriticalChance);
		int.TryParse(words[ii++], out m_CriticalPower);
		int.TryParse(words[ii++], out m_Penetration);
		int.TryParse(words[ii++], out m_ResistDamage);
		int.TryParse(words[ii++], out m_MirrorDamage);
		int.TryParse(words[ii++], out m_BlowResistance);
	}
	
	public object Clone() {
		return this.MemberwiseClone();
	}
}

public class AddtionDataTableList : BaseTableList {
	public Dictionary<int, AddtionDataTableRow> m_Data;
	
	public AddtionDataTableList() {
		m_Data = new Dictionary<int, AddtionDataTableRow>();
	}
	
	public override void SetRow(string line) {
		AddtionDataTableRow tempData = new AddtionDataTableRow();
		tempData.DoField(line);
		
		// A repeated key keeps the earlier row and silently drops this one.
		if(m_Data.ContainsKey(tempData.m_UniqueIndex))
			return;
		
		m_Data.Add(tempData.m_UniqueIndex, tempData);
	}
	
	public AddtionDataTableRow GetRow(int index) {
		if(m_Data.ContainsKey(index))
			return m_Data[index];
		
		return null;
	}
	
	public AddtionDataTableList CopyTable() {
		AddtionDataTableList tableList = new AddtionDataTableList();
		
		foreach(KeyValuePair<int, AddtionDataTableRow> a in m_Data) {
			// Every field is a number, so MemberwiseClone yields a fully separate row.
			AddtionDataTableRow temp = (AddtionDataTableRow)a.Value.Clone();
			
			tableList.m_Data.Add(temp.m_UniqueIndex, temp);
		}
		return tableList;
	}
}
