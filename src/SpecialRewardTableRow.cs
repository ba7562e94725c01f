/*
 * A reward record of seven int columns, parsed from one comma-separated line.
 */
using UnityEngine;

public class SpecialRewardTableRow : BaseTableRow, System.ICloneable {
	public int m_UniqueIndex;
	public int m_Group;
	public int m_Chance;
	public int m_OtherChance;
	public int m_PresentTable;
	public int m_PresentValue;
	public int m_PresentCount;
	
	public SpecialRewardTableRow() : base() {
		
	}
	
	public override void DoField( string line ) {
		// Every column goes through int.TryParse, so "42" gives 42 and "" or "4.2" gives 0. Fewer
		// than seven fields throws IndexOutOfRangeException.
		string[] temp = line.Split( new char[] { ',' } );
		
		int index 		= 0;
		int.TryParse( temp[ index++ ] , out m_UniqueIndex );
		int.TryParse( temp[ index++ ] , out m_Group );
		int.TryParse( temp[ index++ ] , out m_Chance );
		int.TryParse( temp[ index++ ] , out m_OtherChance );
		int.TryParse( temp[ index++ ] , out m_PresentTable );
		int.TryParse( temp[ index++ ] , out m_PresentValue );
		int.TryParse( temp[ index++ ] , out m_PresentCount );
	}
	
	public object Clone() {
		// Only int fields are declared, so the shallow copy shares no state with the original.
		return MemberwiseClone();
	}
}
