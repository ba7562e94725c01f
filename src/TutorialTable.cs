/*
 * Parses comma-separated lines of the tutorial table into rows and stores them in a dictionary
 * keyed by each row's m_UniqueIndex. SetRow builds a row, has DoField fill it column by column,
 * and stores it only if its index is not already present, so the first line for an index wins.
 * GetRow returns the row for an index, or null when there is none. CopyTable builds a separate
 * table from shallow clones of every row.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

// TUTORIAL Table Row

public class TutorialTableRow : BaseTableRow, ICloneable
{
	public int m_UniqueIndex;//유니크인덱스	LCT_001
	public int m_HeroSelectEventStart;//영웅선택_선택지이벤트_start	LCT_001
	public string m_StartHeroCardID;//튜토리얼_시작_카드ID	LCT_001
	public int m_HeroSelectEventEnd;//영웅선택_선택지이벤트_end	LCT_001
	public string m_TutorialTitleText1;//튜토리얼타이틀_텍스트1	LCT_001
	public int m_Tutorial_Hero_ID;//튜토리얼중인_죽지않는영웅ID	LCT_001
	public int m_Tutorial_Monster_ID;//튜토리얼중_몬스터_ID	LCT_001
	public int m_Tutorial_Monster_ID_Never_Die;//튜토리얼중_죽지않는_몬스터_ID	LCT_001
	public string m_Drag_Tutorial_Stage;//드래그_튜토리얼단계	LCT_001
	public string m_DefenceEffect_Tutorial_Stage;//방어속성_튜토리얼단계	LCT_001
	public int m_Event_GoTo_Scenario;//시나리오로 가기	LCT_001
	public int m_Event_GoTo_Battle;//배틀	LCT_001
	public int m_Event_GoTo_Deck;//덱	LCT_001
	public int m_Event_Equip_Card;//카드장착	LCT_001
	public int m_Event_GoTo_BoosterShop;//부스터팩상점	LCT_001
	public int m_Event_GoTo_Enchant;//강화	LCT_001
	public int m_Event_Get_Booster;//부스터구매	LCT_001
	public int m_Event_Get_Booster_End;//부스터구매완료	LCT_001
	public int m_Event_Continue_Scenario;//시나리오 계속하기	LCT_001
	public int m_Event_Equip_Hero;//영웅장착	LCT_001
	public int m_Event_Enchant_Start;//	LCT_001
	public int m_Event_Enchant_End;//	LCT_001
	public int m_Event_GoTo_Rune;//	LCT_001
	public int m_Event_RunePage_Start;//룬페이지 텍스트 시작	LCT_001
	public int m_Clear_Scenario_1;//클리어_시나리오1	LCT_001
	public int m_Clear_Scenario_CouponGet_1;//시나리오클리어쿠폰지급1	LCT_001
	public int m_Clear_Scenario_Enchant;//	LCT_001
	public int m_Clear_Scenario_BattleField;//전투터클리어시	LCT_001
	public string m_SpecialPacakge;//	LCT_001
	public string m_ScenarioReview;//시나리오 리뷰	LCT_001
	public string m_BattlePopupPromotion;//전투 진입 시 프로모션 팝업	LCT_001


	public TutorialTableRow() 
	{

	}
	
	/// <summary>
	/// Columns are read strictly by position, and nIndex advances once per field in declaration
	/// order, so inserting or reordering a column here shifts every later field. The line must hold
	/// at least 31 comma-separated values, or indexing past the array end throws
	/// IndexOutOfRangeException. Any extra values are ignored.
	/// </summary>
	public override void DoField(string line) 
	{
		// Split does no quote handling, so a comma inside a text column splits that column and
		// misaligns every field after it.
		string[] strArray = line.Split(',');
		int nIndex = 0;
		// TryParse leaves the field at 0 when the text is empty or not a number, so "" and "abc"
		// both give 0 and no error is raised.
		int.TryParse(strArray[nIndex++], out m_UniqueIndex);
		int.TryParse(strArray[nIndex++], out m_HeroSelectEventStart);
		// String columns keep the raw text between commas, with no trimming, so surrounding spaces
		// become part of the value.
		m_StartHeroCardID = strArray[nIndex++];
		int.TryParse(strArray[nIndex++], out m_HeroSelectEventEnd);
		m_TutorialTitleText1 = strArray[nIndex++];
		int.TryParse(strArray[nIndex++], out m_Tutorial_Hero_ID);
		int.TryParse(strArray[nIndex++], out m_Tutorial_Monster_ID);
		int.TryParse(strArray[nIndex++], out m_Tutorial_Monster_ID_Never_Die);
		m_Drag_Tutorial_Stage = strArray[nIndex++];
		m_DefenceEffect_Tutorial_Stage = strArray[nIndex++];
		int.TryParse(strArray[nIndex++], out m_Event_GoTo_Scenario);
		int.TryParse(strArray[nIndex++], out m_Event_GoTo_Battle);
		int.TryParse(strArray[nIndex++], out m_Event_GoTo_Deck);
		int.TryParse(strArray[nIndex++], out m_Event_Equip_Card);
		int.TryParse(strArray[nIndex++], out m_Event_GoTo_BoosterShop);
		int.TryParse(strArray[nIndex++], out m_Event_GoTo_Enchant);
		int.TryParse(strArray[nIndex++], out m_Event_Get_Booster);
		int.TryParse(strArray[nIndex++], out m_Event_Get_Booster_End);
		int.TryParse(strArray[nIndex++], out m_Event_Continue_Scenario);
		int.TryParse(strArray[nIndex++], out m_Event_Equip_Hero);
		int.TryParse(strArray[nIndex++], out m_Event_Enchant_Start);
		int.TryParse(strArray[nIndex++], out m_Event_Enchant_End);
		int.TryParse(strArray[nIndex++], out m_Event_GoTo_Rune);
		int.TryParse(strArray[nIndex++], out m_Event_RunePage_Start);
		int.TryParse(strArray[nIndex++], out m_Clear_Scenario_1);
		int.TryParse(strArray[nIndex++], out m_Clear_Scenario_CouponGet_1);
		int.TryParse(strArray[nIndex++], out m_Clear_Scenario_Enchant);
		int.TryParse(strArray[nIndex++], out m_Clear_Scenario_BattleField);
		m_SpecialPacakge = strArray[nIndex++];
		m_ScenarioReview = strArray[nIndex++];
		m_BattlePopupPromotion = strArray[nIndex++];
	}
	
	/// <summary>
	/// MemberwiseClone copies each field value; every field here is an int or an immutable string,
	/// so the clone shares nothing that can change.
	/// </summary>
	public object Clone()
	{
		return MemberwiseClone();
	}
}

public class TutorialTableList : BaseTableList
{
	public Dictionary<int, TutorialTableRow> m_Data;
	
	public TutorialTableList() 
	{
		m_Data = new Dictionary<int, TutorialTableRow>();
	}
	
	/// <summary>
	/// A line whose index is already stored is parsed in full and then dropped without notice.
	/// </summary>
	public override void SetRow(string line) 
	{
		TutorialTableRow TutorialData = new TutorialTableRow();
		TutorialData.DoField(line);
		if (m_Data.ContainsKey(TutorialData.m_UniqueIndex))
			return;
		
		m_Data.Add(TutorialData.m_UniqueIndex, TutorialData);
	}

	/// <summary>
	/// Callers must check for null, because a missing index gives null rather than throwing.
	/// </summary>
	public TutorialTableRow GetRow(int index)
	{
		if(m_Data.ContainsKey(index))
			return m_Data[index];
		
		return null;
	}

	/// <summary>
	/// Each clone is keyed by its own m_UniqueIndex, which equals the source key for rows that were
	/// added through SetRow.
	/// </summary>
	public TutorialTableList CopyTable() {
		TutorialTableList o = new TutorialTableList();

		foreach(KeyValuePair<int, TutorialTableRow> kv in this.m_Data) {
			TutorialTableRow row = (TutorialTableRow)kv.Value.Clone();
			o.m_Data.Add(row.m_UniqueIndex, row);
		}

		return o;
	}
}
