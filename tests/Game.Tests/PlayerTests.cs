using StubPlayer;
using StubServer;
using UnityEngine;
using Xunit;

public class PlayerTests
{
	[Fact]
	public void PlayerRunsFromSceneZeroThroughLoginAndPatchIntoTheTown()
	{
		TestGame.Reset();
		using (GameServer server = Program.StartServer(TestGame.Root)) {
			Assert.True(Program.Run(3000, 0), "stopped in scene " + Application.loadedLevel + ", loading screen " + UILoading._LoadingState);
			Assert.NotEmpty(TableManager._CARD.m_Data);
			Assert.NotEmpty(WebCardData._Datas);
			Assert.True(M2Web_User._Level >= 1);
		}
	}
}
