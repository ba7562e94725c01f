/*
 * Turns comma-separated lines into stage-group rows and keeps them in a dictionary keyed by the
 * first column. DoField fills a row's seven fields by position, SetRow keeps the first row for
 * each index, GetRow returns null for an unknown index, and CopyTable clones every row into a
 * fresh list.
 */
using System;
using System.Collections.Generic;

public class BattleStageGroupTableRow : BaseTableRow, ICloneable
{
    public int m_UniqueIndex;
    public string m_StageGroupName;
    public int m_PrevUniqueIndex;
    public int m_NextUniqueIndex;
    public string m_BattleStageList;
    public int m_UIArea;
    public int m_BattleStageClearRewardGroup;

    public BattleStageGroupTableRow () {
    }
    
    public override void DoField ( string line )
    {
        // Splitting on every comma means no column can contain a comma. A line with fewer than
        // seven columns throws IndexOutOfRangeException once i passes the end, and extra columns
        // are ignored.
        string[] fields = line.Split( new Char[]{','} );
        
        int i = 0;
        // A number that fails to parse is stored as 0, so a line such as "x,Name,..." is stored
        // under key 0.
        int.TryParse( fields[i++], out m_UniqueIndex );
        m_StageGroupName = fields[i++];
        int.TryParse( fields[i++], out m_PrevUniqueIndex );
        int.TryParse( fields[i++], out m_NextUniqueIndex );
        m_BattleStageList = fields[i++];

        int.TryParse( fields[i++], out m_UIArea );
        int.TryParse( fields[i++], out m_BattleStageClearRewardGroup );
    }

    public object Clone () {
        return this.MemberwiseClone();
    }
}

public class BattleStageGroupTableList : BaseTableList
{
    public Dictionary<int, BattleStageGroupTableRow> m_Data = null;

    public BattleStageGroupTableList () {
        m_Data = new Dictionary<int, BattleStageGroupTableRow>();
    }

    public override void SetRow (string line) {
        BattleStageGroupTableRow t = new BattleStageGroupTableRow();
        t.DoField( line );

        if (m_Data.ContainsKey(t.m_UniqueIndex)) {
            return;
        }

        m_Data.Add( t.m_UniqueIndex, t );
    }

    public BattleStageGroupTableRow GetRow (int index) {
        if (m_Data.ContainsKey(index)) {
            return m_Data[index];
        }

        return null;
    }

    public BattleStageGroupTableList CopyTable () {

        BattleStageGroupTableList newList = new BattleStageGroupTableList();

        foreach (KeyValuePair<int, BattleStageGroupTableRow> pair in m_Data) {
            BattleStageGroupTableRow row = (BattleStageGroupTableRow)pair.Value.Clone();
            newList.m_Data.Add( row.m_UniqueIndex, row );
        }

        return newList;
    }
}
