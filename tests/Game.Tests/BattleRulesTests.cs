/*
 * Checks battle rules by loading a scene of the needed objects through Rules, initializing decks,
 * spawning units from card rows and dealing damage through TakeDamaged. Each test builds a Rules
 * first, since Deck and Find look up objects in the loaded scene and disposing it disposes the
 * server. The tests cover element damage multipliers, the hero's revival wait and arena wave
 * scoring.
 */
using System;
using StubServer;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

// The battle rules, through the decks, units, wave managers and main loop of a battle scene.
public class BattleRulesTests
{
	/// <summary>
	/// Sets the inherited static _StartArenaWave; it must be called before Rules loads the scene
	/// holding the wave manager.
	/// </summary>
	sealed class Arena : M2Web_Arena { public static void Start(int wave) { _StartArenaWave = wave; } }

	// The tables of data/CSV, the Player's scene and prefab table, and a scene holding the given objects.
	sealed class Rules : IDisposable
	{
		public readonly GameServer Server = TestGame.Server();
		public Rules(params Type[] scene)
		{
			TestGame.LoadTables(Server);
			StubPlayer.Scenes.Register();
			if (scene.Length > 0)
				Load(scene);
			BaseAction.CLEAR();
		}
		/// <summary>
		/// One frame after loading lets the registered objects exist before Find looks them up.
		/// </summary>
		static void Load(Type[] scene) { EngineLoop.RegisterScene(90, "Rules", scene); Application.LoadLevel(90); EngineLoop.Frame(); }
		public void Dispose() { Server.Dispose(); }
	}

	static T Find<T>() where T : Object { return (T)Object.FindObjectOfType(typeof(T)); }

	// as MainLoopBattleStage.InitPlayerDeck / InitAIDeck
	static T Deck<T>(DEFINE.eAlliance side) where T : BaseDeck
	{
		T deck = Find<T>();
		deck.Initialize(side, new ItemTableRow(), 0, new int[0]);
		return deck;
	}

	static BaseAction Unit(BaseDeck deck, int card, float x = 0, bool hero = false)
	{
		return deck.CreateMainObject(TableManager._CARD.GetRow(card), new Vector3(x, -210, 500), hero).GetComponent<BaseAction>();
	}

	static void Hit(BaseAction who, BaseAction target, int damage)
	{
		// A null attacker, as at the arena kill, passes a penetration of -1.
		target.TakeDamaged(new BaseAction.DamageInfo(who, damage, 0, who ? who._Data._Penetration : -1));
	}

	[Fact]
	public void ElementsBeatTheNextOneAndYieldToThePreviousOne()
	{
		using var run = new Rules(typeof(DeckPlayer), typeof(DeckAI));
		DeckPlayer me = Deck<DeckPlayer>(DEFINE.eAlliance.LEFT);
		DeckAI ai = Deck<DeckAI>(DEFINE.eAlliance.RIGHT);
		// CardTable 11001000 has no element; 11101000, 11102000, 11103000 are Fire 1, Earth 2, Water 3
		BaseAction[] att = new BaseAction[4], def = new BaseAction[4];
		for (int e = 0; e <= 3; ++e) {
			att[e] = Unit(me, e == 0 ? 11001000 : 11100000 + e * 1000);
			// Defenders stand at x=1000, apart from the attackers at 0.
			def[e] = Unit(ai, e == 0 ? 11001000 : 11100000 + e * 1000, 1000);
		}
		for (int a = 0; a <= 3; ++a)
			for (int t = 0; t <= 3; ++t) {
				float hp = def[t]._Data._HP;
				Hit(att[a], def[t], 40);
				// Elements form a cycle 1→2→3→1: Fire(1) on Earth(2) gives t == 1%3+1, so 60;
				// Fire(1) on Water(3) gives a == 3%3+1, so 24; element 0 on either side gives 40.
				int want = a == 0 || t == 0 ? 40 : t == a % 3 + 1 ? 60 : a == t % 3 + 1 ? 24 : 40;
				// The loss is measured against HP read just before this hit, so earlier hits on
				// the same defender do not count.
				Assert.Equal(want, (int)(hp - def[t]._Data._HP));
			}
	}

	[Fact]
	public void HeroRevivesTenSecondsAfterEachDeath()
	{
		using var run = new Rules(typeof(DeckPlayer), typeof(DeckAI));
		BaseAction hero = Unit(Deck<DeckPlayer>(DEFINE.eAlliance.LEFT), 17001000, 0, true);
		BaseAction foe = Unit(Deck<DeckAI>(DEFINE.eAlliance.RIGHT), 100, 3000);
		GameManager.ChangeGameState(GameManager.eGameState.INPLAY);
		// Two deaths check that each revival waits the same 10 seconds.
		foreach (float wait in new[] { 10f, 10f }) {
			Hit(foe, hero, hero._Data._MaxHP);
			Assert.Equal(wait, Assert.IsType<State_Dead>(hero._StateMachine._CurrentState)._RevivalTime.settime);
			float start = Time.time;
			Assert.True(EngineLoop.RunUntil(() => !hero._StateMachine.IsState(State_Dead._Name), 1000));
			// Compared to one decimal place, since the wait ends on a frame boundary.
			Assert.Equal(wait, Time.time - start, 1);
			Assert.Equal(hero._Data._MaxHP, hero._Data._HP);
		}
	}

	[Fact]
	public void ArenaKillsScoreAsMonstersInEnemyWavesAndAsBossesInBossWavesAndAClearedWaveItsTimeLeft()
	{
		Arena.Start(0);	// no wave skipped: the first NextWave plays rank 1
		using var run = new Rules(typeof(DeckAI), typeof(ArenaWaveManager));
		Deck<DeckAI>(DEFINE.eAlliance.RIGHT);
		ArenaWaveManager waves = Find<ArenaWaveManager>();
		GameManager.ChangeGameState(GameManager.eGameState.INPLAY);
		// ArenaWaveManagerTable: rank 1 an Enemy wave (type 0) of goblins worth 10, rank 2 a boss wave (type 1) of a troll king worth 500
		foreach (var (rank, monster, boss) in new[] { (1, 10, 0), (2, 10, 500) }) {
			// Read before NextWave: for rank 1 the bonus is 0; for rank 2 it is the time left in
			// rank 1 times 1.
			int bonus = (int)(ArenaWaveManager._LimitTime.remain * (rank - 1));	// the cleared rank's time left, times that rank
			waves.NextWave();
			Assert.Equal(bonus, ArenaWaveManager._Score_Time);
			Assert.Equal(rank, ArenaWaveManager._Rank);
			BaseAction unit = null;
			Assert.True(EngineLoop.RunUntil(() => (unit = BaseAction._TARGET_LIST.Find(u => u._Data._Alliance == DEFINE.eAlliance.RIGHT)) != null, 300));
			Hit(null, unit, unit._Data._MaxHP);
			// The monster score stays at 10 after the boss wave, and the boss kill count is 0 for
			// rank 1 and 1 for rank 2.
			Assert.Equal((monster, boss, 1, rank - 1), (ArenaWaveManager._Score_Monster, ArenaWaveManager._Score_Boss,
				ArenaWaveManager._KillCountMosnter, ArenaWaveManager._KillCountBoss));
		}
	}
}
