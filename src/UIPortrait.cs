/*
 * Shows portrait textures on a sprite, loading each key from Texture/Portraits once and keeping it
 * in a static cache shared by all instances. Init places the portrait and sets the image size and
 * layer before Show is used. The winding order and a gray tint for non-actors are applied on each
 * Show.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIPortrait : MonoBehaviour
{
    /// <summary>
    /// Layer numbers a caller can pass to Init.
    /// </summary>
    public const int LAYER_UI = 9;
    public const int LAYER_EVENT = 15;

    public SimpleSprite spImage;
    protected Dictionary<string, UIButton> m_PotoList = new Dictionary<string, UIButton>();
    static Dictionary<string, Texture2D> texture_pool = new Dictionary<string, Texture2D>();
    public void Init(Vector3 pos, Vector2 imagesize, int layer)
    {
        transform.localPosition = pos;
        transform.localScale = Vector3.one;

        spImage.SetSize(imagesize.x, imagesize.y);
        spImage.gameObject.layer = layer;
    }

    public void Show(string key, bool actor, int rot = 0)
    {
        Texture2D texture = null;
        // A missing texture is cached as null too, so later calls with that key skip the load and
        // hide the image.
        if (!texture_pool.ContainsKey(key)) texture_pool.Add(key, Resources.Load("Texture/Portraits/" + key) as Texture2D);
        texture = texture_pool[key];

        if (null == texture)
        {
            spImage.Hide(true);
            return;
        }
        spImage.Hide(false);
        spImage.SetTexture(texture);
        spImage.SetPixelDimensions(texture.width, texture.height);
        spImage.UpdateUVs();
        // Rotation 0 uses clockwise winding and any other value counter-clockwise.
        spImage.winding = rot == 0 ? SpriteRoot.WINDING_ORDER.CW : SpriteRoot.WINDING_ORDER.CCW;
        // A non-actor portrait is tinted to half gray.
        spImage.SetColor(actor ? Color.white : new Color(0.5f, 0.5f, 0.5f));
    }
}
