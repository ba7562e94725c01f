/*
 * Parses six-column lines into PresentTableRow records keyed by the integer first column, offering
 * lookup by id and a clone-based copy of the table.
 */
using System;
using System.Collections.Generic;

public class PresentTableRow : BaseTableRow , System.ICloneable
{
	public int m_UniqueIndex;
	public string m_Name;
	public string m_Type;
	public int m_Value;
	public string m_Icon;
	public string m_ReceiveMessage;

	public override void DoField(string line)
	{
		// m_Name, m_Type and m_Icon are raw text, and m_Type is neither parsed nor checked.
		// m_ReceiveMessage is the last column and is cut at its first comma, since the whole line
		// is split on commas.
		string[] datas = line.Split(',');
		int count = 0;

		int.TryParse(datas[count++] , out this.m_UniqueIndex);
		this.m_Name = datas[count++];
		this.m_Type = datas[count++];
		int.TryParse(datas[count++] , out this.m_Value);
		this.m_Icon = datas[count++];
		this.m_ReceiveMessage = datas[count++];
	}

	public object Clone()
	{
		return this.MemberwiseClone();
	}
}

public class PresentTableList : BaseTableList
{
	public Dictionary<int, PresentTableRow>	m_Data;

	public PresentTableList()
	{
		m_Data = new Dictionary<int, PresentTableRow> ();
	}

	public override void SetRow(string line)
	{
		PresentTableRow data = new PresentTableRow ();
		data.DoField (line);

		// Duplicate ids are ignored, and the first row stays.
		if (m_Data.ContainsKey (data.m_UniqueIndex))
			return;
		m_Data.Add (data.m_UniqueIndex, data);
	}

	public PresentTableRow GetRow(int index)
	{
		if (m_Data.ContainsKey (index))
			return m_Data[index];
		return null;
	}
	//copyTable
	public PresentTableList CopyTable()
	{
		PresentTableList newData = new PresentTableList ();
		foreach(var pair in m_Data)
		{
			PresentTableRow row = (PresentTableRow)pair.Value.Clone();
			newData.m_Data.Add(row.m_UniqueIndex , row);
		}
		return newData;
	}
}
