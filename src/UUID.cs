/*
 * Builds an ID from system language, platform, hex time values and a random number, but stores
 * only the first one in PlayerPrefs under "ID" and returns that stored value on every later call.
 */
using UnityEngine;
using System;
using System.Text;

public class UUID
{
	public UUID ()
	{
	}


	public static string GetUniqueID(){ 
		string key = "ID"; 
		var random = new System.Random(); 
		DateTime epochStart = new DateTime(1970, 1, 1, 8, 0, 0, DateTimeKind.Utc); 
		double timestamp = (DateTime.UtcNow - epochStart).TotalSeconds; 
		string uniqueID = Application.systemLanguage + 
			"-" + Application.platform + 
				"-" + string.Format("{0:X}", Convert.ToInt32(timestamp))+ 
				"-" + string.Format("{0:X}", Convert.ToInt64(Time.time*1000000)) + 
				"-" + string.Format("{0:X}", random.Next(1000000000)); 
		Debug.Log("Generated Unique ID: "+uniqueID); 
		// A new ID is still built and logged on each call; the stored one replaces it.
		if(PlayerPrefs.HasKey(key)){ uniqueID = PlayerPrefs.GetString(key); 
		} else { 
			PlayerPrefs.SetString(key, uniqueID); 
			PlayerPrefs.Save(); 
		} 

		return uniqueID; 

	}


}
