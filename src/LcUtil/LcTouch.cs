/*
 * Returns the first touch's screen position; needs at least one active touch.
 */
using UnityEngine;

namespace LcUtil
{
	public class LcTouch
	{
	
		public static Vector2 GetMousePosition()
		{
			return Input.GetTouch(0).position;
		}
	}
}
