/*
 * Passes each value, color and size call straight to the progHP bar.
 */
using UnityEngine;

public class UILifeBar : MonoBehaviour
{
    /// <summary>
    /// Must be assigned before any setter runs, or the call throws NullReferenceException.
    /// </summary>
    public UIProgressBar progHP;

    public void SetValue(float val) {
        progHP.Value = val;
    }

    public void SetColor(Color cr) {
        progHP.SetColor(cr);
    }

    public void SetSize(float w, float h) {
        progHP.SetSize(w, h);
    }
}
