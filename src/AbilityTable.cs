/*
 * Loads ability definitions from comma-separated text lines into rows keyed by their first column.
 * AbilityTableList.SetRow builds an AbilityTableRow, has DoField fill it by column position, and
 * stores it unless the key is already taken. GetRow reads the dictionary. CopyTable clones each
 * row into a new list, so changes made to the copy leave this one untouched.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Globalization;

public class AbilityTableRow : BaseTableRow, System.ICloneable {
	public int m_UniqueIndex;
	public int m_Probablity;
	public int m_Count;
	public int m_FailAbility;
	public int m_TargetType;
	public int m_TargetArea;
	public int m_TargetCount;
	public int m_TargetOffset;
	public int m_DamageType;
	public string m_BuffIndex;
	public float m_KnockBack;
	public int m_BlowChance;
	public float m_Damage;
	public float m_Healing;
	public float m_Stun;
	public float m_Sleep;
	public float m_TimeStop;
	public int m_Summon;
	public int m_Soul;
	public float m_BackStep;
	public int m_Skill;
	public float m_CameraShake;
	public string m_SoundFX;

	/// <summary>
	/// Columns are read strictly by position, so the text must list them in the same order as these
	/// statements. A line with fewer than 23 columns throws IndexOutOfRangeException, and extra
	/// columns are ignored. A cell that fails to parse leaves its field at 0, because TryParse sets
	/// the out value to its default on failure.
	/// </summary>
	public override void DoField(string line) {
		string[] words = line.Split(',');
		int ii = 0;
		
		int.TryParse(words[ii++], out m_UniqueIndex);
		int.TryParse(words[ii++], out m_Probablity);
		int.TryParse(words[ii++], out m_Count);
		int.TryParse(words[ii++], out m_FailAbility);
		int.TryParse(words[ii++], out m_TargetType);
		int.TryParse(words[ii++], out m_TargetArea);
		int.TryParse(words[ii++], out m_TargetCount);
		int.TryParse(words[ii++], out m_TargetOffset);
		int.TryParse(words[ii++], out m_DamageType);
		// String cells are kept exactly as written, including any surrounding spaces.
		m_BuffIndex = words[ii++];
		// Floats are parsed with the invariant culture, so a cell such as 1.5 reads the same on a
		// device whose locale uses a comma as the decimal separator. The int cells use the current
		// culture.
		float.TryParse(words[ii++], NumberStyles.Float, CultureInfo.InvariantCulture, out m_KnockBack);
		int.TryParse(words[ii++], out m_BlowChance);
		float.TryParse(words[ii++], NumberStyles.Float, CultureInfo.InvariantCulture, out m_Damage);
		float.TryParse(words[ii++], NumberStyles.Float, CultureInfo.InvariantCulture, out m_Healing);
		float.TryParse(words[ii++], NumberStyles.Float, CultureInfo.InvariantCulture, out m_Stun);
		float.TryParse(words[ii++], NumberStyles.Float, CultureInfo.InvariantCulture, out m_Sleep);
		float.TryParse(words[ii++], NumberStyles.Float, CultureInfo.InvariantCulture, out m_TimeStop);
		int.TryParse(words[ii++], out m_Summon);
		int.TryParse(words[ii++], out m_Soul);
		float.TryParse(words[ii++], NumberStyles.Float, CultureInfo.InvariantCulture, out m_BackStep);
		int.TryParse(words[ii++], out m_Skill);
		float.TryParse(words[ii++], NumberStyles.Float, CultureInfo.InvariantCulture, out m_CameraShake);
		m_SoundFX = words[ii++];
	}

	public object Clone() {
		return this.MemberwiseClone();
	}
}

public class AbilityTableList : BaseTableList {
	public Dictionary<int, AbilityTableRow> m_Data;
	
	public AbilityTableList() {
		m_Data = new Dictionary<int, AbilityTableRow>();
	}
	
	public override void SetRow(string line) {
		AbilityTableRow tempData = new AbilityTableRow();
		tempData.DoField(line);
		
		// The first row with a given key wins, and later lines with the same key are dropped
		// without notice. A row whose key cell is not a number gets key 0, so only the first such
		// row is kept.
		if(m_Data.ContainsKey(tempData.m_UniqueIndex))
			return;
		
		m_Data.Add(tempData.m_UniqueIndex, tempData);
	}
	
	/// <summary>
	/// Returns null when no row has this key.
	/// </summary>
	public AbilityTableRow GetRow(int index) {
		if(m_Data.ContainsKey(index))
			return m_Data[index];
		
		return null;
	}
	
	public AbilityTableList CopyTable() {
		AbilityTableList tableList = new AbilityTableList();
		
		foreach(KeyValuePair<int, AbilityTableRow> a in m_Data) {
			// MemberwiseClone gives a full copy here because every field is a number or an
			// immutable string.
			AbilityTableRow temp = (AbilityTableRow)a.Value.Clone();
			
			tableList.m_Data.Add(temp.m_UniqueIndex, temp);
		}
		return tableList;
	}
}
