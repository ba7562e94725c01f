/*
 * Stores StringTableRow records keyed by their string m_Name. SetRow fills the table from lines,
 * GetRow looks a name up, and CopyTable clones every row into a new table.
 */
using UnityEngine;
using System.Collections.Generic;

public class StringTableList : BaseTableList {
	public Dictionary< string , StringTableRow > m_Data;
	
	public StringTableList() : base() {
		m_Data = new Dictionary< string , StringTableRow >();
	}
	
	public override void SetRow( string line ) {
		StringTableRow row = new StringTableRow();
		row.DoField( line );
		// The first line for a name wins and later duplicates are silently ignored. The comparison
		// is ordinal and case-sensitive.
		if( m_Data.ContainsKey( row.m_Name ) == true )
		{
			return;
		}

		m_Data.Add( row.m_Name , row );
	}
	
	public StringTableRow GetRow( string index ) {
		if( m_Data.ContainsKey( index ) == true )
		{
			return m_Data[ index ];
		}
		
		return null;
	}
	
	public StringTableList CopyTable() {
		StringTableList new_table 	= new StringTableList();
		
		foreach( KeyValuePair< string , StringTableRow > temp in m_Data )
		{
			StringTableRow new_row = (StringTableRow)temp.Value.Clone();
			
			new_table.m_Data.Add( new_row.m_Name , new_row );
		}
		
		return new_table;
	}
}
