/*
 * Holds a map layer's scroll settings and reports its world X position.
 */
using UnityEngine;

public class MapMover : MonoBehaviour
{
    public enum eType { FAR, NEAR };

    public float    _Speed;
    public int      _Layer;
    public bool     _Tile;
    public eType    _Type;

    public float _PosX
    {
        get { return transform.position.x; }
    }
}
