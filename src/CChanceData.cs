/*
 * Picks items at random in proportion to their weights. AddData keys each item by the running
 * weight total, and GetRandom draws below that total and returns the first entry whose key exceeds
 * the draw.
 */
using UnityEngine;
using System.Collections.Generic;

public class CChanceData<T>
{
    bool m_bBegin = true;
    public Dictionary<int, T> m_list = new Dictionary<int, T>();

    public int _Count { get { return m_list.Count; } }
    public int _Max { get; protected set; }

    public void AddData(T t, int chance)
    {
        // A weight of zero or less is logged and skipped, so it adds nothing to the total.
        if (chance <= 0)
        {
            Debug.Log("Chance == 0 : " + typeof(T).ToString());
            return;
        }
        if(m_bBegin)
            m_bBegin = false;
        

        _Max += chance;

        // Weights 3 and 5 give keys 3 and 8, so draws 0–2 pick the first item and draws 3–7 pick
        // the second.
        m_list.Add(_Max, t);
        
    }

    public T GetRandom()
    {
        int rand = UnityEngine.Random.Range(0, _Max);
        foreach (KeyValuePair<int,T> unit in m_list)
        {
            if (unit.Key > rand)
                return unit.Value;
        }
        return default(T);
    }


}
