/*
 * Parses one comma-separated line into a DataTableRow and keeps the rows in a dictionary keyed by
 * the first column. DataTableList.SetRow creates a row, lets DoField fill its 39 fields in column
 * order, and inserts it unless the key is already taken. GetRow reads rows back, and CopyTable
 * builds a separate table of MemberwiseClone copies.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

using UnityEngine;

public class DataTableRow : BaseTableRow , System.ICloneable
{
	public int m_UniqueIndex;
	public float m_LifeTime;
	public int m_DataType;
	public int m_TargetOrder;
	public float m_UnitSize;
	public int m_MaxHP;
	public int m_Power;
	public float m_AttackSpeed;
	public float m_AttackDelay;
	public int m_BulletTarget;
	public int m_MoveSpeed;
	public int m_SkillMoveSpeed;
	public int m_Sight;
	public int m_HpRegen;
	public int m_LifeStealPower;
	public int m_CriticalChance;
	public int m_CriticalPower;
	public int m_Penetration;
	public int m_ResistDamage;
	public int m_MirrorDamage;
	public int m_BlowResistance;
	public int m_IgnoreKnockback;
	public float m_SkillCooltime;
	public string m_StartAbility;
	public string m_AttackAbility;
	public string m_AttackEndAbility;
	public string m_DamageAbility;
	public string m_DestoryAbility;
	public string m_SkillAbility;
	public string m_MoveAbility;
	public string m_AttackSummon;
	public string m_SkillSummon;
	public string m_Aura;
	public string m_AttackSound;
	public string m_DeadSound;
	public string m_SkillSound;
	public int m_DamageType;
	public string m_AttackVoice;
	public string m_SkillVoice;

	public override void DoField(string line)
	{
		// Split handles no quoting, so no text column may contain a comma. The line needs at least
		// 39 columns or the indexing throws IndexOutOfRangeException, and any columns past the
		// 39th are ignored.
		string[] datas = line.Split(',');
		int count = 0;

		// count moves on after every read, so each statement takes the next column. A failed
		// TryParse, such as on an empty cell, leaves the field at 0. For a line starting
		// '12,2.5,...', m_UniqueIndex is 12 and m_LifeTime is 2.5.
		int.TryParse(datas[count++] , out this.m_UniqueIndex);
		// float.TryParse uses the invariant culture here, so "1.5" parses the same whatever the
		// device's decimal separator.
		float.TryParse(datas[count++], NumberStyles.Float, CultureInfo.InvariantCulture, out this.m_LifeTime);
		int.TryParse(datas[count++] , out this.m_DataType);
		int.TryParse(datas[count++] , out this.m_TargetOrder);
		float.TryParse(datas[count++] , NumberStyles.Float, CultureInfo.InvariantCulture, out this.m_UnitSize);
		int.TryParse(datas[count++] , out this.m_MaxHP);
		int.TryParse(datas[count++] , out this.m_Power);
		float.TryParse(datas[count++] , NumberStyles.Float, CultureInfo.InvariantCulture, out this.m_AttackSpeed);
		float.TryParse(datas[count++] , NumberStyles.Float, CultureInfo.InvariantCulture, out this.m_AttackDelay);
		int.TryParse(datas[count++] , out this.m_BulletTarget);
		int.TryParse(datas[count++] , out this.m_MoveSpeed);
		int.TryParse(datas[count++] , out this.m_SkillMoveSpeed);
		int.TryParse(datas[count++] , out this.m_Sight);
		int.TryParse(datas[count++] , out this.m_HpRegen);
		int.TryParse(datas[count++] , out this.m_LifeStealPower);
		int.TryParse(datas[count++] , out this.m_CriticalChance);
		int.TryParse(datas[count++] , out this.m_CriticalPower);
		int.TryParse(datas[count++] , out this.m_Penetration);
		int.TryParse(datas[count++] , out this.m_ResistDamage);
		int.TryParse(datas[count++] , out this.m_MirrorDamage);
		int.TryParse(datas[count++] , out this.m_BlowResistance);
		int.TryParse(datas[count++] , out this.m_IgnoreKnockback);
		float.TryParse(datas[count++] , NumberStyles.Float, CultureInfo.InvariantCulture, out this.m_SkillCooltime);
		// The ability, summon, aura and sound columns are kept as raw text, with surrounding
		// spaces included.
		this.m_StartAbility = datas[count++];
		this.m_AttackAbility = datas[count++];
		this.m_AttackEndAbility = datas[count++];
		this.m_DamageAbility = datas[count++];
		this.m_DestoryAbility = datas[count++];
		this.m_SkillAbility = datas[count++];
		this.m_MoveAbility = datas[count++];
		this.m_AttackSummon = datas[count++];
		this.m_SkillSummon = datas[count++];
		this.m_Aura = datas[count++];
		this.m_AttackSound = datas[count++];
		this.m_DeadSound = datas[count++];
		this.m_SkillSound = datas[count++];
		int.TryParse(datas[count++] , out this.m_DamageType);
		this.m_AttackVoice = datas[count++];
		this.m_SkillVoice = datas[count++];
	}

	public object Clone()
	{
		return this.MemberwiseClone();
	}
}

public class DataTableList : BaseTableList
{
	public Dictionary<int, DataTableRow>	m_Data;

	public DataTableList()
	{
		m_Data = new Dictionary<int, DataTableRow> ();
	}

	public override void SetRow(string line)
	{
		DataTableRow data = new DataTableRow ();
		data.DoField (line);

		// On an existing key the first row stays and the new one is dropped without notice. Ids
		// that fail to parse all become 0, so only the first of those rows survives.
		if (m_Data.ContainsKey (data.m_UniqueIndex))
			return;
		m_Data.Add (data.m_UniqueIndex, data);
	}

	public DataTableRow GetRow(int index)
	{
		// Returns the stored row itself, not a copy, or null for an unknown key, so callers must
		// check for null and their edits change the table.
		if (m_Data.ContainsKey (index))
			return m_Data[index];
		return null;
	}
	//copyTable
	public DataTableList CopyTable()
	{
		DataTableList newData = new DataTableList ();
		foreach(var pair in m_Data)
		{
			// Every row field is an int, a float or an immutable string, so a clone shares no
			// mutable state with the source row.
			DataTableRow row = (DataTableRow)pair.Value.Clone();
			newData.m_Data.Add(row.m_UniqueIndex , row);
		}
		return newData;
	}
}
