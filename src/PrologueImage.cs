/*
 * Shows or hides a prologue image by playing fade clips on the legacy Animation component; each
 * fade reactivates the object first, since a deactivated object cannot play its animation.
 */
using UnityEngine;

public class PrologueImage : MonoBehaviour 
{
	// Use this for initialization
	void Start() 
    {
	
	}
	
	// Update is called once per frame
	void Update() 
    {
	
	}

    public void Hide()
    {
        gameObject.SetActive(false);
    }

    public void FadeIn()
    {
        gameObject.SetActive(true);
        // Stop rewinds any running fade, so the new clip always starts from its beginning.
        animation.Stop();
        animation.Play("prologue_fadein");
    }

    public System.Action _EventFadeInEnd = null;
    void EventFadeInEnd()
    {
        if (_EventFadeInEnd != null)
        {
            _EventFadeInEnd();
        }
    }

    public void FadeOut()
    {
        gameObject.SetActive(true);
        animation.Stop();
        animation.Play("prologue_fadeout");
    }

    void EventFadeOutEnd()
    {
        if (_EventFadeInEnd != null)
        {
            _EventFadeInEnd();
        }
    }
}
