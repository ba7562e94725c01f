/*
 * Parses one 21-column line into a ResourceTableRow. Text columns are stored as read, and the
 * timing and pitch columns become invariant-culture floats. Clone returns a MemberwiseClone copy
 * whose string fields share their instances.
 */
using System;

using UnityEngine;
using System.Globalization;

public class ResourceTableRow : BaseTableRow , System.ICloneable
{
	public string m_UniqueIndex;
	public string m_UIPath;
	public string m_Key_Hit;
	public float m_Key_HitEffect;
	public string m_Key_SkillHit;
	public float m_Key_Move_S;
	public float m_Key_Move_E;
	public float m_Key_SkillMove_S;
	public float m_Key_SkillMove_E;
	public float m_MovePitch;
	public string m_Effect_Attack0;
	public string m_Effect_Create;
	public string m_Effect_Hit;
	public string m_Effect_Skill;
	public string m_Effect_Skill_Hit;
	public string m_Effect_Follow;
	public string m_Effect_Damage;
	public string m_Effect_Dead;
	public string m_Effect_Aura;
	public string m_Effect_Aura_Max;
	public int m_Viewer;

	public override void DoField(string line)
	{
		// The column order mixes text and float cells, so the source lines must match the read
		// order exactly. A line with fewer than 21 columns throws IndexOutOfRangeException, and
		// extra columns are ignored.
		string[] datas = line.Split(',');
		int count = 0;
		
		m_UniqueIndex = datas[count++];
		m_UIPath = datas[count++];
		m_Key_Hit = datas[count++];
		// Float columns parse with the invariant culture; a failed parse gives 0.
		float.TryParse(datas[count++] , NumberStyles.Float, CultureInfo.InvariantCulture, out m_Key_HitEffect);
		m_Key_SkillHit = datas[count++];
		float.TryParse(datas[count++] , NumberStyles.Float, CultureInfo.InvariantCulture, out m_Key_Move_S);
		float.TryParse(datas[count++] , NumberStyles.Float, CultureInfo.InvariantCulture, out m_Key_Move_E);
		float.TryParse(datas[count++] , NumberStyles.Float, CultureInfo.InvariantCulture, out m_Key_SkillMove_S);
		float.TryParse(datas[count++] , NumberStyles.Float, CultureInfo.InvariantCulture, out m_Key_SkillMove_E);
		float.TryParse(datas[count++] , NumberStyles.Float, CultureInfo.InvariantCulture, out m_MovePitch);
		// The ten effect columns are kept as raw text with surrounding spaces included, and none
		// of them may hold a comma.
		m_Effect_Attack0 = datas[count++];
		m_Effect_Create = datas[count++];
		m_Effect_Hit = datas[count++];
		m_Effect_Skill = datas[count++];
		m_Effect_Skill_Hit = datas[count++];
		m_Effect_Follow = datas[count++];
		m_Effect_Damage = datas[count++];
		m_Effect_Dead = datas[count++];
		m_Effect_Aura = datas[count++];
		m_Effect_Aura_Max = datas[count++];
		// m_Viewer is the only int column, and a blank or non-integer cell leaves it at 0.
		int.TryParse(datas[count++] , out m_Viewer);
	}
	
	public object Clone()
	{
		return this.MemberwiseClone();
	}
}
