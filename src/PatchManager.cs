/*
 * Keeps the client's asset bundles in step with a patch server, as one Unity component that
 * survives scene loads. GetCurrentPatchVer downloads a confirm file and a version list and builds
 * VerPatch, the highest minor for each major. It then compares that with the version stored in
 * PlayerPrefs and either starts StartMinorPatch or goes straight to SetAllPatchedBundle.
 * StartMinorPatch gathers the file lists of the newer versions into FinalPatchList, downloads each
 * bundle through Unity's cache and stores its url and cache version in PlayerPrefs under the
 * bundle name. LoadBundle later reads that record to load a bundle on demand, while PatchProgress
 * and the registered callbacks report each stage.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using System.IO;
using System.Text; 

public class PatchManager : MonoBehaviour
{
	/// <summary>
	/// Set by the first instance's Awake; later duplicates return early and leave it unchanged.
	/// </summary>
	private static PatchManager s_this;
	public static PatchManager instance
	{
		get { return s_this; }
	}

	/// <summary>
	/// Receives the bundle name and the loaded bundle, or null when RunBundleCallback reports a
	/// failed load.
	/// </summary>
	public delegate void LoadCallbackDelegate(string name, UnityEngine.AssetBundle assetbundle);
	public delegate void ProgressCallbackDelegate(float value);
	public delegate void TotalProgressCallbackDelegate(int totalcount, int currentcount);
	/// <summary>
	/// Codes passed: 1 local version above the server's, 2 a downloaded bundle could not be read, 3
	/// a bundle download failed, 4 the full bundle list was not found, 5 the version list could not
	/// be fetched.
	/// </summary>
	public delegate void PatchResultCallbackDelegate(int type);

	private int ClientMajorVer;
	/// <summary>
	/// Server's current version, taken from the first line of the version list, raised to the
	/// confirm version when the game version matches. Stored as the local version after a patch run
	/// with no errors.
	/// </summary>
	public int MajorVer;
	public int MinorVer;

	/// <summary>
	/// Folder of the version being handled; each stage rewrites it as PatchRootURL + "PatchData/" +
	/// BuildType + "/" + major_minor + "/".
	/// </summary>
	public string PatchVersionRootURL = string.Empty;
	public static string PatchRootURL = string.Empty;
	public PatchProgressState PatchProgress;
	public string BuildType = string.Empty;

	/// <summary>
	/// Bundle names from the full bundle list, appended by SetAllPatchedBundle and not cleared
	/// between calls.
	/// </summary>
	public List<string> PatchedBundlesList = new List<string>();
	/// <summary>
	/// Major version to its highest minor, one entry per major; reading a major that has no entry
	/// throws KeyNotFoundException.
	/// </summary>
	public Dictionary<int, int> VerPatch = new Dictionary<int, int>();

 	private ProgressCallbackDelegate ProgressCallback;
 	private TotalProgressCallbackDelegate TotalProgressCallback;
 	private PatchResultCallbackDelegate PatchResultCallback;

	/// <summary>
	/// Bundle name to the callbacks waiting on a load in progress; an entry exists only while
	/// LoadBundle is fetching that bundle.
	/// </summary>
	private Dictionary<string, LoadCallbackDelegate> AlreadyPatchBundle = new Dictionary<string, LoadCallbackDelegate>();

	/// <summary>
	/// Bundle file name to the newest patch that lists it; filled in ascending version order, so
	/// later versions overwrite the url and version of earlier ones.
	/// </summary>
	public Dictionary<string, PatchFileData> FinalPatchList = new Dictionary<string, PatchFileData>();

	/// <summary>
	/// Must be set before GetCurrentPatchVer; compared exactly with the text of the confirm file's
	/// gameversion line.
	/// </summary>
	public string LocalGameVersion = string.Empty;

	void Awake()
	{
		// Only the first instance registers itself and is kept across scene loads; any later one
		// returns here.
		UnityEngine.Object[] objs = FindObjectsOfType(GetType());
		if( objs.Length > 1 )
		{
			return;
		}

		DontDestroyOnLoad(transform.gameObject);
		s_this = this;	

		PatchRootURL = "http://test.patchhost.example/N_Asset/";
	}

	// Use this for initialization
	void Start () 
	{
		PatchProgress = PatchProgressState.ready;	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void GetCurrentPatchVer()
	{
		StartCoroutine(GetCurrentPatchVersion());   
	}

	IEnumerator GetCurrentPatchVersion()
	{
		BuildType = "Android";
		// Confirm file: a "patchversion,M:m" line gives the confirm version, and a "gameversion,X"
		// line equal to LocalGameVersion turns it on. A failed fetch leaves bConfirmPatch false
		// and the check goes on.
		WWW prevwww = new WWW(PatchRootURL + "patch_" + BuildType + "_Confirm");
		PatchProgress = PatchProgressState.check_version;
		Debug.Log(PatchRootURL + "patch_" + BuildType + "_Confirm");
		yield return prevwww;
		Debug.Log("prevwww = " + prevwww.error);
		int tempMajor = 0;
		int tempMinor = 0;
		int confirmMajor = 0;
		int confirmMinor = 0;
		bool bConfirmPatch = false;
		if(prevwww.error == null)
		{
			Debug.Log(prevwww.text);
			string[] confirmstr = prevwww.text.Split('\n');
			
			foreach(string verline in confirmstr)
			{
				if(verline.Length > 0)
				{
					// Both branches do the same work. Each non-empty piece tests the whole line,
					// so a line ending in "\r" is handled once because its second piece is empty.
					// Convert.ToInt32 accepts the trailing "\r" as trailing white space.
					if(verline.Contains("\r"))
					{
						string[] strSplit = verline.Split('\r');
						
						string realstr = string.Empty;
						foreach (string strTemp in strSplit) 
						{
							realstr = string.Empty;
							if (strTemp.Length > 0) {
								if (verline.Contains("patchversion")) {
									// Example: "patchversion,3:7" gives confirmMajor 3 and
									// confirmMinor 7.
									realstr = verline.Replace("patchversion,", string.Empty);
									string[] strlist = realstr.Split(':');
									confirmMajor = Convert.ToInt32(strlist[0]);
									confirmMinor = Convert.ToInt32(strlist[1]);
								} else if (verline.Contains("gameversion")) {
									realstr = verline.Replace("gameversion,", string.Empty);
									Debug.Log("--------- " + realstr.Length + " , " + LocalGameVersion.Length);
									// Removes the "\r" so the comparison sees only the version
									// text.
									realstr = realstr.Replace("\r", string.Empty);
									if(realstr == LocalGameVersion)
									{
										Debug.Log("--------- " + realstr + " , " + LocalGameVersion);
										bConfirmPatch = true;
									}
								}
							}
						}
					}
					else
					{
						string realstr = string.Empty;
						string[] strSplit = verline.Split('\r');
						foreach (string strTemp in strSplit) 
						{
							realstr = string.Empty;
							if (strTemp.Length > 0) {
								if (verline.Contains("patchversion")) {
									realstr = verline.Replace("patchversion,", string.Empty);
									string[] strlist = realstr.Split(':');
									confirmMajor = Convert.ToInt32(strlist[0]);
									confirmMinor = Convert.ToInt32(strlist[1]);
								} else if (verline.Contains("gameversion")) {
									realstr = verline.Replace("gameversion,", string.Empty);
									Debug.Log("--------- " + realstr.Length + " , " + LocalGameVersion.Length);
									realstr = realstr.Replace("\r", string.Empty);
									if(realstr == LocalGameVersion)
									{
										Debug.Log("--------- " + realstr + " , " + LocalGameVersion);
										bConfirmPatch = true;
									}
								}
							}
						}
					}
				}
			}
		}

		// Version list, one "major:minor" per line. A fetch error reports code 5 and ends the
		// check.
		WWW w = new WWW(PatchRootURL + "patch_" + BuildType);
		PatchProgress = PatchProgressState.check_version;
		Debug.Log(PatchRootURL + "patch_" + BuildType);
		yield return w;
		
		if(w.error != null)
		{
			if(PatchResultCallback != null)
				PatchResultCallback(5);
			
			yield return null;
			yield break;
		}
		
		int CurrentIndex = 0;
		
		string[] allstr = w.text.Split('\n');
		foreach(string verline in allstr)
		{
			if(verline.Length > 0)
			{
				if(verline.Contains("\r"))
				{
					string[] strSplit = verline.Split('\r');
					foreach (string strTemp in strSplit) 
					{
						if (strTemp.Length > 0) 
						{
							string[] strlist = verline.Split(':');
							tempMajor = Convert.ToInt32(strlist[0]);
							tempMinor = Convert.ToInt32(strlist[1]);
							
							// With a matching game version, a line below the confirm version is
							// raised to it.
							if(bConfirmPatch)
							{
								Debug.Log(confirmMajor + " , " + confirmMinor);
								if(tempMajor < confirmMajor || (tempMajor == confirmMajor && tempMinor < confirmMinor))
								{
									tempMajor = confirmMajor;
									tempMinor = confirmMinor;
								}
							}
							
							Debug.Log("★★★★★★ " + Convert.ToInt32(strlist[0]) + " , " + Convert.ToInt32(strlist[1]));
							// The first line for a major wins; later lines with the same major are
							// ignored.
							if (!VerPatch.ContainsKey(Convert.ToInt32(strlist[0]))) 
							{
								VerPatch.Add(Convert.ToInt32(strlist[0]), Convert.ToInt32(strlist[1]));
							}

							CurrentIndex++;
						}
					}
				}
				else
				{
					string[] strSplit = verline.Split('\r');
					foreach (string strTemp in strSplit) 
					{
						if (strTemp.Length > 0) 
						{
							string[] strlist = verline.Split(':');
							tempMajor = Convert.ToInt32(strlist[0]);
							tempMinor = Convert.ToInt32(strlist[1]);
							
							if(bConfirmPatch)
							{
								Debug.Log(confirmMajor + " , " + confirmMinor);
								if(tempMajor < confirmMajor || (tempMajor == confirmMajor && tempMinor < confirmMinor))
								{
									tempMajor = confirmMajor;
									tempMinor = confirmMinor;
								}
							}
							
							Debug.Log("★★★★★★ " + Convert.ToInt32(strlist[0]) + " , " + Convert.ToInt32(strlist[1]));
							if (!VerPatch.ContainsKey(Convert.ToInt32(strlist[0]))) 
							{
								VerPatch.Add(Convert.ToInt32(strlist[0]), Convert.ToInt32(strlist[1]));
							}

							CurrentIndex++;
						}
					}
				}

				Debug.Log("★★★★ " + bConfirmPatch + " , " + tempMajor + " , " + tempMinor);

				// Adds the raised version's major when the list itself had no line for it.
				if(!VerPatch.ContainsKey(tempMajor))
				{
					VerPatch.Add(tempMajor, tempMinor);
				}

				// Only the first line sets MajorVer and MinorVer, so the list must start with the
				// current version. Example: lines "3:5" then "2:9", not confirmed, give MajorVer
				// 3, MinorVer 5 and VerPatch {3:5, 2:9}.
				if(CurrentIndex == 1)
				{
					MajorVer   = tempMajor;
					MinorVer   = tempMinor;
					
					Debug.Log("Current Ver : " + MajorVer + " , " + MinorVer);
				}
			}
		}

		int finalMajor = 0;
		int finalMinor = 0;

		// tempMajor and tempMinor now hold the last line's values, already raised when confirmed,
		// so the final version is the last line's version or the confirm version, whichever is
		// higher. In the example above it is 2_9.
		if(bConfirmPatch)
		{
			Debug.Log(confirmMajor + " , " + confirmMinor);
			if(tempMajor < confirmMajor || (tempMajor == confirmMajor && tempMinor < confirmMinor))
			{
				finalMajor = confirmMajor;
				finalMinor = confirmMinor;
			}
			else
			{
				finalMajor = tempMajor;
				finalMinor = tempMinor;
			}
		}
		else
		{
			finalMajor = tempMajor;
			finalMinor = tempMinor;
		}

		Debug.Log(finalMajor + " , " + finalMinor);

		string finalcombinever = finalMajor.ToString() + "_" + finalMinor.ToString();
		PatchVersionRootURL = PatchRootURL + "PatchData/" + BuildType + "/" + finalcombinever + "/";

		// Full bundle list of that version; its "major:minor" lines overwrite VerPatch entries. A
		// failed fetch reports 4 but goes on with empty text, leaving VerPatch as built.
		WWW patchlist = new WWW(PatchVersionRootURL + "PatchAllBundleList_" + finalcombinever + ".txt"); 
		while(!patchlist.isDone)
    	{
    		yield return null;
    	}
  
		string PatchListText = string.Empty;   
		if(patchlist.error == null)
		{
			PatchListText = patchlist.text;
		}
		else
		{
			if(PatchResultCallback != null)
				PatchResultCallback(4);
			
			Debug.Log("Failed : PatchAllBundleList File Not Found Ver." + finalMajor + " , " + finalMinor);
		}
			
		if(PatchListText.Length > 0)
		{
			string[] strSplit = PatchListText.Split('\n');
			for (int i = 0; i < strSplit.Length; ++i)
			{
				if (strSplit[i].Length > 0)
				{
					if (strSplit[i].Contains("\r"))
					{
						string[] strSplitCombine = strSplit[i].Split('\r');
						// Only the text before the first "\r" is read.
						if (strSplitCombine[0].Length > 0 && strSplitCombine[0].Contains(":"))
						{
							string[] strSplitVersion = strSplitCombine[0].Split(':');
							
							int gabageMajor = Convert.ToInt32(strSplitVersion[0]);
							int gabageMinor = Convert.ToInt32(strSplitVersion[1]);

							Debug.Log("---------------------- " + gabageMajor + " , " + gabageMinor);
							
							if(!VerPatch.ContainsKey(Convert.ToInt32(strSplitVersion[0])))
							{
								VerPatch.Add(Convert.ToInt32(strSplitVersion[0]), Convert.ToInt32(strSplitVersion[1]));
							}
							else
							{
								VerPatch[gabageMajor] = gabageMinor;
							}
						}
					}
					else if(strSplit[i].Length > 0 && strSplit[i].Contains(":"))
					{
						string[] strSplitVersion = strSplit[i].Split(':');
						int gabageMajor = Convert.ToInt32(strSplitVersion[0]);
						int gabageMinor = Convert.ToInt32(strSplitVersion[1]);

						Debug.Log("---------------------- " + gabageMajor + " , " + gabageMinor);
						
						if(!VerPatch.ContainsKey(Convert.ToInt32(strSplitVersion[0])))
						{
							VerPatch.Add(Convert.ToInt32(strSplitVersion[0]), Convert.ToInt32(strSplitVersion[1]));
						}
						else
						{
							VerPatch[gabageMajor] = gabageMinor;
						}
					}
				}
			}
		}

		int LocalMajorVer = 0;
		// PlayerPrefs holds the last fully patched version; missing keys mean 0:0, as on a fresh
		// install.
		if(PlayerPrefs.HasKey("LocalMajorPatchVer"))
			LocalMajorVer = PlayerPrefs.GetInt("LocalMajorPatchVer");
		else
			LocalMajorVer = 0;

		int LocalMinorVer = 0;
		if(PlayerPrefs.HasKey("LocalMinorPatchVer"))
			LocalMinorVer = PlayerPrefs.GetInt("LocalMinorPatchVer");
		else
			LocalMinorVer = 0;

		Debug.Log("Local : " + ClientMajorVer + "_" + LocalMinorVer);
		Debug.Log("Server : " + MajorVer + "_" + MinorVer);
		// VerPatch needs an entry for the local major (major 0 on a fresh install), otherwise the
		// indexer throws and the coroutine ends with no result.
		int DestMinorVer = VerPatch[LocalMajorVer];
		// Patches when behind on the minor or on another major. Example: local 2:7, server 3:5,
		// VerPatch {2:9, 3:5}: DestMinorVer is 9 and 7 < 9, so patching starts.
		if(LocalMinorVer < DestMinorVer || LocalMajorVer != MajorVer)
		{
			Debug.Log("Ready : Patch Start");
			StartCoroutine(StartMinorPatch(LocalMajorVer, LocalMinorVer));
		}
		else if(LocalMinorVer == DestMinorVer && LocalMajorVer == MajorVer)
		{
			Debug.Log("Done : You don't need to patch. You already had newest patch or There is no patch.");
			string combinever = MajorVer +"_"+ MinorVer;
			PatchVersionRootURL = PatchRootURL + "PatchData/" + BuildType + "/" + combinever + "/";
			PatchProgress = PatchProgressState.patchcomplete;	
			// Up to date: nothing is downloaded and only the bundle list is read.
			// SetAllPatchedBundle builds its own url from MajorVer and the stored minor.
			StartCoroutine(SetAllPatchedBundle());
		}
		else if(LocalMajorVer == MajorVer)
		{
			// Local minor is above the highest minor of the same major: reports 1 and marks
			// completion without reading any bundle list.
			Debug.Log("Warning : Local version is bigger than server version.");
			if(PatchResultCallback != null)
				PatchResultCallback(1);
			
			PatchProgress = PatchProgressState.patchcomplete;
		}

		LocalMajorVer++;
		Debug.Log("Major : " + LocalMajorVer);
	}

	/// <summary>
	/// Continuing the example, local 2:7 with VerPatch {2:9, 3:5} and MajorVer 3 fetches the file
	/// lists 2_8, 2_9 and 3_1 through 3_5, then downloads the merged bundle set.
	/// </summary>
	IEnumerator StartMinorPatch(int tempMajorVer, int LocalMinorVer)
	{
		LocalMinorVer++;

		int saveMajorVer = tempMajorVer;
		int saveMinorVer = LocalMinorVer;
		string combinever = string.Empty;
		bool bListError = false;

		string PatchListText = string.Empty;

		do
		{
			int DestMinorVer = VerPatch[tempMajorVer];
			// A major whose highest minor is 0, or one already passed, moves to the next major at
			// minor 1; each major from the start up to MajorVer must have a VerPatch entry.
			if(DestMinorVer == 0 || LocalMinorVer > VerPatch[tempMajorVer])
			{
				tempMajorVer++;
				LocalMinorVer = 1;
			}
			else
			{
				do
				{
					combinever = tempMajorVer + "_" + LocalMinorVer;
					PatchVersionRootURL = PatchRootURL + "PatchData/" + BuildType + "/" + combinever + "/";

					WWW patchlist = new WWW(PatchVersionRootURL + "PatchFilesList_" + combinever + ".txt"); 
					Debug.Log(PatchVersionRootURL + "PatchFilesList_" + combinever + ".txt");
					PatchProgress = PatchProgressState.check_patchlist;
					while(!patchlist.isDone)
					{
						yield return null;
					}
					
					if(patchlist.error == null)
					{
						PatchListText = patchlist.text;
						Debug.Log(PatchListText);
					}
					else
					{
						Debug.Log(patchlist.error);
						// A missing list marks the run as failed, so the stored version is not
						// advanced, and skips that minor; continue jumps to the loop condition.
						bListError = true;
						LocalMinorVer++;
						continue;
					}


					if(PatchListText.Length > 0)
					{
						string[] strSplit = PatchListText.Split('\n');
						for (int i = 0; i < strSplit.Length; ++i)
						{
							if (strSplit[i].Length > 0)
							{
								if (strSplit[i].Contains("\r"))
								{
									string[] strSplitCombine = strSplit[i].Split('\r');
									// Only lines naming ".unity3d" files count, and only their
									// text before "\r".
									if (strSplitCombine[0].Length > 0 && strSplitCombine[0].Contains(".unity3d"))
									{
										Debug.Log(PatchVersionRootURL + strSplitCombine[0]);

										// A newer version replaces the entry, so each bundle is
										// fetched from the latest patch that lists it.
										if(FinalPatchList.ContainsKey(strSplitCombine[0]))
										{
											FinalPatchList[strSplitCombine[0]].fileurl = PatchVersionRootURL + strSplitCombine[0];
											FinalPatchList[strSplitCombine[0]].majorver = tempMajorVer;
											FinalPatchList[strSplitCombine[0]].minorver = LocalMinorVer;
										}
										else
										{
											PatchFileData patchdata = new PatchFileData();
											patchdata.fileurl = PatchVersionRootURL + strSplitCombine[0];
											patchdata.majorver = tempMajorVer;
											patchdata.minorver = LocalMinorVer;
											FinalPatchList.Add(strSplitCombine[0], patchdata);
										}
									}
								}
								else if(strSplit[i].Length > 0 && strSplit[i].Contains(".unity3d"))
								{
									Debug.Log(PatchVersionRootURL + strSplit[i]);
									if(FinalPatchList.ContainsKey(strSplit[i]))
									{
										FinalPatchList[strSplit[i]].fileurl = PatchVersionRootURL + strSplit[i];
										FinalPatchList[strSplit[i]].majorver = tempMajorVer;
										FinalPatchList[strSplit[i]].minorver = LocalMinorVer;
									}
									else
									{
										PatchFileData patchdata = new PatchFileData();
										patchdata.fileurl = PatchVersionRootURL + strSplit[i];
										patchdata.majorver = tempMajorVer;
										patchdata.minorver = LocalMinorVer;
										FinalPatchList.Add(strSplit[i], patchdata);
									}
								}
							}
						}
					}
					

					LocalMinorVer++;
				}while(DestMinorVer >= LocalMinorVer);

				tempMajorVer++;		//Set MajorVer plus 1
				LocalMinorVer = 1;
			}
		}while(tempMajorVer <= MajorVer);
		
		// Reports the total before any download, with zero done.
		if(TotalProgressCallback != null)
			TotalProgressCallback(FinalPatchList.Count, 0);

		tempMajorVer = saveMajorVer;
		LocalMinorVer = saveMinorVer;

		Debug.Log("■PatchStart■■■■■■■");

		int ErrorCount = 0;
		int CurrentCount = 0;

		foreach(KeyValuePair<string, PatchFileData> pair in FinalPatchList)
		{
			// Cache version is major * 10000 + minor; for example 3_2 gives 30002.
			// LoadFromCacheOrDownload reuses a cached copy of that url with the same version and
			// downloads otherwise. Minors must stay below 10000 for versions to stay distinct.
			int CombineVersion = pair.Value.majorver * 10000 + pair.Value.minorver;
			WWW www = WWW.LoadFromCacheOrDownload(pair.Value.fileurl, CombineVersion);
			
			while (!Caching.ready)//wait until cache is ready
				yield return null;

			while(!www.isDone) {
				Debug.Log(www.progress);
				if(ProgressCallback != null)
					ProgressCallback(www.progress);  
	
				yield return null;
			}

			if(www.error == null)
			{
				AssetBundle assetbundle = www.assetBundle;
				if(assetbundle != null)
				{
					Debug.Log("Download Succeed " + pair.Key + " , " + CombineVersion);
					// Stores "url;version" under the bundle name; LoadBundle splits it on ';' to
					// load the same cache entry.
					PlayerPrefs.SetString(pair.Key, pair.Value.fileurl + ";" + CombineVersion.ToString());
			
					if(TotalProgressCallback != null)
					{
						// CurrentCount only advances when a total callback is set.
						CurrentCount++;
						TotalProgressCallback(FinalPatchList.Count, CurrentCount);
					}
				}
				else
				{
					if(PatchResultCallback != null)
						PatchResultCallback(2);
					Debug.Log("Error : Get Asset Bundle ," + pair.Key);
					ErrorCount++;
				}

				// Unload(false) releases the bundle but keeps any objects already loaded from it;
				// here the download only fills the cache.
				if(assetbundle != null)
					assetbundle.Unload(false);
			}
			else
			{
				if(PatchResultCallback != null)
					PatchResultCallback(3);
				Debug.Log("Error : Download failed." + pair.Key);
				ErrorCount++;
			}
		}

		// The stored version advances only when every bundle and every list succeeded. A failed
		// run therefore restarts from the same local version, and bundles cached with the same
		// version are not fetched again.
		if(ErrorCount == 0 && !bListError)
		{
			PlayerPrefs.SetInt("LocalMajorPatchVer", MajorVer);
			PlayerPrefs.SetInt("LocalMinorPatchVer", MinorVer);
			Debug.Log("All Patch Complete");
		}
		else
		{
			Debug.Log("Failed : Patch Error.");
		}

		Debug.Log("■PatchEnd■■■■■■■");
		
		// Started before patchcomplete is set; it sets readytostart later, once the bundle list is
		// parsed.
		StartCoroutine(SetAllPatchedBundle());
		PatchProgress = PatchProgressState.patchcomplete;	
		yield return 1;
	}

	public void RunLoadBundle(string bundlename, LoadCallbackDelegate callback)
	{
		StartCoroutine(LoadBundle(bundlename, callback));
	}

	/// <summary>
	/// Loads a bundle recorded by StartMinorPatch. Requests for a name that is already loading join
	/// the pending delegate instead of starting another download.
	/// </summary>
	IEnumerator LoadBundle(string bundlename, LoadCallbackDelegate callback)
	{
		string url = PlayerPrefs.GetString(bundlename);

		// GetString returns an empty string for an unknown key; the callback is not called in that
		// case.
		if(url.Length <= 0)
		{
			Debug.Log("Cannot found assetbundle url " + bundlename);
			yield break;
		}

		if(AlreadyPatchBundle.ContainsKey(bundlename))
		{
			AlreadyPatchBundle[bundlename] += callback;
			yield break;
		}

		LoadCallbackDelegate loaddelegate = new LoadCallbackDelegate(callback);
		AlreadyPatchBundle.Add(bundlename, loaddelegate);

		string[] strlist = url.Split(';');

		Debug.Log(string.Empty + strlist[0] + " , " + strlist[1]);

		// Same url and version as the patch download, so the bundle normally comes from the cache.
		WWW www = WWW.LoadFromCacheOrDownload(strlist[0], Convert.ToInt32(strlist[1]));
 
		while (!Caching.ready)//wait until cache is ready
			yield return null;

		while(!www.isDone) {
			yield return null;
		}

		if(www.error == null)
		{
			AssetBundle assetbundle = www.assetBundle;
			if(assetbundle != null)
			{
				Debug.Log("Download Succeed " + strlist[0] + "," + strlist[1]);
				// On success, the callback of this request is invoked and the entry is then
				// removed.
				callback(bundlename, assetbundle);
				AlreadyPatchBundle.Remove(bundlename);
			}
			else
			{
				// RunBundleCallback passes null to the stored delegate, which includes callbacks
				// joined by later requests, and removes the entry.
				RunBundleCallback(bundlename);
				Debug.Log("Error : 1" + bundlename);
				yield break;
			}
		}
		else
		{
			Debug.Log("Error : Download failed." + bundlename + " , " + www.error);
			RunBundleCallback(bundlename);
		}
	}

	/// <summary>
	/// Fails a pending load on demand; does nothing for a name with no entry.
	/// </summary>
	public void RunBundleCallback(string bundlename)
	{
		if(AlreadyPatchBundle.ContainsKey(bundlename))
		{
			AlreadyPatchBundle[bundlename](bundlename, null);
			AlreadyPatchBundle.Remove(bundlename);
		}
	}

	IEnumerator SetAllPatchedBundle()
	{
		// Uses MajorVer with the stored minor; GetInt gives 0 when the key is missing.
		int LocalMinorVer = PlayerPrefs.GetInt("LocalMinorPatchVer");
		
		string combinever = MajorVer +"_"+ LocalMinorVer;
		
		PatchVersionRootURL = PatchRootURL + "PatchData/" + BuildType + "/" + combinever + "/";
		
		

		WWW patchlist = new WWW(PatchVersionRootURL + "PatchAllBundleList_" + combinever + ".txt"); 
		
		while(!patchlist.isDone)
    	{
    		yield return null;
    	}
  
		string PatchListText = string.Empty;   
		if(patchlist.error == null)
		{
			PatchListText = patchlist.text;
		}
		else
		{
			if(PatchResultCallback != null)
				PatchResultCallback(4);
			
			Debug.Log("Failed : PatchAllBundleList File Not Found Ver." + LocalMinorVer);
			yield break;
		}
			
		if(PatchListText.Length > 0)
		{
			string[] strSplit = PatchListText.Split('\n');
			for (int i = 0; i < strSplit.Length; ++i)
			{
				if (strSplit[i].Length > 0)
				{

					if (strSplit[i].Contains("\r"))
					{
						string[] strSplitCombine = strSplit[i].Split('\r');
						if (strSplitCombine[0].Length > 0 && strSplitCombine[0].Contains(".unity3d"))
						{
							PatchedBundlesList.Add(strSplitCombine[0]);
						}
					}
					else if(strSplit[i].Length > 0 && strSplit[i].Contains(".unity3d"))
					{
						PatchedBundlesList.Add(strSplit[i]);
					}
				}
			}

			// Set only when the list had text; a fetch error reports 4 and leaves the state
			// unchanged.
			PatchProgress = PatchProgressState.readytostart;	
		}
	}

	/// <summary>
	/// Each setter replaces the previous callback rather than adding to it.
	/// </summary>
	public void SetProgressCallback(ProgressCallbackDelegate callback)
	{
		ProgressCallback = callback;
	}

	public void SetTotalProgressCallback(TotalProgressCallbackDelegate callback)
	{
		TotalProgressCallback = callback;
	}

	public void SetPatchErrorCallback(PatchResultCallbackDelegate callback)
	{
		PatchResultCallback = callback;
	}

	/// <summary>
	/// With the version keys gone, the next check starts from 0:0, and with the cache cleared every
	/// bundle is downloaded again. The per-bundle url records in PlayerPrefs remain.
	/// </summary>
	public void ClearPatch()
	{
		PlayerPrefs.DeleteKey("LocalMinorPatchVer");
		PlayerPrefs.DeleteKey("LocalMajorPatchVer");
		Caching.CleanCache();   
	}
}
