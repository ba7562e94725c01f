/*
 * Turns each comma-separated line into a twelve-column EventTableRow and stores the rows keyed by
 * the parsed first column. GetRow hands back the stored instance or null, and CopyTable returns a
 * table of MemberwiseClone copies.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

public class EventTableRow : BaseTableRow , System.ICloneable
{
	public int m_UniqueIndex;
	public int m_GroupID;
	public string m_Name;
	public string m_Text;
	public int m_Actor;
	public string m_Image0;
	public string m_Image1;
	public string m_BGM;
	public int m_ImageRotation0;
	public int m_ImageRotation1;
	public string m_PlayVoice;
	public float m_VoiceDelay;

	public override void DoField(string line)
	{
		// m_Text is split like every other column, so text containing a comma shifts all later
		// columns. For example, 'Hello, world' stores m_Text as 'Hello', and m_Actor then tries to
		// parse ' world' and ends at 0.
		string[] datas = line.Split(',');
		int count = 0;

		int.TryParse(datas[count++] , out this.m_UniqueIndex);
		int.TryParse(datas[count++] , out this.m_GroupID);
		this.m_Name = datas[count++];
		this.m_Text = datas[count++];
		int.TryParse(datas[count++] , out this.m_Actor);
		this.m_Image0 = datas[count++];
		this.m_Image1 = datas[count++];
		this.m_BGM = datas[count++];
		int.TryParse(datas[count++] , out this.m_ImageRotation0);
		int.TryParse(datas[count++] , out this.m_ImageRotation1);
		this.m_PlayVoice = datas[count++];
		// With the invariant culture, '0.5' parses as 0.5 on every locale.
		float.TryParse(datas[count++] , NumberStyles.Float, CultureInfo.InvariantCulture, out this.m_VoiceDelay);
	}

	public object Clone()
	{
		return this.MemberwiseClone();
	}
}

public class EventTableList : BaseTableList
{
	public Dictionary<int, EventTableRow>	m_Data;

	public EventTableList()
	{
		m_Data = new Dictionary<int, EventTableRow> ();
	}

	public override void SetRow(string line)
	{
		EventTableRow data = new EventTableRow ();
		data.DoField (line);

		// Duplicate ids are dropped without notice, and the first row wins.
		if (m_Data.ContainsKey (data.m_UniqueIndex))
			return;
		m_Data.Add (data.m_UniqueIndex, data);
	}

	public EventTableRow GetRow(int index)
	{
		if (m_Data.ContainsKey (index))
			return m_Data[index];
		return null;
	}
	//copyTable
	public EventTableList CopyTable()
	{
		EventTableList newData = new EventTableList ();
		foreach(var pair in m_Data)
		{
			EventTableRow row = (EventTableRow)pair.Value.Clone();
			newData.m_Data.Add(row.m_UniqueIndex , row);
		}
		return newData;
	}
}
