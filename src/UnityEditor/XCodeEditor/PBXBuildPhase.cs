namespace UnityEditor.XCodeEditor
{
	/// <summary>
	/// Base of the *BuildPhase classes, built from an entry of the project's objects.
	/// </summary>
	public class PBXBuildPhase : PBXObject
	{
		public PBXBuildPhase( string guid, PBXDictionary dictionary ) : base( guid, dictionary )
		{
		}
	}
}
