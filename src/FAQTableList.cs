/*
 * Parses three-column lines into FAQTableRow records keyed by the integer first column, and offers
 * lookup and cloning of the whole table.
 */
using System;
using System.Collections.Generic;

public class FAQTableRow : BaseTableRow , System.ICloneable
{
	public int m_UniqueIndex;
	public string m_Title;
	public string m_Message;

	public override void DoField(string line)
	{
		// Commas split the text too: '3,Title,First, second' gives m_Message 'First', and the rest
		// of the line is ignored. A line with fewer than three columns throws
		// IndexOutOfRangeException.
		string[] datas = line.Split(',');
		int count = 0;

		int.TryParse(datas[count++] , out this.m_UniqueIndex);
		this.m_Title = datas[count++];
		this.m_Message = datas[count++];
	}

	public object Clone()
	{
		return this.MemberwiseClone();
	}
}

public class FAQTableList : BaseTableList
{
	public Dictionary<int, FAQTableRow>	m_Data;

	public FAQTableList()
	{
		m_Data = new Dictionary<int, FAQTableRow> ();
	}

	public override void SetRow(string line)
	{
		FAQTableRow data = new FAQTableRow ();
		data.DoField (line);

		if (m_Data.ContainsKey (data.m_UniqueIndex))
			return;
		m_Data.Add (data.m_UniqueIndex, data);
	}

	public FAQTableRow GetRow(int index)
	{
		// Returns the stored row, not a copy, or null for an unknown id.
		if (m_Data.ContainsKey (index))
			return m_Data[index];
		return null;
	}
	//copyTable
	public FAQTableList CopyTable()
	{
		FAQTableList newData = new FAQTableList ();
		foreach(var pair in m_Data)
		{
			FAQTableRow row = (FAQTableRow)pair.Value.Clone();
			newData.m_Data.Add(row.m_UniqueIndex , row);
		}
		return newData;
	}
}
