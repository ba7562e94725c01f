// Stand-in for the scenes' and prefabs' inspector data (no scene or prefab files exist): what a serialized field
// holds where the code that reads it implies more than rule (1)'s blank: an array's entries, the item a list's
// prefab carries. Only what a scene or prefab would hold, never a value the game computes.
using System;
using UnityEngine;

namespace StubPlayer
{
	public static class Inspector
	{
		/// <summary>owner.field, an array, holds n blank objects of its element type.</summary>
		static void Array(Type owner, string field, int n)
		{
			Type element = owner.GetField(field).FieldType.GetElementType();
			EngineLoop.RegisterField(owner, field, c => EngineLoop.Blanks(c, element, field, n));
		}
		static int Count(Type enumType) { return Enum.GetValues(enumType).Length; }

		/// <summary>owner.field, a GameObject, is a prefab carrying the components (a list item's class).</summary>
		static void Prefab(Type owner, string field, params Type[] components)
		{
			EngineLoop.RegisterField(owner, field, c => EngineLoop.Prefab(field, components));
		}

		public static void Register()
		{
			#region town, menu and popups
			Array(typeof(UIPopupMainMenu), "btnMenu", 13);	// Start wires indexes 0..12
			Array(typeof(UIPopupCommunity), "btnTab", Count(typeof(UIPopupCommunity.eTab)));
			#endregion

			#region lists
			Prefab(typeof(UIPopupInventory), "prefabPotionCountListItem", typeof(UIPotionCountListItem));
			#endregion

			#region battle and story scenes
			Array(typeof(MainLoopPrologue), "panels", 5);	// PlaySound voices pages 0..4 (SoundManagerTable's ProloguePage1..5)
			Array(typeof(MainLoopEpilogue), "panels", 5);	// "the prologue version of the epilogue flow": as many panels
			Array(typeof(MapSystem), "Movers", Count(typeof(MapMover.eType)));	// Start places each by its type: a far and a near layer
			Array(typeof(ScreenScenario), "btnArea", 1);	// SetData(i + 1): one button a ScenarioGroupTable row
			Array(typeof(UIWorldmap), "imgArea", 2);	// SetArea(row's UIArea), zero based: the table's area 1 is the second
			Prefab(typeof(UIWindowScenarioStageList), "prefabScenarioListItem", typeof(UIScenarioListItem));
			Prefab(typeof(UIPopupFriendList), "prefabFriendItem", typeof(UIArenaFriendListItem));
			Prefab(typeof(UIWindowScenarioResult), "prefabCardContainer", typeof(UICardContainer));
			#endregion
		}
	}
}
