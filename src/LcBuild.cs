using System;
using System.IO;

/// <summary>
/// Build information: the build date is the last write time of the game's assembly.
/// </summary>
public class LcBuild
{
	public static readonly DateTime BUILD_DATE = BuildDate();

	static DateTime BuildDate()
	{
		string path = typeof(LcBuild).Assembly.Location;
		return string.IsNullOrEmpty(path) ? DateTime.MinValue : File.GetLastWriteTime(path);
	}
}
