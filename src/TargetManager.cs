/*
 * Picks skill targets and target positions for actors, using only their x coordinates.
 * GetTargetList dispatches on a DEFINE.eTargetType. Area types take a centre from
 * GetTargetPosition, shift it by an offset along the caster's _Dir and gather actors inside a
 * window. Forward types build a window reaching a distance from the caster. Enemy candidates start
 * from the caster's _TargetingList and are topped up from the shared BaseAction._TARGET_LIST when
 * fewer than the requested count remain, and the nested comparers order the results.
 */
using UnityEngine;

using System;
using System.Collections;
using System.Collections.Generic;

public class TargetManager
{
	public enum eDistanceType
	{
		NEAR,
		FAR,
	}

	/// <summary>
	/// Orders actors by _AbsPosX, ascending for NEAR and descending for FAR. The difference is cast
	/// to int and so truncated: 3.7 against 1.2 gives 2, and actors less than one unit apart
	/// compare equal.
	/// </summary>
	public class DistanceComparer : IComparer<BaseAction>
	{
		eDistanceType m_type;
		
		public DistanceComparer(eDistanceType type)
		{
			m_type = type;
		}
		
		public int Compare(BaseAction a, BaseAction b)
		{
			if(eDistanceType.NEAR == m_type)
			{
				return (int)(a._AbsPosX - b._AbsPosX);
			}
			else
			{
				return (int)-(a._AbsPosX - b._AbsPosX);
			}
		}
	}
	/// <summary>
	/// These shared instances hold nothing beyond their fixed type, so one object serves every
	/// sort.
	/// </summary>
	public static DistanceComparer comparerDirectionNear = new DistanceComparer(eDistanceType.NEAR);
	public static DistanceComparer comparerDirectionFar = new DistanceComparer(eDistanceType.FAR);
	
	/// <summary>
	/// Sorts by _TargetOrder and breaks ties with _CreateIndex.
	/// </summary>
	public class TypeOrderComparer : IComparer<BaseAction>
	{
		public TypeOrderComparer()
		{
		}
		
		public int Compare(BaseAction x, BaseAction y)
		{
			int result = x._Data._TargetOrder.CompareTo(y._Data._TargetOrder);
			if (result != 0)
			{
				return result;
			}
			return x._CreateIndex.CompareTo(y._CreateIndex);
		}
	}
	
	public static TypeOrderComparer comparerTypeOrder = new TypeOrderComparer();
	
	/// <summary>
	/// Sorts by ascending _HP_PER, so the lowest HP percentage comes first.
	/// </summary>
	public class HealingComparer : IComparer<BaseAction>
	{
		public HealingComparer()
		{
		}
		
		public int Compare(BaseAction x, BaseAction y)
		{
			return x._Data._HP_PER.CompareTo(y._Data._HP_PER);
		}
	}
	public static HealingComparer comparerHealing = new HealingComparer();
	/// <summary>
	/// Sorts nearest first by the distance of _PosX from a fixed centre. Each distance is truncated
	/// to int before subtracting, so 2.9 and 2.1 tie.
	/// </summary>
	public class AreaComparer : IComparer<BaseAction>
	{
		float m_fCenter;
		
		public AreaComparer(float center)
		{
			m_fCenter = center;
		}
		
		public int Compare(BaseAction x, BaseAction y)
		{
			return (int)(Mathf.Abs(x._PosX - m_fCenter)) - (int)(Mathf.Abs(y._PosX - m_fCenter));
		}
	}
	
	/// <summary>
	/// Falls back to defpos whenever the type has no target or its lookup finds nothing.
	/// </summary>
	public static Vector3 GetTargetPosition(DEFINE.eTargetType type, BaseAction main, Vector3 defpos)
	{
		switch(type)
		{
		case DEFINE.eTargetType.MINE_ALLIANCE:
		case DEFINE.eTargetType.MINE_ENEMY:
			break;
		case DEFINE.eTargetType.FIRST_ALLIANCE:
			{
				BaseAction target = FindFirstAlliance( main );
				if(null != target)
				{
					return target._Pos;
				}
			}
			break;
		case DEFINE.eTargetType.FIRST_ENEMY:
			{
				BaseAction target = FindFirstEnemy( main );
				if(null != target)
				{
					return target._Pos;
				}
			}
			break;
		case DEFINE.eTargetType.TARGETING:
			{
				if(0 < main._TargetingList.Count)
				{
					BaseAction target = main._TargetingList[0];
					return target._Pos;
				}
			}
			break;
		// Forward types measure from the caster, so they report the caster's own position.
		case DEFINE.eTargetType.ME:
		case DEFINE.eTargetType.MINE_FOWARD_NEAR_ENEMY:
		case DEFINE.eTargetType.MINE_FOWARD_FAR_ENEMY:
			return main._Pos;
			
		case DEFINE.eTargetType.HERO:
			{
				BaseAction[] targetlist = GetHeroList();
				if(0 < targetlist.Length)
				{
					BaseAction target = targetlist[0];
					return target._Pos;
				}
			}
			break;
		}
		
		return defpos;
	}
	
	/// <summary>
	/// Returns null for unhandled types, so callers must expect it.
	/// </summary>
	public static BaseAction[] GetTargetList(DEFINE.eTargetType type, BaseAction main, Vector3 pos, int area, int count, float targetOffset)
	{
		switch(type)
		{
		case DEFINE.eTargetType.MINE_ALLIANCE:
		case DEFINE.eTargetType.FIRST_ALLIANCE:
			{
				Vector3 target = GetTargetPosition(type, main, pos);
				// The offset is scaled by _Dir: an offset of 2 with _Dir -1 moves the centre 2
				// units toward lower x.
				target.x += targetOffset * main._Data._Dir;
				return GetAllianceTargetList( main, target, area, count );
			}
		case DEFINE.eTargetType.MINE_ENEMY:
		case DEFINE.eTargetType.FIRST_ENEMY:
			{
				Vector3 target = GetTargetPosition(type, main, pos);
				target.x += targetOffset * main._Data._Dir;
				return GetEnemyAreaList( main, target, area, count );
			}
		case DEFINE.eTargetType.TARGETING:
			// The targeting list is returned as is, with no range or count filter.
			return main._TargetingList.ToArray();
		case DEFINE.eTargetType.ME:
			return new BaseAction[1]{main};
		case DEFINE.eTargetType.MINE_FOWARD_NEAR_ENEMY:
			return GetFowardEnemyList( main, area, count, targetOffset, comparerDirectionNear );
		case DEFINE.eTargetType.MINE_FOWARD_FAR_ENEMY:
			return GetFowardEnemyList( main, area, count, targetOffset, comparerDirectionFar );
		case DEFINE.eTargetType.HERO:
			return GetHeroList();
		}
		
		return null;
	}
	
	static private BaseAction[] GetHeroList()
	{
		BaseAction[] targetList = BaseAction._TARGET_LIST.ToArray();
		return Array.FindAll(targetList,
		delegate(BaseAction rhs)
		{
			return rhs._Data._IsHero;
		});
	}
	
	// 내 라인에 속한 적군만..
	static private BaseAction[] GetEnemyAreaList(BaseAction main, Vector3 pos, int area, int count)
	{
		// area / 2 is integer division: area 5 with pos.x 10 gives a window from 8 to 12.
		float xMax = Mathf.Max(pos.x + area / 2, pos.x - area / 2);
		float xMin = Mathf.Min(pos.x + area / 2, pos.x - area / 2);
		
		List<BaseAction> temp = new List<BaseAction>(main._TargetingList.ToArray());
		// The loop walks the original list and removes from the copy. A kept actor must be
		// non-null, have _PosX inside the window and be an attack target.
		foreach(BaseAction p in main._TargetingList)
		{
			if(null == p)
			{
				temp.Remove(p);
				continue;
			}
			if(p._PosX < xMin || p._PosX > xMax)
			{
				temp.Remove(p);
				continue;
			}
			if(false == p._IsAttackTarget)
			{
				temp.Remove(p);
				continue;
			}
		}
		
		// count only decides whether the wider search runs; the result is never cut to count.
		if(count > temp.Count)
		{
			BaseAction[] targetList = BaseAction._TARGET_LIST.ToArray();
			BaseAction[] newlist = Array.FindAll(targetList, 
			delegate(BaseAction rhs)
			{ 
				// Top-up candidates are other-alliance actors in the window that are not already
				// kept; _IsAttackTarget is not checked here.
				if(main._Data._Alliance == rhs._Data._Alliance)
				{
					return false;
				}
				if(rhs._PosX < xMin || rhs._PosX > xMax)
				{
					return false;
				}
				
				if(temp.Contains(rhs))
				{
					return false;
				}
				
				return true;
			});
			
			foreach(BaseAction p in newlist)
			{
				temp.Add(p);
			}
		}
		temp.Sort(new AreaComparer(pos.x));
		
		return temp.ToArray();
	}
	
	
	// 내 라인에 속한 적군만..
	static private BaseAction[] GetFowardEnemyList(BaseAction main, int dis, int count, float offset, DistanceComparer comp)
	{
		// The window runs from the caster's _PosX to dis units on the side opposite _Dir's sign,
		// then shifts by an offset that is not scaled by _Dir: _PosX 10, dis 6, _Dir -1 and offset
		// 1 give 11 to 17.
		float xMax = Mathf.Max(main._PosX, main._PosX - dis * main._Data._Dir) + offset;
		float xMin = Mathf.Min(main._PosX, main._PosX - dis * main._Data._Dir) + offset;
		
		bool bSortCheck = false;
		List<BaseAction> temp = new List<BaseAction>(main._TargetingList.ToArray());
		foreach(BaseAction p in main._TargetingList)
		{
			// Unlike the area search, the whole collider must lie inside the window.
			if(null == p || p._ColliderL < xMin || p._ColliderR > xMax || false == p._IsAttackTarget)
			{
				bSortCheck = true;
				temp.Remove(p);
			}
		}
		
		if(count > temp.Count)
		{
			BaseAction[] targetList = BaseAction._TARGET_LIST.ToArray();
			BaseAction[] newlist = Array.FindAll(targetList, 
			delegate(BaseAction rhs)
			{ 
				if(main._Data._Alliance == rhs._Data._Alliance)
				{
					return false;
				}
				if(rhs._ColliderL < xMin || rhs._ColliderR > xMax)
				{
					return false;
				}
				
				if(temp.Contains(rhs))
				{
					return false;
				}
				
				return true;
			});
			
			foreach(BaseAction p in newlist)
			{
				temp.Add(p);
			}
			
			bSortCheck = true;
		}
		
		// The list is re-sorted only when something was removed or added; otherwise the targeting
		// list's order is kept.
		if(true == bSortCheck)
		{
			temp.Sort(comp);
		}
		
		return temp.ToArray();
	}
	
	/// <summary>
	/// Returns same-alliance actors, the caster included, whose colliders lie wholly in the window.
	/// Types that DEFINE.IsObject accepts are skipped, and count is unused.
	/// </summary>
	static private BaseAction[] GetAllianceTargetList(BaseAction main, Vector3 pos, int area, int count)
	{
		float xMax = Mathf.Max(pos.x + area / 2, pos.x - area / 2);
		float xMin = Mathf.Min(pos.x + area / 2, pos.x - area / 2);
		
		BaseAction[] targetList = BaseAction._TARGET_LIST.ToArray();
		BaseAction[] newlist = Array.FindAll(targetList, 
		delegate(BaseAction rhs)
		{ 
			if(main._Data._Alliance != rhs._Data._Alliance)
			{
				return false;
			}
			if(rhs._ColliderL < xMin || rhs._ColliderR > xMax)
			{
				return false;
			}
			if(DEFINE.IsObject(rhs._Data._DataType))
			{
				return false;
			}
			return true;
		});
		
		return newlist;
	}
	
	/// <summary>
	/// Returns the enemy with the smallest _AbsPosX whose _PosX lies strictly inside the caster's
	/// sight range, or null.
	/// </summary>
	public static BaseAction FindFirstEnemy(BaseAction p)
	{
		if(null == p)
		{
			return null;
		}
		
		BaseAction[] targetList = BaseAction._TARGET_LIST.ToArray();
		BaseAction[] newlist = Array.FindAll(targetList, 
		                                    delegate(BaseAction rhs)
		{
			return (p._Data._Alliance != rhs._Data._Alliance);
		});
		Array.Sort(newlist, comparerDirectionNear);
		
		// _PosX 5, _Sight 8 and _Dir 1 give a sight window from -3 to 5. The strict bounds exclude
		// the caster's own position.
		float xMax = Mathf.Max(p._PosX, p._PosX - p._Data._Sight * p._Data._Dir);
		float xMin = Mathf.Min(p._PosX, p._PosX - p._Data._Sight * p._Data._Dir);
		
		foreach(BaseAction x in newlist)
		{
			if(xMin < x._PosX && xMax > x._PosX)
			{
				return x;
			}
		}
		
		return null;
	}
	
	/// <summary>
	/// Runs the same search over the caster's alliance; the caster sits on a bound and so is never
	/// returned.
	/// </summary>
	public static BaseAction FindFirstAlliance(BaseAction p)
	{
		if(null == p)
		{
			return null;
		}
		
		BaseAction[] targetList = BaseAction._TARGET_LIST.ToArray();
		BaseAction[] newlist = Array.FindAll(targetList, 
		                                     delegate(BaseAction rhs)
		{
			return (p._Data._Alliance == rhs._Data._Alliance);
		});

		Array.Sort(newlist, comparerDirectionNear);
		
		float xMax = Mathf.Max(p._PosX, p._PosX - p._Data._Sight * p._Data._Dir);
		float xMin = Mathf.Min(p._PosX, p._PosX - p._Data._Sight * p._Data._Dir);
		
		foreach(BaseAction x in newlist)
		{
			if(xMin < x._PosX && xMax > x._PosX)
			{
				return x;
			}
		}
		
		return null;	
	}
}
