/*
 * Looks for signs of a modified device or cheating tools. Fixed app directories and library files
 * are checked only on the iPhone player, and process names from CHECK_LIST are looked up with
 * Process.GetProcessesByName. _IsCrack caches its process scan in m_eState, ProcessKill ends
 * matching processes, and GetMacAddress reads the first non-empty hardware address.
 */
using UnityEngine;
using System.Diagnostics;
using System.IO;
using System.Net.NetworkInformation;

namespace LcUtil
{
	public class LcDevice
	{
		/// <summary>
		/// Process names looked up by ProcessKill and _IsCrack.
		/// </summary>
		static string[] CHECK_LIST = {
			"/bin/sh",	"/bin/su", 
			"game_cih",  "gamecih", "com.cih.gamecih_n", 
			"com.cih.game_cih", "com.cih.game_cih1"  , "com.cih.game_cih2", 
			"com.cih.game_cih3", "com.cih.game_cih4", "com.cih.game_cih5"
		};
		
		//iap crack list
		static string[] IAP_CRACK_LIST = {
			"/Library/MobileSubstrate/DynamicLibraries/iap.dylib",
			"/Library/MobileSubstrate/DynamicLibraries/LocalIAPStore.dylib",
			"/Library/MobileSubstrate/DynamicLibraries/AutoAppTranslate.dylib",
			"/Library/MobileSubstrate/DynamicLibraries/IAPFreeService.dylib",
		};
	
		
		static eCrackState m_eState = eCrackState.UNKNOWN  ;
		
		public enum eCrackState 
		{
			UNKNOWN = 0,
			FURE,
			CRACKED
		}
		
		/// <summary>
		/// Unlike the other directory checks, this one is public and not limited to the iPhone
		/// player.
		/// </summary>
		public static bool _CheckCydia
		{
			get {
				DirectoryInfo info = new DirectoryInfo("/Applications/Cydia.app");
				return info.Exists;
			}
		}
		
		static bool _CheckGamePlayer 
		{
			get {
				DirectoryInfo info = new DirectoryInfo("/Applications/GamePlayer.app");
				return info.Exists;
			}
		}
		
		static bool _CheckiGameGuardian
		{
			get {
				DirectoryInfo info = new DirectoryInfo("/Applications/iGameGuardian.app");
				return info.Exists;
			}
		}
		
		static bool _CheckIAPCrack
		{
			get {
				// True as soon as any one listed file exists.
				foreach( string path in IAP_CRACK_LIST) {
					FileInfo info = new FileInfo(path);
					if(info.Exists) {
						return true;
					}
				}

				return false;
			}
		}
		
		public static bool _IsPurchaseCrack
		{
			get {
				if(Application.platform == RuntimePlatform.IPhonePlayer) {
					return _CheckIAPCrack;
				}
				return false;
			}
		}
		
		public static bool _IsGameCheat
		{
			get {
				if(Application.platform == RuntimePlatform.IPhonePlayer) {
					return _CheckGamePlayer || _CheckiGameGuardian;
				}
				return false;
			}
		}
		
		
		public static void ProcessKill()
		{
			foreach(string proc in CHECK_LIST) 
			{
				Process[] procs  = Process.GetProcessesByName(proc);
				Process current = Process.GetCurrentProcess();
				
				foreach(Process p in procs) {
					
					// Skipping the current process keeps the app from ending itself when its own
					// name matches.
					if(p.Id != current.Id) {
						p.Kill();
					}
				}

			}	
		}

		public static string GetMacAddress() {
			NetworkInterface[] niface = NetworkInterface.GetAllNetworkInterfaces();
			foreach(NetworkInterface nic in niface)
			{
				PhysicalAddress pa = nic.GetPhysicalAddress();
				// Interfaces with no hardware address print as an empty string and are skipped; if
				// none is left, a fixed message is returned instead of an address.
				if (pa.ToString() != string.Empty)
				{
					return pa.ToString();
				}
			}
			return "error lectura mac address";
		}

		public static bool _IsCrack
		{
			get {
				// Scanned once; the result stays cached for later calls.
				if(m_eState == eCrackState.UNKNOWN) 
				{
					try {
						
						bool blookup = false;
						
						foreach(string proc in CHECK_LIST) 
						{
							Process[] procs  = Process.GetProcessesByName(proc);
							blookup = procs.Length > 0;
							
							if(blookup)
								break;
						}
						
						m_eState = blookup ? eCrackState.CRACKED : eCrackState.FURE;
						
					} catch ( System.Exception e ){
					
						// On an exception the state stays UNKNOWN, so this call returns false and
						// the next call scans again.
						UnityEngine.Debug.Log(e.Message);
					}
				}
				
			    return m_eState == eCrackState.CRACKED;
			}
		}
		
		public static bool CheckProcess(string id)
		{
			Process[] procs  = Process.GetProcessesByName(id);
			
			return procs.Length > 0;
		}

	}
}
