/*
 * Small popup that shows the member number and nickname held by M2Web each time Show is called;
 * the OK button hides it.
 */
using UnityEngine;

public class UIPopupMyInfo : MonoBehaviour 
{
    private static UIPopupMyInfo s_this = null;
    /// <summary>
    /// Returns the cached instance, else one found in the scene, else one instantiated from the
    /// prefab and cached.
    /// </summary>
    public static UIPopupMyInfo instance
    {
        get
        {
            if (null == s_this)
                s_this = FindObjectOfType(typeof(UIPopupMyInfo)) as UIPopupMyInfo;

            if (null == s_this)
            {
                GameObject go = Instantiate(Resources.Load("Prefabs/UI/Popup/UIPopupMyInfo")) as GameObject;
                s_this = go.GetComponent<UIPopupMyInfo>();
            }

            return s_this;
        }
    }

    public UIButton  btnOK;

    public UIDynamicText txtUID;
    public UIDynamicText txtNickName;

    void Start()
    {
        btnOK.SetValueChangedDelegate(EventTabClose);
    }

    public void Show()
    {
        gameObject.SetActive(true);

        // Values are read on every Show, so reopening reflects any change since the last time.
        txtUID.Text = M2Web._MemberNo.ToString();
        txtNickName.Text = M2Web._NickName.ToString();
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }

    void EventTabClose(IUIObject obj)
    {
        Hide(); 
    }
}
