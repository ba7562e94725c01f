/*
 * A text record of six string columns, a name key followed by five text values, parsed from a
 * comma-separated line.
 */
using UnityEngine;

public class StringCardTableRow : BaseTableRow, System.ICloneable {
	public string m_Name;
	public string m_Def;
	public string m_Kor;
	public string m_Jp;
	public string m_En;
	public string m_Taiwan;
	
	public StringCardTableRow() : base() {

	}

	public override void DoField( string line ) {
		// Nothing is parsed, so only indexing can fail: fewer than six fields throws
		// IndexOutOfRangeException. A comma inside a value splits it into two columns.
		string[] temp = line.Split( new char[] { ',' } );
		int index = 0;
		m_Name 			= temp[ index++ ];
		m_Def 			= temp[ index++ ];
		m_Kor 			= temp[ index++ ];
		m_Jp 			= temp[ index++ ];
		m_En 			= temp[ index++ ];
		m_Taiwan 		= temp[ index++ ];
	}

	public object Clone() {
		return MemberwiseClone();
	}
}
