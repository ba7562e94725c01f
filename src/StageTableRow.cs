/*
 * One stage definition parsed from a single comma-separated line of 34 columns into public fields
 * and shallow-copied by Clone. The statement order in DoField is the column order the data must
 * follow.
 */
using UnityEngine;
using System.Globalization;

public class StageTableRow : BaseTableRow, System.ICloneable
{
	public int m_UniqueIndex;
	public string m_StageGroup;
	public string m_StageName;
	public string m_StageComment;
	public string m_StageMessage;
	public string m_UIPosition;
	public int m_UIArea;
	public int m_OpenLevel;
	public int m_OpenRule;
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
	public string m_Monster;
	public int m_ClearExp;
	public int m_ClearCoin;
	public int m_ClearCard;
	public int m_ClearTicket;
	public string m_MapResource;
	public string m_BGM;
	public int m_Ending;
	public string m_GameText;

	public StageTableRow() : base()
	{
		
	}

	public override void DoField( string line )
	{
		// The split has no quoting, so no column may contain a comma. One stray comma shifts every
		// later value, for example moving the text meant for m_StageName into m_StageComment.
		string[] temp = line.Split( new char[] { ',' } );
		
		// index advances once per column. A line with fewer than 34 fields throws
		// IndexOutOfRangeException partway through, after the earlier fields have been assigned.
		// Extra fields are ignored.
		int index = 0;
		
		// int.TryParse uses the current culture and writes 0 on failure. For example "10" gives
		// 10, while "" or "1.5" gives 0.
		int.TryParse( temp[ index++ ] , out m_UniqueIndex );
		m_StageGroup 		= temp[ index++ ];
		m_StageName 		= temp[ index++ ];
		m_StageComment		= temp[ index++ ];
		m_StageMessage		= temp[ index++ ];
		m_UIPosition 		= temp[ index++ ];
		int.TryParse( temp[ index++ ] , out m_UIArea );
		int.TryParse( temp[ index++ ] , out m_OpenLevel );
		int.TryParse( temp[ index++ ] , out m_OpenRule );
		int.TryParse( temp[ index++ ] , out m_VictoryTerms );
		int.TryParse( temp[ index++ ] , out m_VictoryValue );
		int.TryParse( temp[ index++ ] , out m_DefeatTerms );
		int.TryParse( temp[ index++ ] , out m_DefeatValue );

		// The invariant culture makes "0.5" read as 0.5 on any device. NumberStyles.Float allows a
		// sign and an exponent, and a failed parse gives 0.
		float.TryParse( temp[ index++ ] , NumberStyles.Float, CultureInfo.InvariantCulture, out m_LimitTime );
		int.TryParse( temp[ index++ ] , out m_WaveGroup );
		int.TryParse( temp[ index++ ] , out m_HomeBaseCardID );
		float.TryParse( temp[ index++ ] , NumberStyles.Float, CultureInfo.InvariantCulture, out m_HomePosition );
		int.TryParse( temp[ index++ ] , out m_EnemyBaseCardID );
		float.TryParse( temp[ index++ ] , NumberStyles.Float, CultureInfo.InvariantCulture, out m_WavePosition );
		// Text columns are kept verbatim, and an empty column becomes an empty string, never null.
		m_CameraLimit 		= temp[ index++ ];
		m_DeadLine 			= temp[ index++ ];

		int.TryParse( temp[ index++ ] , out m_MainHeroCard );
		m_PlayerCards 		= temp[ index++ ];
		int.TryParse( temp[ index++ ] , out m_BeginEvent );
		int.TryParse( temp[ index++ ] , out m_EndEvent );
		m_Monster 			= temp[ index++ ];
		int.TryParse( temp[ index++ ] , out m_ClearExp );
		int.TryParse( temp[ index++ ] , out m_ClearCoin );
		int.TryParse( temp[ index++ ] , out m_ClearCard );
		int.TryParse( temp[ index++ ] , out m_ClearTicket );
		m_MapResource 		= temp[ index++ ];
		m_BGM 				= temp[ index++ ];
		int.TryParse( temp[ index++ ] , out m_Ending );
		m_GameText 			= temp[ index++ ];
	}

	public object Clone()
	{
		// The declared fields are ints, floats and strings, so the copy shares no mutable object
		// declared here with the original.
		return MemberwiseClone();
	}
}
