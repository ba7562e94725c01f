/*
 * Loads per-level account settings from comma-separated lines, keyed by the level in the first
 * column. GetRow returns null for an unknown level, and CopyTable builds a new list of independent
 * row copies.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Globalization;

public class AccountTableRow : BaseTableRow, System.ICloneable {
	public int m_Level;
	public string m_Exp;
	public int m_DeckMaxCost;
	public int m_MaxSoul;
	public float m_SoulRecovery;
	public int m_DeckSlot;
	public int m_MaxBp;

	public override void DoField(string line) {
		string[] words = line.Split(',');
		int ii = 0;
		
		int.TryParse(words[ii++], out m_Level);
		// The experience cell is stored as text and not parsed, so any numeric use has to convert
		// it first.
		m_Exp = words[ii++];
		int.TryParse(words[ii++], out m_DeckMaxCost);
		int.TryParse(words[ii++], out m_MaxSoul);
		// Parsed with the invariant culture, so a decimal point is expected whatever the device
		// locale.
		float.TryParse(words[ii++], NumberStyles.Float, CultureInfo.InvariantCulture, out m_SoulRecovery);
		int.TryParse(words[ii++], out m_DeckSlot);
		int.TryParse(words[ii++], out m_MaxBp);
	}
	
	public object Clone() {
		return this.MemberwiseClone();
	}
}

public class AccountTableList : BaseTableList {
	public Dictionary<int, AccountTableRow> m_Data;
	
	public AccountTableList() {
		m_Data = new Dictionary<int, AccountTableRow>();
	}
	
	public override void SetRow(string line) {
		AccountTableRow tempData = new AccountTableRow();
		tempData.DoField(line);
		
		// When levels repeat, only the first row read is kept. A non-numeric level cell becomes
		// key 0.
		if(m_Data.ContainsKey(tempData.m_Level))
			return;
		
		m_Data.Add(tempData.m_Level, tempData);
	}
	
	public AccountTableRow GetRow(int index) {
		if(m_Data.ContainsKey(index))
			return m_Data[index];
		
		return null;
	}
	
	public AccountTableList CopyTable() {
		AccountTableList tableList = new AccountTableList();
		
		foreach(KeyValuePair<int, AccountTableRow> a in m_Data) {
			AccountTableRow temp = (AccountTableRow)a.Value.Clone();
			
			tableList.m_Data.Add(temp.m_Level, temp);
		}
		return tableList;
	}
}
