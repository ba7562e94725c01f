/*
 * Runs the game's string lookup and its quit sequence in test frames. The first test loads two CSV
 * tables into TableManager and checks which table each key resolves from under two locales. The
 * second checks that quitting first shows the farewell scene.
 */
using UnityEngine;
using Xunit;

// The game's own code run in frames through the engine stand-in.
public class EngineTests
{
	[Fact]
	public void StringsComeFromTheGeneralTableThenTheCardTableThenTheKey()
	{
		TestGame.Reset();
		TableManager tm = TableManager.instance;
		Assert.Same(tm, Object.FindObjectOfType(typeof(TableManager)));
		var strings = new StringTableList();
		// A "$$" in a cell comes back as a newline, as the first assert shows, and rows may end in
		// "\n" or "\r\n".
		tm.LoadTableFromText("Name,Def,Kor,Jp,En\nTXT_A,first$$line,k,j,e\r\nTXT_B,b,k,jb,e\n", strings);
		var cards = new StringCardTableList();
		tm.LoadTableFromText("Name,Def,Kor,Jp,En,Taiwan\nTXT_A,card a,k,j,e,t\nCARD_C,card c,k,jc,e,t\n", cards);
		// Both properties are set by reflection, and the M2String lookups below read these two
		// tables.
		typeof(TableManager).GetProperty("m_StringTable").SetValue(tm, strings);
		typeof(TableManager).GetProperty("m_StringCardTable").SetValue(tm, cards);

		M2String.SetLocal(M2String.eLocalize.DEFAULT);
		Assert.Equal("first\nline", M2String.To("TXT_A"));
		Assert.Equal("card c", M2String.To("CARD_C"));
		// A key found in neither table is returned unchanged.
		Assert.Equal("TXT_NONE", M2String.To("TXT_NONE"));
		M2String.SetLocal(M2String.eLocalize.JPN);
		Assert.Equal("jb", M2String.To("TXT_B"));
	}

	[Fact]
	public void QuitShowsTheFarewellSceneForItsTimeoutBeforeQuitting()
	{
		TestGame.Reset();
		StubPlayer.Scenes.Register();
		Application.LoadLevel(0);
		EngineLoop.Frame();
		Application.Quit();
		Assert.False(EngineLoop.QuitRequested);
		EngineLoop.Frames(30);
		Assert.Equal("finalsplash", Application.loadedLevelName);
		Assert.False(EngineLoop.QuitRequested);
		// The quit is only recorded after the farewell scene's timeout, so Time.time has passed
		// two seconds by then. The wait is capped at 60 frames.
		Assert.True(EngineLoop.RunUntil(() => EngineLoop.QuitRequested, 60));
		Assert.True(Time.time >= 2f);
	}
}
