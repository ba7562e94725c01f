/*
 * Stores StageTableRow records keyed by int m_UniqueIndex. SetRow adds a parsed line, GetRow reads
 * a row back or returns null, and CopyTable returns a table of cloned rows.
 */
using UnityEngine;
using System.Collections.Generic;

public class StageTableList : BaseTableList
{
	public Dictionary< int , StageTableRow> m_Data;

	public StageTableList() : base()
	{
		m_Data = new Dictionary< int , StageTableRow>();
	}

	public override void SetRow( string line )
	{
		StageTableRow row = new StageTableRow();
		row.DoField( line );
		
		// The first line for an index wins and later duplicates are silently dropped. A
		// non-integer first column maps to key 0.
		if( m_Data.ContainsKey( row.m_UniqueIndex ) == true )
		{
			return;
		}

		m_Data.Add( row.m_UniqueIndex , row );
	}
	
	public StageTableRow GetRow( int index )
	{
		if( m_Data.ContainsKey( index ) == true )
		{
			return m_Data[ index ];
		}

		return null;
	}

	public StageTableList CopyTable(){
		StageTableList new_table 	= new StageTableList();
		
		foreach( KeyValuePair< int , StageTableRow > temp in m_Data )
		{
			// The row's fields are ints, floats and strings, so the clones share no mutable object
			// declared in the row.
			StageTableRow new_row = (StageTableRow)temp.Value.Clone();
			
			new_table.m_Data.Add( new_row.m_UniqueIndex , new_row );
		}
		
		return new_table;
	}
}
