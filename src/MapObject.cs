/*
 * Holds speed, layer and tile settings for a map object.
 */
using UnityEngine;

public class MapObject : MonoBehaviour
{
    public enum eType { FAR };

    public float _Speed;
    public int _Layer;
    public bool _Tile;
}
