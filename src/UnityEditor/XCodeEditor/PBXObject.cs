using System;

namespace UnityEditor.XCodeEditor
{
	/// <summary>
	/// An object of the Xcode project file: its guid (24 uppercase hex digits, as Xcode writes them)
	/// and its data dictionary, whose "isa" names the object's class.
	/// </summary>
	public class PBXObject
	{
		protected string _guid;
		protected PBXDictionary _data;

		public string guid {
			get { return _guid; }
		}

		public PBXDictionary data {
			get { return _data; }
		}

		public PBXObject()
		{
			_guid = Guid.NewGuid().ToString( "N" ).Substring( 0, 24 ).ToUpper();
			_data = new PBXDictionary();
			_data["isa"] = GetType().Name;
		}

		public PBXObject( string guid, PBXDictionary dictionary )
		{
			_guid = guid;
			_data = dictionary;
		}
	}
}
