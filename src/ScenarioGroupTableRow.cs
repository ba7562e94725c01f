/*
 * One scenario group record, filled from a comma-separated line and shallow-copied by Clone.
 */
using UnityEngine;

public class ScenarioGroupTableRow : BaseTableRow, System.ICloneable {
	public int m_UniqueIndex;
	public string m_StageGroupName;
	
	public int m_PrevUniqueIndex;
	public int m_NextUniqueIndex;
	public string m_StageList;
	public int m_UIArea;
	
	public ScenarioGroupTableRow() : base() {
		
	}
	
	public override void DoField( string line ) {
		// A line with fewer than six fields throws IndexOutOfRangeException, and extra fields are
		// ignored. An int column that fails to parse becomes 0.
		string[] temp = line.Split( new char[] { ',' } );
		
		int index = 0;
		int.TryParse( temp[ index++ ] , out m_UniqueIndex );
		m_StageGroupName = temp[ index++ ];
		int.TryParse( temp[ index++ ] , out m_PrevUniqueIndex );
		int.TryParse( temp[ index++ ] , out m_NextUniqueIndex );
		m_StageList = temp[ index++ ];
		int.TryParse( temp[ index++ ] , out m_UIArea );
	}

	public object Clone() {
		return MemberwiseClone();
	}
}
