/*
 * Sets the Japanese locale, the server type from build info, no screen sleep and 60 fps,
 * initializes strings, then loads scene index 1.
 */
using UnityEngine;

public class MainLoopInitialize : MonoBehaviour
{
    int RESET_VERSION = 1;
    void Start()
    {
        M2String.SetLocal(M2String.eLocalize.JPN);

        M2Web._ServerType = (M2Web.eServerType)BuildInfo._SERVER_TYPE;

        Screen.sleepTimeout = SleepTimeout.NeverSleep;
        Physics.sleepVelocity = 0.0f;
        Application.targetFrameRate = 60;

        M2String.Initialize();

        Application.LoadLevel(1);
    }
}
