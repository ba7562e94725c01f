/*
 * Stores TipTableRow records keyed by the row's int m_Name. SetRow parses and inserts lines,
 * GetRow returns a row or null, and CopyTable builds a table of clones.
 */
using UnityEngine;
using System.Collections.Generic;

public class TipTableList : BaseTableList {
	public Dictionary< int , TipTableRow > m_Data;
	
	public TipTableList() : base() {
		m_Data = new Dictionary< int , TipTableRow >();
	}
	
	public override void SetRow( string line ) {
		TipTableRow row = new TipTableRow();
		row.DoField( line );
		// The first line per key is kept and later ones are silently skipped. A non-integer first
		// column becomes key 0, so such lines share a single entry.
		if( m_Data.ContainsKey( row.m_Name ) == true )
		{
			return;
		}
		
		m_Data.Add( row.m_Name , row );
	}
	
	public TipTableRow GetRow( int index ) {
		if( m_Data.ContainsKey( index ) == true )
		{
			return m_Data[ index ];
		}
		
		return null;
	}

	public TipTableList CopyTable() {
		TipTableList new_table 	= new TipTableList();
		
		foreach( KeyValuePair< int , TipTableRow > temp in m_Data )
		{
			// Each clone copies an int key and four strings, so it is independent of its source.
			TipTableRow new_row = (TipTableRow)temp.Value.Clone();
			
			new_table.m_Data.Add( new_row.m_Name , new_row );
		}
		
		return new_table;
	}
}
