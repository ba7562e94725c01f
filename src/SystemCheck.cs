/*
 * Runs a persistent object that survives scene loads and handles global keys. Escape closes the
 * purchase popup or, in the town scene, asks before quitting. F10 deletes all PlayerPrefs, and F11
 * toggles the first UI camera. Debug builds draw version and member details on screen. Errors are
 * re-logged through a callback that is registered while the component is enabled.
 */
using UnityEngine;
using System;
using System.Text;

public class SystemCheck : MonoBehaviour {
	void Awake() {
		DontDestroyOnLoad( this);
	}

	void Start () {
	}	
		
	void Update () {
		if( Input.GetKeyUp( KeyCode.Escape))
		{
			KeyEscape();
		}
		
		if( Input.GetKeyDown( KeyCode.F10))
		{
			PlayerPrefs.DeleteAll();
		}
		
		if( Input.GetKeyDown( KeyCode.F11))
		{
			if( UIManager.instance && UIManager.instance.uiCameras.Length > 0)
				UIManager.instance.uiCameras[0].camera.enabled = !UIManager.instance.uiCameras[0].camera.enabled;
		}
	}
	
	/// <summary>
	/// The purchase popup is checked first and the method returns at once, so one Escape press
	/// closes it without also raising the exit prompt.
	/// </summary>
	void KeyEscape() {		
		// 구매 팝업창 Close
		if( UIPopupPurchase._IsHidden == false)
		{
			UIPopupPurchase.instance.Hide();
			return;
		}
		
		if( Application.loadedLevel == (int)SCENE.eScene.TOWN)
		{
			if( UIMessageBox._IsSafeShow == false)
				UIMessagePopup.ShowMessageBox( M2String.To("POPUP_TITLE_GAME_EXIT"), M2String.To("POPUP_MESSAGE_GAME_EXIT"), UIMessagePopup.eBoxType.YES_NO, EventQuit);
		}
	}

	void EventQuit(bool tf) {
		if( tf)
			Application.Quit();
	}

	void OnEnable() {
		Application.RegisterLogCallback( new Application.LogCallback(HandleLog));
	}

	void OnDisable() {
		Application.RegisterLogCallback( null);
	}

	void OnGUI() {
		if( true == Debug.isDebugBuild)
			ShowVersion();
	}

	void ShowVersion() {
		StringBuilder sb = new StringBuilder();
		sb.Append("Game Version ");
		sb.Append(BuildInfo._GAME_VERSION);
		sb.Append(".");
		sb.Append(BuildInfo._SERVER_VERSION);
		sb.Append(".");
		sb.Append(BuildInfo._VERSION_CODE);
		sb.Append("_[");
		sb.Append(BuildInfo._SERVER_TYPE);
		sb.Append("]_");
		sb.Append("(CSV:");
		sb.Append(PatchManager.instance.MajorVer);
		sb.Append("_");
		sb.Append(PatchManager.instance.MinorVer);
		sb.Append(")");

		if( M2Web._ServerType != M2Web.eServerType.RELEASE)
			sb.Append(M2Web._ServerType);

		// Both boxes are 295 by 25 pixels at the left edge. The version line sits 25 pixels above
		// the bottom, and the member number sits directly above it.
		GUI.Box( new Rect( 5, Screen.height - 25, 295, 25), sb.ToString());
		GUI.Box( new Rect( 5, Screen.height - 50, 295, 25), StringExtensions.combine("MemberNo : ", M2Web._MemberNo.ToString()));
	}
	
	void TownCheat() {
	}

	void HandleLog(string logString, string stackTrace, LogType type) {
		if( type == LogType.Exception || type == LogType.Error)
		{
			// Debug.Log raises a plain Log entry, which the type check above ignores, so
			// re-logging does not loop back into this branch.
			Debug.Log(logString);
			Debug.Log(stackTrace);
		}
	}
}
