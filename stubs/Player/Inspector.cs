// Stand-in for the scenes' and prefabs' inspector data (no scene or prefab files exist): what a serialized field
// holds where the code that reads it implies more than rule (1)'s blank: an array's entries, the item a list's
// prefab carries. Only what a scene or prefab would hold, never a value the game computes.
using System;
using System.Linq;
using UnityEngine;

namespace StubPlayer
{
	public static class Inspector
	{
		/// <summary>owner.field, an array, holds n blank objects of its element type; each holds a child carrying the
		/// components given (a text the code finds under an entry).</summary>
		static void Array(Type owner, string field, int n, params Type[] children)
		{
			Type element = owner.GetField(field).FieldType.GetElementType();
			EngineLoop.RegisterField(owner, field, c => {
				var a = EngineLoop.Blanks(c, element, field, n);
				foreach (object e in a) foreach (Type t in children) EngineLoop.Blank((Component)e, t, t.Name);
				return a;
			});
		}
		static int Count(Type enumType) { return Enum.GetValues(enumType).Length; }

		/// <summary>owner.field, a GameObject, is a prefab carrying the components (a list item's class).</summary>
		static void Prefab(Type owner, string field, params Type[] components)
		{
			EngineLoop.RegisterField(owner, field, c => EngineLoop.Prefab(field, components));
		}

		/// <summary>owner.field, a scroll list, holds n blank items placed in the scene (its sceneItems).</summary>
		static void SceneItems(Type owner, string field, int n)
		{
			EngineLoop.RegisterField(owner, field, c => {
				var list = (UIScrollList)EngineLoop.Blank(c, typeof(UIScrollList), field);
				list.sceneItems = (GameObject[])EngineLoop.Blanks(list, typeof(GameObject), "item", n);
				return list;
			});
		}

		/// <summary>owner.scrList, a sort popup's wheel: one labelled item per sort key placed in the scene.</summary>
		static void Wheel(Type owner, int keys)
		{
			EngineLoop.RegisterField(owner, "scrList", c => {
				var wheel = (UIScrollList)EngineLoop.Blank(c, typeof(UIScrollList), "scrList");
				wheel.itemSpacing = 40f;	// items further apart than the 10 units the popup's pick allows
				wheel.sceneItems = ((UIListItem[])EngineLoop.Blanks(wheel, typeof(UIListItem), "sort", keys))
					.Select(i => { EngineLoop.Blank(i, typeof(UIDynamicText), "label"); return i.gameObject; }).ToArray();
				return wheel;
			});
		}

		public static void Register()
		{
			#region town, menu and popups
			Array(typeof(UIPopupMainMenu), "btnMenu", 13);	// Start wires indexes 0..12
			Array(typeof(UIPopupCommunity), "btnTab", Count(typeof(UIPopupCommunity.eTab)));
			Array(typeof(UIPopupCommunity), "tabList", Count(typeof(UIPopupCommunity.eTab)));
			Prefab(typeof(UIPopupCommunity), "prefabFirendList", typeof(UIFriendListItem));
			Prefab(typeof(UIPopupFriendList), "prefabFriendItem", typeof(UIArenaFriendListItem));
			Wheel(typeof(UIPopupSortFriend), 4);	// UIPopupFriendList's four SORT_TYPE orders
			Array(typeof(UIPopupAlbum), "btnTab", 7);	// one per m_Table list (card grades 0..6; Show opens tab 6)
			Prefab(typeof(UIPopupAlbum), "prefabContainer", typeof(UIListItemContainer));	// SetList parents the album items under it
			Prefab(typeof(UIPopupInventory), "prefabPotionCountListItem", typeof(UIPotionCountListItem));
			Prefab(typeof(UIPopupInventory), "prefabPackageItem", typeof(UIPackageItem));
			Prefab(typeof(UIPopupInventory), "prefabPotionBuyListItem", typeof(UIPotionBuyListItem));
			Prefab(typeof(UIPopupInventory), "prefabPackageListItem", typeof(UIPackageListItem));
			Prefab(typeof(UIPopupGiftBox), "prefabBossItem", typeof(UIGiftListItem));
			Prefab(typeof(UIPopupFAQ), "prefabTitle", typeof(UIFAQItem));
			Prefab(typeof(UIPopupNotice), "prefabTitle", typeof(UINoticeItem));
			Prefab(typeof(UITownMain), "prefabBannerItem", typeof(UIBannerItem));
			SceneItems(typeof(UITownMain), "scrRollingNotice", 3);	// SetRollingText sizes the second to the text; more than two roll
			Prefab(typeof(UIPopupBattleLog), "prefabBattleLogItem", typeof(UIBattleLogItem));
			Prefab(typeof(UIPopupRanking), "prefabRankingItem", typeof(UIRankingItem));
			Prefab(typeof(UIPopupBoss), "prefabBossItem", typeof(UIBossListItem));
			Prefab(typeof(UIPopupBossRewardMenu), "prefabMedalRewardItem", typeof(UIMedalRewardItem));
			Prefab(typeof(UIPopupBossRewardMenu), "prefabRankRewardItem", typeof(UIMedalRankRewardItem));
			Prefab(typeof(UIPopupBossRewardMenu), "prefabTextItem", typeof(UIListItem));
			Prefab(typeof(UIPopupMedalRank), "prefabMedalRankItem", typeof(UIMedalRankItem));
			#endregion

			#region deck
			EngineLoop.RegisterField(typeof(UICardSlot), "btnFrame", c => c.GetComponent<UIButton>());	// the slot's own button (RequireComponent), as its Awake takes it
			Array(typeof(ScreenDeck), "imgSlotLock", 6);	// one per deck slot (DEFINE.MAX_HAND_CARD_COUNT)
			Array(typeof(ScreenDeck), "txtSlotLock", 6);
			Array(typeof(UICardList), "imgInfoItem", 7, typeof(UIDynamicText));	// SetInfoItem's indexes 0..6; Awake reads each one's text
			Prefab(typeof(UICardList), "prefabContainerItem", typeof(UICardContainer));
			Array(typeof(UICardViewer), "txtItem", 7);	// indexes 0..6
			Prefab(typeof(UIDeckEnchant), "prefabSacrificeItem", typeof(UISacrificeContainer));
			Prefab(typeof(UIDeckSell), "prefabSellItem", typeof(UICardSellContainer));
			Array(typeof(DirectionCardEnchant), "txtPrev", 5);	// SetText's rows 0..4
			Array(typeof(DirectionCardEnchant), "txtNext", 5);
			Array(typeof(DirectionCardEnchant), "spriteArrow", 5);	// one per row
			Wheel(typeof(UIPopupSort), 9);	// UICardList's nine orders
			#endregion

			#region rune
			Array(typeof(UIRuneMix), "trMixSlot", 5);	// MIX_SLOT_COUNT
			Prefab(typeof(UIRuneInven), "prefabRuneInvenList", typeof(UIRuneInvenListItem));
			Array(typeof(DirectionRuneEnchant), "objResult", 2);	// indexed by ItemTable EffectType (0..1)
			Array(typeof(DirectionRuneMix), "objChoice", 2);	// the same EffectType as grade
			Array(typeof(DirectionRuneMix), "objResult", 2);
			#endregion

			#region shop
			Array(typeof(ScreenBoosterShop), "btnStageGroup", 2);	// one per stage booster (BillingTable's Kina CardBooster of count 1)
			Array(typeof(ScreenBoosterShop), "imgLogo", 2);
			#endregion

			#region scenario and battle lists
			Array(typeof(ScreenScenario), "btnArea", 1);	// one per ScenarioGroupTable row
			Array(typeof(ScreenBattle), "btnBattleArea", 1);	// one per BattleStageGroupTable row
			Array(typeof(UIWorldmap), "imgArea", 2);	// indexed by those rows' UIArea (up to 1)
			Prefab(typeof(UIWindowScenarioStageList), "prefabScenarioListItem", typeof(UIScenarioListItem));
			Prefab(typeof(UIWindowBattleStageList), "prefabBattleListItem", typeof(UIBattleListItem));
			Prefab(typeof(ScreenSpecial), "prefabSpecialScenarioGroupListItem", typeof(UISpecialScenarioGroupItem));
			Prefab(typeof(ScreenSpecial), "prefabSpecialScenarioStageItem", typeof(UISpecialScenarioStageItem));
			#endregion

			#region results
			Array(typeof(UIWindowResult_battle_Box), "btnBox", 3);	// the reward and its two others
			Array(typeof(UIWindowResult_battle_Box), "btnSlot", 3, typeof(UIDynamicText));	// the reward's name under each slot
			Array(typeof(UIWindowResult_special_Box), "btnBox", 3);
			Array(typeof(UIWindowResult_special_Box), "btnSlot", 3, typeof(UIDynamicText));
			Array(typeof(UIWindowAreanResult), "imgProgress", 2);	// one per arena rank (ArenaWaveManagerTable RankGroupID 1..2)
			Prefab(typeof(UIWindowResult_battle), "prefabCardContainer", typeof(UICardContainer));
			Prefab(typeof(UIWindowScenarioResult), "prefabCardContainer", typeof(UICardContainer));
			#endregion

			#region battle and story scenes
			Array(typeof(MainLoopPrologue), "panels", 5);	// PlaySound voices pages 0..4 (SoundManagerTable's ProloguePage1..5)
			Array(typeof(MainLoopEpilogue), "panels", 5);	// "the prologue version of the epilogue flow": as many panels
			Array(typeof(MapSystem), "Movers", Count(typeof(MapMover.eType)));	// Start places each by its type: a far and a near layer
			#endregion
		}
	}
}
