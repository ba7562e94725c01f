/*
 * Loads XML text assets from Resources and reads typed values out of named child elements.
 * ToXmlPath turns an asset ID into a reader. Each NodeTo pair turns one child element's inner text
 * into a string, int, ulong, bool or float. The three-argument forms always log a missing element,
 * and the four-argument forms let the caller turn that log off.
 */
using System.Globalization;
using System.IO;
using System.Xml;
using UnityEngine;

public class LcXml
{
	public static readonly string	MEDIA_PATH = "XML/";
	public static readonly string	MEDIA_EXT  = string.Empty;
	
	public LcXml()
	{
	}
	
	/// <summary>
	/// Resources.Load takes a path inside a Resources folder without an extension, so an ID "Item"
	/// loads XML/Item. If no such asset exists, textAsset is null and the .text access throws.
	/// </summary>
	public static XmlTextReader ToXmlPath( string assetID )
	{
		TextAsset textAsset = (TextAsset)Resources.Load(MEDIA_PATH+assetID , typeof(TextAsset));
		return new XmlTextReader( new StringReader( textAsset.text ) );
		
	}

    public static bool NodeTo(out string dest, XmlNode node, string parse)
	{
		return LcXml.NodeTo(out dest, node, parse, true);
	}

    /// <summary>
    /// node[parse] is the first child element with that name. When none exists, dest gets the
    /// type's default, false is returned and the log is optional, so callers can treat an absent
    /// field as a default.
    /// </summary>
    public static bool NodeTo(out string dest, XmlNode node, string parse, bool error)
	{
		if(true == (node[parse]==null))
		{
			dest = string.Empty;
			if(true == error)
			{
                Debug.Log( "XmlReadError : "+parse);
			}
			return false;
		}
		else
		{
			dest = node[parse].InnerText;
			return true;		
		}
    }

    public static bool NodeTo(out int dest, XmlNode node, string parse)
	{
		return LcXml.NodeTo(out dest, node, parse, true);
	}

    /// <summary>
    /// Text that is present but non-numeric or out of range makes int.Parse throw instead of
    /// returning false. It parses with the current culture.
    /// </summary>
    public static bool NodeTo(out int dest, XmlNode node, string parse, bool error)
	{
		if(true == (node[parse]==null))
		{
			dest = 0;
			if(true == error)
			{
                Debug.Log("XmlReadError : " + parse);
			}
			return false;
		}
		else
		{
			dest = int.Parse(node[parse].InnerText);
			return true;      	
		}
    }

    public static bool NodeTo(out ulong dest, XmlNode node, string parse)
	{
		return LcXml.NodeTo(out dest, node, parse, true);
	}
	
    public static bool NodeTo(out ulong dest, XmlNode node, string parse, bool error)
	{
		if(true == (node[parse]==null))
		{
			dest = 0;
			if(true == error)
			{
                Debug.Log("XmlReadError : " + parse);
			}
			return false;
		}
		else
		{
			dest = ulong.Parse(node[parse].InnerText);
			return true;      	
		}
    }

    public static bool NodeTo( out bool dest , XmlNode node , string parse  )
	{
		return LcXml.NodeTo(out dest , node , parse , true  );
	}

    /// <summary>
    /// The element holds an integer, not true/false text: "0" gives false, any other integer such
    /// as "2" gives true, and the text "true" throws from int.Parse.
    /// </summary>
    public static bool NodeTo(out bool dest, XmlNode node, string parse, bool error)
	{
		if(true == (node[parse]==null))
		{
			dest = false;
			if(true == error)
			{
                Debug.Log("XmlReadError : " + parse);
			}
			return false;
		}
		else
		{
			if( int.Parse(node[parse].InnerText) == 0 )
				dest = false;
			else
				dest = true;
			return true;      	
		}
    }

    public static bool NodeTo(out float dest, XmlNode node, string parse)
	{
		return LcXml.NodeTo(out dest, node, parse, true);
	}

    /// <summary>
    /// float.Parse uses the invariant culture, so "1.5" reads the same whatever the device's
    /// decimal separator.
    /// </summary>
    public static bool NodeTo(out float dest, XmlNode node, string parse, bool error)
	{
		if(true == (node[parse]==null))
		{
			dest = 0;
			if(true == error)
			{
                Debug.Log("XmlReadError : " + parse);
			}
			return false;
		}
		else
		{
			dest = float.Parse(node[parse].InnerText, CultureInfo.InvariantCulture);
			return true;      	
		}
    }
}
