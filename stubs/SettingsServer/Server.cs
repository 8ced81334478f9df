// Stand-in for the game's settings server: answers the callhome request with the settings file,
// signed as the game checks it, and serves the other files of its folder (cross-promotion list, images).
// It takes proxy-style requests too (absolute target URL), so HTTP_PROXY can point any host at it.
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Hosting.Server;
using Microsoft.AspNetCore.Hosting.Server.Features;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;

namespace SettingsServer
{
	public class Server
	{
		public const string CallhomePath = "/game2/android-callhome.php";
		public const string SettingsFile = "settings.json";
		// The signing key is this text followed by the posted device id.
		private const string HmacSecret = "LIVE_SETTINGS_HMAC_SECRET";

		private readonly WebApplication _app;

		public int Port { get; private set; }
		public string Root { get; private set; }

		public static string DefaultRoot
		{
			get { return Path.Combine(AppContext.BaseDirectory, "Data"); }
		}

		private Server(WebApplication pApp, string pRoot)
		{
			_app = pApp;
			Root = pRoot;
		}

		/// <summary>Listens on 127.0.0.1:pPort (0 picks a free port) serving pRoot (null: the shipped data folder).</summary>
		public static Server Start(int pPort, string pRoot)
		{
			string root = Path.GetFullPath(pRoot ?? DefaultRoot);
			WebApplicationBuilder builder = WebApplication.CreateEmptyBuilder(new WebApplicationOptions());
			builder.WebHost.UseKestrelCore();
			builder.WebHost.ConfigureKestrel(delegate(Microsoft.AspNetCore.Server.Kestrel.Core.KestrelServerOptions pOptions)
			{
				pOptions.Listen(IPAddress.Loopback, pPort);
			});
			// No console lifetime: signals stay with the process (or the test runner) that owns us.
			builder.Services.AddSingleton<IHostLifetime, NoLifetime>();
			WebApplication app = builder.Build();
			Server server = new Server(app, root);
			app.Run(server.Handle);
			app.StartAsync().GetAwaiter().GetResult();
			string address = app.Services.GetRequiredService<IServer>().Features.Get<IServerAddressesFeature>().Addresses.First();
			server.Port = new Uri(address).Port;
			return server;
		}

		public void Stop()
		{
			_app.StopAsync().GetAwaiter().GetResult();
			_app.DisposeAsync().AsTask().GetAwaiter().GetResult();
		}

		/// <summary>The signature the game expects: HMAC-SHA1 of the base64 text keyed with secret + device id, lower-case hex.</summary>
		public static string Sign(string pBase64, string pDeviceId)
		{
			byte[] key = Encoding.UTF8.GetBytes(HmacSecret + pDeviceId);
			return Convert.ToHexStringLower(HMACSHA1.HashData(key, Encoding.UTF8.GetBytes(pBase64)));
		}

		private async Task Handle(HttpContext pContext)
		{
			HttpRequest request = pContext.Request;
			string path = request.Path.Value ?? "/";
			if (path == CallhomePath && HttpMethods.IsPost(request.Method))
			{
				await AnswerCallhome(pContext);
				return;
			}
			string file = ResolveFile(path);
			if (file == null || !(HttpMethods.IsGet(request.Method) || HttpMethods.IsHead(request.Method)))
			{
				pContext.Response.StatusCode = StatusCodes.Status404NotFound;
				return;
			}
			pContext.Response.ContentType = ContentType(file);
			pContext.Response.ContentLength = new FileInfo(file).Length;
			if (HttpMethods.IsGet(request.Method))
				await pContext.Response.SendFileAsync(file);
		}

		private async Task AnswerCallhome(HttpContext pContext)
		{
			string settings = Path.Combine(Root, SettingsFile);
			if (!File.Exists(settings))
			{
				pContext.Response.StatusCode = StatusCodes.Status404NotFound;
				return;
			}
			string deviceId = "";
			if (pContext.Request.HasFormContentType)
			{
				IFormCollection form = await pContext.Request.ReadFormAsync();
				deviceId = form["abid"].ToString();
			}
			string base64 = Convert.ToBase64String(await File.ReadAllBytesAsync(settings));
			pContext.Response.ContentType = "text/plain; charset=utf-8";
			await pContext.Response.WriteAsync(Sign(base64, deviceId) + ":" + base64);
		}

		// The file under Root for a request path, or null when there is none (or the path leaves Root).
		private string ResolveFile(string pPath)
		{
			string relative = Uri.UnescapeDataString(pPath).TrimStart('/');
			if (relative.Length == 0)
				return null;
			string full = Path.GetFullPath(Path.Combine(Root, relative));
			if (!full.StartsWith(Root.TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar, StringComparison.Ordinal))
				return null;
			return File.Exists(full) ? full : null;
		}

		private static string ContentType(string pFile)
		{
			switch (Path.GetExtension(pFile).ToLowerInvariant())
			{
			case ".json": return "application/json";
			case ".png": return "image/png";
			case ".jpg": return "image/jpeg";
			case ".txt": return "text/plain";
			case ".html": return "text/html";
			default: return "application/octet-stream";
			}
		}

		private class NoLifetime : IHostLifetime
		{
			public Task WaitForStartAsync(CancellationToken pToken)
			{
				return Task.CompletedTask;
			}

			public Task StopAsync(CancellationToken pToken)
			{
				return Task.CompletedTask;
			}
		}
	}
}
