/*
 * Passes a scene change straight to UILoading.LoadLevel through a static call.
 */
using UnityEngine;

public class SceneManager : MonoBehaviour {
	public static void ChangeScene(SCENE.eScene scene) {
		UILoading.LoadLevel(scene);
	}
}
