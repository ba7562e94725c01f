using System;
using System.IO;
using StubPlayer;
using StubServer;
using UnityEngine;
using Xunit;

public class PlayerTests
{
	[Fact]
	public void PlayerRunsFromSceneZeroIntoTheTownThenAUsersScript()
	{
		using (GameServer server = TestGame.Player()) {
			Assert.True(Program.Run(3000, 0), "stopped in scene " + Application.loadedLevel + ", loading screen " + UILoading._LoadingState);
			Assert.NotEmpty(TableManager._CARD.m_Data);
			Assert.True(M2Web_User._Level >= 1);
			int cards = WebCardData._Datas.Count;

			TextWriter console = Console.Out;
			var log = new StringWriter();
			Console.SetOut(log);
			try {
				Script.Run(new StringReader("# the shop's friend-point booster, once\n\ntap ScreenTown.btnShop\ntap ScreenBoosterShop.btnFriendBooster\n"
					+ "tap ScreenBoosterShop.btnFP1\nshow WebCardData._Datas.Count\nshow ScreenBoosterShop.btnFP1\nshow ScreenTown.btnNothing\nhop\n"));
			}
			finally { Console.SetOut(console); }
			string[] lines = log.ToString().Split(Environment.NewLine);
			Assert.Contains("[server] Order/UseFriendPoint.php", lines);
			Assert.Contains("[show] WebCardData._Datas.Count = " + (cards + 1) + "", lines);
			Assert.Contains("[show] ScreenBoosterShop.btnFP1 = \"" + ((ScreenBoosterShop)UnityEngine.Object.FindObjectOfType(typeof(ScreenBoosterShop))).btnFP1.Text + "\" (up, enabled)", lines);
			Assert.Contains("[script] ScreenTown (ScreenTown) has no member 'btnNothing'", lines);
			Assert.Contains(lines, l => l.StartsWith("[script] no such command"));
			Assert.DoesNotContain(lines, l => l.StartsWith("> #") || l == "> ");
		}
	}
}
