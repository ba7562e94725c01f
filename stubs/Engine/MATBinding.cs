// Stand-in for the MobileAppTracking (MAT) Unity plug-in: keeps the values it is given and the
// list of measured actions; nothing is sent.
using System.Collections.Generic;

public static class MATBinding
{
	public static string AdvertiserId, ConversionKey, UserId, UserName;
	public static bool ExistingUser;
	public static int Sessions;
	/// <summary>Measured actions as "action" or "action:refId".</summary>
	public static readonly List<string> Actions = new List<string>();

	public static void Init(string advertiserId, string conversionKey)
	{
		AdvertiserId = advertiserId;
		ConversionKey = conversionKey;
	}

	public static void SetExistingUser(bool existing) { ExistingUser = existing; }
	public static void SetUserId(string id) { UserId = id; }
	public static void SetUserName(string name) { UserName = name; }
	public static void MeasureSession() { Sessions++; }
	public static void MeasureAction(string action) { Actions.Add(action); }
	public static void MeasureActionWithRefId(string action, string refId) { Actions.Add(action + ":" + refId); }
}
