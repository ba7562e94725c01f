/*
 * Parses boss wave lines of ten mixed int and float columns into BossWaveTableRow objects and
 * stores them by first column in BossWaveTableList. The list ignores repeated indices, returns
 * null for unknown ones and can produce a copy whose rows are independent clones.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

public class BossWaveTableRow : BaseTableRow, ICloneable
{
    public int m_UniqueIndex;
    public int m_GroupID;
    public int m_WaveID;
    public int m_CardID;
    public int m_AddtionTable;
    public int m_LevelTable;
    public float m_DelayTime;
    public float m_SummonPosition;
    public int m_LoopCount;
    public float m_LoopTime;

    public BossWaveTableRow () {
    }
    
    /// <summary>
    /// Ten columns, with ints and floats interleaved. The float columns use '.' as the
    /// decimal separator regardless of the current culture.
    /// </summary>
    public override void DoField ( string line )
    {
        // The split array must hold at least ten entries; with fewer, the fields[i++] access past
        // the end throws IndexOutOfRangeException.
        string[] fields = line.Split( new Char[]{','} );
        
        int i = 0;
        int.TryParse( fields[i++], out m_UniqueIndex );
        int.TryParse( fields[i++], out m_GroupID );
        int.TryParse( fields[i++], out m_WaveID );
        int.TryParse( fields[i++], out m_CardID );
        int.TryParse( fields[i++], out m_AddtionTable );
        int.TryParse( fields[i++], out m_LevelTable );
        // Delay and summon position are floats, parsed with the invariant culture so "0.5"
        // reads the same on every locale.
        float.TryParse( fields[i++], NumberStyles.Float, CultureInfo.InvariantCulture, out m_DelayTime );
        float.TryParse( fields[i++], NumberStyles.Float, CultureInfo.InvariantCulture, out m_SummonPosition );

        // m_LoopCount is an int while m_LoopTime is a float, so "3,1.5" in these two columns gives
        // 3 and 1.5, but "3.0" in the count column fails and stores 0.
        int.TryParse( fields[i++], out m_LoopCount );
        float.TryParse( fields[i++], NumberStyles.Float, CultureInfo.InvariantCulture, out m_LoopTime );
    }

    public object Clone () {
        return this.MemberwiseClone();
    }
}

public class BossWaveTableList : BaseTableList
{
    public Dictionary<int, BossWaveTableRow> m_Data = null;

    public BossWaveTableList () {
        m_Data = new Dictionary<int, BossWaveTableRow>();
    }

    public override void SetRow (string line) {
        BossWaveTableRow t = new BossWaveTableRow();
        t.DoField( line );

        // The first line for a given index wins; later duplicates are dropped without notice.
        if (m_Data.ContainsKey(t.m_UniqueIndex)) {
            return;
        }

        m_Data.Add( t.m_UniqueIndex, t );
    }

    public BossWaveTableRow GetRow (int index) {
        if (m_Data.ContainsKey(index)) {
            return m_Data[index];
        }

        return null;
    }

    public BossWaveTableList CopyTable () {

        BossWaveTableList newList = new BossWaveTableList();

        foreach (KeyValuePair<int, BossWaveTableRow> pair in m_Data) {
            // Cloning keeps the copy's rows separate, so changing m_DelayTime on a copied row
            // leaves the source table's row unchanged.
            BossWaveTableRow row = (BossWaveTableRow)pair.Value.Clone();
            newList.m_Data.Add( row.m_UniqueIndex, row );
        }

        return newList;
    }
}
