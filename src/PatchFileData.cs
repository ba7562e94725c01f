/// <summary>
/// Holds a patch file's major and minor version with its URL.
/// </summary>
public class PatchFileData {
	public int majorver = 0;
	public int minorver = 0;
	public string fileurl;
}
