/*
 * Stores SoundTableRow records keyed by string m_UniqueIndex. SetRow inserts parsed lines, GetRow
 * looks them up, and CopyTable clones each row into a fresh table.
 */
using UnityEngine;
using System.Collections.Generic;

public class SoundTableList : BaseTableList {
	public Dictionary< string , SoundTableRow > m_Data;
	
	public SoundTableList() {
		m_Data = new Dictionary< string , SoundTableRow >();
	}
	
	public override void SetRow( string line ) {
		SoundTableRow row = new SoundTableRow();
		row.DoField( line );

		// For a key that already exists, the new row is logged by key and discarded, so the
		// earliest line for that key stays.
		if( m_Data.ContainsKey( row.m_UniqueIndex ) == true )
		{
			Debug.Log( row.m_UniqueIndex );
			return;
		}

		m_Data.Add( row.m_UniqueIndex , row );
	}
	
	public SoundTableRow GetRow( string index ) {
		if( m_Data.ContainsKey( index ) == true )
		{
			return m_Data[ index ];
		}
		
		// A missing key yields null.
		return null;
	}

	public SoundTableList CopyTable() {
		SoundTableList new_table 	= new SoundTableList();
		
		foreach( KeyValuePair< string , SoundTableRow > temp in m_Data )
		{
			SoundTableRow new_row = (SoundTableRow)temp.Value.Clone();
			
			new_table.m_Data.Add( new_row.m_UniqueIndex , new_row );
		}
		
		return new_table;
	}
}
