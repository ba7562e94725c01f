/*
 * Hero icon sprite created from a prefab by NewIcon; SetIcon loads a texture by icon name and type
 * and sizes the sprite to the texture's pixel size.
 */
using UnityEngine;

public class UIHeroIcon : MonoBehaviour
{
    SimpleSprite m_SP;

    public static UIHeroIcon NewIcon()
    {
        GameObject obj = (GameObject)GameObject.Instantiate(Resources.Load("Prefabs/UI/Main/UIHeroIcon"));
        return obj.GetComponent<UIHeroIcon>();
    }

    void Awake()
    {
        m_SP = GetComponent<SimpleSprite>();
    }

    public void SetIcon(string icon, int type = 2)
    {
        // The type picks the folder, e.g. icon "a" with type 2 loads Texture/HeroIcons2/a.
        Texture2D texture = Resources.Load("Texture/HeroIcons" + type + "/" + icon) as Texture2D;

        if (null == texture)
        {
            Debug.Log("icon is null - " + icon);
            return;
        }
        m_SP.SetTexture(texture);
        m_SP.SetPixelDimensions(texture.width, texture.height);
        m_SP.SetSize(texture.width, texture.height);
        m_SP.UpdateUVs();
    }

    public void SetSize(float x, float y)
    { m_SP.SetSize(x, y); }

    public void SetColor(Color cr)
    { m_SP.SetColor(cr); }
}
