/*
 * Stores ScenarioGroupTableRow records keyed by their int m_UniqueIndex. SetRow parses and inserts
 * one comma-separated line at a time, GetRow reads a row back, and CopyTable returns a fresh table
 * of row clones.
 */
using UnityEngine;
using System.Collections.Generic;

public class ScenarioGroupTableList : BaseTableList {
	public Dictionary< int , ScenarioGroupTableRow > m_Data;
	
	public ScenarioGroupTableList() : base() {
		m_Data = new Dictionary< int , ScenarioGroupTableRow >();
	}
	
	public override void SetRow( string line ) {
		ScenarioGroupTableRow row = new ScenarioGroupTableRow();
		
		row.DoField( line );
		
		// A repeated index is dropped silently, so the first line read for it wins. A line whose
		// first column is not an integer lands on key 0.
		if( m_Data.ContainsKey( row.m_UniqueIndex ) == true )
		{
			return;
		}

		m_Data.Add( row.m_UniqueIndex , row );
	}
	
	public ScenarioGroupTableRow GetRow( int index ) {
		if( m_Data.ContainsKey( index ) == true )
		{
			return m_Data[ index ];
		}
		
		// An absent index returns null, so callers must check the result.
		return null;
	}
	
	public ScenarioGroupTableList CopyTable() {
		ScenarioGroupTableList new_table 	= new ScenarioGroupTableList();
		
		foreach( KeyValuePair< int , ScenarioGroupTableRow > temp in m_Data )
		{
			// The row's fields are ints and strings copied by MemberwiseClone, so the copy shares
			// no mutable row data with this table.
			ScenarioGroupTableRow new_row = (ScenarioGroupTableRow)temp.Value.Clone();
			
			new_table.m_Data.Add( new_row.m_UniqueIndex , new_row );
		}
		
		return new_table;
	}
}
