/*
 * Stores MessageboxTableRow records keyed by the text of the first column rather than a number.
 * Each row holds three message columns, and lookup and copying follow the other tables.
 */
using System;
using System.Collections.Generic;

public class MessageboxTableRow : BaseTableRow , System.ICloneable
{
	public string m_Name;
	public string m_MessageKor;
	public string m_MessageJp;
	public string m_MessageEn;

	public override void DoField(string line)
	{
		// No column is parsed and all four are stored as raw text. A message containing a comma
		// loses everything after it, and a missing message column throws IndexOutOfRangeException.
		string[] datas = line.Split(',');
		int count = 0;

		this.m_Name = datas[count++];
		this.m_MessageKor = datas[count++];
		this.m_MessageJp = datas[count++];
		this.m_MessageEn = datas[count++];
	}

	public object Clone()
	{
		return this.MemberwiseClone();
	}
}

public class MessageboxTableList : BaseTableList
{
	public Dictionary<string, MessageboxTableRow>	m_Data;

	public MessageboxTableList()
	{
		m_Data = new Dictionary<string, MessageboxTableRow> ();
	}

	public override void SetRow(string line)
	{
		MessageboxTableRow data = new MessageboxTableRow ();
		data.DoField (line);

		// Keys compare by exact, case-sensitive text, and the first row for a name wins.
		if (m_Data.ContainsKey (data.m_Name))
			return;
		m_Data.Add (data.m_Name, data);
	}

	public MessageboxTableRow GetRow(string index)
	{
		if (m_Data.ContainsKey (index))
			return m_Data[index];
		return null;
	}
	//copyTable
	public MessageboxTableList CopyTable()
	{
		MessageboxTableList newData = new MessageboxTableList ();
		foreach(var pair in m_Data)
		{
			MessageboxTableRow row = (MessageboxTableRow)pair.Value.Clone();
			newData.m_Data.Add(row.m_Name , row);
		}
		return newData;
	}
}
