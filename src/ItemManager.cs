/*
 * Adds up the stats of item table rows into one combined row, and caches that total for the runes
 * equipped in six locations. SumItemTable does the adding, while GetEquipItem collects the table
 * indexes of equipped runes and keeps the result in a static cache until it is called with reload
 * set.
 */
using System.Collections.Generic;
using UnityEngine;

public class ItemManager
{
    /// <summary>
    /// Cached result of GetEquipItem; null until the first call.
    /// </summary>
    static ItemTableRow m_EquipTable = null;
    public static ItemTableRow SumItemTable(int[] arr)
    {
        ItemTableRow row = new ItemTableRow();

        // Indexes with no table row are skipped, so an empty array or one with only unknown
        // indexes returns a new row with its default values.
        for (int i = 0; i < arr.Length; i++)
        {
            ItemTableRow tb = TableManager._ITEM.GetRow(arr[i]);

            if (null == tb)
                continue;

            // Each numeric stat is summed field by field: two rows with m_Power 10 and 5 give 15.
            row.m_MaxHP              = row.m_MaxHP              + tb.m_MaxHP             ;
            row.m_Power              = row.m_Power              + tb.m_Power             ;
            row.m_BlowResistance     = row.m_BlowResistance     + tb.m_BlowResistance    ;
            row.m_HpRegen            = row.m_HpRegen            + tb.m_HpRegen           ;
            row.m_IgnoreKnockback    = row.m_IgnoreKnockback    + tb.m_IgnoreKnockback   ;
            row.m_Sight              = row.m_Sight              + tb.m_Sight             ;
            row.m_AttackSpeed        = row.m_AttackSpeed        + tb.m_AttackSpeed       ;
            row.m_LifeStealPower     = row.m_LifeStealPower     + tb.m_LifeStealPower    ;
            row.m_CriticalChance     = row.m_CriticalChance     + tb.m_CriticalChance    ;
            row.m_CriticalPower      = row.m_CriticalPower      + tb.m_CriticalPower     ;
            row.m_Penetration        = row.m_Penetration        + tb.m_Penetration       ;
            row.m_MoveSpeed          = row.m_MoveSpeed          + tb.m_MoveSpeed         ;
            row.m_ResistDamage       = row.m_ResistDamage       + tb.m_ResistDamage      ;
            row.m_MirrorDamage       = row.m_MirrorDamage       + tb.m_MirrorDamage      ;
            row.m_SoulRecovery       = row.m_SoulRecovery       + tb.m_SoulRecovery      ;
            row.m_MaxSoul            = row.m_MaxSoul            + tb.m_MaxSoul           ;
            row.m_MaxHpRegen         = row.m_MaxHpRegen         + tb.m_MaxHpRegen        ;
            row.m_CardMaxHP          = row.m_CardMaxHP          + tb.m_CardMaxHP         ;
            row.m_CardPower          = row.m_CardPower          + tb.m_CardPower         ;
            row.m_CardCoolTime       = row.m_CardCoolTime       + tb.m_CardCoolTime      ;
            row.m_SkillCoolTime      = row.m_SkillCoolTime      + tb.m_SkillCoolTime     ;

            // Ability strings are joined with '/' onto the new row's starting value, skipping rows
            // whose value is "0"; rows "A" and "B" append "/A/B".
            if ("0" != tb.m_AttackAbility)
                row.m_AttackAbility = row.m_AttackAbility + "/" + tb.m_AttackAbility;
        }

        return row;
    }

    public static ItemTableRow GetEquipItem( bool reload )
    {
        // Recomputes on the first call or when reload is true; otherwise the cached row is
        // returned, even if the equipment has changed.
        if (null == m_EquipTable || reload)
        {
            List<int> list = new List<int>();
            // Locations are numbered 1 to 6 here (i + 1), and an empty location is left out of the
            // sum.
            for (int i = 0; i < 6; i++)
            {
                WebRuneData data = WebRuneData.FindLocation((WebRuneData.eLocation)(i + 1));
                if (null != data)
                {
                    list.Add(data._TableIndex);
                }
            }

            m_EquipTable = SumItemTable(list.ToArray());
        }

        return m_EquipTable;
    }
}
