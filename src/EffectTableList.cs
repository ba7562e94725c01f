/*
 * Parses six-column lines into EffectTableRow records and keeps them in a dictionary keyed by the
 * first column as a string. SetRow stores new rows, GetRow returns the stored instance or null,
 * and CopyTable rebuilds the table from row clones.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

public class EffectTableRow : BaseTableRow , System.ICloneable
{
	public string m_UniqueIndex;
	public string m_Path;
	public string m_PathTurn;
	public string m_Point;
	public int m_Follow;
	public int m_LocalRotationIdentity;

	public override void DoField(string line)
	{
		// The first four columns stay raw text. m_Follow and m_LocalRotationIdentity become 0 when
		// their cell is not an integer.
		string[] datas = line.Split(',');
		int count = 0;

		this.m_UniqueIndex = datas[count++];
		this.m_Path = datas[count++];
		this.m_PathTurn = datas[count++];
		this.m_Point = datas[count++];
		int.TryParse(datas[count++] , out this.m_Follow);
		int.TryParse(datas[count++] , out this.m_LocalRotationIdentity);
	}

	public object Clone()
	{
		return this.MemberwiseClone();
	}
}

public class EffectTableList : BaseTableList
{
	public Dictionary<string, EffectTableRow>	m_Data;

	public EffectTableList()
	{
		m_Data = new Dictionary<string, EffectTableRow> ();
	}

	public override void SetRow(string line)
	{
		EffectTableRow data = new EffectTableRow ();
		data.DoField (line);

		// A repeated key writes that key to the Unity log and keeps the first row.
		if (m_Data.ContainsKey(data.m_UniqueIndex))
		{
			Debug.Log(data.m_UniqueIndex);
			return;
		}
		m_Data.Add (data.m_UniqueIndex, data);
	}

	public EffectTableRow GetRow(string index)
	{
		if (m_Data.ContainsKey (index))
			return m_Data[index];
		return null;
	}
	//copyTable
	public EffectTableList CopyTable()
	{
		EffectTableList newData = new EffectTableList ();
		foreach(var pair in m_Data)
		{
			EffectTableRow row = (EffectTableRow)pair.Value.Clone();
			newData.m_Data.Add(row.m_UniqueIndex , row);
		}
		return newData;
	}
}
