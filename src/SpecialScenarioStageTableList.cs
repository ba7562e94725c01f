/*
 * Stores SpecialScenarioStageTableRow records keyed by int m_UniqueIndex. SetRow fills the table
 * from lines, GetRow returns a row or null, and CopyTable returns a table of per-row clones.
 */
using UnityEngine;
using System.Collections.Generic;

public class SpecialScenarioStageTableList : BaseTableList
{
	public Dictionary< int , SpecialScenarioStageTableRow > m_Data;

	public SpecialScenarioStageTableList() : base()
	{
		m_Data = new Dictionary< int , SpecialScenarioStageTableRow>();
	}

	public override void SetRow( string line )
	{
		SpecialScenarioStageTableRow row = new SpecialScenarioStageTableRow();
		row.DoField( line );
		
		// A duplicate index is dropped without a message, so the first line for it is kept.
		// Because the key is m_UniqueIndex alone, equal m_StageNumber values in different groups
		// do not collide.
		if( m_Data.ContainsKey( row.m_UniqueIndex ) == true )
		{
			return;
		}

		m_Data.Add( row.m_UniqueIndex , row );
	}
	
	public SpecialScenarioStageTableRow GetRow( int index )
	{
		if( m_Data.ContainsKey( index ) == true )
		{
			return m_Data[ index ];
		}

		return null;
	}

	public SpecialScenarioStageTableList CopyTable(){
		SpecialScenarioStageTableList new_table 	= new SpecialScenarioStageTableList();
		
		foreach( KeyValuePair< int , SpecialScenarioStageTableRow > temp in m_Data )
		{
			// The row's fields are ints, floats and strings, so each clone shares no mutable
			// object declared in the row.
			SpecialScenarioStageTableRow new_row = (SpecialScenarioStageTableRow)temp.Value.Clone();
			
			new_table.m_Data.Add( new_row.m_UniqueIndex , new_row );
		}
		
		return new_table;
	}
}
