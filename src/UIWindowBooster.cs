/*
 * Shows an enlarged card with its name and comment at a given position, and hides it on any
 * left-button release.
 */
using UnityEngine;

public class UIWindowBooster : MonoBehaviour
{
	public UICardSlot 	uiCard;
	public SpriteText	txtName;
	public SpriteText	txtComment;
	
	private static UIWindowBooster s_this = null;
	public static UIWindowBooster instance
	{
		get{ 
			if(null == s_this){ s_this = FindObjectOfType(typeof(UIWindowBooster)) as UIWindowBooster; }
			// The new object's Awake sets s_this during Instantiate, and that is the value this
			// getter returns.
			if(null == s_this){ Instantiate(Resources.Load("Prefabs/UI/UIWindowBooster")); }
			return s_this;
		}
	}
	
	public static void ViewCard(int idx, Vector3 pos)
	{
		instance.View(idx, pos);
	}
	
	void Awake()
	{
		s_this = this;
		DontDestroyOnLoad(this);
	}
	
	void View(int idx, Vector3 pos)
	{
		uiCard.Init(0, new Vector2(360f, 500f), true);
		uiCard.Show(idx, false);
		txtName.Text = M2String.ToName(uiCard._Table);
		txtComment.Text = M2String.To(uiCard._Table.m_Comment);
        transform.position = pos;
		gameObject.SetActive(true);
	}
	
	void Update()
	{
		// Checked every frame while the view is active, so a release anywhere closes it.
		if(Input.GetMouseButtonUp(0))
		{
			Hide();
		}
	}
	
	void Hide()
	{
		gameObject.SetActive(false);
	}
}
