/*
 * Declares an iOS counterpart class that has no members.
 */
using UnityEngine;

public class EllatecPluginIOS
{



}
