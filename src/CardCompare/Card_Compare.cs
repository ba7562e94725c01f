using UnityEngine;
using System.Collections.Generic;

namespace CardCompare
{
	/// <summary>
	/// 카드 인덱스의 순서대로 정렬
	/// </summary>
	public class CardCompareIndex : IComparer<int>
	{
		private bool m_bTurn = false;
		
		/// <summary>
		/// 역순 정렬 체크하기
		/// </summary>
		public CardCompareIndex(bool turn)
		{
			m_bTurn = turn;
		}
		
		/// <summary>
		/// The default order is descending; turn=true gives ascending.
		/// </summary>
		public int Compare(int x, int y)
		{			
			// 같음
			if(x == y) 
			{
				return 0;
			}
			
			// X > Y
			if(x > y) 
			{
				return m_bTurn ? 1 : -1;
			}

			// X < Y
			return m_bTurn ? -1 : 1;
		}
	}

	/// <summary>
	/// 카드 획득 순서대로 정렬
	/// </summary>
	public class CardCompareTime : IComparer<WebCardData>
	{
		public CardCompareTime()
		{
		}
		
		public int Compare(WebCardData x, WebCardData y)
		{			
			// 둘 중 하나가 라이브러리가 아닐 때 (전장이나 몬스터 카드)
			if(WebCardData.eLocation.LIBRAY != x._Location
			|| WebCardData.eLocation.LIBRAY != y._Location)
			{
				return x._Location.CompareTo(y._Location);
			}
			
			// Within the library a higher number comes first.
			return y._Number.CompareTo(x._Number);
		}
	}

	/// <summary>
	/// 카드 레어도 순서대로 정렬 - 고려
	/// </summary>
	public class CardCompareRareUp : IComparer<WebCardData>
	{
		public CardCompareRareUp()
		{
		}
		
		public int Compare(WebCardData x, WebCardData y)
		{			
			// 둘 중 하나가 라이브러리가 아닐 때 (전장이나 몬스터 카드)
			if(WebCardData.eLocation.LIBRAY != x._Location
			|| WebCardData.eLocation.LIBRAY != y._Location)
			{
				return x._Location.CompareTo(y._Location);
			}
			
			CardTableRow cardx = TableManager._CARD.GetRow(x._TableIndex);
			CardTableRow cardy = TableManager._CARD.GetRow(y._TableIndex);
			
			// 예외 처리
			if(null == cardx || null == cardy) return -1;
			
			if(cardx.m_Rare == cardy.m_Rare)
				return cardy.m_UniqueIndex.CompareTo(cardx.m_UniqueIndex);

			// Higher rarity comes first, and equal rarity falls back to a higher unique index
			// first.
			return cardy.m_Rare.CompareTo(cardx.m_Rare);
		}
	}

	/// <summary>
	/// 카드 레어도 순서대로 정렬 - 전설
	/// </summary>
	public class CardCompareRareDown : IComparer<WebCardData>
	{
		public CardCompareRareDown()
		{
		}
		
		public int Compare(WebCardData x, WebCardData y)
		{			
			// 둘 중 하나가 라이브러리가 아닐 때 (전장이나 몬스터 카드)
			if(WebCardData.eLocation.LIBRAY != x._Location
			|| WebCardData.eLocation.LIBRAY != y._Location)
			{
				return x._Location.CompareTo(y._Location);
			}
			
			CardTableRow cardx = TableManager._CARD.GetRow(x._TableIndex);
			CardTableRow cardy = TableManager._CARD.GetRow(y._TableIndex);
			
			// 예외 처리
			if(null == cardx || null == cardy) return -1;
			
			if(cardx.m_Rare == cardy.m_Rare)
				return cardx.m_UniqueIndex.CompareTo(cardy.m_UniqueIndex);
			
			// The reverse: lower rarity first, then a lower unique index.
			return cardx.m_Rare.CompareTo(cardy.m_Rare);
		}
	}
}
