/*
 * A special scenario group record of eight columns, mixing ints and text, parsed from one
 * comma-separated line and shallow-copied by Clone.
 */
using UnityEngine;

public class SpecialScenarioGroupTableRow : BaseTableRow, System.ICloneable
{
	public int m_UniqueIndex;
	public int m_UniqueGroup;
	public string m_HeroIcon;
	public string m_GroupName;
	public int m_LimitLevel;
	public int m_AllClearPresentTable;
	public int m_AllClearPresentValue;
	public int m_AllClearPresentCount;

	public SpecialScenarioGroupTableRow() : base()
	{
		
	}
	
	public override void DoField( string line )
	{
		// The split has no quoting, so a comma inside the icon or name column shifts the later
		// columns. A line with fewer than eight fields throws IndexOutOfRangeException.
		string[] temp = line.Split( new char[] { ',' } );
		
		int index = 0;
		
		// Each int column becomes 0 when its text is empty or not an integer. For example "5"
		// gives 5, and "abc" gives 0.
		int.TryParse( temp[ index++ ] , out m_UniqueIndex );
		int.TryParse( temp[ index++ ] , out m_UniqueGroup );
		m_HeroIcon 		= temp[ index++ ];
		m_GroupName 	= temp[ index++ ];
		int.TryParse( temp[ index++ ] , out m_LimitLevel );
		int.TryParse( temp[ index++ ] , out m_AllClearPresentTable );
		int.TryParse( temp[ index++ ] , out m_AllClearPresentValue );
		int.TryParse( temp[ index++ ] , out m_AllClearPresentCount );
	}
	
	public object Clone()
	{
		return MemberwiseClone();
	}
}
