/*
 * Loads card definitions from comma-separated lines of forty-five columns into CardTableRow
 * objects and indexes them by first column in CardTableList. DoField reads text, integers and two
 * invariant-culture floats in a fixed order, so adding or moving a column means editing both the
 * data and the statement order. SetRow keeps the first row for each index, GetRow returns null for
 * a missing index, and CopyTable builds an independent list from cloned rows.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

public class CardTableRow : BaseTableRow, ICloneable
{
    public int m_UniqueIndex;
    public string m_Name;
    public string m_Comment;
    public string m_AttackTypeText;
    public string m_SkillText;
    public string m_Icon;
    public int m_Type;
    public int m_PossibleHero;
    public int m_PossibleDeck;
    public int m_DeckUniqueID;
    public int m_SC;
    public int m_Rare;
    public int m_EnchantExp;
    public int m_SacrificeExp;
    public float m_CoolTime;
    public float m_SummonArea;
    public string m_illustTable;
    public string m_ResourceTable;
    public int m_DataTable;
    public int m_HeroDataTable;
    public int m_UniqueGroup;
    public int m_NextID;
    public int m_Enchant;
    public int m_MaxEnchant;
    public int m_Limit;
    public int m_MaxLimit;
    public int m_RevolutionLevel;
    public int m_LevelDataTable;
    public int m_AddtionDataTable;
    public string m_ActionScript;
    public string m_UsingSound;
    public int m_SellPrice;
    public int m_EnchantCost;
    public int m_RevolutionCost;
    public int m_Recommend1;
    public int m_Recommend2;
    public int m_Recommend3;
    public int m_Recommend4;
    public int m_Recommend5;
    public int m_Recommend6;
    public int m_RevolutionUse;
    public int m_RevolutionKinaCost;
    public int m_AddtiveRune;
    public int m_ElementalType;
    public int m_TurnAround;

    public CardTableRow () {
    }
    
    public override void DoField ( string line )
    {
        // The split is a plain comma split with no quoting. A comma in m_Name, m_Comment,
        // m_AttackTypeText or m_SkillText moves every later value one field to the right, and a
        // line with fewer than forty-five columns throws IndexOutOfRangeException.
        string[] fields = line.Split( new Char[]{','} );
        
        int i = 0;
        // i is incremented after each read; by the last statement it has reached 45, and columns
        // from index 45 on are ignored.
        int.TryParse( fields[i++], out m_UniqueIndex );
        m_Name = fields[i++];
        m_Comment = fields[i++];
        m_AttackTypeText = fields[i++];
        m_SkillText = fields[i++];
        m_Icon = fields[i++];
        // Integer columns that are blank or non-numeric load as 0, so an empty m_NextID or
        // m_Recommend cell reads as 0.
        int.TryParse( fields[i++], out m_Type );
        int.TryParse( fields[i++], out m_PossibleHero );
        int.TryParse( fields[i++], out m_PossibleDeck );
        int.TryParse( fields[i++], out m_DeckUniqueID );
        int.TryParse( fields[i++], out m_SC );
        int.TryParse( fields[i++], out m_Rare );
        int.TryParse( fields[i++], out m_EnchantExp );
        int.TryParse( fields[i++], out m_SacrificeExp );
        // Cool time and summon area are floats read with the invariant culture's decimal
        // separator. If parsing fails, they load as 0.
        float.TryParse( fields[i++], NumberStyles.Float, CultureInfo.InvariantCulture, out m_CoolTime );
        float.TryParse( fields[i++], NumberStyles.Float, CultureInfo.InvariantCulture, out m_SummonArea );
        // m_illustTable and m_ResourceTable are kept as strings, unlike the integer m_DataTable
        // columns that follow.
        m_illustTable = fields[i++];
        m_ResourceTable = fields[i++];
        int.TryParse( fields[i++], out m_DataTable );
        int.TryParse( fields[i++], out m_HeroDataTable );
        int.TryParse( fields[i++], out m_UniqueGroup );
        int.TryParse( fields[i++], out m_NextID );
        int.TryParse( fields[i++], out m_Enchant );
        int.TryParse( fields[i++], out m_MaxEnchant );
        int.TryParse( fields[i++], out m_Limit );
        int.TryParse( fields[i++], out m_MaxLimit );
        int.TryParse( fields[i++], out m_RevolutionLevel );
        int.TryParse( fields[i++], out m_LevelDataTable );
        int.TryParse( fields[i++], out m_AddtionDataTable );
        m_ActionScript = fields[i++];
        m_UsingSound = fields[i++];
        int.TryParse( fields[i++], out m_SellPrice );
        int.TryParse( fields[i++], out m_EnchantCost );
        int.TryParse( fields[i++], out m_RevolutionCost );
        // The six recommend columns are read in order 1 through 6, so swapping columns in the data
        // swaps the fields.
        int.TryParse( fields[i++], out m_Recommend1 );
        int.TryParse( fields[i++], out m_Recommend2 );
        int.TryParse( fields[i++], out m_Recommend3 );
        int.TryParse( fields[i++], out m_Recommend4 );
        int.TryParse( fields[i++], out m_Recommend5 );
        int.TryParse( fields[i++], out m_Recommend6 );
        int.TryParse( fields[i++], out m_RevolutionUse );
        int.TryParse( fields[i++], out m_RevolutionKinaCost );
        int.TryParse( fields[i++], out m_AddtiveRune );
        int.TryParse( fields[i++], out m_ElementalType );
        int.TryParse( fields[i++], out m_TurnAround );
    }

    public object Clone () {
        // All forty-five fields are value types or strings, so the memberwise copy fully separates
        // the clone from the original.
        return this.MemberwiseClone();
    }
}

public class CardTableList : BaseTableList
{
    public Dictionary<int, CardTableRow> m_Data = null;

    public CardTableList () {
        m_Data = new Dictionary<int, CardTableRow>();
    }

    public override void SetRow (string line) {
        CardTableRow t = new CardTableRow();
        t.DoField( line );

        // A repeated card index is parsed in full and then dropped, keeping the earlier row.
        if (m_Data.ContainsKey(t.m_UniqueIndex)) {
            return;
        }

        m_Data.Add( t.m_UniqueIndex, t );
    }

    public CardTableRow GetRow (int index) {
        if (m_Data.ContainsKey(index)) {
            return m_Data[index];
        }

        return null;
    }

    public CardTableList CopyTable () {

        CardTableList newList = new CardTableList();

        foreach (KeyValuePair<int, CardTableRow> pair in m_Data) {
            CardTableRow row = (CardTableRow)pair.Value.Clone();
            // The copy is keyed by each clone's own m_UniqueIndex rather than by the source
            // dictionary's key.
            newList.m_Data.Add( row.m_UniqueIndex, row );
        }

        return newList;
    }
}
