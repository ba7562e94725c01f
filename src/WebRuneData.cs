/*
 * Tracks the player's runes in the static _Datas table and marks which ones are new through a
 * slash-separated list of rune numbers kept in PlayerPrefs under "NEW_RUNE". A rune counts as new
 * until _IsNew is set to false, which appends its number to that list. UpdateNewRune later
 * rewrites the list, keeping only numbers still present as keys in _Datas.
 */
using System.Collections.Generic;

public class WebRuneData : System.ICloneable
{
	// [EquipOrder] 
	public enum eLocation
	{
		UNKNOWN = 0, 
		SLOT_0, 
		SLOT_1, 
		SLOT_2, 
		SLOT_3, 
		SLOT_4, 
		SLOT_5, 

		INVEN = 100, 
	}

	public static Dictionary<long, WebRuneData> _Datas = new Dictionary<long, WebRuneData>();

	public int _TableIndex { get; protected set; }								// [RuneID]
	public eLocation _Location { get; protected set; }							// [EquipOrder]
	public int _Number { get; protected set; }									// [GetNum]

	protected WebRuneData()
	{
	}

	public WebRuneData(long idx, long loc, long num)
	{
		_TableIndex = (int)idx;
		_Location = (eLocation)(int)loc;
		_Number = (int)num;
	}

	public WebRuneData(Dictionary<string, object> data)
	{
		_TableIndex = M2Web.INT("RuneID", data);
		_Location = (eLocation)(int)M2Web.LONG("EquipOrder", data);
		_Number = M2Web.INT("GetNum", data);
	}

	public static WebRuneData Empty()
	{
		return new WebRuneData();
	}

	public void ChangeLocation(eLocation loc)
	{
		_Location = loc;
	}

	public void Enchant(Dictionary<string, object> data)
	{
		_TableIndex = M2Web.INT("RuneID", data);
		_Location = (eLocation)(int)M2Web.LONG("EquipOrder", data);
		_Number = M2Web.INT("GetNum", data);
		_IsNew = true;
	}

	public object Clone()
	{
		return MemberwiseClone();
	}

	#region Static Func

	public static int _Count
	{
		get
		{
			return _Datas.Count;
		}
	}

	public static WebRuneData FindLocation(eLocation loc)
	{
		foreach (KeyValuePair<long, WebRuneData> kvp in _Datas)
		{
			if (kvp.Value._Location == loc)
				return kvp.Value;
		}

		// When no rune sits at the location the result is a blank instance rather than null.
		return Empty();
	}

	#endregion

	#region Display 전용

	public bool _IsEmpty		{ get { return (_Location == eLocation.UNKNOWN); } }
	public bool _IsNew
	{
		get
		{
			string strRuneNew = UnityEngine.PlayerPrefs.GetString("NEW_RUNE", string.Empty);
			var strNoList = strRuneNew.Split('/');
			// New means the number is absent from the stored list, e.g. "/4/7" marks runes 4 and 7
			// as seen and every other number as new.
			return System.Array.FindIndex(strNoList, rhs => rhs == _Number.ToString()) == -1;
		}
		set
		{
			// Setting true writes nothing; only false records the rune as seen.
			if (value)
				return;

			string strRuneNew = UnityEngine.PlayerPrefs.GetString("NEW_RUNE", string.Empty);
			UnityEngine.PlayerPrefs.SetString("NEW_RUNE", strRuneNew + "/" + _Number);
		}
	}
	public bool _IsEquip
	{
		get
		{
			return (_Location == eLocation.SLOT_0
				|| _Location == eLocation.SLOT_1
				|| _Location == eLocation.SLOT_2
				|| _Location == eLocation.SLOT_3
				|| _Location == eLocation.SLOT_4
				|| _Location == eLocation.SLOT_5);
		}
	}

	public static void UpdateNewRune()
	{
		string strRuneNew = UnityEngine.PlayerPrefs.GetString("NEW_RUNE", string.Empty);
		var strNoList = strRuneNew.Split('/');
		string strUpdated = string.Empty;
		foreach (string no in strNoList)
		{
			long number;
			// A piece that does not parse, such as the empty one before the leading slash, gives 0
			// and is kept only if 0 is a key in _Datas.
			long.TryParse(no, out number);
			if (_Datas.ContainsKey(number))
				strUpdated = strUpdated + "/" + no;
		}

		UnityEngine.PlayerPrefs.SetString("NEW_RUNE", strUpdated);
	}

	#endregion
}
