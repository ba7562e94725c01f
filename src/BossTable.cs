/*
 * Reads five-integer boss lines into BossTableRow objects and keeps them in BossTableList by first
 * column, offering a null-returning lookup and a copy built from cloned rows.
 */
using System;
using System.Collections.Generic;

public class BossTableRow : BaseTableRow, ICloneable
{
    public int m_UniqueIndex;
    public int m_BossStageID;
    public int m_BossStageTime;
    public int m_RareBossStageID;
    public int m_RareBossStageTime;

    public BossTableRow () {
    }
    
    public override void DoField ( string line )
    {
        string[] fields = line.Split( new Char[]{','} );
        
        int i = 0;
        // Values are positional: "4,12,60,13,30" sets index 4, m_BossStageID 12, m_BossStageTime
        // 60, m_RareBossStageID 13 and m_RareBossStageTime 30.
        int.TryParse( fields[i++], out m_UniqueIndex );
        int.TryParse( fields[i++], out m_BossStageID );

        int.TryParse( fields[i++], out m_BossStageTime );
        int.TryParse( fields[i++], out m_RareBossStageID );
        int.TryParse( fields[i++], out m_RareBossStageTime );
    }

    public object Clone () {
        return this.MemberwiseClone();
    }
}

public class BossTableList : BaseTableList
{
    public Dictionary<int, BossTableRow> m_Data = null;

    public BossTableList () {
        m_Data = new Dictionary<int, BossTableRow>();
    }

    public override void SetRow (string line) {
        BossTableRow t = new BossTableRow();
        t.DoField( line );

        if (m_Data.ContainsKey(t.m_UniqueIndex)) {
            return;
        }

        m_Data.Add( t.m_UniqueIndex, t );
    }

    /// <summary>
    /// Checks ContainsKey before indexing, so a missing index yields null instead of
    /// KeyNotFoundException.
    /// </summary>
    public BossTableRow GetRow (int index) {
        if (m_Data.ContainsKey(index)) {
            return m_Data[index];
        }

        return null;
    }

    public BossTableList CopyTable () {

        BossTableList newList = new BossTableList();

        // Keys in the copy come from each clone's m_UniqueIndex, which matches the source key for
        // rows added through SetRow.
        foreach (KeyValuePair<int, BossTableRow> pair in m_Data) {
            BossTableRow row = (BossTableRow)pair.Value.Clone();
            newList.m_Data.Add( row.m_UniqueIndex, row );
        }

        return newList;
    }
}
