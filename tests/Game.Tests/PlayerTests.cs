using System;
using System.IO;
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
				Script.Run(new StringReader("# prologue and tutorial\n\n" + string.Join("\n", TestGame.NewMember)
					+ "\nshow WebCardData._Datas.Count\nshow ScreenTown.btnShop\nshow ScreenTown.btnNothing\nhop\n"));
			}
			finally { Console.SetOut(console); }
			string[] lines = log.ToString().Split(Environment.NewLine);
			Assert.Contains(lines, l => l.EndsWith(": scene 4 Tutorial"));
			Assert.Contains("[server] Card/DefaultFirstCard.php", lines);
			Assert.True(Program.InTown());
			Assert.Equal(TutorialManager._Data.m_StartHeroCardID, WebCardData._HeroCard._TableIndex.ToString());
			Assert.Contains("[show] WebCardData._Datas.Count = 1", lines);
			Assert.Contains("[show] ScreenTown.btnShop = \"\" (up, disabled)", lines);	// the town's tutorial opens the start button only
			Assert.Contains("[script] ScreenTown (ScreenTown) has no member 'btnNothing'", lines);
			Assert.Contains(lines, l => l.StartsWith("[script] no such command"));
			Assert.DoesNotContain(lines, l => l.StartsWith("> #") || l == "> ");
		}
	}
}
