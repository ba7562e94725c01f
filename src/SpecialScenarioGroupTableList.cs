/*
 * Stores SpecialScenarioGroupTableRow records keyed by int m_UniqueIndex, not by m_UniqueGroup.
 * SetRow fills the table from text lines, GetRow reads a row back, and CopyTable returns a table
 * of cloned rows.
 */
using UnityEngine;
using System.Collections.Generic;

public class SpecialScenarioGroupTableList : BaseTableList
{
	public Dictionary< int , SpecialScenarioGroupTableRow> m_Data;

	public SpecialScenarioGroupTableList() : base()
	{
		m_Data = new Dictionary< int , SpecialScenarioGroupTableRow>();
	}

	public override void SetRow( string line )
	{
		SpecialScenarioGroupTableRow row = new SpecialScenarioGroupTableRow();
		row.DoField( line );
		
		// The first row for an index stays and later duplicates are silently ignored. Rows that
		// share an m_UniqueGroup but have different indexes are all kept.
		if( m_Data.ContainsKey( row.m_UniqueIndex ) == true )
		{
			return;
		}

		m_Data.Add( row.m_UniqueIndex , row );
	}
	
	public SpecialScenarioGroupTableRow GetRow( int index )
	{
		if( m_Data.ContainsKey( index ) == true )
		{
			return m_Data[ index ];
		}

		// An unknown index returns null.
		return null;
	}

	public SpecialScenarioGroupTableList CopyTable(){
		SpecialScenarioGroupTableList new_table 	= new SpecialScenarioGroupTableList();
		
		foreach( KeyValuePair< int , SpecialScenarioGroupTableRow > temp in m_Data )
		{
			SpecialScenarioGroupTableRow new_row = (SpecialScenarioGroupTableRow)temp.Value.Clone();
			
			new_table.m_Data.Add( new_row.m_UniqueIndex , new_row );
		}
		
		return new_table;
	}
}
