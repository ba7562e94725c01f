// Stand-in for the Unity player (the engine's part of running the game): the build's scene table, index -> the
// objects each scene holds, as the scripts' own lookups infer them (no scene files exist); only objects wired together.
using System;
using UnityEngine;

namespace StubPlayer
{
	public static class Scenes
	{
		static T Add<T>() where T : Component { return new GameObject(typeof(T).Name).AddComponent<T>(); }
		static void Add(params Type[] types) { foreach (Type t in types) new GameObject(t.Name).AddComponent(t); }

		// What every battle scene holds besides its MainLoop: camera, decks, the HUD (top bar and its pause
		// window, hero frame, hand, soul, potions, helper, minimap, wave bar), controls, the end animation; its Hud comes back.
		static Hud Battle(params Type[] more)
		{
			// the camera looks at the field from behind (turned 180° about y): the player's side, +x, is on the screen's left
			Add<Camera>().transform.localRotation = new Quaternion(0f, 1f, 0f, 0f);
			Add(typeof(DeckPlayer), typeof(DeckAI), typeof(UITopBar), typeof(UIWindowPause), typeof(UICharacterFrame), typeof(UIPlayerDeck),
				typeof(UISoul), typeof(UISC), typeof(UIPotion), typeof(UIFriendHelp), typeof(UIMinimap), typeof(UIWaveBar), typeof(UIAccountBuff), typeof(UITargetZone),
				typeof(UIControllButtonLeft), typeof(UIControllButtonRight), typeof(UIControllButtonStop), typeof(UIControllButtonSkill), typeof(GameEndAnimation));
			Add<UISummonZone>().gameObject.AddComponent<UIButton>();	// the zone's frame
			Add(more);
			return Add<Hud>();
		}
		// the stage's message box: its text and, on the same object, its frame
		static UITextBox TextBox() { UITextBox box = Add<UITextBox>(); box.gameObject.AddComponent<UIButton>(); return box; }

		public static void Register()
		{
			// The asset table's prefabs whose names are not their class, or that hold more than their class (a sprite, a popup's tab buttons).
			EngineLoop.RegisterPrefab("Prefabs/UI/HpBar_P", typeof(UIHpBar));
			EngineLoop.RegisterPrefab("Prefabs/UI/HpBar_E", typeof(UIHpBar));
			EngineLoop.RegisterPrefab("Prefabs/UI/LifeBar", typeof(UILifeBar));
			EngineLoop.RegisterPrefab("Prefabs/UI/Card/frame", typeof(UICardFrame));
			EngineLoop.RegisterPrefab("Prefabs/UI/Card/empty", typeof(UICard), typeof(SimpleSprite));
			EngineLoop.RegisterPrefab("Prefabs/UI/Card/UICard", typeof(UICard), typeof(SimpleSprite));
			EngineLoop.RegisterPrefab("Prefabs/Tutorial/TutorialPoint", typeof(UITutorialPoint));
			EngineLoop.RegisterPrefab("Prefabs/UI/Main/UIHeroIcon", typeof(UIHeroIcon), typeof(SimpleSprite));
			Inspector.Register();
			Assets.Register();
			EngineLoop.RegisterScene(0, "Initialize", typeof(MainLoopInitialize), typeof(SystemCheck), typeof(ApplicationQuit));
			EngineLoop.RegisterScene(1, "Title", typeof(MainLoopTitle), typeof(PatchManager));
			EngineLoop.RegisterScene(2, "DownloadFile", typeof(MainLoopDownloadFile));
			EngineLoop.RegisterScene((int)SCENE.eScene.PROLOGUE, "Prologue", typeof(MainLoopPrologue));
			EngineLoop.RegisterScene((int)SCENE.eScene.TUTORIAL, "Tutorial", () => {
				var main = Add<MainLoopTutorial1>();
				main._HUD = Battle();
				// held hidden in this scene: its pause button stays disabled and, unlike the other loops' Start, this loop never hides it
				((Component)UnityEngine.Object.FindObjectOfType(typeof(UIWindowPause))).gameObject.SetActive(false);
				main.textbox = TextBox();
				main.efMovePoint = new GameObject("efMovePoint");	// the first move's marker, ahead of the hero (the step mirrors it for the second)
				main.efMovePoint.transform.position = new Vector3(-120f, -210f, 500f);
			});
			EngineLoop.RegisterScene((int)SCENE.eScene.TOWN, "Town", () => {
				Add(typeof(Camera), typeof(UITownMain), typeof(UIGlobalInfo));	// the town's map (UITownMain.MAP_PATH) hangs on the camera
				ScreenArena arena;
				Add<ScreenManager>().targetScreens = new UIScreen[] {
					Add<ScreenTown>(), Add<ScreenScenario>(), Add<ScreenSpecial>(), Add<ScreenBattle>(),
					arena = Add<ScreenArena>(), Add<ScreenBoosterShop>(), Add<ScreenDeck>(), Add<ScreenRune>() };
				arena.cardlist = Add<UICardList>();	// the card list the screens open by UICardList.Show
			});
			EngineLoop.RegisterScene((int)SCENE.eScene.SCENARIO, "Scenario", () => {
				var main = Add<MainLoopStageScenario>();
				main._HUD = Battle();
				main.uiTextBox = TextBox();
			});
			EngineLoop.RegisterScene((int)SCENE.eScene.BATTLESTAGE, "BattleStage", () => {
				var main = Add<MainLoopBattleStage>();
				main.waveManager = Add<BattleWaveManager>();
				main._HUD = Battle(typeof(UIWindowWaveClear));
			});
			EngineLoop.RegisterScene((int)SCENE.eScene.BOSS, "Boss", () => { Add<MainLoopBossStage>()._HUD = Battle(typeof(BossWaveManager), typeof(UIDamageEffect)); });
			EngineLoop.RegisterScene((int)SCENE.eScene.ARENA, "Arena", () => { Add<ArenaWaveManager>(); Add<MainLoopArenaStage>()._HUD = Battle(typeof(UIWindowAreanResult)); });	// the wave manager counts a kill before the stage moves on
			EngineLoop.RegisterScene((int)SCENE.eScene.SPECIAL_SCENARIO, "SpecialScenario", () => {
				var main = Add<MainLoopSpecialScenario>();
				main.waveManager = Add<BattleWaveManager>();
				main._HUD = Battle();
			});
			EngineLoop.RegisterScene((int)SCENE.eScene.EPILOGUE, "Epilogue", typeof(MainLoopEpilogue));
			EngineLoop.RegisterScene(12, "DirectionCardGet", typeof(DirectionCardGet));
			EngineLoop.RegisterScene(13, "DirectionCardEnchant", typeof(DirectionCardEnchant));
			EngineLoop.RegisterScene(14, "DirectionCardArousal", typeof(DirectionCardArousal));
			EngineLoop.RegisterScene(15, "DirectionCardRefine", typeof(DirectionCardRefine));
			EngineLoop.RegisterScene((int)LOBBY_INDEX.RUNE_OPEN_UI, "DirectionRuneOpen", typeof(DirectionRuneOpen));
			EngineLoop.RegisterScene((int)LOBBY_INDEX.RUNE_MIX_DIR, "DirectionRuneMix", typeof(DirectionRuneMix));
			EngineLoop.RegisterScene(18, "DirectionRuneEnchant", typeof(DirectionRuneEnchant));
			EngineLoop.RegisterScene(19, "finalsplash", new Type[0]);
		}
	}
}
