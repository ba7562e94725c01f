/*
 * Parses twelve-column lines into MonsterWaveTableRow records and keeps them in a dictionary keyed
 * by the first column. The columns are integers except the three time and position floats. SetRow
 * skips ids already present, GetRow returns the stored row or null, and CopyTable builds a new
 * table from MemberwiseClone copies.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

public class MonsterWaveTableRow : BaseTableRow , System.ICloneable
{
	public int m_UniqueIndex;
	public int m_GroupID;
	public int m_MonsterGroup;
	public int m_MonsterID;
	public int m_AddtionTable;
	public int m_LevelTable;
	public float m_StartTime;
	public float m_StartPosition;
	public float m_DelayTimeMax;
	public int m_KeyMon;
	public int m_LevelEqual;
	public int m_LevelOver;

	public override void DoField(string line)
	{
		// At least twelve columns are required. For example, '101,1,2,30,0,4,2.5,0.5,1.0,1,0,0'
		// yields m_UniqueIndex 101, m_MonsterID 30, m_StartTime 2.5 and m_KeyMon 1.
		string[] datas = line.Split(',');
		int count = 0;
		
		int.TryParse(datas[count++] , out this.m_UniqueIndex);
		int.TryParse(datas[count++] , out this.m_GroupID);
		int.TryParse(datas[count++] , out this.m_MonsterGroup);
		int.TryParse(datas[count++] , out this.m_MonsterID);
		int.TryParse(datas[count++] , out this.m_AddtionTable);
		int.TryParse(datas[count++] , out this.m_LevelTable);
		// Time and position columns parse with the invariant culture, so a decimal point reads the
		// same on every locale.
		float.TryParse(datas[count++] , NumberStyles.Float, CultureInfo.InvariantCulture, out this.m_StartTime);
		float.TryParse(datas[count++] , NumberStyles.Float, CultureInfo.InvariantCulture, out this.m_StartPosition);
		float.TryParse(datas[count++] , NumberStyles.Float, CultureInfo.InvariantCulture, out this.m_DelayTimeMax);
		int.TryParse(datas[count++], out this.m_KeyMon);
		int.TryParse(datas[count++] , out this.m_LevelEqual);
		int.TryParse(datas[count++] , out this.m_LevelOver);
	}

	
	public object Clone()
	{
		return this.MemberwiseClone();
	}

}

public class MonsterWaveTableList : BaseTableList
{
	public Dictionary<int, MonsterWaveTableRow>	m_Data;

	public MonsterWaveTableList()
	{
		m_Data = new Dictionary<int, MonsterWaveTableRow> ();
	}

	public override void SetRow(string line)
	{
		MonsterWaveTableRow data = new MonsterWaveTableRow ();
		data.DoField (line);

		// Rows whose id is already stored are dropped without notice, so the first entry for an id
		// wins.
		if (m_Data.ContainsKey (data.m_UniqueIndex))
			return;
		m_Data.Add (data.m_UniqueIndex, data);
	}

	public MonsterWaveTableRow GetRow(int index)
	{
		// Gives back the stored instance, or null for an unknown id.
		if (m_Data.ContainsKey (index))
			return m_Data[index];
		return null;
	}
	//copyTable
	public MonsterWaveTableList CopyTable()
	{
		MonsterWaveTableList newData = new MonsterWaveTableList ();
		foreach(var pair in m_Data)
		{
			MonsterWaveTableRow row = (MonsterWaveTableRow)pair.Value.Clone();
			newData.m_Data.Add(row.m_UniqueIndex , row);
		}
		return newData;
	}
}
