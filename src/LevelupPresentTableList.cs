/*
 * Reads six-column lines into LevelupPresentTableRow records keyed by the first column, and
 * provides lookup by id and a copy of the table built from clones.
 */
using System;
using System.Collections.Generic;

public class LevelupPresentTableRow : BaseTableRow , System.ICloneable
{
	public int m_UniqueIndex;
	public int m_Level_Number;
	public int m_PresentID;
	public int m_PresentValue;
	public int m_PresentCount;
	public string m_PresentComment;

	public override void DoField(string line)
	{
		// The five numeric columns come first and m_PresentComment comes last as raw text. A comma
		// inside the comment cuts it at that comma and drops the rest.
		string[] datas = line.Split(',');
		int count = 0;

		int.TryParse(datas[count++] , out this.m_UniqueIndex);
		int.TryParse(datas[count++] , out this.m_Level_Number);
		int.TryParse(datas[count++] , out this.m_PresentID);
		int.TryParse(datas[count++] , out this.m_PresentValue);
		int.TryParse(datas[count++] , out this.m_PresentCount);
		this.m_PresentComment = datas[count++];
	}

	public object Clone()
	{
		return this.MemberwiseClone();
	}
}

public class LevelupPresentTableList : BaseTableList
{
	public Dictionary<int, LevelupPresentTableRow>	m_Data;

	public LevelupPresentTableList()
	{
		m_Data = new Dictionary<int, LevelupPresentTableRow> ();
	}

	public override void SetRow(string line)
	{
		LevelupPresentTableRow data = new LevelupPresentTableRow ();
		data.DoField (line);

		// Later rows with an existing id are skipped without a log entry.
		if (m_Data.ContainsKey (data.m_UniqueIndex))
			return;
		m_Data.Add (data.m_UniqueIndex, data);
	}

	public LevelupPresentTableRow GetRow(int index)
	{
		// Returns the stored instance, or null when the id is absent.
		if (m_Data.ContainsKey (index))
			return m_Data[index];
		return null;
	}
	//copyTable
	public LevelupPresentTableList CopyTable()
	{
		LevelupPresentTableList newData = new LevelupPresentTableList ();
		foreach(var pair in m_Data)
		{
			LevelupPresentTableRow row = (LevelupPresentTableRow)pair.Value.Clone();
			newData.m_Data.Add(row.m_UniqueIndex , row);
		}
		return newData;
	}
}
