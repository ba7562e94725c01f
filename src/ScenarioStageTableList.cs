/*
 * Stores ScenarioStageTableRow records keyed by int m_UniqueIndex. SetRow adds parsed lines,
 * GetRow reads them back, and CopyTable returns a table of per-row clones.
 */
using UnityEngine;
using System.Collections.Generic;

public class ScenarioStageTableList : BaseTableList {
	public Dictionary< int , ScenarioStageTableRow> m_Data;
	
	public ScenarioStageTableList() : base() {
		m_Data = new Dictionary< int , ScenarioStageTableRow>();
	}
	
	public override void SetRow( string line ) {
		ScenarioStageTableRow row = new ScenarioStageTableRow();
		row.DoField( line );
		
		// The first row seen for an index is kept, and later duplicates are skipped without a log
		// message. If DoField throws on a short line, the table is left unchanged because the
		// insert is never reached.
		if( m_Data.ContainsKey( row.m_UniqueIndex ) == true )
		{
			return;
		}

		m_Data.Add( row.m_UniqueIndex , row );
	}
	
	public ScenarioStageTableRow GetRow( int index ) {
		if( m_Data.ContainsKey( index ) == true )
		{
			return m_Data[ index ];
		}

		// An absent index gives null.
		return null;
	}

	public ScenarioStageTableList CopyTable() {
		ScenarioStageTableList new_table 	= new ScenarioStageTableList();
		
		foreach( KeyValuePair< int , ScenarioStageTableRow > temp in m_Data )
		{
			ScenarioStageTableRow new_row = (ScenarioStageTableRow)temp.Value.Clone();
			
			new_table.m_Data.Add( new_row.m_UniqueIndex , new_row );
		}
		
		return new_table;
	}
}
