/*
 * PBXObject that can be built empty or from its GUID and dictionary.
 */
namespace UnityEditor.XCodeEditor
{
	public class PBXVariantGroup : PBXObject
	{
		public PBXVariantGroup() : base()
		{
		}
		
		public PBXVariantGroup( string guid, PBXDictionary dictionary ) : base( guid, dictionary )
		{
		}
	}
}
