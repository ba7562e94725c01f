/*
 * Builds a unit's combined stat row from its base data row, a level data row scaled by the enchant
 * value, and an addition data row, and caches each result under the four table inputs. Callers use
 * Sum with a card row or the raw IDs and always receive a Clone of the cached row.
 */
using UnityEngine;
using System.Collections.Generic;

public class DataManager
{
	/// <summary>
	/// Cache key that compares all four fields; the hash is their sum, so (1,2,0,0) and (2,1,0,0)
	/// share a hash but Equals still keeps them apart.
	/// </summary>
	public class DataKey
	{
		public int _BaseData;
		public int _AddData;
		public int _LevelData;
		public int _Enchant;

		public DataKey(int baseDataTable,int addtionDataTable,int levelDataTable,int enchant)
		{
			_BaseData = baseDataTable;
			_AddData  = addtionDataTable;
			_LevelData = levelDataTable;
			_Enchant = enchant;
		}

		public override bool Equals(object obj)
		{
			DataKey key = (DataKey)obj;
			return _BaseData == key._BaseData &&
					_AddData == key._AddData  &&
					_LevelData == key._LevelData &&
					_Enchant == key._Enchant;
		}
		public override int GetHashCode ()
		{
			return _BaseData.GetHashCode() +
					_AddData.GetHashCode() +
					_LevelData.GetHashCode() +
					_Enchant.GetHashCode();
		}
	}

	static Dictionary<DataKey,DataTableRow> m_Datas = new Dictionary<DataKey, DataTableRow>();

	public static DataTableRow	Sum(int baseDataTable,int addtionDataTable,int levelDataTable,int enchant)
	{
		return Sum(new DataKey(baseDataTable,addtionDataTable,levelDataTable,enchant));
	}

	/// <summary>
	/// Returns a Clone of the cached row rather than the cached row itself; returns null and caches
	/// nothing when the base row or its clone is missing.
	/// </summary>
	public static DataTableRow	Sum(DataKey key)
	{
		if(m_Datas.ContainsKey(key))
			return (DataTableRow)m_Datas[key].Clone();
				
		DataTableRow d = TableManager._DATA.GetRow(key._BaseData);
		if(null == d) return null;
		
		DataTableRow a = (DataTableRow)d.Clone();
		if(null == a) return null;
		
		// Runs once; the break skips level bonuses when the level row is missing. Flat bonuses
		// scale with enchant, then percentage bonuses apply to the raised values: base power 100,
		// level power 10 and enchant 2 give 120, then m_PerPower 5 adds (int)(120 * 0.1) = 12, for
		// 132. Enchant 0 adds nothing.
		while(true)
		{
			LevelDataTableRow l = TableManager._LEVEL_DATA.GetRow(key._LevelData);
			if(null == l) break;

			a.m_Power += l.m_Power * key._Enchant;
			a.m_MaxHP += l.m_MaxHP * key._Enchant;
			a.m_LifeTime += a.m_LifeTime * (l.m_LifeTime * key._Enchant * 0.01f);
			a.m_BlowResistance += l.m_BlowResistance * key._Enchant;
			
			a.m_Power += (int)(a.m_Power * (l.m_PerPower * key._Enchant * 0.01f));
			a.m_MaxHP += (int)(a.m_MaxHP * (l.m_PerMaxHP * key._Enchant * 0.01f));

			break;
		} // while(true)

		// Addition bonuses are flat, are not scaled by enchant, and are applied after the level
		// bonuses.
		while(true)
		{
			AddtionDataTableRow t = TableManager._ADDTION_DATA.GetRow(key._AddData);
			if(null == t) break;
			
			a.m_LifeTime				+= t.m_LifeTime;
			a.m_MaxHP					+= t.m_MaxHP;
			a.m_Power					+= t.m_Power;
			a.m_AttackSpeed				+= t.m_AttackSpeed;
			a.m_MoveSpeed				+= t.m_MoveSpeed;
			a.m_Sight					+= t.m_Sight;
			a.m_HpRegen					+= t.m_HpRegen;
			a.m_LifeStealPower			+= t.m_LifeStealPower;
			a.m_CriticalChance			+= t.m_CriticalChance;
			a.m_CriticalPower			+= t.m_CriticalPower;
			a.m_Penetration				+= t.m_Penetration;
			a.m_ResistDamage			+= t.m_ResistDamage;
			a.m_MirrorDamage			+= t.m_MirrorDamage;
			a.m_BlowResistance			+= t.m_BlowResistance;

			break;
		} // while(true)
		
		// Stored only after both bonuses are applied, so later calls with an equal key skip the
		// table lookups.
		m_Datas.Add(key,a);
		
		return (DataTableRow)a.Clone();
	}

	public static DataTableRow Sum(CardTableRow c)
	{
		if(c == null) return null;
		
		return Sum(c.m_DataTable, c.m_AddtionDataTable, c.m_LevelDataTable, c.m_Enchant);
	}
}
