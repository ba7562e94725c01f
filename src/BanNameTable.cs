/*
 * Loads banned names from text lines into a dictionary keyed by the name itself. Only the text
 * before the first comma of each line is used. GetRow returns null when a name is absent, and
 * CopyTable copies every entry.
 */
using UnityEngine;
using System.Collections.Generic;

public class BanNameTableRow : BaseTableRow, System.ICloneable {
	public string m_Name;
	
	public override void DoField(string line) {
		string[] words = line.Split(',');
		int ii = 0;
		
		// The name is kept exactly as written, with no trimming or case change.
		m_Name = words[ii++];
	}
	
	public object Clone() {
		return this.MemberwiseClone();
	}
}

public class BanNameTableList : BaseTableList {
	public Dictionary<string, BanNameTableRow> m_Data;
	
	public BanNameTableList() {
		m_Data = new Dictionary<string, BanNameTableRow>();
	}
	
	public override void SetRow(string line) {
		BanNameTableRow tempData = new BanNameTableRow();
		tempData.DoField(line);
		
		// Repeated names are skipped, so each name is stored once.
		if(m_Data.ContainsKey(tempData.m_Name))
			return;
		
		m_Data.Add(tempData.m_Name, tempData);
	}
	
	/// <summary>
	/// The default string comparer matches exactly, so the lookup is case-sensitive and spacing
	/// must match.
	/// </summary>
	public BanNameTableRow GetRow(string index) {
		if(m_Data.ContainsKey(index))
			return m_Data[index];
		
		return null;
	}
	
	public BanNameTableList CopyTable() {
		BanNameTableList tableList = new BanNameTableList();
		
		foreach(KeyValuePair<string, BanNameTableRow> a in m_Data) {
			BanNameTableRow temp = (BanNameTableRow)a.Value.Clone();
			
			tableList.m_Data.Add(temp.m_Name, temp);
		}
		return tableList;
	}
}
