/*
 * Holds DamageTableRow records keyed by m_UniqueIndex: SetRow has a new row parse one text line
 * and stores it, GetRow looks rows up, and CopyTable fills a new table with clones.
 */
using System.Collections.Generic;

public class DamageTableList : BaseTableList
{
	public Dictionary<int, DamageTableRow>	m_Data;

	public DamageTableList()
	{
		m_Data = new Dictionary<int, DamageTableRow> ();
	}

	public override void SetRow(string line)
	{
		DamageTableRow data = new DamageTableRow ();
		data.DoField (line);

		// On a repeated key the first stored row stays and the new one is dropped.
		if (m_Data.ContainsKey (data.m_UniqueIndex))
			return;
		m_Data.Add (data.m_UniqueIndex, data);
	}

	public DamageTableRow GetRow(int index)
	{
		if (m_Data.ContainsKey (index))
			return m_Data[index];
		return null;
	}
	//copyTable
	public DamageTableList CopyTable()
	{
		DamageTableList newData = new DamageTableList ();
		foreach(var pair in m_Data)
		{
			DamageTableRow row = (DamageTableRow)pair.Value.Clone();
			newData.m_Data.Add(row.m_UniqueIndex , row);
		}
		return newData;
	}
}
