/*
 * Stores ScenarioTipTableRow records keyed by the row's int m_Name instead of a unique-index
 * field. SetRow, GetRow and CopyTable all use that key.
 */
using UnityEngine;
using System.Collections.Generic;

public class ScenarioTipTableList : BaseTableList {
	public Dictionary< int , ScenarioTipTableRow > m_Data;
	
	public ScenarioTipTableList() : base() {
		m_Data = new Dictionary< int , ScenarioTipTableRow >();
	}
	
	public override void SetRow( string line ) {
		ScenarioTipTableRow row = new ScenarioTipTableRow();
		row.DoField( line );
		// The first line for a key is kept and later ones are ignored. A first column that is not
		// an integer maps to key 0, so several such lines collapse into one entry.
		if( m_Data.ContainsKey( row.m_Name ) == true )
		{
			return;
		}
		
		m_Data.Add( row.m_Name , row );
	}
	
	public ScenarioTipTableRow GetRow( int index ) {
		if( m_Data.ContainsKey( index ) == true )
		{
			return m_Data[ index ];
		}
		
		return null;
	}
	
	public ScenarioTipTableList CopyTable() {
		ScenarioTipTableList new_table 	= new ScenarioTipTableList();
		
		foreach( KeyValuePair< int , ScenarioTipTableRow > temp in m_Data )
		{
			ScenarioTipTableRow new_row = (ScenarioTipTableRow)temp.Value.Clone();
			
			new_table.m_Data.Add( new_row.m_Name , new_row );
		}
		
		return new_table;
	}
}
