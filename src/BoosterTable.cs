/*
 * Parses five-integer booster lines into BoosterTableRow objects and stores them in
 * BoosterTableList keyed by the first column, with a null-returning lookup and a copy made of
 * cloned rows.
 */
using System;
using System.Collections.Generic;

public class BoosterTableRow : BaseTableRow, ICloneable
{
    public int m_UniqueIndex;
    public int m_Type;
    public int m_ChanceGroup;
    public int m_Chance;
    public int m_ResultID;

    public BoosterTableRow () {
    }
    
    public override void DoField ( string line )
    {
        string[] fields = line.Split( new Char[]{','} );
        
        int i = 0;
        // Columns are read by position: for "9,1,4,50,300" the row gets index 9, type 1, chance
        // group 4, chance 50 and result 300.
        int.TryParse( fields[i++], out m_UniqueIndex );

        int.TryParse( fields[i++], out m_Type );
        int.TryParse( fields[i++], out m_ChanceGroup );
        int.TryParse( fields[i++], out m_Chance );
        int.TryParse( fields[i++], out m_ResultID );
    }

    public object Clone () {
        // The clone holds only ints, so it is fully independent of the source row.
        return this.MemberwiseClone();
    }
}

public class BoosterTableList : BaseTableList
{
    public Dictionary<int, BoosterTableRow> m_Data = null;

    public BoosterTableList () {
        m_Data = new Dictionary<int, BoosterTableRow>();
    }

    public override void SetRow (string line) {
        BoosterTableRow t = new BoosterTableRow();
        t.DoField( line );

        // A second line with index 9 would be parsed and then ignored, leaving the first row in
        // place.
        if (m_Data.ContainsKey(t.m_UniqueIndex)) {
            return;
        }

        m_Data.Add( t.m_UniqueIndex, t );
    }

    public BoosterTableRow GetRow (int index) {
        if (m_Data.ContainsKey(index)) {
            return m_Data[index];
        }

        return null;
    }

    public BoosterTableList CopyTable () {

        BoosterTableList newList = new BoosterTableList();

        foreach (KeyValuePair<int, BoosterTableRow> pair in m_Data) {
            BoosterTableRow row = (BoosterTableRow)pair.Value.Clone();
            newList.m_Data.Add( row.m_UniqueIndex, row );
        }

        return newList;
    }
}
