/*
 * String-keyed dictionary of untyped values; both Append overloads copy every entry of another
 * dictionary through Add, so a key already present throws.
 */
using System.Collections.Generic;

namespace UnityEditor.XCodeEditor
{
	public class PBXDictionary : Dictionary<string, object>
	{
		public PBXDictionary() : base()
		{
		}

		public void Append(PBXDictionary dictionary)
		{
			foreach (KeyValuePair<string, object> pair in dictionary) {
				Add(pair.Key, pair.Value);
			}
		}

		public void Append<T>(PBXDictionary<T> dictionary) where T:PBXObject
		{
			foreach (KeyValuePair<string, T> pair in dictionary) {
				Add(pair.Key, pair.Value);
			}
		}
	}
}
