/*
 * Keeps several values per key in key order, on top of a SortedDictionary whose entries are lists,
 * plus a running total of all stored values. Add and Remove keep the lists and the total in step,
 * and a key is dropped once its list empties, so Keys and ContainsKey only report keys that still
 * hold values.
 */
using System.Collections.Generic;

public class MultiSortedDictionary<TKey, TValue>
{
    SortedDictionary<TKey, List<TValue>> dic;
    /// <summary>
    /// Counts values across all lists, not keys: two Adds under one key give 2.
    /// </summary>
    private int m_Count;
    public MultiSortedDictionary()
    {
        dic = new SortedDictionary<TKey, List<TValue>>();
    }
    public MultiSortedDictionary(IComparer<TKey> comparer)
    {
        dic = new SortedDictionary<TKey, List<TValue>>(comparer);
    }
    public void Clear()
    {
        dic.Clear();
        m_Count = 0;
    }
    public void Add(TKey key, TValue value)
    {
        m_Count++;
        List<TValue> list;
        if (dic.TryGetValue(key, out list))
            list.Add(value);
        else
        {
            list = new List<TValue>();
            list.Add(value);
            dic.Add(key, list);
        }
    }
    /// <summary>
    /// Removes one matching value; an absent key or value changes nothing.
    /// </summary>
    public void Remove(TKey key, TValue value)
    {
        List<TValue> list;
        if (dic.TryGetValue(key, out list) && list.Remove(value))
        {
            m_Count--;
            if (list.Count == 0)
                dic.Remove(key);
        }
    }
    public bool ContainsKey(TKey key)
    {
        return dic.ContainsKey(key);
    }
    public IEnumerable<TKey> Keys
    {
        get
        {
            return dic.Keys;
        }
    }
    /// <summary>
    /// A missing key yields a fresh list that is not stored, so adding to it has no effect.
    /// </summary>
    public List<TValue> this[TKey key]
    {
        get
        {
            List<TValue> list;
            if (dic.TryGetValue(key, out list))
                return list;
            else
                return new List<TValue>();
        }

    }
    public int Count
    {
        get { return m_Count; }
    }
}
