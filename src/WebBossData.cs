/*
 * Holds one boss-war entry built from a server reply dictionary. The constructor reads a
 * "Detector" sub-dictionary for the player who found the boss and a "Stage" sub-dictionary for the
 * fight. The two UpdateData overloads later overwrite parts of the entry from start-war and
 * end-war results. Empty gives a blank instance and Clone a shallow copy, while _IsMyBoss compares
 * the entry with the current member number held by M2Web.
 */
using System.Collections.Generic;

public class WebBossData : System.ICloneable
{
	public enum eState
	{
		BATTLE = 0,
		WIN,
		LOSE,
		NONE,

		/// <summary>
		/// _MAX only bounds the name-matching loops in the constructor; the server does not send it
		/// as a state.
		/// </summary>
		_MAX,
	}

	public enum eReward
	{
		NONE = 0, 
		GET, 
		GOTTEN, 
		FAIL, 

		_MAX, 
	}

	public long _Detector { get; protected set; }
	public long _Level { get; protected set; }
	public string _Nick { get; protected set; }
	public int _HeroCard { get; protected set; }

	public long _BossWarIndex { get; protected set; }
	public int _BossStageID { get; protected set; }
	public long _RemainTime { get; protected set; }
	public int _BossCurrHP { get; protected set; }
	public int _BossMaxHP { get; protected set; }
	public int _Rank { get; protected set; }
	public long _WarCount { get; protected set; }
	public long _Score { get; protected set; }

	public eState _State { get; protected set; }
	public eReward _Reward { get; protected set; }

	public bool _PlayFlag { get; protected set; }
	public long _BPCost { get; protected set; }

	public bool _IsRare { get; protected set; }

	public bool _IsMyBoss { get { return _Detector == M2Web._MemberNo; } }

	protected WebBossData()
	{
	}

	public WebBossData(Dictionary<string, object> data)
	{
		{
			Dictionary<string, object> detector = (Dictionary<string, object>)data["Detector"];
			// MemberNo is unboxed straight to long, so it must arrive as a boxed long, while every
			// other field goes through the M2Web readers.
			_Detector = (long)detector["MemberNo"];
			_Level = M2Web.INT("Level", detector);
			_Nick = M2Web.STRING("Nick", detector);
			_HeroCard = M2Web.INT("HeroCard", detector);
		}

		Dictionary<string, object> stage = (Dictionary<string, object>)data["Stage"];
		_BossWarIndex = M2Web.LONG("BossWarIndex", stage);
		_BossStageID = M2Web.INT("BossStageID", stage);
		_RemainTime = M2Web.LONG("RemainTime", stage);
		_BossCurrHP = M2Web.INT("BossCurrHP", stage);
		_BossMaxHP = M2Web.INT("BossMaxHP", stage);
		_Rank = M2Web.INT("Rank", stage);
		_WarCount = M2Web.LONG("WarCount", stage);
		_Score = M2Web.LONG("Score", stage);

		// State arrives as text and is matched against each enum name in turn; a string matching
		// none leaves _State at its default, BATTLE, and the same holds for _Reward, which stays
		// NONE.
		for (eState state = eState.BATTLE; state < eState._MAX; ++state)
		{
			if (state.ToString() == M2Web.STRING("State", stage))
			{
				_State = state;
				break;
			}
		}

		for (eReward reward = eReward.NONE; reward < eReward._MAX; ++reward)
		{
			if (reward.ToString() == M2Web.STRING("Reward", stage))
			{
				_Reward = reward;
				break;
			}
		}

		// Only a value of exactly 1 sets the flag; 0, 2 or any other number leaves it false.
		_PlayFlag = M2Web.LONG("PlayFlag", stage) == 1;
		_BPCost = M2Web.LONG("BPCost", stage);

		_IsRare = M2Web.BOOL("RareBoss", stage);
	}

	public static WebBossData Empty()
	{
		return new WebBossData();
	}

	public object Clone()
	{
		return MemberwiseClone();
	}

	public void UpdateData(M2Web_Boss.WebStartBossWar.CResult data)
	{
		_BossWarIndex = data._BossWarIndex;
		_BossStageID = data._BossStageID;
		// The start-war result names its HP fields _CurrHP and _MaxHP; score, state and reward are
		// not touched here.
		_BossCurrHP = data._CurrHP;
		_BossMaxHP = data._MaxHP;
		_RemainTime = data._RemainTime;
		_WarCount = data._WarCount;
		_Rank = data._Rank;
	}

	public void UpdateData(M2Web_Boss.WebEndBossWar.CResult res)
	{
		_BossCurrHP = res._BossCurrHP;
		_BossMaxHP = res._BossMaxHP;
	}

	public void UpdateCurrHp(int hp)
	{
		_BossCurrHP = hp;
	}
}
