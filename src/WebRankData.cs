/*
 * Holds ranking entries keyed by member number in the static _Datas table. It answers rank
 * questions by sorting a copy of those values by score, highest first. _MyRanking and _MyScore
 * find the current member through M2Web._MemberNo.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class WebRankData : System.ICloneable
{
	public static Dictionary<long, WebRankData> _Datas = new Dictionary<long, WebRankData>();

	public long _MemberNo		{ get; protected set; }
	public string _NickName		{ get; protected set; }
	public int _Level			{ get; protected set; }
	public int _HeroCard		{ get; protected set; }
	public long _Score			{ get; protected set; }
	public bool _IsSendGift		{ get; protected set; }

	private WebRankData()
	{
	}

	public WebRankData(Dictionary<string, object> data)
	{
		_MemberNo = M2Web.LONG("MemberNo", data);
		_NickName = M2Web.STRING("NickName", data);
		_Level = M2Web.INT("Level", data);
		_HeroCard = M2Web.INT("HeroCard", data);
		_Score = M2Web.LONG("Score", data);
		_IsSendGift = M2Web.BOOL("SendGift", data);
	}

	public static WebRankData Empty()
	{
		return new WebRankData();
	}

	public object Clone()
	{
		return MemberwiseClone();
	}

	public void UpdateScore(long val)
	{
		// Keeps the higher score; the comparison stays in long so large scores keep full
		// precision.
		_Score = System.Math.Max(_Score, val);
	}

	public void SendGift()
	{
		// Clears the flag that was read from SendGift in the reply.
		_IsSendGift = false;
	}

	#region Static Func

	public static int _MyRanking
	{
		get
		{
			List<WebRankData> lst = new List<WebRankData>(_Datas.Values);
			lst.Sort(new ScoreCompare());

			for (int i = 0; i < lst.Count; ++i)
			{
				if (lst[i]._MemberNo == M2Web._MemberNo)
					return i + 1;
			}

			// A member missing from the table is reported as first, not as unranked.
			return 1;
		}
	}

	public static long _MyScore
	{
		get
		{
			if (_Datas.ContainsKey(M2Web._MemberNo))
				return _Datas[M2Web._MemberNo]._Score;

			return 0;
		}
	}

	public class ScoreCompare : IComparer<WebRankData>
	{
		public int Compare(WebRankData a, WebRankData b)
		{
			// The arguments are swapped so larger scores sort first; List.Sort is not stable, so
			// the order among equal scores is not fixed.
			return b._Score.CompareTo(a._Score);
		}
	}

	public static WebRankData GetRank(int n)
	{
		List<WebRankData> lst = new List<WebRankData>(_Datas.Values);
		lst.Sort(new ScoreCompare());

		// n is 1-based: with three entries, n = 1 to 3 returns an entry, while n = 0 or 4 returns
		// a blank one.
		if (lst.Count <= n - 1 || n - 1 < 0)
			return Empty();

		return lst[n - 1];
	}

	#endregion
}
