using System.Collections.Generic;

/// <summary>
/// GameObjectPool bucket: every pooled copy loaded under one resource key.
/// </summary>
public class ObjectData
{
	public List<GameObjectData> ObjectList;
}
