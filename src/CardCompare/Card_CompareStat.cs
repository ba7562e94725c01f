/*
 * Sort orders for lists of WebCardData. The six stat comparers share one first step: if either
 * card is not at the LIBRAY location, they order by the location enum alone. Otherwise they fetch
 * both cards' CardTableRow through TableManager._CARD, return -1 if either row is missing, and
 * compare one stat. CardRecommend picks a recommendation column by slot index. CardType groups
 * cards by m_Type and hands ties to a wrapped comparer, so it can combine with any of the others.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

namespace CardCompare
{
    /// <summary>
    /// 코스트 높은순
    /// </summary>
    public class CardCompareCostUp : IComparer<WebCardData>
    {
        public int Compare(WebCardData x, WebCardData y)
        {
            // A library card against a non-library card, or two non-library cards, are ordered by
            // location enum value. Two non-library cards at the same location compare equal.
            if (x._Location != WebCardData.eLocation.LIBRAY || y._Location != WebCardData.eLocation.LIBRAY)
                return x._Location.CompareTo(y._Location);

            CardTableRow a = TableManager._CARD.GetRow(x._TableIndex);
            CardTableRow b = TableManager._CARD.GetRow(y._TableIndex);

            if (a == null || b == null)
                return -1;

            // The arguments are swapped (b against a) so higher cost comes first: costs 5 and 2
            // sort as 5, 2.
            return b.m_SC.CompareTo(a.m_SC);
        }
    }

    /// <summary>
    /// 코스트 낮은순
    /// </summary>
    public class CardCompareCostDown : IComparer<WebCardData>
    {
        public int Compare(WebCardData x, WebCardData y)
        {
            if (x._Location != WebCardData.eLocation.LIBRAY || y._Location != WebCardData.eLocation.LIBRAY)
                return x._Location.CompareTo(y._Location);

            CardTableRow a = TableManager._CARD.GetRow(x._TableIndex);
            CardTableRow b = TableManager._CARD.GetRow(y._TableIndex);

            if (a == null || b == null)
                return -1;

            // This compares a to b, so lower cost comes first: costs 5 and 2 sort as 2, 5.
            return a.m_SC.CompareTo(b.m_SC);
        }
    }

    /// <summary>
    /// 체력 높은순
    /// </summary>
    public class CardCompareHpUp : IComparer<WebCardData>
    {
        public int Compare(WebCardData x, WebCardData y)
        {
            if (x._Location != WebCardData.eLocation.LIBRAY || y._Location != WebCardData.eLocation.LIBRAY)
                return x._Location.CompareTo(y._Location);

            CardTableRow a = TableManager._CARD.GetRow(x._TableIndex);
            CardTableRow b = TableManager._CARD.GetRow(y._TableIndex);

            if (a == null || b == null)
                return -1;

            // HP is read from the DataTableRow that DataManager.Sum returns for each card row, not
            // from the card row itself.
            DataTableRow p = DataManager.Sum(a);
            DataTableRow q = DataManager.Sum(b);

            // Swapped arguments put the larger m_MaxHP first.
            return q.m_MaxHP.CompareTo(p.m_MaxHP);
        }
    }

    /// <summary>
    /// 공격력 높은순
    /// </summary>
    public class CardCompareAtkUp : IComparer<WebCardData>
    {
        public int Compare(WebCardData x, WebCardData y)
        {
            if (x._Location != WebCardData.eLocation.LIBRAY || y._Location != WebCardData.eLocation.LIBRAY)
                return x._Location.CompareTo(y._Location);

            CardTableRow a = TableManager._CARD.GetRow(x._TableIndex);
            CardTableRow b = TableManager._CARD.GetRow(y._TableIndex);

            if (a == null || b == null)
                return -1;

            DataTableRow p = DataManager.Sum(a);
            DataTableRow q = DataManager.Sum(b);

            // Swapped arguments put the larger m_Power from the summed row first.
            return q.m_Power.CompareTo(p.m_Power);
        }
    }

    /// <summary>
    /// 레벨 높은순
    /// </summary>
    public class CardCompareLevelUp : IComparer<WebCardData>
    {
        public int Compare(WebCardData x, WebCardData y)
        {
            if (x._Location != WebCardData.eLocation.LIBRAY || y._Location != WebCardData.eLocation.LIBRAY)
                return x._Location.CompareTo(y._Location);

            CardTableRow a = TableManager._CARD.GetRow(x._TableIndex);
            CardTableRow b = TableManager._CARD.GetRow(y._TableIndex);

            if (a == null || b == null)
                return -1;

            // Cards are ordered by m_Enchant, highest first.
            return b.m_Enchant.CompareTo(a.m_Enchant);
        }
    }

    /// <summary>
    /// 속성 큰것부터
    /// </summary>
    public class CardCompareElemental : IComparer<WebCardData>
    {
        public int Compare(WebCardData x, WebCardData y)
        {
            if(x._Location != WebCardData.eLocation.LIBRAY || y._Location != WebCardData.eLocation.LIBRAY)
                return x._Location.CompareTo(y._Location);

            CardTableRow a = TableManager._CARD.GetRow(x._TableIndex);
            CardTableRow b = TableManager._CARD.GetRow(y._TableIndex);

            if(a == null || b == null)
                return -1;

            // Cards are ordered by the value of m_ElementalType, highest first.
            return b.m_ElementalType.CompareTo(a.m_ElementalType);
        }
    }
    
    /// <summary>
    /// 보유카드 조합 추천순
    /// </summary>
    public class CardRecommend : IComparer<WebCardData>
    {
        /// <summary>
        /// Slot 0 through 5 selects the column from m_Recommend1 through m_Recommend6. Any other
        /// value uses m_Recommend1.
        /// </summary>
        int m_nSlot = 0;

        public CardRecommend(int slot)
        {
            m_nSlot = slot;
        }
        
        /// <summary>
        /// Unlike the stat comparers, this one skips the location check, so cards from every
        /// location are ranked together.
        /// </summary>
        public int Compare(WebCardData x, WebCardData y)
        {
            CardTableRow a = TableManager._CARD.GetRow(x._TableIndex);
            CardTableRow b = TableManager._CARD.GetRow(y._TableIndex);
            
            // When both rows are missing the cards compare equal.
            if(a == null && b == null)
                return 0;
            else if(a == null && b!=null)
                return b.m_Recommend1.CompareTo(null);
            else if(a != null && b == null)
                return a.m_Recommend1.CompareTo(null);

            // Each case compares b to a, so the higher value in the selected recommendation column
            // sorts first.
            switch((m_nSlot))
            {
                case 0:
                    return b.m_Recommend1.CompareTo(a.m_Recommend1);

                case 1:
                    return b.m_Recommend2.CompareTo(a.m_Recommend2);
                
                case 2:
                    return b.m_Recommend3.CompareTo(a.m_Recommend3);

                case 3:
                    return b.m_Recommend4.CompareTo(a.m_Recommend4);

                case 4:
                    return b.m_Recommend5.CompareTo(a.m_Recommend5);

                case 5:
                    return b.m_Recommend6.CompareTo(a.m_Recommend6);
                default:
                    return b.m_Recommend1.CompareTo(a.m_Recommend1);
            }
        }
    }

    /// <summary>
    /// 타입별로
    /// </summary>
    public class CardType : IComparer<WebCardData>
    {
        /// <summary>
        /// Decides the order among cards of the same type.
        /// </summary>
        IComparer<WebCardData> m_Comparer = null;

        public CardType(IComparer<WebCardData> comparer)
        {
            m_Comparer = comparer;
        }
        
        /// <summary>
        /// Reads table rows directly and does no location check of its own. Any location grouping
        /// comes from the wrapped comparer, and only among cards of the same type.
        /// </summary>
        public int Compare(WebCardData x, WebCardData y)
        {
            CardTableRow a = TableManager._CARD.GetRow(x._TableIndex);
            CardTableRow b = TableManager._CARD.GetRow(y._TableIndex);
            
            if(a == null || b == null)
                return -1;

            // Cards of different types sort by m_Type, highest first. Within one type, the wrapped
            // comparer decides.
            if(b.m_Type == a.m_Type)
                return m_Comparer.Compare(x,y);
            else
                return b.m_Type.CompareTo(a.m_Type);
        }
    }
}
