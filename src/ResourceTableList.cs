/*
 * Stores ResourceTableRow records keyed by their string m_UniqueIndex. SetRow fills the table one
 * text line at a time, GetRow reads a row back by key, and CopyTable builds a second table from
 * clones of every row.
 */
using UnityEngine;
using System.Collections.Generic;

public class ResourceTableList : BaseTableList {
	public Dictionary< string , ResourceTableRow > m_Data;
	
	public ResourceTableList() : base() {
		m_Data = new Dictionary< string , ResourceTableRow >();
	}
	
	public override void SetRow( string line ) {
		ResourceTableRow row = new ResourceTableRow();
		row.DoField( line );

		// The first row with a key is kept. A later line with the same key is written to the Unity
		// log by key and then discarded.
		if( m_Data.ContainsKey( row.m_UniqueIndex ) == true )
		{
			Debug.Log( row.m_UniqueIndex );
			return;
		}

		m_Data.Add( row.m_UniqueIndex , row );
	}
	
	public ResourceTableRow GetRow( string index ) {
		if( m_Data.ContainsKey( index ) == true )
		{
			return m_Data[ index ];
		}

		// A missing key gives null rather than an exception.
		return null;
	}

	public ResourceTableList CopyTable() {
		ResourceTableList new_table 	= new ResourceTableList();

		foreach( KeyValuePair< string , ResourceTableRow > temp in m_Data )
		{
			ResourceTableRow new_row = (ResourceTableRow)temp.Value.Clone();
			
			new_table.m_Data.Add( new_row.m_UniqueIndex , new_row );
		}
		
		return new_table;
	}
}
