/*
 * Parses four-integer reward lines into BattleWaveRewardTableRow objects and stores them by their
 * first column in BattleWaveRewardTableList, which offers a null-returning lookup and a cloning
 * copy.
 */
using System;
using System.Collections.Generic;

public class BattleWaveRewardTableRow : BaseTableRow, ICloneable
{
    public int m_UniqueIndex;
    public int m_GroupID;
    public int m_Chance;
    public int m_SC;

    public BattleWaveRewardTableRow () {
    }
    
    public override void DoField ( string line )
    {
        string[] fields = line.Split( new Char[]{','} );
        
        int i = 0;
        // Each column goes through int.TryParse, which writes 0 when the text is not an integer.
        // For example, "5,2,abc,10" gives m_Chance 0 while the other fields parse normally.
        int.TryParse( fields[i++], out m_UniqueIndex );
        int.TryParse( fields[i++], out m_GroupID );

        int.TryParse( fields[i++], out m_Chance );
        int.TryParse( fields[i++], out m_SC );
    }

    public object Clone () {
        return this.MemberwiseClone();
    }
}

public class BattleWaveRewardTableList : BaseTableList
{
    public Dictionary<int, BattleWaveRewardTableRow> m_Data = null;

    public BattleWaveRewardTableList () {
        m_Data = new Dictionary<int, BattleWaveRewardTableRow>();
    }

    public override void SetRow (string line) {
        BattleWaveRewardTableRow t = new BattleWaveRewardTableRow();
        t.DoField( line );

        if (m_Data.ContainsKey(t.m_UniqueIndex)) {
            return;
        }

        m_Data.Add( t.m_UniqueIndex, t );
    }

    /// <summary>
    /// Returns null rather than throwing when the index is absent, so callers must check the
    /// result.
    /// </summary>
    public BattleWaveRewardTableRow GetRow (int index) {
        if (m_Data.ContainsKey(index)) {
            return m_Data[index];
        }

        return null;
    }

    public BattleWaveRewardTableList CopyTable () {

        BattleWaveRewardTableList newList = new BattleWaveRewardTableList();

        // Each row is cloned before insertion, so edits to the copy's rows leave the source table
        // unchanged.
        foreach (KeyValuePair<int, BattleWaveRewardTableRow> pair in m_Data) {
            BattleWaveRewardTableRow row = (BattleWaveRewardTableRow)pair.Value.Clone();
            newList.m_Data.Add( row.m_UniqueIndex, row );
        }

        return newList;
    }
}
