using System;
using System.IO;
using System.Linq;
using StubPlayer;
using StubServer;
using UnityEngine;
using Xunit;

public class PlayerTests
{
	// A new install is a new member: scene 0 to the prologue, its panels and the tutorial by a user's script, the town.
	[Fact]
	public void NewMemberRunsFromSceneZeroThroughThePrologueAndTutorialIntoTheTown()
	{
		using (GameServer server = TestGame.Player()) {
			Assert.True(Program.Run(3000, 0), "stopped in scene " + Application.loadedLevel + ", loading screen " + UILoading._LoadingState);
			Assert.Equal((int)SCENE.eScene.PROLOGUE, Application.loadedLevel);
			Assert.NotEmpty(TableManager._CARD.m_Data);
			Assert.Equal((0, 0), (WebCardData._Count, M2Web_Scenario._ClearStageIndex));

			TextWriter console = Console.Out;
			var log = new StringWriter();
			Console.SetOut(log);
			try {
				Script.Run(new StringReader("# prologue and tutorial\n\n" + string.Join("\n", TestGame.NewMember.Take(5)) + "\nshow UIWindowPause\n" + string.Join("\n", TestGame.NewMember.Skip(5))
					+ "\nshow WebCardData._Datas.Count\nshow ScreenTown.btnShop\nshow ScreenTown.btnNothing\nhop\n"));
			}
			finally { Console.SetOut(console); }
			string[] lines = log.ToString().Split(Environment.NewLine);
			Assert.Contains(lines, l => l.EndsWith(": scene 4 Tutorial"));
			Assert.Contains("[server] Card/DefaultFirstCard.php", lines);
			Assert.True(Program.InTown());
			Assert.Equal(TutorialManager._Data.m_StartHeroCardID, WebCardData._HeroCard._TableIndex.ToString());
			Assert.Contains("[show] UIWindowPause = (not up)", lines);	// the tutorial's pause window waits hidden
			Assert.Contains("[show] WebCardData._Datas.Count = 1", lines);
			Assert.Contains("[show] ScreenTown.btnShop = \"\" (up, disabled)", lines);	// the town's tutorial opens the start button only
			Assert.Contains("[script] ScreenTown (ScreenTown) has no member 'btnNothing'", lines);
			Assert.Contains(lines, l => l.StartsWith("[script] no such command"));
			Assert.DoesNotContain(lines, l => l.StartsWith("> #") || l == "> ");
		}
	}

	// The phone keeps its preferences in a file: the BGM volume the option's slider sets and the login ID outlast a quit by
	// the back key, so the next launch is the same member, straight into the town with its setting and its cards met.
	[Fact]
	public void TheNextLaunchWithTheKeptPreferencesIsTheSameMemberWithItsSettings()
	{
		string prefs = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".prefs");
		using (GameServer server = TestGame.Player()) {
			try {
				PlayerPrefs.File = prefs;
				TestGame.IntoTown();
				long member = M2Web._MemberNo;
				foreach (string l in new[] { "tap UIGlobalInfo.btnReturn", "tap UIPopupMainMenu.btnMenu[10]", "slide UIPopupOption.barBGM 0.3",
					"tap UIPopupOption.btnReturn", "tap UIPopupMainMenu.btnReturn", "key Escape", "tap UIMessagePopup.btnYes", "wait 600" }) Script.Do(l);
				Assert.True(EngineLoop.QuitRequested);

				TestGame.Reset();	// a new launch
				PlayerPrefs.File = prefs;
				Assert.True(Program.Run(3000, 0));
				Assert.True(Program.InTown());
				Assert.Equal(member, M2Web._MemberNo);
				foreach (string l in new[] { "tap UIGlobalInfo.btnReturn", "tap UIPopupMainMenu.btnMenu[10]" }) Script.Do(l);
				Assert.Equal(0.3f, UIPopupOption.instance.barBGM.Value);
				int grade = TableManager._CARD.GetRow(WebCardData._HeroCard._TableIndex).m_Rare / 1000;
				foreach (string l in new[] { "tap UIPopupOption.btnReturn", "tap UIPopupMainMenu.btnMenu[5]", "tap UIPopupAlbum.btnTab[" + grade + "]" }) Script.Do(l);
				Assert.StartsWith("1/", UIPopupAlbum.instance.txtCount.Text);	// the tutorial's hero, met
			}
			finally { File.Delete(prefs); }
		}
	}
}
