/*
 * Returns every non-null event row whose group id matches, as a new list in dictionary order. The
 * list is empty when no row matches.
 */
using UnityEngine;
using System.Collections.Generic;

public static class TableExtensions 
{
	public static List<EventTableRow> GetGroup(this EventTableList tablelist, int group)
	{
		var datalist = new List<EventTableRow>(tablelist.m_Data.Values);
		return datalist.FindAll(rhs => rhs != null && 
		                            rhs.m_GroupID == group);
	}
}
