/*
 * Stores SoundManagerTableRow records keyed by their string m_UniqueIndex. SetRow parses and
 * inserts a line, GetRow finds a row by key, and CopyTable rebuilds the table from row clones.
 */
using UnityEngine;
using System.Collections.Generic;

public class SoundManagerTableList : BaseTableList {
	public Dictionary< string , SoundManagerTableRow > m_Data;
	
	public SoundManagerTableList() {
		m_Data = new Dictionary< string , SoundManagerTableRow >();
	}
	
	public override void SetRow( string line ) {
		SoundManagerTableRow row = new SoundManagerTableRow();
		row.DoField( line );

		// Keys use the default ordinal, case-sensitive string comparison, so "A" and "a" are
		// separate rows. An exact duplicate is logged by key and dropped.
		if( m_Data.ContainsKey( row.m_UniqueIndex ) == true )
		{
			Debug.Log( row.m_UniqueIndex );
			return;
		}

		m_Data.Add( row.m_UniqueIndex , row );
	}
	
	/// <summary>
	/// A null index makes ContainsKey throw ArgumentNullException instead of returning null.
	/// </summary>
	public SoundManagerTableRow GetRow( string index ) {
		if( m_Data.ContainsKey( index ) == true )
		{
			return m_Data[ index ];
		}
		
		return null;
	}
	
	public SoundManagerTableList CopyTable() {
		SoundManagerTableList new_table 	= new SoundManagerTableList();
		
		foreach( KeyValuePair< string , SoundManagerTableRow > temp in m_Data )
		{
			SoundManagerTableRow new_row = (SoundManagerTableRow)temp.Value.Clone();
			
			new_table.m_Data.Add( new_row.m_UniqueIndex , new_row );
		}
		
		return new_table;
	}
}
