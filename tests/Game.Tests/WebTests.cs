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
		readonly HttpListener m_Http = new HttpListener();

		public Server(Func<string, Dictionary<string, object>, string> reply)
		{
			TestGame.Reset();
			var probe = new TcpListener(IPAddress.Loopback, 0);
			probe.Start();
			M2Web.PHP_URL_CONFIG_INFO = "http://127.0.0.1:" + ((IPEndPoint)probe.LocalEndpoint).Port + "/Game/";
			probe.Stop();
			m_Http.Prefixes.Add(M2Web.PHP_URL_CONFIG_INFO);
			m_Http.Start();
			Task.Run(() => {
				while (true) {
					HttpListenerContext c;
					try { c = m_Http.GetContext(); } catch { return; }
					var req = MiniJSON.Json.Deserialize(new StreamReader(c.Request.InputStream).ReadToEnd()) as Dictionary<string, object>;
					byte[] b = Encoding.UTF8.GetBytes(reply(c.Request.Url.AbsolutePath.Substring(6), req));
					c.Response.OutputStream.Write(b, 0, b.Length);
					c.Response.Close();
				}
			});
		}

		public void Dispose()
		{
			m_Http.Close();
			M2Web.PHP_URL_CONFIG_INFO = null;
		}
	}

	[Fact]
	public void RepliesFillCardAndUserCaches()
	{
		M2Web._MemberNo = 7;
		M2Web_User._Coin = 0;
		long coin = 0;
		Action<long> onCoin = v => coin = v;
		M2Web_User._EventChangedCoin += onCoin;
		using (new Server((page, req) => {
			long m = (long)req["MemberNo"];
			if (page == "Card/UserCard.php")
				return "{\"ReturnCode\":1,\"MultiplePower\":2,\"CardList\":[{\"GetNum\":" + (m * 10 + 1) + ",\"CardIndex\":101,\"DeckOrder\":1,\"CardExp\":5},"
					+ "{\"GetNum\":" + (m * 10 + 2) + ",\"CardIndex\":102,\"DeckOrder\":2,\"CardExp\":0}]}";
			return "{\"ReturnCode\":1,\"Level\":3,\"Exp\":40,\"Coin\":" + m * 100 + ",\"Kina\":5,\"Ticket\":1,\"KakaoFriendPoint\":200,\"FreePoint\":1,"
				+ "\"Bp_Max\":30,\"Bp_MaxTime\":650,\"BPAutoChargeTime\":300,\"Potion_HP\":2,\"Potion_SP\":0,\"Potion_CoolTime\":0,\"Potion_BpMax\":1,\"BlessTime\":60,\"RuneInvenMax\":40}";
		})) {
			M2Web.SendData(new M2Web_Card.WebUserCard());
			M2Web.SendData(new M2Web_User.WebUserInfo());
			Assert.True(EngineLoop.RunUntil(() => coin != 0, 600));
		}
		M2Web_User._EventChangedCoin -= onCoin;
		Assert.Equal(2, WebCardData._Count);
		Assert.Equal(WebCardData.eLocation.HERO, WebCardData._Datas[71]._Location);
		Assert.Equal(102, WebCardData._Datas[72]._TableIndex);
		Assert.Equal(700, coin);
		Assert.Equal(3, M2Web_User._Level);
		Assert.Equal(27, M2Web_User._BP);		// 650 s to full at 300 s a point: 3 short of 30
		Assert.Equal(40, M2Web_User._RuneInvenMax);
		Assert.True(M2Web_User._FreePoint);
		Assert.Equal(2, M2Web_User.GetPotionCount(M2Web_Item.eItemType.POTION_HP));
	}

	[Fact]
	public void ErrorCodeTakesErrorPath()
	{
		FieldInfo unregistered = typeof(M2Web).GetField("m_bUnregisterUser", BindingFlags.NonPublic | BindingFlags.Static);
		bool recived = false;
		Action onCards = () => recived = true;
		M2Web_Card.WebUserCard._EventSuccess += onCards;
		try {
			using (new Server((page, req) => page == "Card/UserCard.php" ? "{\"ReturnCode\":20001,\"ReturnMsg\":\"No coin\"}" : "{\"ReturnCode\":10303}")) {
				M2Web.SendData(new M2Web_Card.WebUserCard());
				Assert.True(EngineLoop.RunUntil(() => UIMessageBox._IsSafeShow, 600));
				Assert.Equal("No coin", UIMessageBox.instance.txtMessage.Text);
				M2Web.SendData(new M2Web_User.WebUserInfo());
				Assert.True(EngineLoop.RunUntil(() => (bool)unregistered.GetValue(null), 600));
			}
			Assert.False(recived);
		} finally {
			unregistered.SetValue(null, false);
			M2Web_Card.WebUserCard._EventSuccess -= onCards;
		}
	}
}
