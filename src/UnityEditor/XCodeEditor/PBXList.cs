/*
 * ArrayList whose second constructor starts the list with one given value.
 */
using System.Collections;

namespace UnityEditor.XCodeEditor
{
	public class PBXList : ArrayList
	{
		public PBXList() : base()
		{
		}

		public PBXList( object firstValue ) : base()
		{
			Add( firstValue );
		}
	}
}
