/*
 * A sound record read from one comma-separated line: a string key, a path column, two int columns
 * and a float delay.
 */
using UnityEngine;

public class SoundTableRow : BaseTableRow, System.ICloneable {
	public string m_UniqueIndex;
	public string m_Path;
	public int m_Type;
	public int m_Loop;
	public float m_Delay;
	
	public SoundTableRow() : base() {
		
	}
	
	/// <summary>
	/// Needs at least five fields. The delay is parsed with the invariant culture.
	/// </summary>
	public override void DoField( string line ) {
		string[] temp = line.Split( new char[] { ',' } );
		
		int index 		= 0;
		m_UniqueIndex 	= temp[ index++ ];
		m_Path 			= temp[ index++ ];
		// Text that is not an integer leaves m_Type or m_Loop at 0. For example "1" gives 1, and
		// "yes" gives 0.
		int.TryParse( temp[ index++ ] , out m_Type );
		int.TryParse( temp[ index++ ] , out m_Loop );
		// A delay such as "0.25" yields 0.25f, and an empty column yields 0.
		float.TryParse( temp[ index++ ] , System.Globalization.NumberStyles.Float | System.Globalization.NumberStyles.AllowThousands , System.Globalization.CultureInfo.InvariantCulture , out m_Delay );
	}
	
	public object Clone() {
		return MemberwiseClone();
	}
}
