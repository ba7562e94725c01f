/*
 * Controls the town scene. Awake loads the map and fills the event banners and the scrolling
 * notice. Start plays music, clears pooled objects and shows any pending popup image, then sends
 * the user, point and booster requests and opens the screen named in s_StartScreen. Every frame it
 * refreshes town notices on a timer and scrolls the notice strip, and notice replies update the
 * text through an event subscribed while the scene is enabled. Banner images and an iOS serial
 * code flag download in coroutines.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class UITownMain : MonoBehaviour
{
    public UIScrollList scrBannerList;
    public GameObject prefabBannerItem;

    public UIScrollList scrRollingNotice;
    public UIDynamicText txtRollingText;
    float m_fRollingPosition;

    //-------------------------------------------------------------------------
    public static string MAP_PATH = "Prefabs/Stage/s_001_01";
    /// <summary>
    /// Set this before the town loads to choose the first screen; StartScreen resets it to TOWN
    /// after one use.
    /// </summary>
    public static eStartScreen s_StartScreen = eStartScreen.TOWN;
    static DateTime LastGC_Time = DateTime.Now;

    public enum eStartScreen
    {
        TOWN,
        BATTLE,
        RUNE,
        DECK,
        SCENARIO,
        SPECIAL,
    }

    protected static bool m_CheckSerialCode = false;

    void Awake()
    {
        UnityEngine.Object map = Resources.Load(MAP_PATH);
        if ((bool)map)
        {
            GameObject objMap = (GameObject)GameObject.Instantiate(map);
            MapSystem mapSys = objMap.GetComponent<MapSystem>();
            mapSys.IsInputScorll = false;
        }

        InitBanner();
        SetRollingText(M2Web_Town._RollingNotice);
    }

    // Use this for initialization
    void Start()
    {
        M2Sound.Play("BGM01_Title");

        GameObjectPool.instance.HideAll();
        GameObjectPool.instance.GabageCollecting();

        // Unused assets are unloaded and a collection is forced only when more than 5 minutes have
        // passed since LastGC_Time.
        if ((System.DateTime.Now - LastGC_Time).TotalMinutes > 5.0d)
        {
            Resources.UnloadUnusedAssets();
            System.GC.Collect();
        }


        if (M2Web_Auth._PopupImage != string.Empty)
        {
            UIPopupNoticeImage.instance.Show(M2Web_Auth._PopupImage);
            // The path is cleared after showing so the image appears only once.
            M2Web_Auth._PopupImage = string.Empty;
        }

        // m_CheckSerialCode becomes true only after a successful download, so a failed check is
        // tried again on a later Start on iPhone.
        if (Application.platform == RuntimePlatform.IPhonePlayer && !m_CheckSerialCode)
        {
            StartCoroutine(DownloadString(PatchManager.PatchRootURL + "GameData/ios_serial"));
        }

        M2Web.SendData(new M2Web_Card.WebUserCard(), true);
        M2Web.SendData(new M2Web_Order.WebFreePointChance(), true);
        M2Web.SendData(new M2Web_Card.WebSpecialBoosterOnOff(), true);

        StartScreen();
    }

    void StartScreen()
    {
        switch (s_StartScreen)
        {
            case eStartScreen.TOWN:
                ScreenManager.ScreenBringIn(ScreenTown._Name);
                break;
            case eStartScreen.BATTLE:
                ScreenManager.ScreenBringIn(ScreenBattle._Name);
                break;
            case eStartScreen.RUNE:
                ScreenManager.ScreenBringIn(ScreenRune._Name);
                break;
            case eStartScreen.DECK:
                ScreenManager.ScreenBringIn(ScreenDeck._Name);
                break;
            case eStartScreen.SCENARIO:
                ScreenManager.ScreenBringIn(ScreenScenario._Name);
                break;
            case eStartScreen.SPECIAL:
                ScreenManager.ScreenBringIn(ScreenSpecial._Name);
                break;
            default:
                ScreenManager.ScreenBringIn(ScreenTown._Name);
                break;
        }

        // Resetting here makes a later load default to the town screen unless the value is set
        // again.
        s_StartScreen = eStartScreen.TOWN;
    }

    void InitBanner()
    {
        scrBannerList.ClearList(true);

        // No banners are created during these three tutorial steps.
        if (false
            || TutorialManager.IsTutorial(TutorialManager.eTutorial.S2_BEGIN_SCENARIO)
            || TutorialManager.IsTutorial(TutorialManager.eTutorial.S2_SCENARIO_CONTINUE_MESSAGE)
            || TutorialManager.IsTutorial(TutorialManager.eTutorial.S2_SCENARIO_READY_GET_COUPON_CARD)
            )
        {
            return;
        }

        foreach (string bannerPath in M2Web_Town._EventBanner)
        {
            // Empty paths get no banner; every other path gets an item whose image loads
            // asynchronously.
            if(bannerPath == string.Empty)
            {
                continue;
            }

            UIBannerItem banner = scrBannerList.CreateItem(prefabBannerItem) as UIBannerItem;
            if ((bool)banner)
            {
				StartCoroutine(LoadImage(bannerPath, banner));
            }
        }
    }

    void OnEnable()
    {
        M2Web_Town.WebTownNotifyInfo._EventSuccess += WebTownNotifyInfoSuccess;
    }
    void OnDisable()
    {
        M2Web_Town.WebTownNotifyInfo._EventSuccess -= WebTownNotifyInfoSuccess;
    }

    void Update()
    {
        CheckTownNoti();
        UpdateRollingNotice();
    }

    void CheckTownNoti()
    {
        // A refresh happens when more than 10 minutes have passed, or when the day has changed and
        // the last update's seconds field is 20 or more.
        if ((System.DateTime.Now - M2Web_Town._LastUpdataTime).TotalMinutes > 10.0d ||
            (M2Web_Town._LastUpdataTime.Day != System.DateTime.Now.Day && M2Web_Town._LastUpdataTime.Second >= 20))
        {
            // The timestamp is updated before sending, so the request is not repeated every frame
            // while the reply is pending.
            M2Web_Town._LastUpdataTime = System.DateTime.Now;
            M2Web.SendData(new M2Web_Town.WebTownNotifyInfo(true), true);
        }
    }

    void SetRollingText(string str)
    {
        if (null == scrRollingNotice)
        {
            return;
        }
        // Both notice methods do nothing unless the list holds more than two scene items, and the
        // text item is index 1.
        if (scrRollingNotice.sceneItems.Length <= 2)
        {
            return;
        }

        txtRollingText.Text = str;
        // Stopping by name before starting keeps only one resize pending when the text changes
        // repeatedly.
        StopCoroutine("IEUpdateSize");
        StartCoroutine("IEUpdateSize");
    }
    IEnumerator IEUpdateSize()
    {
        UIListItem item = scrRollingNotice.sceneItems[1].GetComponent<UIListItem>();
        // Waiting one frame lets the text update its pixelSize before the item is sized to it.
        yield return null;
        if ((bool)item)
        {
            item.SetSize(txtRollingText.pixelSize.x, txtRollingText.pixelSize.y);
            scrRollingNotice.UpdateCamera();
        }
    }

    void UpdateRollingNotice()
    {
        if (null == scrRollingNotice)
        {
            return;
        }
        if (scrRollingNotice.sceneItems.Length <= 2)
        {
            return;
        }
        
        // The position starts from the current ScrollPosition, advances 0.035 per second and wraps
        // to 0 past 1, so each pass takes about 28.6 seconds.
        m_fRollingPosition = scrRollingNotice.ScrollPosition + Time.deltaTime * 0.035f;
        if (m_fRollingPosition > 1.0f)
        {
            m_fRollingPosition = 0.0f;
        }
        scrRollingNotice.ScrollPosition = m_fRollingPosition;
    }

    void WebTownNotifyInfoSuccess()
    {
        SetRollingText(M2Web_Town._RollingNotice);
        if (M2Web_Town._EnableEventBooster)
        {
            // With the event booster on, the booster state is requested again after each notice
            // refresh.
            M2Web.SendData(new M2Web_Card.WebSpecialBoosterOnOff(), false);
        }
    }


    IEnumerator LoadImage(string path, UIBannerItem item)
    {
        using (WWW www = new WWW(path))
        {
            yield return www;

            if (www.error == null)
            {
                Texture2D texture = new Texture2D(128, 128, TextureFormat.ARGB32, false);
                www.LoadImageIntoTexture(texture);

                item.sp.renderer.material.mainTexture = texture;
                // The sprite's pixel size is taken from the loaded texture, and the banner button
                // keeps the path as its data.
                item.sp.SetPixelDimensions(texture.width, texture.height);
                item.sp.SetMaterial(item.sp.renderer.material);
                item.sp.SetLowerLeftPixel(0, 0);
                item.btnBG.data = path;
            }
        }
    }
    IEnumerator DownloadString(string url)
    {
        using (WWW www = new WWW(url))
        {
            yield return www;

            if (www.error == null)
            { 
                // Serial codes are enabled if the response contains "1" anywhere in its text.
                M2Web_Town._EnableSerialCode = (www.text.IndexOf("1") != -1);
                m_CheckSerialCode = true;
            }
        }
    }

    void OnPostMessage()
    {
        Debug.Log("postmessage");
    }
}
