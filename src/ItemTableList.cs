/*
 * Parses 36-column lines into ItemTableRow records and stores them in a dictionary keyed by the
 * first column. ItemTableList.SetRow fills a fresh row through DoField, logs the row's m_Name to
 * the Unity console when its key is already present, and otherwise adds it. GetRow returns the
 * stored row or null, and CopyTable returns a new table of MemberwiseClone copies.
 */
using System;
using System.Collections.Generic;

using UnityEngine;
using System.Globalization;

public class ItemTableRow : BaseTableRow , System.ICloneable
{
	public int m_UniqueIndex;
	public string m_Name;
	public int m_EnchantNext;
	public int m_Enchant;
	public int m_EnchantCashChance;
	public int m_EnchantPriceCash;
	public int m_EnchantCoinChance;
	public int m_EnchantPriceCoin;
	public string m_Icon;
	public int m_Sell;
	public int m_Grade;
	public int m_MaxHP;
	public int m_Power;
	public float m_AttackSpeed;
	public int m_MoveSpeed;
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
	public float m_MaxHpRegen;
	public int m_CardMaxHP;
	public int m_CardPower;
	public float m_CardCoolTime;
	public float m_SkillCoolTime;
	public float m_SoulRecovery;
	public int m_MaxSoul;
	public string m_AttackAbility;
	public int m_BillingIndex;
	public int m_EffectType;
	public int m_MixBoosterID;

	public override void DoField(string line)
	{
		// Columns are read strictly by position, so the source lines must follow this exact order,
		// and inserting a column anywhere shifts every later field. A line with fewer than 36
		// columns throws IndexOutOfRangeException, and extra columns are ignored.
		string[] datas = line.Split(',');
		int count = 0;

		int.TryParse(datas[count++] , out this.m_UniqueIndex);
		// m_Name and m_Icon are kept as raw text with spaces included, and neither may contain a
		// comma.
		this.m_Name = datas[count++];
		int.TryParse(datas[count++] , out this.m_EnchantNext);
		int.TryParse(datas[count++] , out this.m_Enchant);
		int.TryParse(datas[count++] , out this.m_EnchantCashChance);
		int.TryParse(datas[count++] , out this.m_EnchantPriceCash);
		int.TryParse(datas[count++] , out this.m_EnchantCoinChance);
		int.TryParse(datas[count++] , out this.m_EnchantPriceCoin);
		this.m_Icon = datas[count++];
		int.TryParse(datas[count++] , out this.m_Sell);
		int.TryParse(datas[count++] , out this.m_Grade);
		int.TryParse(datas[count++] , out this.m_MaxHP);
		int.TryParse(datas[count++] , out this.m_Power);
		// Attack speed and the other float columns parse with the invariant culture, so a decimal
		// point reads the same on every locale.
		float.TryParse(datas[count++] , NumberStyles.Float, CultureInfo.InvariantCulture, out this.m_AttackSpeed);
		int.TryParse(datas[count++] , out this.m_MoveSpeed);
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
		// m_MaxHpRegen is read as a float while m_HpRegen above is an int. A value like '0.25' is
		// kept here, but in the int column it fails to parse and gives 0.
		float.TryParse(datas[count++] , NumberStyles.Float, CultureInfo.InvariantCulture, out this.m_MaxHpRegen);
		int.TryParse(datas[count++] , out this.m_CardMaxHP);
		int.TryParse(datas[count++] , out this.m_CardPower);
		float.TryParse(datas[count++] , NumberStyles.Float, CultureInfo.InvariantCulture, out this.m_CardCoolTime);
		float.TryParse(datas[count++] , NumberStyles.Float, CultureInfo.InvariantCulture, out this.m_SkillCoolTime);
		float.TryParse(datas[count++] , NumberStyles.Float, CultureInfo.InvariantCulture, out this.m_SoulRecovery);
		int.TryParse(datas[count++] , out this.m_MaxSoul);
		this.m_AttackAbility = datas[count++];
		int.TryParse(datas[count++] , out this.m_BillingIndex);
		int.TryParse(datas[count++] , out this.m_EffectType);
		int.TryParse(datas[count++] , out this.m_MixBoosterID);
	}

	public object Clone()
	{
		return this.MemberwiseClone();
	}
}

public class ItemTableList : BaseTableList
{
	public Dictionary<int, ItemTableRow>	m_Data;

	public ItemTableList()
	{
		m_Data = new Dictionary<int, ItemTableRow> ();
	}

	public override void SetRow(string line)
	{
		ItemTableRow data = new ItemTableRow ();
		data.DoField (line);

		// On a duplicate id the new row's m_Name goes to the Unity log, and the first row stays in
		// the table.
		if (m_Data.ContainsKey (data.m_UniqueIndex))
		{
			Debug.Log(data.m_Name);
			return;
		}
		m_Data.Add (data.m_UniqueIndex, data);
	}

	public ItemTableRow GetRow(int index)
	{
		// Returns null for an unknown id. Otherwise it returns the stored row itself, so edits
		// through it change the table.
		if (m_Data.ContainsKey (index))
			return m_Data[index];
		return null;
	}
	//copyTable
	public ItemTableList CopyTable()
	{
		ItemTableList newData = new ItemTableList ();
		// Each clone copies all of the int, float and string fields, so changes to a copied row do
		// not reach the source table.
		foreach(var pair in m_Data)
		{
			ItemTableRow row = (ItemTableRow)pair.Value.Clone();
			newData.m_Data.Add(row.m_UniqueIndex , row);
		}
		return newData;
	}
}
