/*
 * Joins any number of values into one string, in order.
 */
using UnityEngine;
using System.Text;

public class LcString  {
	public static string Str(params object[] str)
	{
		StringBuilder stb = new StringBuilder();
		for(int i=0; i<str.Length; i++)
			stb.Append(str[i]);
		
		return stb.ToString();
	}
}
