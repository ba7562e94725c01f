/*
 * One special scenario stage definition, parsed from a single comma-separated line of 31 columns
 * into public fields and shallow-copied by Clone. The statement order in DoField is the expected
 * column order.
 */
using UnityEngine;
using System.Globalization;

public class SpecialScenarioStageTableRow : BaseTableRow, System.ICloneable
{
	public int m_UniqueIndex;
	public int m_UniqueGroup;
	public int m_StageNumber;
	public string m_StageName;
	public string m_StageComment;
	public string m_Protrait;
	public int m_VictoryTerms;
	public int m_VictoryValue;
	public int m_DefeatTerms;
	public int m_DefeatValue;
	public float m_LimitTime;
	public int m_WaveGroup;
	public int m_HomeBaseCardID;
	public float m_HomePosition;
	public int m_EnemyBaseCardID;
	public float m_WavePosition;
	public string m_CameraLimit;
	public string m_DeadLine;
	public int m_MainHeroCard;
	public string m_PlayerCards;
	public int m_BeginEvent;
	public int m_EndEvent;
	public int m_UseBP;
	public int m_RewardPresentTable;
	public int m_RewardPresentValue;
	public int m_RewardPresentCount;
	public int m_ClearReward;
	public string m_MapResource;
	public string m_BGM;
	public string m_GameText;
	public string m_RepeatRewardText;

	public SpecialScenarioStageTableRow() : base()
	{
		
	}
	
	public override void DoField( string line )
	{
		// The split has no quoting, so no column, not even a text one, may contain a comma. One
		// extra comma moves every later value into the wrong field.
		string[] temp = line.Split( new char[] { ',' } );
		
		// index advances once per column. A line with fewer than 31 fields throws
		// IndexOutOfRangeException midway, after the earlier fields have been overwritten. Fields
		// past the 31st are ignored.
		int index = 0;
		
		// int.TryParse uses the current culture and writes 0 on failure. For example "3" gives 3,
		// while "" or "3.0" gives 0.
		int.TryParse( temp[ index++ ] , out m_UniqueIndex );
		int.TryParse( temp[ index++ ] , out m_UniqueGroup );
		int.TryParse( temp[ index++ ] , out m_StageNumber );
		m_StageName 		= temp[ index++ ];
		m_StageComment		= temp[ index++ ];
		m_Protrait			= temp[ index++ ];
		int.TryParse( temp[ index++ ] , out m_VictoryTerms );
		int.TryParse( temp[ index++ ] , out m_VictoryValue );
		int.TryParse( temp[ index++ ] , out m_DefeatTerms );
		int.TryParse( temp[ index++ ] , out m_DefeatValue );
		
		// The invariant culture makes "1.5" read as 1.5 on every device culture.
		// NumberStyles.Float also accepts a sign and an exponent, such as "-2e1" giving -20, and a
		// failed parse gives 0.
		float.TryParse( temp[ index++ ] , NumberStyles.Float, CultureInfo.InvariantCulture, out m_LimitTime );
		int.TryParse( temp[ index++ ] , out m_WaveGroup );
		int.TryParse( temp[ index++ ] , out m_HomeBaseCardID );
		float.TryParse( temp[ index++ ] , NumberStyles.Float, CultureInfo.InvariantCulture, out m_HomePosition );
		int.TryParse( temp[ index++ ] , out m_EnemyBaseCardID );
		float.TryParse( temp[ index++ ] , NumberStyles.Float, CultureInfo.InvariantCulture, out m_WavePosition );
		// Text columns are stored verbatim, and an empty column becomes an empty string, never
		// null.
		m_CameraLimit 		= temp[ index++ ];
		m_DeadLine 			= temp[ index++ ];
		
		int.TryParse( temp[ index++ ] , out m_MainHeroCard );
		m_PlayerCards 		= temp[ index++ ];
		int.TryParse( temp[ index++ ] , out m_BeginEvent );
		int.TryParse( temp[ index++ ] , out m_EndEvent );
		int.TryParse( temp[ index++ ] , out m_UseBP );
		int.TryParse( temp[ index++ ] , out m_RewardPresentTable );
		int.TryParse( temp[ index++ ] , out m_RewardPresentValue );
		int.TryParse( temp[ index++ ] , out m_RewardPresentCount );
		int.TryParse( temp[ index++ ] , out m_ClearReward );
		m_MapResource 		= temp[ index++ ];
		m_BGM 				= temp[ index++ ];
		m_GameText 			= temp[ index++ ];
		m_RepeatRewardText 	= temp[ index++ ];
	}
	
	public object Clone()
	{
		// All fields are value types or strings, so the copy shares no mutable object declared
		// here with the original.
		return MemberwiseClone();
	}
}
