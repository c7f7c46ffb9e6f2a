// Stand-in for the Unity engine: WWW and WWWForm. A request is real HTTP through HttpClient;
// the setting SUGOROKU_SERVER (for example http://127.0.0.1:8080) replaces the scheme and host of
// every http(s) URL the game names, so no request goes to the game's own host. Without the
// setting an http(s) request fails with an error. file:// URLs read the local file.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
	public sealed class WWWForm
	{
		readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();

		public void AddField(string fieldName, string value) { fields.Add(new KeyValuePair<string, string>(fieldName, value ?? "")); }
		public void AddField(string fieldName, int i) { AddField(fieldName, i.ToString()); }

		public Dictionary<string, string> headers
		{
			get { return new Dictionary<string, string> { { "Content-Type", "application/x-www-form-urlencoded" } }; }
		}

		public byte[] data
		{
			get
			{
				var sb = new StringBuilder();
				foreach (var f in fields)
				{
					if (sb.Length > 0) sb.Append('&');
					sb.Append(Uri.EscapeDataString(f.Key)).Append('=').Append(Uri.EscapeDataString(f.Value));
				}
				return Encoding.UTF8.GetBytes(sb.ToString());
			}
		}
	}

	public sealed class WWW : IDisposable, IEngineWait
	{
		static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };

		readonly Task task;
		byte[] result;
		string failure;

		public WWW(string url) : this(url, null, (IDictionary)null) { }

		public WWW(string url, WWWForm form) : this(url, form.data, (IDictionary)form.headers) { }

		public WWW(string url, byte[] postData) : this(url, postData, (IDictionary)null) { }

		public WWW(string url, byte[] postData, Hashtable headers) : this(url, postData, (IDictionary)headers) { }

		public WWW(string url, byte[] postData, Dictionary<string, string> headers) : this(url, postData, (IDictionary)headers) { }

		WWW(string url, byte[] postData, IDictionary headers)
		{
			this.url = url;
			if (url.StartsWith("file://", StringComparison.OrdinalIgnoreCase))
			{
				string path = Uri.UnescapeDataString(url.Substring("file://".Length));
				if (File.Exists(path)) result = File.ReadAllBytes(path);
				else failure = "Couldn't open file " + path;
				task = Task.CompletedTask;
				return;
			}
			string target;
			try { target = Redirect(url); }
			catch (Exception e)
			{
				failure = e.Message;
				task = Task.CompletedTask;
				return;
			}
			task = Send(target, postData, headers);
		}

		/// <summary>The URL with its scheme and host replaced by the setting SUGOROKU_SERVER.</summary>
		static string Redirect(string url)
		{
			string server = Environment.GetEnvironmentVariable("SUGOROKU_SERVER");
			if (string.IsNullOrEmpty(server)) throw new InvalidOperationException("SUGOROKU_SERVER is not set: no request is sent to " + url);
			Uri u;
			if (!Uri.TryCreate(url, UriKind.Absolute, out u)) throw new InvalidOperationException("malformed URL " + url);
			return server.TrimEnd('/') + u.PathAndQuery;
		}

		async Task Send(string target, byte[] postData, IDictionary headers)
		{
			try
			{
				var request = new HttpRequestMessage(postData != null ? HttpMethod.Post : HttpMethod.Get, target);
				string contentType = "application/x-www-form-urlencoded";
				if (headers != null)
					foreach (DictionaryEntry h in headers)
					{
						string key = h.Key.ToString(), value = h.Value == null ? "" : h.Value.ToString();
						if (key.Equals("Content-Type", StringComparison.OrdinalIgnoreCase)) contentType = value;
						else request.Headers.TryAddWithoutValidation(key, value);
					}
				if (postData != null)
				{
					request.Content = new ByteArrayContent(postData);
					request.Content.Headers.TryAddWithoutValidation("Content-Type", contentType);
				}
				HttpResponseMessage response = await client.SendAsync(request).ConfigureAwait(false);
				result = await response.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
				if (!response.IsSuccessStatusCode) failure = (int)response.StatusCode + " " + response.ReasonPhrase;
			}
			catch (Exception e)
			{
				failure = e.Message;
			}
		}

		public string url { get; private set; }
		public bool isDone { get { return task.IsCompleted; } }
		/// <summary>
		/// Progress here jumps straight from 0 to 1 when the task completes. Unity reports
		/// fractions in between while the download runs.
		/// </summary>
		public float progress { get { return isDone ? 1f : 0f; } }
		public string error { get { return isDone ? failure : null; } }
		public byte[] bytes { get { return isDone && result != null ? result : new byte[0]; } }
		public string text { get { return Encoding.UTF8.GetString(bytes); } }

		public Texture2D texture
		{
			get
			{
				var t = new Texture2D(2, 2);
				t.LoadImage(bytes);
				return t;
			}
		}

		public AssetBundle assetBundle
		{
			get
			{
				if (!isDone || failure != null || result == null || result.Length == 0) return null;
				// The downloaded bytes are not parsed here. Any non-empty successful result gives
				// an empty bundle named after the URL, whereas Unity builds the bundle from the
				// downloaded data.
				return new AssetBundle { name = url };
			}
		}

		public void LoadImageIntoTexture(Texture2D tex) { tex.LoadImage(bytes); }

		public void Dispose() { }

		public static string EscapeURL(string s) { return Uri.EscapeDataString(s); }
		public static string UnEscapeURL(string s) { return Uri.UnescapeDataString(s); }
	}
}
