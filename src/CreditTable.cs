/*
 * Parses credit lines of an index, two floats and a text into CreditTableRow objects and stores
 * them in CreditTableList keyed by the index, with a null-returning lookup and a copy made of
 * cloned rows.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

public class CreditTableRow : BaseTableRow, ICloneable
{
    public int m_UniqueIndex;
    public float m_StartTime;
    public float m_StringSize;
    public string m_Text;

    public CreditTableRow () {
    }
    
    public override void DoField ( string line )
    {
        string[] fields = line.Split( new Char[]{','} );
        
        int i = 0;
        int.TryParse( fields[i++], out m_UniqueIndex );
        // Start time and string size are floats read with the invariant culture's decimal
        // separator. If parsing fails, they load as 0.
        float.TryParse( fields[i++], NumberStyles.Float, CultureInfo.InvariantCulture, out m_StartTime );
        float.TryParse( fields[i++], NumberStyles.Float, CultureInfo.InvariantCulture, out m_StringSize );
        // m_Text is the fourth field after splitting, so text with a comma is cut short:
        // "1,0.5,1.2,Hello, world" gives m_Text "Hello" and the rest is ignored.
        m_Text = fields[i++];
    }

    public object Clone () {
        return this.MemberwiseClone();
    }
}

public class CreditTableList : BaseTableList
{
    public Dictionary<int, CreditTableRow> m_Data = null;

    public CreditTableList () {
        m_Data = new Dictionary<int, CreditTableRow>();
    }

    public override void SetRow (string line) {
        CreditTableRow t = new CreditTableRow();
        t.DoField( line );

        // A repeated index keeps the first credit line and drops the later one.
        if (m_Data.ContainsKey(t.m_UniqueIndex)) {
            return;
        }

        m_Data.Add( t.m_UniqueIndex, t );
    }

    public CreditTableRow GetRow (int index) {
        if (m_Data.ContainsKey(index)) {
            return m_Data[index];
        }

        return null;
    }

    public CreditTableList CopyTable () {

        CreditTableList newList = new CreditTableList();

        foreach (KeyValuePair<int, CreditTableRow> pair in m_Data) {
            CreditTableRow row = (CreditTableRow)pair.Value.Clone();
            // The copy's rows are clones, so editing m_Text on one leaves the source row as it
            // was.
            newList.m_Data.Add( row.m_UniqueIndex, row );
        }

        return newList;
    }
}
