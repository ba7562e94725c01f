/*
 * Drives a bar through the material's _Cutoff value; InverseLerp clamps the value to 0..1, e.g.
 * 1.4 becomes 1.
 */
using UnityEngine;

public class UICutOutBar : MonoBehaviour
{
    public void SetValue(float val)
    {
        if (renderer)
        {
            renderer.material.SetFloat("_Cutoff", Mathf.InverseLerp(0f, 1f, val));
        }
    }
}
