/*
 * Medal-ranking popup. Show clears the list, shows a loading indicator and sends a ranking
 * request. The success event, subscribed only while the popup is enabled, hides the indicator and
 * adds one item per result, then refreshes the list's camera.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIPopupMedalRank : MonoBehaviour
{
    static UIPopupMedalRank s_this = null;
    public static UIPopupMedalRank instance
    {
        get
        {
            if (null == s_this)
                s_this = FindObjectOfType(typeof(UIPopupMedalRank)) as UIPopupMedalRank;

            if (null == s_this)
            {
                var obj = Resources.Load("Prefabs/UI/Popup/UIPopupMedalRank");

                if (null == obj)
                    return null;

                GameObject go = Instantiate(obj) as GameObject;
                s_this = go.GetComponent<UIPopupMedalRank>();
            }

            return s_this;
        }
    }

    public UIButton btnClose;

    public UIScrollList scrList;

    public UIDynamicText txtTitle;
    public UIDynamicText txtContent;

    public GameObject prefabMedalRankItem;

    void Awake()
    {
    }

    // Use this for initialization
    void Start ()
    {
        txtTitle.Text = M2String.To("TXT_UI_SHOW_RANKING");
        txtContent.Text = M2String.To("TXT_UI_CONTENT_MEDAL_RANKING");

        btnClose.SetValueChangedDelegate(EventClose);
	}
	
	// Update is called once per frame
	void Update ()
    {
	
	}

    void EventClose(IUIObject obj)
    {
        gameObject.SetActive(false);
    }

    public void Show()
    {
        gameObject.SetActive(true);

        // Clearing before the request keeps items from an earlier Show from mixing with the new
        // results.
        scrList.ClearList(true);

        UIPopupLoading.instance.Show(30f);
        M2Web.SendData( new M2Web_Medal.WebGetMedalRank(), true );
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }

    void OnEnable()
    {
        // Show activates the object before sending, so this subscription is already in place when
        // the request goes out; a response that arrives after the popup closes is not handled
        // here.
        M2Web_Medal.WebGetMedalRank._EventSuccess += WebGetMedalRankSuccess;
    }

    void OnDisable()
    {
        M2Web_Medal.WebGetMedalRank._EventSuccess -= WebGetMedalRankSuccess;
    }

    void WebGetMedalRankSuccess( List<M2Web_Medal.WebGetMedalRank.CResult> list )
    {
        UIPopupLoading.instance.Hide();

        for( int i=0 ; i<list.Count ; i++ )
        {
            UIMedalRankItem obj = scrList.CreateItem(prefabMedalRankItem) as UIMedalRankItem;
            obj.SetData(list[i]);
        }

        // Recomputes the scroll area once, after all items have been added.
        scrList.UpdateCamera();
    }
}
