/*
 * Extension helpers for strings: extracting digits, decoding JSON with MiniJSON into a dictionary
 * or a single string value, and joining mixed values into one string.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Text;

public static class StringExtensions 
{
	/// <summary>
	/// Keeps only the characters 0 to 9, so " 12-34 a5 " becomes "12345".
	/// </summary>
	public static string Dash_Trim(this string str)
	{
		StringBuilder sb = new StringBuilder();
		char[] strArray = str.Trim().ToUpper().ToCharArray();
		for(int i = 0; i < strArray.Length; ++i)
		{
			if( (strArray[i] >= '0') && (strArray[i] <= '9'))
				sb.Append(strArray[i]);
		}

		return sb.ToString();
	}

	public static Dictionary<string, object> jsonDeserialize(this string jsonData)
	{
		return MiniJSON.Json.Deserialize( jsonData) as Dictionary<string, object>;
	}

	/// <summary>
	/// A missing key yields an empty string. A value that is not a string yields null through the
	/// as cast.
	/// </summary>
	public static string jsonDeserialize(this string jsonData, string key)
	{
		var dict = MiniJSON.Json.Deserialize(jsonData) as Dictionary<string, object>;
		if(dict.ContainsKey(key) == false)
			return string.Empty;
		
		return dict[key] as string;
	}

	/// <summary>
	/// "a".combine(1, "b") gives "a1b", since each argument is appended in its string form.
	/// </summary>
	public static string combine(this string temp, params object[] combinetext)
	{
		var stringBuilder = new System.Text.StringBuilder();
		stringBuilder.Append(temp);

		for(int ii = 0; ii < combinetext.Length; ii++)
			stringBuilder.Append(combinetext[ii]);

		return stringBuilder.ToString();
	}
}
