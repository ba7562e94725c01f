/*
 * Reads five-column lines into PackageTableRow records keyed by the first column, with lookup by
 * id and a copy of the table made from row clones.
 */
using System;
using System.Collections.Generic;

public class PackageTableRow : BaseTableRow , System.ICloneable
{
	public int m_UniqueIndex;
	public string m_BillingName;
	public int m_PresentIndex;
	public int m_Value;
	public int m_EA;

	public override void DoField(string line)
	{
		// Only m_BillingName is kept as text. The other four columns go through int.TryParse and
		// become 0 when blank or non-numeric, and a line with fewer than five columns throws.
		string[] datas = line.Split(',');
		int count = 0;

		int.TryParse(datas[count++] , out this.m_UniqueIndex);
		this.m_BillingName = datas[count++];
		int.TryParse(datas[count++] , out this.m_PresentIndex);
		int.TryParse(datas[count++] , out this.m_Value);
		int.TryParse(datas[count++] , out this.m_EA);
	}

	public object Clone()
	{
		return this.MemberwiseClone();
	}
}

public class PackageTableList : BaseTableList
{
	public Dictionary<int, PackageTableRow>	m_Data;

	public PackageTableList()
	{
		m_Data = new Dictionary<int, PackageTableRow> ();
	}

	public override void SetRow(string line)
	{
		PackageTableRow data = new PackageTableRow ();
		data.DoField (line);

		// The first row stored for each id is kept, and later ones are ignored.
		if (m_Data.ContainsKey (data.m_UniqueIndex))
			return;
		m_Data.Add (data.m_UniqueIndex, data);
	}

	public PackageTableRow GetRow(int index)
	{
		if (m_Data.ContainsKey (index))
			return m_Data[index];
		return null;
	}
	//copyTable
	public PackageTableList CopyTable()
	{
		PackageTableList newData = new PackageTableList ();
		foreach(var pair in m_Data)
		{
			PackageTableRow row = (PackageTableRow)pair.Value.Clone();
			newData.m_Data.Add(row.m_UniqueIndex , row);
		}
		return newData;
	}
}
