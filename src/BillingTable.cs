/*
 * Converts comma-separated billing lines into BillingTableRow objects with thirteen columns mixing
 * text and integers, and keeps them by first column in BillingTableList. Lookup returns null for a
 * missing index, and CopyTable returns a list of cloned rows.
 */
using System;
using System.Collections.Generic;

public class BillingTableRow : BaseTableRow, ICloneable
{
    public int m_UniqueIndex;
    public string m_BillingName;
    public int m_Count;
    public string m_Type;
    public int m_Price;
    public string m_ItemType;
    public int m_Group;
    public int m_ScenarioClearActive;
    public int m_Limit;
    public int m_OnceSale;
    public string m_ItemName;
    public string m_ItemComment;
    public string m_ItemIcon;

    public BillingTableRow () {
    }
    
    public override void DoField ( string line )
    {
        // Because the line is split on every comma, a comma inside m_BillingName, m_ItemName or
        // m_ItemComment pushes later values into the wrong fields. The last column, m_ItemIcon,
        // keeps any trailing characters such as a carriage return.
        string[] fields = line.Split( new Char[]{','} );
        
        int i = 0;
        int.TryParse( fields[i++], out m_UniqueIndex );
        m_BillingName = fields[i++];
        // m_Count and m_Price are integers, so text such as "1.99" fails int.TryParse and becomes
        // 0.
        int.TryParse( fields[i++], out m_Count );
        m_Type = fields[i++];
        int.TryParse( fields[i++], out m_Price );
        m_ItemType = fields[i++];
        int.TryParse( fields[i++], out m_Group );
        int.TryParse( fields[i++], out m_ScenarioClearActive );
        int.TryParse( fields[i++], out m_Limit );

        int.TryParse( fields[i++], out m_OnceSale );
        m_ItemName = fields[i++];
        m_ItemComment = fields[i++];
        m_ItemIcon = fields[i++];
    }

    public object Clone () {
        return this.MemberwiseClone();
    }
}

public class BillingTableList : BaseTableList
{
    public Dictionary<int, BillingTableRow> m_Data = null;

    public BillingTableList () {
        m_Data = new Dictionary<int, BillingTableRow>();
    }

    public override void SetRow (string line) {
        BillingTableRow t = new BillingTableRow();
        t.DoField( line );

        if (m_Data.ContainsKey(t.m_UniqueIndex)) {
            return;
        }

        m_Data.Add( t.m_UniqueIndex, t );
    }

    public BillingTableRow GetRow (int index) {
        if (m_Data.ContainsKey(index)) {
            return m_Data[index];
        }

        return null;
    }

    public BillingTableList CopyTable () {

        BillingTableList newList = new BillingTableList();

        foreach (KeyValuePair<int, BillingTableRow> pair in m_Data) {
            BillingTableRow row = (BillingTableRow)pair.Value.Clone();
            newList.m_Data.Add( row.m_UniqueIndex, row );
        }

        return newList;
    }
}
