/*
 * Checks how M2Web handles a server's error code and a server that doesn't answer. It runs against
 * a bare HttpListener or a port where nothing listens, not the stub server. Every test resets the
 * game's static queues first, through TestGame.Reset or TestGame.Server.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading.Tasks;
using UnityEngine;
using Xunit;

public class WebTests
{
	// A game server on 127.0.0.1 answering each POST with reply(page, posted request).
	sealed class Server : IDisposable
	{
		/// <summary>
		/// Closed by Dispose, which also ends the answering loop.
		/// </summary>
		readonly HttpListener m_Http = new HttpListener();

		public Server(Func<string, Dictionary<string, object>, string> reply)
		{
			TestGame.Reset();
			// Unanswered gives a port that was free a moment ago, and the listener binds it, so
			// the game's base URL now points at this server.
			M2Web.PHP_URL_CONFIG_INFO = Unanswered();
			m_Http.Prefixes.Add(M2Web.PHP_URL_CONFIG_INFO);
			m_Http.Start();
			Task.Run(() => {
				while (true) {
					HttpListenerContext c;
					// GetContext throws once the listener is closed, and that ends the task.
					try { c = m_Http.GetContext(); } catch { return; }
					// If the body isn't a JSON object, req is null.
					var req = MiniJSON.Json.Deserialize(new StreamReader(c.Request.InputStream).ReadToEnd()) as Dictionary<string, object>;
					// Substring(6) drops the leading "/Game/", leaving a page such as
					// "Card/UserCard.php".
					byte[] b = Encoding.UTF8.GetBytes(reply(c.Request.Url.AbsolutePath.Substring(6), req));
					c.Response.OutputStream.Write(b, 0, b.Length);
					c.Response.Close();
				}
			});
		}

		public void Dispose() { m_Http.Close(); }
	}

	/// <summary>A game address on this machine where nothing listens.</summary>
	static string Unanswered()
	{
		// Port 0 lets the system pick a free loopback port. The listener is stopped at once, so
		// nothing answers there.
		var probe = new TcpListener(IPAddress.Loopback, 0);
		probe.Start();
		int port = ((IPEndPoint)probe.LocalEndpoint).Port;
		probe.Stop();
		return "http://127.0.0.1:" + port + "/Game/";
	}

	[Fact]
	public void ErrorCodeTakesErrorPath()
	{
		FieldInfo unregistered = typeof(M2Web).GetField("m_bUnregisterUser", BindingFlags.NonPublic | BindingFlags.Static);
		bool recived = false;
		Action onCards = () => recived = true;
		M2Web_Card.WebUserCard._EventSuccess += onCards;
		try {
			// UserCard gets an error code with a message the box must show. Every other page gets
			// 10303, which the test expects to raise the unregistered flag.
			using (new Server((page, req) => page == "Card/UserCard.php" ? "{\"ReturnCode\":20001,\"ReturnMsg\":\"No coin\"}" : "{\"ReturnCode\":10303}")) {
				M2Web.SendData(new M2Web_Card.WebUserCard());
				Assert.True(EngineLoop.RunUntil(() => UIMessageBox._IsSafeShow, 600));
				Assert.Equal("No coin", UIMessageBox.instance.txtMessage.Text);
				M2Web.SendData(new M2Web_User.WebUserInfo());
				Assert.True(EngineLoop.RunUntil(() => (bool)unregistered.GetValue(null), 600));
			}
			// The success event must not fire for a reply that carries an error code.
			Assert.False(recived);
		} finally {
			// Put back in finally, so a failed assertion doesn't leave the flag raised for later
			// tests.
			unregistered.SetValue(null, false);
			M2Web_Card.WebUserCard._EventSuccess -= onCards;
		}
	}

	/// <summary>
	/// Sends the request, waits for the reconnect popup and runs one more frame before returning it
	/// for a button's tap.
	/// </summary>
	static UIMessagePopup AsksToRetry(M2Web.IWebData req)
	{
		M2Web.SendData(req);
		Assert.True(EngineLoop.RunUntil(() => UIMessagePopup._IsSafeShow, 600));
		Assert.Equal(M2String.To("MSG_SERVER_RECONNECT"), UIMessagePopup.instance.txtMessage.Text);
		EngineLoop.Frame();
		return UIMessagePopup.instance;
	}

	// No answer: the game asks to try again; yes sends the same request again, no drops what waits and goes back to the title.
	[Fact]
	public void UnansweredRequestIsRetriedOrLeadsBackToTheTitle()
	{
		using StubServer.GameServer server = TestGame.Server();
		TestGame.LoadTables(server);
		TestGame.Login(930001);
		string live = M2Web.PHP_URL_CONFIG_INFO;
		// Coin is zeroed so that a later non-zero coin proves the retried reply was handled.
		M2Web_User._Coin = 0;
		M2Web.PHP_URL_CONFIG_INFO = Unanswered();
		UIMessagePopup p = AsksToRetry(new M2Web_User.WebUserInfo());
		// Restored before Yes, so the same request, sent again, reaches the live server.
		M2Web.PHP_URL_CONFIG_INFO = live;
		p.btnYes.Tap();
		Assert.True(EngineLoop.RunUntil(() => M2Web_User._Coin != 0, 600));

		EngineLoop.RegisterScene(1, "Title", new Type[0]);	// an empty title: its requests are not this test's
		try {
			M2Web.PHP_URL_CONFIG_INFO = Unanswered();
			p = AsksToRetry(new M2Web_User.WebUserInfo());
			p.btnNo.Tap();
			// Tapping no must load the title scene within three frames.
			Assert.True(EngineLoop.RunUntil(() => Application.loadedLevel == 1, 3));
			M2Web.PHP_URL_CONFIG_INFO = live;
			M2Web_User._Coin = 0;
			M2Web.SendData(new M2Web_User.WebUserInfo());	// the dropped request doesn't hold this one back
			Assert.True(EngineLoop.RunUntil(() => M2Web_User._Coin != 0, 600));
		} finally {
			// Restores the Player's scene registrations, which the empty title replaced.
			StubPlayer.Scenes.Register();
		}
	}
}
