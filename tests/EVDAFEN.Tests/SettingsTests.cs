/*
 * Starts the program with HTTP_PROXY pointed at a local port, so the start-up settings request
 * reaches a test endpoint: a settings server, a listener that answers once, or a closed port. The
 * tests check which settings and install rewards get applied. HTTP_PROXY is restored in finally
 * blocks because it is shared by the whole process.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using UnityEngine;
using Xunit;

namespace EVDAFEN.Tests
{
	public class SettingsTests : World
	{
		// Starts as the program does, with the game's fixed settings address pointed at pProxyPort.
		private static void StartProgramThrough(int pProxyPort)
		{
			string proxy = Environment.GetEnvironmentVariable("HTTP_PROXY");
			// The previous value is put back afterwards even if start-up throws, since environment
			// variables apply to the whole process.
			Environment.SetEnvironmentVariable("HTTP_PROXY", "http://127.0.0.1:" + pProxyPort);
			try
			{
				UnityPlayer.Levels.RegisterAll();
				Host.LoadLevel("StartScreen");
				Host.Run(3f);
			}
			finally
			{
				Environment.SetEnvironmentVariable("HTTP_PROXY", proxy);
			}
			// The program must end in the "Start" menu state whatever the settings answer was.
			Assert.Equal("Start", GameObject.Find("MenuStateCollection").GetComponent<MenuStateCollection>().ActiveState.name);
		}

		[Fact]
		public void TheFirstStartAppliesTheSignedSettingsAndGivesTheInstallRewardOnce()
		{
			// Port 0 lets the system choose a free port, which is read back as server.Port.
			SettingsServer.Server server = SettingsServer.Server.Start(0, null);
			try
			{
				StartProgramThrough(server.Port);
				Assert.Equal(500, Profile.CoinBalance);
				Assert.True(Profile.ClothingInventory.HasHat("Cap"));
				Assert.Equal(1, Profile.BoosterInventory.GetCount("Kickback"));
				Assert.Equal(250, ScriptableDatabase<BoosterDatabase>.Instance.GetBooster("Kickback").GetCoinCost());
				Assert.True(LiveSettingsManager.Instance.ShowMoreGamesButton);

				Restart();
				// A second start after Restart must not give the install reward again, so the
				// balance stays 500.
				StartProgramThrough(server.Port);
				Assert.Equal(500, Profile.CoinBalance);
			}
			finally
			{
				server.Stop();
			}
		}

		[Fact]
		public void ASettingsResponseWithAWrongSignatureIsIgnored()
		{
			TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
			listener.Start();
			// The one request gets a body with the wrong signature prefix. If it were applied, its
			// JSON would turn on the more-games button and give 999 coins.
			Task answering = Task.Run(() => AnswerOnce(listener, "0123abcd:" + Convert.ToBase64String(Encoding.UTF8.GetBytes(
				"{\"moregames\":true,\"install_reward\":{\"coins\":999}}"))));
			try
			{
				StartProgramThrough(((IPEndPoint)listener.LocalEndpoint).Port);
				// Waiting for the answer shows that the request arrived, so the zero balance comes
				// from rejecting the response.
				Assert.True(answering.Wait(5000));
				Assert.Equal(0, Profile.CoinBalance);
				Assert.False(LiveSettingsManager.Instance.ShowMoreGamesButton);
			}
			finally
			{
				listener.Stop();
			}
		}

		[Fact]
		public void APreloadWhoseSettingsRequestFailsStillCallsBack()
		{
			TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
			listener.Start();
			// The listener is bound only to learn a free port and is stopped at once, so the
			// request sent through that port can't connect.
			int port = ((IPEndPoint)listener.LocalEndpoint).Port;
			listener.Stop();
			string proxy = Environment.GetEnvironmentVariable("HTTP_PROXY");
			Environment.SetEnvironmentVariable("HTTP_PROXY", "http://127.0.0.1:" + port);
			bool loaded = false;
			try
			{
				LiveSettingsManager.Instance.Preload(() => loaded = true);
				Host.Run(3f);
			}
			finally
			{
				Environment.SetEnvironmentVariable("HTTP_PROXY", proxy);
			}
			// The Preload callback must still run within 3 s, even though the request failed.
			Assert.True(loaded);
		}

		private static void AnswerOnce(TcpListener pListener, string pBody)
		{
			using (TcpClient client = pListener.AcceptTcpClient())
			{
				NetworkStream stream = client.GetStream();
				byte[] buffer = new byte[8192];
				// A single Read takes whatever part of the request has arrived, and its content is
				// not checked.
				stream.Read(buffer, 0, buffer.Length);
				byte[] body = Encoding.UTF8.GetBytes(pBody);
				// Content-Length and Connection: close tell the client where the body ends.
				byte[] head = Encoding.ASCII.GetBytes("HTTP/1.1 200 OK\r\nContent-Length: " + body.Length + "\r\nConnection: close\r\n\r\n");
				stream.Write(head, 0, head.Length);
				stream.Write(body, 0, body.Length);
			}
		}
	}
}
