/*
 * Vibrates the handheld only when enabled; the setting is read from PlayerPrefs once, defaulting
 * to on, and every set writes it back.
 */
using UnityEngine;

namespace LcUtil
{
	public class LcVibrate
	{
		protected static bool m_bOnVibrate;
		
		static LcVibrate()
		{
			m_bOnVibrate = PlayerPrefs.GetInt("LCVIBRATE_USE", 1 ) == 1;
		}
		
		public static bool _IsOnVibrate
		{
			get {
				return m_bOnVibrate;
			}
			
			set {
				PlayerPrefs.SetInt ("LCVIBRATE_USE" , value ? 1 : 0);
				m_bOnVibrate = value;
			}
		}
		
		public static void Play()
		{
			if(!_IsOnVibrate) return;
			
			Handheld.Vibrate ();
		}
	}
}
