/*
 * One stage definition parsed from a single comma-separated line of 30 columns into public fields,
 * which Clone copies shallowly. The field order in DoField fixes the expected column order.
 */
using UnityEngine;
using System.Globalization;

public class ScenarioStageTableRow : BaseTableRow, System.ICloneable
{
	public int m_UniqueIndex;
	public string m_StageName;
	public string m_StageComment;
	public string m_StageMessage;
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
	
	public ScenarioStageTableRow() : base() {
		
	}
	
	public override void DoField( string line ) {
		// The split has no quoting, so no column, not even a text one, may contain a comma. One
		// stray comma shifts every later column by one place.
		string[] temp = line.Split( new char[] { ',' } );
		
		// index advances once per column. A line with fewer than 30 fields throws
		// IndexOutOfRangeException partway through, after the earlier fields have already been
		// overwritten. Fields past the 30th are ignored.
		int index = 0;
		// int.TryParse uses the current culture and stores 0 when the text is empty or not an
		// integer. For example "12" gives 12, while "" or "3.5" gives 0.
		int.TryParse( temp[ index++ ] , out m_UniqueIndex );
		m_StageName 		= temp[ index++ ];
		m_StageComment		= temp[ index++ ];
		m_StageMessage		= temp[ index++ ];
		int.TryParse( temp[ index++ ] , out m_OpenRule );
		int.TryParse( temp[ index++ ] , out m_VictoryTerms );
		int.TryParse( temp[ index++ ] , out m_VictoryValue );
		int.TryParse( temp[ index++ ] , out m_DefeatTerms );
		int.TryParse( temp[ index++ ] , out m_DefeatValue );
		// float.TryParse uses the invariant culture, so "1.5" reads the same under any device
		// culture.
		float.TryParse( temp[ index++ ] , NumberStyles.Float | NumberStyles.AllowThousands , CultureInfo.InvariantCulture , out m_LimitTime );
		int.TryParse( temp[ index++ ] , out m_WaveGroup );
		int.TryParse( temp[ index++ ] , out m_HomeBaseCardID );
		// The float columns accept forms such as "-2.5" or "1e3", and a failed parse stores 0.
		float.TryParse( temp[ index++ ] , NumberStyles.Float | NumberStyles.AllowThousands , CultureInfo.InvariantCulture , out m_HomePosition );
		int.TryParse( temp[ index++ ] , out m_EnemyBaseCardID );
		float.TryParse( temp[ index++ ] , NumberStyles.Float | NumberStyles.AllowThousands , CultureInfo.InvariantCulture , out m_WavePosition );
		// Text columns are kept verbatim, including any surrounding spaces. An empty column
		// becomes an empty string, never null.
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
	
	public object Clone() {
		// Every declared field is an int, a float or a string, so the shallow copy shares no
		// mutable object declared here with the original.
		return MemberwiseClone();
	}
}
