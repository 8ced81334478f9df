// Part of the engine stand-in: a web request that runs in the background (HttpClient, or a file for file:// URLs).
using System;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
	public class WWW
	{
		// One client for every request while HTTP_PROXY stays the same; requests go through that proxy when it is set.
		private static HttpClient _client;
		private static string _clientProxy;

		private static HttpClient Client
		{
			get
			{
				lock (typeof(WWW))
				{
					string proxy = Environment.GetEnvironmentVariable("HTTP_PROXY");
					if (_client == null || proxy != _clientProxy)
					{
						_clientProxy = proxy;
						HttpClientHandler handler = new HttpClientHandler();
						handler.UseProxy = !string.IsNullOrEmpty(proxy);
						handler.Proxy = handler.UseProxy ? new WebProxy(proxy) : null;
						_client = new HttpClient(handler);
					}
					return _client;
				}
			}
		}

		private readonly Task _task;
		private volatile bool _done;
		private byte[] _bytes;
		private string _error;
		private AssetBundle _assetBundle;

		public WWW(string url) : this(url, null)
		{
		}

		public WWW(string url, WWWForm form)
		{
			_task = Task.Run(() => Run(url, form));
		}

		public bool isDone
		{
			get { return _done; }
		}

		public string error
		{
			get { return _done ? _error : null; }
		}

		public byte[] bytes
		{
			get { return _done ? _bytes : null; }
		}

		public string text
		{
			get { return _done && _bytes != null ? Encoding.UTF8.GetString(_bytes) : ""; }
		}

		public Texture2D texture
		{
			get { return MakeTexture(); }
		}

		public Texture2D textureNonReadable
		{
			// This gives the same readable texture as texture. In Unity, the pixels of this one
			// cannot be read back.
			get { return MakeTexture(); }
		}

		public AssetBundle assetBundle
		{
			get
			{
				// Any finished download without an error yields an empty AssetBundle here,
				// whatever its bytes. Unity builds the bundle from the downloaded data.
				if (_done && _error == null && _assetBundle == null)
					_assetBundle = new AssetBundle();
				return _assetBundle;
			}
		}

		// Blocks until the request is done or the time is up; true when done.
		internal bool WaitForCompletion(int pTimeoutMs)
		{
			_task.Wait(pTimeoutMs);
			return _done;
		}

		private Texture2D MakeTexture()
		{
			if (!_done)
				return null;
			Texture2D texture = new Texture2D(2, 2);
			if (_bytes != null && _bytes.Length > 0)
				texture.LoadImage(_bytes);
			return texture;
		}

		private async Task Run(string pUrl, WWWForm pForm)
		{
			try
			{
				if (pUrl.StartsWith("file://", StringComparison.OrdinalIgnoreCase))
				{
					_bytes = await File.ReadAllBytesAsync(new Uri(pUrl).LocalPath);
					return;
				}
				using (HttpResponseMessage response = pForm == null
					? await Client.GetAsync(pUrl)
					: await Client.PostAsync(pUrl, new FormUrlEncodedContent(pForm.Fields)))
				{
					_bytes = await response.Content.ReadAsByteArrayAsync();
					if (!response.IsSuccessStatusCode)
						_error = (int)response.StatusCode + " " + response.ReasonPhrase;
				}
			}
			catch (Exception e)
			{
				_error = e.Message;
			}
			finally
			{
				_done = true;
			}
		}
	}
}
