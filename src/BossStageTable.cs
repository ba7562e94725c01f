/*
 * Builds boss stage definitions from comma-separated lines of thirty columns and indexes them by
 * first column in BossStageTableList. DoField reads ints, invariant-culture floats and raw strings
 * in a fixed sequence, so the column order in the data must match the order of statements. SetRow
 * keeps the first row per index, GetRow returns null when the index is missing, and CopyTable
 * builds an editable duplicate from cloned rows.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

public class BossStageTableRow : BaseTableRow, ICloneable
{
    public int m_UniqueIndex;
    public string m_StageName;
    public string m_StageComment;
    public string m_BossIcon;
    public int m_OpenLevel;
    public int m_MaxRank;
    public int m_ClearBooster;
    public int m_BonusBooster;
    public int m_BoosterCount;
    public int m_BoosterChance;
    public int m_Rank_BoosterChance;
    public int m_BoosterChanceMax;
    public int m_HomeBaseCardID;
    public float m_HomePosition;
    public int m_WaveGroup;
    public int m_BossCardID;
    public int m_BossDefaultHp;
    public int m_BossRankHp;
    public float m_BossRank;
    public int m_TargetEnemy;
    public float m_EnemyPosition;
    public string m_CameraLimit;
    public string m_DeadLine;
    public string m_UIPosition;
    public int m_UIArea;
    public string m_MapResource;
    public string m_BGM;
    public int m_Bpcost;
    public int m_Bphelpcost;
    public string m_BossRewardURL;

    public BossStageTableRow () {
    }
    
    public override void DoField ( string line )
    {
        // A comma inside m_StageComment or any other text column shifts all following columns, and
        // a line with fewer than thirty columns ends in IndexOutOfRangeException.
        string[] fields = line.Split( new Char[]{','} );
        
        int i = 0;
        int.TryParse( fields[i++], out m_UniqueIndex );
        m_StageName = fields[i++];
        m_StageComment = fields[i++];
        m_BossIcon = fields[i++];
        // The integer columns from m_OpenLevel through m_BoosterChanceMax use int.TryParse with
        // the current culture, so a blank cell gives 0.
        int.TryParse( fields[i++], out m_OpenLevel );
        int.TryParse( fields[i++], out m_MaxRank );
        int.TryParse( fields[i++], out m_ClearBooster );
        int.TryParse( fields[i++], out m_BonusBooster );
        int.TryParse( fields[i++], out m_BoosterCount );
        int.TryParse( fields[i++], out m_BoosterChance );
        int.TryParse( fields[i++], out m_Rank_BoosterChance );
        int.TryParse( fields[i++], out m_BoosterChanceMax );
        int.TryParse( fields[i++], out m_HomeBaseCardID );
        float.TryParse( fields[i++], NumberStyles.Float, CultureInfo.InvariantCulture, out m_HomePosition );
        int.TryParse( fields[i++], out m_WaveGroup );
        int.TryParse( fields[i++], out m_BossCardID );
        // Default HP and per-rank HP are ints, while the rank value on the next lines is a float
        // and uses a dot as its decimal separator.
        int.TryParse( fields[i++], out m_BossDefaultHp );
        int.TryParse( fields[i++], out m_BossRankHp );
        // NumberStyles.Float accepts a sign, a decimal point and an exponent, so "1.5e1" loads as
        // 15; thousands separators are not accepted.
        float.TryParse( fields[i++], NumberStyles.Float, CultureInfo.InvariantCulture, out m_BossRank );
        int.TryParse( fields[i++], out m_TargetEnemy );
        float.TryParse( fields[i++], NumberStyles.Float, CultureInfo.InvariantCulture, out m_EnemyPosition );
        m_CameraLimit = fields[i++];
        m_DeadLine = fields[i++];
        m_UIPosition = fields[i++];
        int.TryParse( fields[i++], out m_UIArea );
        m_MapResource = fields[i++];
        m_BGM = fields[i++];

        int.TryParse( fields[i++], out m_Bpcost );
        int.TryParse( fields[i++], out m_Bphelpcost );
        // m_BossRewardURL is the last column read, so any columns after it are ignored and any
        // trailing whitespace in the line stays in this string.
        m_BossRewardURL = fields[i++];
    }

    public object Clone () {
        // MemberwiseClone is enough here because the thirty fields are ints, floats and immutable
        // strings.
        return this.MemberwiseClone();
    }
}

public class BossStageTableList : BaseTableList
{
    public Dictionary<int, BossStageTableRow> m_Data = null;

    public BossStageTableList () {
        m_Data = new Dictionary<int, BossStageTableRow>();
    }

    public override void SetRow (string line) {
        BossStageTableRow t = new BossStageTableRow();
        t.DoField( line );

        // For a repeated index the freshly parsed row is discarded, not merged.
        if (m_Data.ContainsKey(t.m_UniqueIndex)) {
            return;
        }

        m_Data.Add( t.m_UniqueIndex, t );
    }

    public BossStageTableRow GetRow (int index) {
        if (m_Data.ContainsKey(index)) {
            return m_Data[index];
        }

        return null;
    }

    public BossStageTableList CopyTable () {

        BossStageTableList newList = new BossStageTableList();

        foreach (KeyValuePair<int, BossStageTableRow> pair in m_Data) {
            BossStageTableRow row = (BossStageTableRow)pair.Value.Clone();
            newList.m_Data.Add( row.m_UniqueIndex, row );
        }

        return newList;
    }
}
