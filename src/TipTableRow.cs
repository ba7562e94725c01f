/*
 * A tip record of an int key and four text columns, parsed from one comma-separated line and
 * shallow-copied by Clone.
 */
using UnityEngine;

public class TipTableRow : BaseTableRow, System.ICloneable {
	public int m_Name;
	public string m_Def;
	public string m_Kor;
	public string m_Jp;
	public string m_En;
	
	public TipTableRow() : base() {
		
	}
	
	public override void DoField( string line ) {
		// The line needs at least five fields, or IndexOutOfRangeException is thrown. A first
		// column of "7" gives key 7, while "x" gives 0.
		string[] temp = line.Split( new char[] { ',' } );
		int index = 0;
		int.TryParse( temp[ index++ ] , out m_Name );
		m_Def 			= temp[ index++ ];
		m_Kor 			= temp[ index++ ];
		m_Jp 			= temp[ index++ ];
		m_En 			= temp[ index++ ];
	}
	
	public object Clone() {
		return MemberwiseClone();
	}
}
