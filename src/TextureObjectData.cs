using System.Collections.Generic;

/// <summary>
/// TexturePool bucket: the pooled entries kept under one texture name.
/// </summary>
public class TextureObjectData
{
	public List<TexturePoolData> ObjectList;
}
