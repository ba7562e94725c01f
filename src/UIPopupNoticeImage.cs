/*
 * Full-screen notice image. Show activates the popup and downloads an image from the given URL
 * into its sprite. Any mouse-button release while no loading screen is up destroys the popup and
 * clears the cached instance, so the next access to instance finds or creates a fresh one.
 */
using UnityEngine;
using System.Collections;

public class UIPopupNoticeImage : MonoBehaviour
{
    static UIPopupNoticeImage s_this = null;
    public static UIPopupNoticeImage instance
    {
        get
        {
            if (null == s_this)
                s_this = FindObjectOfType(typeof(UIPopupNoticeImage)) as UIPopupNoticeImage;

            if (null == s_this)
            {
                var obj = Resources.Load("Prefabs/UI/Popup/UIPopupNoticeImage");

                if (null == obj)
                    return null;

                GameObject go = Instantiate(obj) as GameObject;
                s_this = go.GetComponent<UIPopupNoticeImage>();
            }

            return s_this;
        }
    }

    /// <summary>
    /// Reports active only if an instance is cached; it never searches for or creates one.
    /// </summary>
    public static bool _IsSafeShow
    {
        get
        {
            if (s_this == null)
                return false;
            else
                return s_this.gameObject.activeSelf;
        }
    }

    public SimpleSprite spNoticePopupImage;

    void Awake()
    {
    }

    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
        if (UILoading._IsLoading == true)
            return;

        // A click anywhere closes the popup, even one made before the image has finished loading.
        if (Input.GetMouseButtonUp(0))
        {
            Destroy(gameObject);
            s_this = null;
        }
    }

    public void Show(string url)
    {
        gameObject.SetActive(true);

        StartCoroutine(LoadImage(url, spNoticePopupImage));
    }

    IEnumerator LoadImage(string path, SimpleSprite sp)
    {
        using (WWW www = new WWW(path))
        {
            yield return www;
            if (www.error == null)
            {
                // LoadImageIntoTexture replaces the 64×64 size with the image's own size. On a
                // download error the sprite keeps its previous image.
                Texture2D texture = new Texture2D(64, 64, TextureFormat.ARGB32, false);
                www.LoadImageIntoTexture(texture);

                sp.renderer.material.mainTexture = texture;
                sp.SetPixelDimensions(texture.width, texture.height);
                sp.SetMaterial(sp.renderer.material);
                sp.SetLowerLeftPixel(0, 0);
            }
        }
    }
}
