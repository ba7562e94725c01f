/*
 * Reads buff rows of eight columns (one float, one string and the rest ints) and keys them by
 * first column in BuffTableList. Duplicate indices keep the first row, GetRow returns null for an
 * absent index, and CopyTable clones each row into a new list.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

public class BuffTableRow : BaseTableRow, ICloneable
{
    public int m_UniqueIndex;
    public float m_ActiveTime;
    public int m_BuffType;
    public int m_Value;
    public string m_Effect;
    public int m_Color;
    public int m_Overlap;
    public int m_OverlapValue;

    public BuffTableRow () {
    }
    
    public override void DoField ( string line )
    {
        string[] fields = line.Split( new Char[]{','} );
        
        int i = 0;
        // A first column that is not an integer gives key 0, so several malformed lines would
        // collapse onto key 0 with only the first kept.
        int.TryParse( fields[i++], out m_UniqueIndex );

        // Active time is a float with a dot as its decimal separator, whatever the culture. An
        // unparsable value loads as 0.
        float.TryParse( fields[i++], NumberStyles.Float, CultureInfo.InvariantCulture, out m_ActiveTime );
        int.TryParse( fields[i++], out m_BuffType );
        int.TryParse( fields[i++], out m_Value );
        // m_Effect is stored as written. Because the line is split on commas, an effect value
        // cannot itself contain a comma without shifting m_Color and later columns.
        m_Effect = fields[i++];
        int.TryParse( fields[i++], out m_Color );
        int.TryParse( fields[i++], out m_Overlap );
        int.TryParse( fields[i++], out m_OverlapValue );
    }

    public object Clone () {
        return this.MemberwiseClone();
    }
}

public class BuffTableList : BaseTableList
{
    public Dictionary<int, BuffTableRow> m_Data = null;

    public BuffTableList () {
        m_Data = new Dictionary<int, BuffTableRow>();
    }

    public override void SetRow (string line) {
        BuffTableRow t = new BuffTableRow();
        t.DoField( line );

        if (m_Data.ContainsKey(t.m_UniqueIndex)) {
            return;
        }

        m_Data.Add( t.m_UniqueIndex, t );
    }

    public BuffTableRow GetRow (int index) {
        if (m_Data.ContainsKey(index)) {
            return m_Data[index];
        }

        return null;
    }

    public BuffTableList CopyTable () {

        BuffTableList newList = new BuffTableList();

        foreach (KeyValuePair<int, BuffTableRow> pair in m_Data) {
            BuffTableRow row = (BuffTableRow)pair.Value.Clone();
            newList.m_Data.Add( row.m_UniqueIndex, row );
        }

        return newList;
    }
}
