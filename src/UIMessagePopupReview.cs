/*
 * Shows a two-button review prompt whose message and link come from M2Web_Town._ReviewData.
 * Accepting reports the review to the server and opens the link, while declining only hides the
 * prompt. The popup is found in the scene or loaded from Resources on first use, and it is kept
 * across scenes.
 */
using UnityEngine;

public class UIMessagePopupReview : MonoBehaviour
{
	public UIButton		btnYes;
	public UIButton		btnNo;
	public UIDynamicText txtTitle;
	public UIDynamicText txtMessage;
	
	private static UIMessagePopupReview s_this = null;
	public static UIMessagePopupReview instance
	{
		get{ 
			if(null == s_this){ s_this = FindObjectOfType(typeof(UIMessagePopupReview)) as UIMessagePopupReview; }
			if(null == s_this){ GameObject uObj = Instantiate(Resources.Load("Prefabs/UI/Window/UIMessagePopupReview")) as GameObject; s_this = uObj.GetComponent<UIMessagePopupReview>(); }
			return s_this;
		}
	}
	
	public static bool _IsSafeShow
	{
		get
		{
			if(null == s_this){ return false; }
			return s_this.gameObject.activeSelf;
		}
	}
	
	void Awake()
	{
		DontDestroyOnLoad(this);
	}
	
	// Use this for initialization
	void Start ()
	{
		btnYes.SetValueChangedDelegate(EventTabTrue);
		btnNo.SetValueChangedDelegate(EventTabFalse);
	}
	
	public static void ShowMessageBox()
	{
		instance.ShowMessage();
	}
	
	void ShowMessage()
	{
		// popup 출력
		gameObject.SetActive(true);
		
		// popup 위치
		Vector3 pos = UIManager.instance.uiCameras[0].camera.transform.position;
		// Placed at the first UI camera's position, offset 50 units along z.
		pos.z = pos.z - 50f;
		transform.position = pos;
		// popup 내용
		txtTitle.Text = "Review";
		txtMessage.Text = M2Web_Town._ReviewData._Message;
	}
	
	void EventTabTrue(IUIObject obj) {
		// The review notice is sent before the URL opens, and the popup hides either way.
		M2Web.SendData(new M2Web_Town.WebReviewer(), true);
		Application.OpenURL(M2Web_Town._ReviewData._URL);
		Hide();
	}
	void EventTabFalse(IUIObject obj) {
		Hide();
	}
	
	void EventTabReview(IUIObject obj) {
	    Hide();
	}

	void Hide()
	{
		gameObject.SetActive(false);
	}
}
