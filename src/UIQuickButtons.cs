/*
 * Shows a button list with an "on" clip; Dissmiss plays the "off" clip, and the object is
 * deactivated only when an animation event calls EventQuickEnd.
 */
using UnityEngine;

public class UIQuickButtons : MonoBehaviour
{
    public void BringIn()
    {
        gameObject.SetActive(true);
        animation.Play("list_btn_on");
    }

    public void Dissmiss()
    {
        animation.Play("list_btn_off");
    }

    void EventQuickEnd()
    {
        gameObject.SetActive(false);
    }
}
