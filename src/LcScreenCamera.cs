using UnityEngine;

/// <summary>
/// Fits a camera to the 960x640 design aspect, letterboxing the rest of the screen.
/// </summary>
public class LcScreenCamera
{
	const float DESIGN_ASPECT = 960f / 640f;

	/// <summary>
	/// A taller screen gets bars above and below, a wider one bars left and right. Example: 960x720
	/// keeps the full width and 640/720 of the height, centred.
	/// </summary>
	public static void ChangeCameraRect(Camera cam)
	{
		if (null == cam || Screen.width <= 0 || Screen.height <= 0)
			return;

		float scale = ((float)Screen.width / Screen.height) / DESIGN_ASPECT;
		if (scale < 1f)
			cam.rect = new Rect(0f, (1f - scale) * 0.5f, 1f, scale);
		else
			cam.rect = new Rect((1f - 1f / scale) * 0.5f, 0f, 1f / scale, 1f);
	}
}
