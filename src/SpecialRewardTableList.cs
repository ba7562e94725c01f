/*
 * Stores SpecialRewardTableRow records keyed by int m_UniqueIndex. SetRow parses and inserts one
 * line, GetRow returns a row or null, and CopyTable produces a table of cloned rows.
 */
using UnityEngine;
using System.Collections.Generic;

public class SpecialRewardTableList : BaseTableList {
	public Dictionary< int , SpecialRewardTableRow > m_Data;
	
	public SpecialRewardTableList() : base() {
		m_Data = new Dictionary< int , SpecialRewardTableRow >();
	}
	
	public override void SetRow( string line ) {
		SpecialRewardTableRow row = new SpecialRewardTableRow();
		row.DoField( line );
		
		// Duplicates are skipped without logging, so the earliest line for an index is kept. An
		// unparsable index column becomes key 0.
		if( m_Data.ContainsKey( row.m_UniqueIndex ) == true )
		{
			return;
		}
		
		m_Data.Add( row.m_UniqueIndex , row );
	}
	
	public SpecialRewardTableRow GetRow( int index ) {
		if( m_Data.ContainsKey( index ) == true )
		{
			return m_Data[ index ];
		}
		
		return null;
	}

	public SpecialRewardTableList CopyTable() {
		SpecialRewardTableList new_table 	= new SpecialRewardTableList();
		
		foreach( KeyValuePair< int , SpecialRewardTableRow > temp in m_Data )
		{
			// Rows hold only int fields, so each MemberwiseClone is fully separate from its
			// source.
			SpecialRewardTableRow new_row = (SpecialRewardTableRow)temp.Value.Clone();
			
			new_table.m_Data.Add( new_row.m_UniqueIndex , new_row );
		}
		
		return new_table;
	}
}
