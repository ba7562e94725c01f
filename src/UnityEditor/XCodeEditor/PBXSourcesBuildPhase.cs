/*
 * Passes its GUID and dictionary straight to PBXBuildPhase, adding no behavior.
 */
namespace UnityEditor.XCodeEditor
{
	public class PBXSourcesBuildPhase : PBXBuildPhase
	{
		public PBXSourcesBuildPhase( string guid, PBXDictionary dictionary ) : base( guid, dictionary )
		{
		}
	}
}
