/*
 * Abstract bases for table rows and lists, each filled from one text line.
 */
using UnityEngine;

public abstract class BaseTableRow 
{
    public abstract void DoField ( string line );
}

public abstract class BaseTableList
{
    public abstract void SetRow ( string line );
}
