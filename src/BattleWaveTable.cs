/*
 * Reads battle wave rows of eighteen integer columns from comma-separated text and indexes them in
 * BattleWaveTableList by the first column. The row type only stores the parsed numbers and does no
 * arithmetic on them. SetRow keeps the first row for each index, GetRow returns null when the
 * index is absent, and CopyTable clones each row into a new list.
 */
using System;
using System.Collections.Generic;

public class BattleWaveTableRow : BaseTableRow, ICloneable
{
    public int m_UniqueIndex;
    public int m_GroupID;
    public int m_MonsterWaveGroup;
    public int m_ClearExp;
    public int m_LevelClearExp;
    public int m_DefaultBoosterID;
    public int m_BonusBoosterID;
    public int m_BonusBoosterChance;
    public int m_LevelBonusBoosterChance;
    public int m_MaxBonusBoosterChance;
    public int m_BossChance;
    public int m_LevelBossChance;
    public int m_MaxBossChance;
    public int m_RareBossChance;
    public int m_LevelRareBossChance;
    public int m_WaveClearCoin;
    public int m_LevelWaveClearCoin;
    public int m_WaveBuff;

    public BattleWaveTableRow () {
    }
    
    public override void DoField ( string line )
    {
        // Every column after the split is an integer, so a value such as "1.5" fails to parse and
        // stores 0. A line with fewer than eighteen columns throws IndexOutOfRangeException.
        string[] fields = line.Split( new Char[]{','} );
        
        int i = 0;
        // Trace: "101,3,20,..." sets m_UniqueIndex 101, m_GroupID 3 and m_MonsterWaveGroup 20, and
        // 101 becomes the key in BattleWaveTableList.
        int.TryParse( fields[i++], out m_UniqueIndex );
        int.TryParse( fields[i++], out m_GroupID );
        int.TryParse( fields[i++], out m_MonsterWaveGroup );

        int.TryParse( fields[i++], out m_ClearExp );
        int.TryParse( fields[i++], out m_LevelClearExp );
        int.TryParse( fields[i++], out m_DefaultBoosterID );
        int.TryParse( fields[i++], out m_BonusBoosterID );
        int.TryParse( fields[i++], out m_BonusBoosterChance );
        int.TryParse( fields[i++], out m_LevelBonusBoosterChance );
        int.TryParse( fields[i++], out m_MaxBonusBoosterChance );
        int.TryParse( fields[i++], out m_BossChance );
        int.TryParse( fields[i++], out m_LevelBossChance );
        int.TryParse( fields[i++], out m_MaxBossChance );
        int.TryParse( fields[i++], out m_RareBossChance );
        int.TryParse( fields[i++], out m_LevelRareBossChance );
        int.TryParse( fields[i++], out m_WaveClearCoin );
        int.TryParse( fields[i++], out m_LevelWaveClearCoin );
        int.TryParse( fields[i++], out m_WaveBuff );
    }

    public object Clone () {
        return this.MemberwiseClone();
    }
}

public class BattleWaveTableList : BaseTableList
{
    public Dictionary<int, BattleWaveTableRow> m_Data = null;

    public BattleWaveTableList () {
        m_Data = new Dictionary<int, BattleWaveTableRow>();
    }

    public override void SetRow (string line) {
        BattleWaveTableRow t = new BattleWaveTableRow();
        t.DoField( line );

        // Rows are parsed before the duplicate check, so a repeated index still costs a full parse
        // and is then discarded.
        if (m_Data.ContainsKey(t.m_UniqueIndex)) {
            return;
        }

        m_Data.Add( t.m_UniqueIndex, t );
    }

    public BattleWaveTableRow GetRow (int index) {
        if (m_Data.ContainsKey(index)) {
            return m_Data[index];
        }

        return null;
    }

    public BattleWaveTableList CopyTable () {

        BattleWaveTableList newList = new BattleWaveTableList();

        // The new list is filled directly through m_Data rather than SetRow, so rows are cloned,
        // not reparsed from text.
        foreach (KeyValuePair<int, BattleWaveTableRow> pair in m_Data) {
            BattleWaveTableRow row = (BattleWaveTableRow)pair.Value.Clone();
            newList.m_Data.Add( row.m_UniqueIndex, row );
        }

        return newList;
    }
}
