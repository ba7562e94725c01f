/*
 * Parses eight-column lines into LevelDataTableRow records, which hold only integer and float
 * columns. The rows are stored keyed by the first column, with lookup and cloning as in the other
 * tables.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

public class LevelDataTableRow : BaseTableRow , System.ICloneable
{
	public int m_UniqueIndex;
	public float m_Revision;
	public int m_MaxHP;
	public int m_Power;
	public float m_LifeTime;
	public float m_PerMaxHP;
	public float m_PerPower;
	public int m_BlowResistance;

	public override void DoField(string line)
	{
		// The line must hold at least eight comma-separated columns. For example,
		// '5,1.2,100,20,3.5,0.1,0.05,2' gives m_UniqueIndex 5, m_Revision 1.2, m_MaxHP 100 and
		// m_BlowResistance 2.
		string[] datas = line.Split(',');
		int count = 0;

		int.TryParse(datas[count++] , out this.m_UniqueIndex);
		// Float columns parse with the invariant culture; on failure the field is 0.
		float.TryParse(datas[count++], NumberStyles.Float, CultureInfo.InvariantCulture, out this.m_Revision);
		// m_MaxHP and m_Power are int columns, so '100.5' fails to parse and leaves 0 rather than
		// rounding.
		int.TryParse(datas[count++] , out this.m_MaxHP);
		int.TryParse(datas[count++] , out this.m_Power);
		float.TryParse(datas[count++], NumberStyles.Float, CultureInfo.InvariantCulture, out this.m_LifeTime);
		float.TryParse(datas[count++], NumberStyles.Float, CultureInfo.InvariantCulture, out this.m_PerMaxHP);
		float.TryParse(datas[count++], NumberStyles.Float, CultureInfo.InvariantCulture, out this.m_PerPower);
		int.TryParse(datas[count++] , out this.m_BlowResistance);
	}

	public object Clone()
	{
		return this.MemberwiseClone();
	}
}

public class LevelDataTableList : BaseTableList
{
	public Dictionary<int, LevelDataTableRow>	m_Data;

	public LevelDataTableList()
	{
		m_Data = new Dictionary<int, LevelDataTableRow> ();
	}

	public override void SetRow(string line)
	{
		LevelDataTableRow data = new LevelDataTableRow ();
		data.DoField (line);

		// A repeated id keeps the first row. Ids that fail to parse all become 0 and collide
		// there.
		if (m_Data.ContainsKey (data.m_UniqueIndex))
			return;
		m_Data.Add (data.m_UniqueIndex, data);
	}

	public LevelDataTableRow GetRow(int index)
	{
		if (m_Data.ContainsKey (index))
			return m_Data[index];
		return null;
	}
	//copyTable
	public LevelDataTableList CopyTable()
	{
		LevelDataTableList newData = new LevelDataTableList ();
		foreach(var pair in m_Data)
		{
			LevelDataTableRow row = (LevelDataTableRow)pair.Value.Clone();
			newData.m_Data.Add(row.m_UniqueIndex , row);
		}
		return newData;
	}
}
