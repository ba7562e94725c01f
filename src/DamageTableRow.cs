/*
 * Parses one damage line of four integer columns into a cloneable row.
 */
using System;

public class DamageTableRow : BaseTableRow, ICloneable
{
    public int m_UniqueIndex;
    public int m_AbilityType;
    public int m_DataType;
    public int m_Value;

    public DamageTableRow () {
    }
    
    public override void DoField ( string line )
    {
        string[] fields = line.Split( new Char[]{','} );
        
        int i = 0;
        // Fields are positional: "2,1,3,150" gives index 2, ability type 1, data type 3 and value
        // 150, and non-numeric text loads as 0.
        int.TryParse( fields[i++], out m_UniqueIndex );

        int.TryParse( fields[i++], out m_AbilityType );
        int.TryParse( fields[i++], out m_DataType );
        int.TryParse( fields[i++], out m_Value );
    }

    public object Clone () {
        return this.MemberwiseClone();
    }
}
