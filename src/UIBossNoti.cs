/*
 * Shows the boss notification. Show raises the town boss flag and reuses the instance already in
 * the scene, or else loads one from a prefab and keeps it across scene loads. It then restarts the
 * notification's animation.
 */
using UnityEngine;

public class UIBossNoti : MonoBehaviour
{
    private static UIBossNoti s_this;

    public static void Show()
    {
        // The flag is set before any lookup, so it stays set even when the prefab fails to load.
        M2Web_Town._EnableBoss = true;

        if (null == s_this)
        {
            s_this = FindObjectOfType(typeof(UIBossNoti)) as UIBossNoti;
        }
        if (null == s_this)
        {
            UnityEngine.Object pbj = Resources.Load("Prefabs/UI/UIBossNoti");
            if (null == pbj)
            {
                return;
            }
            GameObject obj = GameObject.Instantiate(pbj) as GameObject;
            GameObject.DontDestroyOnLoad(obj);
            s_this = obj.GetComponent<UIBossNoti>();
        }

        if (null == s_this)
        {
            return;
        }

        s_this.Play();
    }

    private void Play()
    {
        animation.Stop();
        animation.Play();
    }
}
