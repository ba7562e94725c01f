/*
 * Parses six-column lines into LoginEventTableRow records keyed by the integer first column, with
 * lookup by id and cloning of the whole table.
 */
using System;
using System.Collections.Generic;

public class LoginEventTableRow : BaseTableRow , System.ICloneable
{
	public int m_UniqueIndex;
	public int m_Month_set;
	public int m_Day_set;
	public int m_PresentID;
	public int m_PresentCount;
	public string m_Calendar_URL;

	public override void DoField(string line)
	{
		// m_Month_set and m_Day_set are plain ints with no range check, so '13' or '0' is stored
		// as read. m_Calendar_URL is the raw last column and cannot contain a comma.
		string[] datas = line.Split(',');
		int count = 0;

		int.TryParse(datas[count++] , out this.m_UniqueIndex);
		int.TryParse(datas[count++] , out this.m_Month_set);
		int.TryParse(datas[count++] , out this.m_Day_set);
		int.TryParse(datas[count++] , out this.m_PresentID);
		int.TryParse(datas[count++] , out this.m_PresentCount);
		this.m_Calendar_URL = datas[count++];
	}

	public object Clone()
	{
		return this.MemberwiseClone();
	}
}

public class LoginEventTableList : BaseTableList
{
	public Dictionary<int, LoginEventTableRow>	m_Data;

	public LoginEventTableList()
	{
		m_Data = new Dictionary<int, LoginEventTableRow> ();
	}

	public override void SetRow(string line)
	{
		LoginEventTableRow data = new LoginEventTableRow ();
		data.DoField (line);

		// The first row per id wins, and ids that fail to parse collapse to key 0.
		if (m_Data.ContainsKey (data.m_UniqueIndex))
			return;
		m_Data.Add (data.m_UniqueIndex, data);
	}

	public LoginEventTableRow GetRow(int index)
	{
		if (m_Data.ContainsKey (index))
			return m_Data[index];
		return null;
	}
	//copyTable
	public LoginEventTableList CopyTable()
	{
		// Clones hold only ints and a string, so the copy shares no mutable state with the source.
		LoginEventTableList newData = new LoginEventTableList ();
		foreach(var pair in m_Data)
		{
			LoginEventTableRow row = (LoginEventTableRow)pair.Value.Clone();
			newData.m_Data.Add(row.m_UniqueIndex , row);
		}
		return newData;
	}
}
