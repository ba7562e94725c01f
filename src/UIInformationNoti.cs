/*
 * Single on-screen notice reached through the static Show. It uses the instance found in the
 * scene, or loads one from a prefab and keeps it across scene loads. Each Show cancels pending
 * repeats, plays the animation now and schedules count - 1 more plays, one every delay seconds.
 */
using UnityEngine;
using System.Collections;

public class UIInformationNoti : MonoBehaviour
{
    static UIInformationNoti s_this;
    public UIDynamicText txtInfo;

    public static void Show(string txt, int delay, int count)
    {
        if (null == s_this) s_this = FindObjectOfType(typeof(UIInformationNoti)) as UIInformationNoti;
        if (null == s_this)
        {
            Object obj = Resources.Load("Prefabs/UI/UIInformationNoti");
            if (null == obj) return;
            GameObject go = Instantiate(obj) as GameObject;
            DontDestroyOnLoad(go);
            s_this = go.GetComponent<UIInformationNoti>();
        }
        if (null == s_this) return;
        // Stopping coroutines first drops repeats left over from an earlier Show.
        s_this.Stop();
        s_this.Play(delay, count);
        s_this.SetText(txt);
    }

    void Stop()
    {
        StopAllCoroutines();
    }

    void Play(int delay, int count)
    {
        animation.Stop();
        animation.Play();
        // A count of 3 plays now and twice more after each delay; a count of 0 or 1 plays once.
        if (count > 1)
        { StartCoroutine(CorRepeatPlay(delay, count - 1)); }
    }

    IEnumerator CorRepeatPlay(int delay, int count)
    {
        yield return new WaitForSeconds(delay);
        Play(delay, count);
    }

    void SetText(string txt)
    {
        txtInfo.Text = txt;
    }
}
