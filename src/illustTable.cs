/*
 * Illustration table keyed by a string index. Each row holds a resource path, three URL columns
 * and a voice value. UIAlbumItem passes m_Path to Resources.Load. Duplicate keys are logged and
 * skipped, GetRow returns null for unknown keys, and CopyTable builds a copy from shallow clones.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

// Illust_Table Row

public class illustTableRow : BaseTableRow, ICloneable
{
	public string m_UniqueIndex;
	public string m_Path;
	public string m_HighURL;
	public string m_PrevHighURL;
	public string m_NextHighURL;
	public string m_Voice;
	
	public illustTableRow() 
	{
	}
	
	/// <summary>
	/// All six columns are kept as raw strings with no trimming. A line with fewer than six values
	/// throws IndexOutOfRangeException.
	/// </summary>
	public override void DoField(string line) 
	{
		string[] strArray = line.Split(',');
		int nIndex = 0;
		m_UniqueIndex = strArray[nIndex++];
		m_Path = strArray[nIndex++];
		m_HighURL = strArray[nIndex++];
		m_PrevHighURL = strArray[nIndex++];
		m_NextHighURL = strArray[nIndex++];
		m_Voice = strArray[nIndex++];
	}
	
	public object Clone()
	{
		return MemberwiseClone();
	}
}

public class illustTableList : BaseTableList
{
	public Dictionary<string, illustTableRow> m_Data;
	
	public illustTableList() 
	{
		m_Data = new Dictionary<string, illustTableRow>();
	}
	
	public override void SetRow(string line) 
	{
		illustTableRow illustData = new illustTableRow();
		illustData.DoField(line);
		// The duplicated key is written to the Unity log, and the first row stored under it is
		// kept.
		if (m_Data.ContainsKey(illustData.m_UniqueIndex))
		{
			Debug.Log(illustData.m_UniqueIndex);
			return;
		}
		
		m_Data.Add(illustData.m_UniqueIndex, illustData);
	}

	/// <summary>
	/// A missing key gives null, but a null key makes ContainsKey throw ArgumentNullException.
	/// </summary>
	public illustTableRow GetRow(string index)
	{
		if(m_Data.ContainsKey(index))
			return m_Data[index];
		
		return null;
	}

	public illustTableList CopyTable() {
		illustTableList o = new illustTableList();

		foreach(KeyValuePair<string, illustTableRow> kv in this.m_Data) {
			illustTableRow row = (illustTableRow)kv.Value.Clone();
			o.m_Data.Add(row.m_UniqueIndex, row);
		}

		return o;
	}
}
