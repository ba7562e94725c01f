/*
 * Reduces a string to its ASCII digits in their original order, so " 12-3a4 " becomes "1234"; with
 * no digits the result is empty.
 */
using System;
using System.Text;

namespace LcUtil
{
	public class LcString
	{

		public static string Dash_Trim(string str)
		{
            char[] checkStr;
            StringBuilder build = new StringBuilder();

            checkStr = str.Trim().ToUpper().ToCharArray();
            for (int i = 0; i < checkStr.Length; ++i)
            {
                if (checkStr[i] >= '0' && checkStr[i] <= '9')
                {
                    build.Append(checkStr[i]);
                }
            }

            return build.ToString();
        }
	}

}
