/*
 * Loads battle stage definitions from comma-separated lines: each line becomes a
 * BattleStageTableRow of thirteen columns read in a fixed order, and BattleStageTableList indexes
 * the rows by their first column. Lookups return null for missing indices, and CopyTable produces
 * a list whose rows can be edited without touching the source.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

public class BattleStageTableRow : BaseTableRow, ICloneable
{
    public int m_UniqueIndex;
    public string m_StageName;
    public int m_BattleWaveGroup;
    public int m_HomeBaseCardID;
    public float m_HomePosition;
    public int m_EnemyBaseCardID;
    public float m_EnemyPosition;
    public string m_CameraLimit;
    public string m_DeadLine;
    public string m_MapResource;
    public string m_BGM;
    public int m_Bpcost;
    public int m_ClearReward;

    public BattleStageTableRow () {
    }
    
    public override void DoField ( string line )
    {
        string[] fields = line.Split( new Char[]{','} );
        
        int i = 0;
        // i advances once per column, so inserting or reordering a field shifts every later
        // column. An empty or non-numeric cell becomes 0.
        int.TryParse( fields[i++], out m_UniqueIndex );
        m_StageName = fields[i++];
        int.TryParse( fields[i++], out m_BattleWaveGroup );
        int.TryParse( fields[i++], out m_HomeBaseCardID );
        // Floats are parsed with the invariant culture, so a value like "1.5" loads the same
        // on every device regardless of its decimal separator.
        float.TryParse( fields[i++], NumberStyles.Float, CultureInfo.InvariantCulture, out m_HomePosition );
        int.TryParse( fields[i++], out m_EnemyBaseCardID );
        float.TryParse( fields[i++], NumberStyles.Float, CultureInfo.InvariantCulture, out m_EnemyPosition );
        // The four text columns are kept exactly as written, including any surrounding spaces,
        // because only the numeric parsers skip whitespace.
        m_CameraLimit = fields[i++];
        m_DeadLine = fields[i++];
        m_MapResource = fields[i++];
        m_BGM = fields[i++];

        int.TryParse( fields[i++], out m_Bpcost );
        int.TryParse( fields[i++], out m_ClearReward );
    }

    public object Clone () {
        // MemberwiseClone copies every field. All fields are ints, floats or strings, so the clone
        // shares nothing that can be changed in place.
        return this.MemberwiseClone();
    }
}

public class BattleStageTableList : BaseTableList
{
    public Dictionary<int, BattleStageTableRow> m_Data = null;

    public BattleStageTableList () {
        m_Data = new Dictionary<int, BattleStageTableRow>();
    }

    public override void SetRow (string line) {
        BattleStageTableRow t = new BattleStageTableRow();
        t.DoField( line );

        // Duplicate indices keep the first line; later lines with the same first column are
        // dropped silently.
        if (m_Data.ContainsKey(t.m_UniqueIndex)) {
            return;
        }

        m_Data.Add( t.m_UniqueIndex, t );
    }

    public BattleStageTableRow GetRow (int index) {
        if (m_Data.ContainsKey(index)) {
            return m_Data[index];
        }

        return null;
    }

    public BattleStageTableList CopyTable () {

        BattleStageTableList newList = new BattleStageTableList();

        foreach (KeyValuePair<int, BattleStageTableRow> pair in m_Data) {
            BattleStageTableRow row = (BattleStageTableRow)pair.Value.Clone();
            newList.m_Data.Add( row.m_UniqueIndex, row );
        }

        return newList;
    }
}
