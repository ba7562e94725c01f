/*
 * Drives a health bar by scaling trBar on x by the hp ratio, with element, frame and facing
 * controls.
 */
using UnityEngine;

public class UIHpBar : MonoBehaviour
{
	public GameObject objFrame;
	public Transform trBar;
	public UIStateToggleBtn imgElemental;
	public void SetHP(float max, float hp)
	{
		Vector3 temp = Vector3.one;
		if (max != 0)
		{
			// For example, 30 of 120 gives an x scale of 0.25; y and z are reset to 1, and a max
			// of 0 leaves the bar unchanged.
			temp.x = hp / max;
			trBar.localScale = temp;
		}
	}
	public void SetElemnetal(int num)
	{
		imgElemental.SetToggleState(num);
	}
	public void Hide(bool tf)
	{
		gameObject.SetActive(!tf);
	}
	public void SetSize(float w, float h)
	{

	}
	public void ShowFrame(bool tf)
	{
		objFrame.SetActive(tf);
	}

	public void SetDir(Vector3 dir)
	{
		Vector3 temp = transform.localScale;

		if (dir == Vector3.right && temp.x < 0)
		{
			temp.x *= -1;
			transform.localScale = temp;
		}
		if (dir == Vector3.left && temp.x > 0)
		{
			temp.x *= -1;
			transform.localScale = temp;
		}
	}
}
