/*
 * Reads four integer columns per line into a FriendEventTableRow and keeps the rows in a
 * dictionary keyed by the first column, with lookup by key and a copy built from row clones.
 */
using System;
using System.Collections.Generic;

public class FriendEventTableRow : BaseTableRow , System.ICloneable
{
	public int m_UniqueIndex;
	public int m_People_Number;
	public int m_PresentID;
	public int m_PresentCount;

	public override void DoField(string line)
	{
		// All four columns go through int.TryParse, so a blank or non-numeric cell becomes 0
		// instead of throwing. Only a line with fewer than four columns throws.
		string[] datas = line.Split(',');
		int count = 0;

		int.TryParse(datas[count++] , out this.m_UniqueIndex);
		int.TryParse(datas[count++] , out this.m_People_Number);
		int.TryParse(datas[count++] , out this.m_PresentID);
		int.TryParse(datas[count++] , out this.m_PresentCount);
	}

	public object Clone()
	{
		return this.MemberwiseClone();
	}
}

public class FriendEventTableList : BaseTableList
{
	public Dictionary<int, FriendEventTableRow>	m_Data;

	public FriendEventTableList()
	{
		m_Data = new Dictionary<int, FriendEventTableRow> ();
	}

	public override void SetRow(string line)
	{
		FriendEventTableRow data = new FriendEventTableRow ();
		data.DoField (line);

		// For a repeated id, the first row stored wins.
		if (m_Data.ContainsKey (data.m_UniqueIndex))
			return;
		m_Data.Add (data.m_UniqueIndex, data);
	}

	public FriendEventTableRow GetRow(int index)
	{
		if (m_Data.ContainsKey (index))
			return m_Data[index];
		return null;
	}
	//copyTable
	public FriendEventTableList CopyTable()
	{
		FriendEventTableList newData = new FriendEventTableList ();
		foreach(var pair in m_Data)
		{
			FriendEventTableRow row = (FriendEventTableRow)pair.Value.Clone();
			newData.m_Data.Add(row.m_UniqueIndex , row);
		}
		return newData;
	}
}
