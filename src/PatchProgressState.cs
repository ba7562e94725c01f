/// <summary>
/// Steps of PatchManager's patch run; MainLoopDownloadFile waits for readytostart.
/// </summary>
public enum PatchProgressState
{
	ready,
	check_version,
	check_patchlist,
	patchcomplete,
	readytostart,
}
