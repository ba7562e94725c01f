/*
 * Holds one pooled texture, whether it is rented, and its creation time.
 */
using UnityEngine;

public class TexturePoolData
{
    public Texture Object;
    public bool Rent;
    public float CreateTime;

    public TexturePoolData()
    {
    }
}
