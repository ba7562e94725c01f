using System;
using System.Collections.Generic;

/// <summary>
/// A parsed server reply in MiniJSON's value model (long, double, string, bool, List&lt;object&gt;,
/// Dictionary&lt;string, object&gt;); a missing key or null gives default(T).
/// </summary>
public class JSONDictionary : Dictionary<string, object>
{
	public JSONDictionary()
	{
	}

	public JSONDictionary(IDictionary<string, object> data) : base(data)
	{
	}

	public T GetValue<T>(string key)
	{
		object v;
		if (!TryGetValue(key, out v) || v == null)
			return default(T);
		if (v is T)
			return (T)v;
		// Whole numbers arrive as long, so GetValue<int> converts instead of unboxing.
		return (T)Convert.ChangeType(v, typeof(T));
	}
}
