/*
 * Shows or hides this panel by switching its game object on or off.
 */
using UnityEngine;

public class UISpecialScenarioList : MonoBehaviour {

	public UISpecialScenarioList() { }
	
	public void Show()
	{
		gameObject.SetActive(true);
	}

	public void Hide()
	{
		gameObject.SetActive(false);
	}
}
