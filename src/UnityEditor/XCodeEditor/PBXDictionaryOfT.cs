/*
 * Typed dictionary of PBXObject subclasses keyed by GUID; the converting constructor scans a
 * generic dictionary and builds a T for each entry whose "isa" string equals T's class name.
 */
using System;
using System.Collections.Generic;

namespace UnityEditor.XCodeEditor
{
	public class PBXDictionary<T> : Dictionary<string, T> where T:PBXObject
	{
		public PBXDictionary() : base()
		{
		}

		public PBXDictionary( PBXDictionary genericDictionary ) : base()
		{
			foreach( KeyValuePair<string,object> pair in genericDictionary ) {
				if( ( (string)((PBXDictionary)pair.Value)["isa"] ).CompareTo( typeof(T).Name ) == 0 ) {
					// T must have a constructor taking the GUID and its dictionary, as the build
					// phase classes here do.
					T newObject = (T)Activator.CreateInstance( typeof(T), new object[] { pair.Key, (PBXDictionary)pair.Value } );
					Add( pair.Key, newObject );
				}
			}
		}

		public void Add( T newObject )
		{
			Add( newObject.guid, newObject );
		}

		public void Append(PBXDictionary<T> dictionary)
		{
			foreach (KeyValuePair<string, T> pair in dictionary) {
				Add(pair.Key, pair.Value);
			}
		}
	}
}
