/*
 * A record of fourteen string columns, a key followed by thirteen text values, read from one
 * comma-separated line and shallow-copied by Clone.
 */
using UnityEngine;

public class SoundManagerTableRow : BaseTableRow, System.ICloneable {
	public string m_UniqueIndex;
	public string m_ProloguePage1;
	public string m_ProloguePage2;
	public string m_ProloguePage3;
	public string m_ProloguePage4;
	public string m_ProloguePage5;
	
	public string m_ScenarioVictory;
	public string m_ScenarioDefeat;
	
	public string m_PlayMode;
	
	public string m_PlayModeScenario;
	public string m_PlayModeBattle;
	public string m_PlayModeSpecial;
	public string m_PlayModeRanking;
	
	public string m_EnableBoss;
	
	
	public SoundManagerTableRow() : base() {
		
	}
	
	public override void DoField( string line ) {
		// No column is parsed, so only indexing can fail. A line with fewer than fourteen fields
		// throws IndexOutOfRangeException after the earlier fields are assigned.
		string[] temp = line.Split( new char[] { ',' } );
		
		int index = 0;
		
		m_UniqueIndex 			= temp[ index++ ];
		
		m_ProloguePage1 		= temp[ index++ ];
		m_ProloguePage2 		= temp[ index++ ];
		m_ProloguePage3 		= temp[ index++ ];
		m_ProloguePage4			= temp[ index++ ];
		m_ProloguePage5			= temp[ index++ ];
		
		m_ScenarioVictory		= temp[ index++ ];
		m_ScenarioDefeat 		= temp[ index++ ];
		
		m_PlayMode 				= temp[ index++ ];
		
		m_PlayModeScenario		= temp[ index++ ];
		m_PlayModeBattle		= temp[ index++ ];
		m_PlayModeSpecial		= temp[ index++ ];
		m_PlayModeRanking 		= temp[ index++ ];
		
		m_EnableBoss 			= temp[ index++ ];
	}
	
	public object Clone() {
		// Every declared field is a string, so the copy shares nothing mutable with the original.
		return MemberwiseClone();
	}
}
