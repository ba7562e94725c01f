/*
 * A text record of five string columns, a name key followed by four values, taken verbatim from
 * one comma-separated line.
 */
using UnityEngine;

public class StringTableRow : BaseTableRow, System.ICloneable {
	public string m_Name;
	public string m_Def;
	public string m_Kor;
	public string m_Jp;
	public string m_En;
	
	public StringTableRow() : base() {

	}
	
	public override void DoField( string line ) {
		// Fewer than five fields throws IndexOutOfRangeException, and a comma inside a value
		// shifts the later columns.
		string[] temp = line.Split( new char[] { ',' } );
		int index = 0;
		m_Name 			= temp[ index++ ];
		m_Def 			= temp[ index++ ];
		m_Kor 			= temp[ index++ ];
		m_Jp 			= temp[ index++ ];
		m_En 			= temp[ index++ ];
	}
	
	public object Clone() {
		return MemberwiseClone();
	}
}
