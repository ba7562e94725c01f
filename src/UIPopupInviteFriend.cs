/*
 * Shows how many invites the player has sent and forwards sent invites to the server. Show resets
 * the count to 0 and requests the current value; both success handlers then display
 * M2Web_Social._MobageInviteCount. onMobageInviteSent passes the invited user ids on in a
 * WebMobageInvite request.
 */
using UnityEngine;

public class UIPopupInviteFriend : MonoBehaviour 
{
	private static UIPopupInviteFriend s_this;
	public UIButton btnClose;
	public UIButton btnInvite;
	public SpriteText txtCount;
	
	public static UIPopupInviteFriend instance
	{
		get
		{
			if (null == s_this)
			{
				s_this = (UIPopupInviteFriend)FindObjectOfType(typeof(UIPopupInviteFriend));
			}
			if (null == s_this)
			{				
				Object prefab = Resources.Load("Prefabs/UI/Popup/UIPopupInviteFriend");
				if (null == prefab)
				{
					return null;
				}
				GameObject go = (GameObject)Instantiate(prefab);
				s_this = go.GetComponent<UIPopupInviteFriend>();
			}
			return s_this;
		}
	}
	
	private void Awake()
	{
		
		// Buttons are wired and the count is cleared once, when the component wakes.
		btnClose.SetValueChangedDelegate(EventTabClose);
		btnInvite.SetValueChangedDelegate(EventTabInvite);
		
		txtCount.Text = string.Empty;
	}
	

	private void OnEnable()
	{
		M2Web_Social.WebMobageInvite._EventSuccess += WebMobageInviteSuccess;
		M2Web_Social.WebMobageInviteCount._EventSuccess += WebMobageInviteCountSuccess;
	}
	
	private void OnDisable()
	{
		M2Web_Social.WebMobageInvite._EventSuccess -= WebMobageInviteSuccess;
		M2Web_Social.WebMobageInviteCount._EventSuccess -= WebMobageInviteCountSuccess;
	}
	
	public void Show()
	{
		gameObject.SetActive(true);
		txtCount.Text = "0";
		// The count stays at 0 until WebMobageInviteCountSuccess replaces it.
		M2Web.SendData(new M2Web_Social.WebMobageInviteCount(), true);
	}
	
	private void EventTabClose(IUIObject obj)
	{
		gameObject.SetActive(false);
	}
	
	private void EventTabInvite(IUIObject obj)
	{
	}
	
	private void WebMobageInviteCountSuccess()
	{
		txtCount.Text = M2Web_Social._MobageInviteCount.ToString();
	}
	
	private void WebMobageInviteSuccess()
	{
		txtCount.Text = M2Web_Social._MobageInviteCount.ToString();
	}
	
	private void onMobagePicked(System.Collections.Generic.List<string> pickedUserIds)
	{
	}
	
	private void onMobageInviteSent(System.Collections.Generic.List<string> userIds)
	{
		M2Web.SendData(new M2Web_Social.WebMobageInvite(userIds), true);
	}
	
	private void onMobageDismiss()
	{
	}
}
