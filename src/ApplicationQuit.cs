using UnityEngine;
using System.Collections;

// 게임이 종료될 때 레벨 이동시켰다가 일정 시간(2초)이 지나면 종료시킵니다
public class ApplicationQuit : MonoBehaviour 
{ 	
	bool allowQuitting = false;
	
	public float showSplashTimeout = 2.0f;

	private void Awake()
	{
		// Kept across scene loads so the quit coroutine survives loading the farewell scene.
		GameObject.DontDestroyOnLoad(this);
	}

	void OnApplicationQuit()
	{		
		// 특정 레벨에서 로딩이 있으면 끊는다
		if(Application.loadedLevelName.ToLower() != "finalsplash")
		{
			StartCoroutine("DelayedQuit");
		}	
		
		if(!allowQuitting)
	    {
	      	// The quit is cancelled until the coroutine has shown the farewell screen for the
	      	// timeout.
	      	Application.CancelQuit();
	    }
	}
	
	IEnumerator DelayedQuit()
	{		
		Application.LoadLevel("finalsplash");
		yield return new WaitForSeconds(showSplashTimeout);
    	allowQuitting = true;
    	
    	Application.Quit();
	}
}
