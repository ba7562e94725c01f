/*
 * Stores StringCardTableRow records keyed by their string m_Name. SetRow adds parsed lines, GetRow
 * looks a name up, and CopyTable returns a table of cloned rows.
 */
using UnityEngine;
using System.Collections.Generic;

public class StringCardTableList : BaseTableList {
	public Dictionary< string , StringCardTableRow > m_Data;
	
	public StringCardTableList() : base() {
		m_Data = new Dictionary< string , StringCardTableRow >();
	}
	
	public override void SetRow( string line ) {
		StringCardTableRow row = new StringCardTableRow();
		row.DoField( line );
		// Names compare ordinally and case-sensitively. The first line for a name is kept, later
		// ones are ignored without a log message, and an empty first column is a valid key.
		if( m_Data.ContainsKey( row.m_Name ) == true )
		{
			return;
		}
		
		m_Data.Add( row.m_Name , row );
	}
	
	/// <summary>
	/// A null name makes ContainsKey throw ArgumentNullException. An unknown name returns null.
	/// </summary>
	public StringCardTableRow GetRow( string index ) {
		if( m_Data.ContainsKey( index ) == true )
		{
			return m_Data[ index ];
		}
		
		return null;
	}

	public StringCardTableList CopyTable() {
		StringCardTableList new_table 	= new StringCardTableList();
		
		foreach( KeyValuePair< string , StringCardTableRow > temp in m_Data )
		{
			StringCardTableRow new_row = (StringCardTableRow)temp.Value.Clone();
			
			new_table.m_Data.Add( new_row.m_Name , new_row );
		}
		
		return new_table;
	}
}
