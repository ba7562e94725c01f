/*
 * Base for screens on a UIPanel: Awake caches the panel, runs the subclass's OnAwake, then
 * deactivates; BringIn reactivates, starts the panel transition, then calls OnBringIn.
 */
using UnityEngine;

[RequireComponent(typeof(UIPanel))]
public abstract class UIScreen : MonoBehaviour
{
    protected UIPanel mainPanel;

    public abstract string ScreenName();

    protected abstract void OnBringIn();

    protected abstract void OnDismiss();

    void Awake()
    {
        this.mainPanel = GetComponent<UIPanel>();

        OnAwake();

        gameObject.SetActive(false);
    }

    protected virtual void OnAwake() { }

    void Start()
    { }

    public void BringIn()
    {
        gameObject.SetActive(true);
        mainPanel.BringIn();
        OnBringIn();
    }

    /// <summary>
    /// Leaves the object active; deactivation, if any, is up to the panel.
    /// </summary>
    public void Dismiss()
    {
        mainPanel.Dismiss();
        OnDismiss();
    }
}
