// Stand-in for the game's server (the host behind ApiBroker.RELEASE_SERVER_HOST): an HttpListener on
// 127.0.0.1 that answers each path the game's brokers call with the envelope ApiBroker.GetJSON reads,
// and an api_return of the shape each broker parses, computed from a small in-memory state seeded from
// seed.json. The client posts form fields (WWWForm) with the headers app_id_1..4; app_id_1 is the
// device id encrypted as CryptographicProtection.EncryptText does it with ApiBroker.secretKey1, and
// app_id_2 starts with base64(SHA1(secretString + device id)). The answer itself is plain JSON.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Threading.Tasks;

namespace GameServer
{
	/// <summary>One request: its path, form fields, the decrypted "json" field, and the caller.</summary>
	public sealed class Request
	{
		public string Path, Device;
		public JsonObject User;
		public JsonObject Body;
		public readonly Dictionary<string, string> Form = new Dictionary<string, string>();

		public string Opt(string key)
		{
			string v;
			if (Form.TryGetValue(key, out v)) return v;
			return Body == null || Body[key] == null ? null : Body[key].ToString();
		}

		public string Str(string key)
		{
			string v = Opt(key);
			if (string.IsNullOrEmpty(v)) throw new ApiError(Server.ErrBadInput, "パラメータ " + key + " がありません。");
			return v;
		}

		public long Int(string key)
		{
			long n;
			if (!long.TryParse(Str(key), out n)) throw new ApiError(Server.ErrBadInput, "パラメータ " + key + " が数値ではありません。");
			return n;
		}

		public long Id { get { return J.L(User, "user_id"); } }
	}

	public partial class Server : IDisposable
	{
		public const long Success = 10000;
		// Codes the game's own files name (ApiException, the brokers' error branches).
		public const long ErrNoUser = 20106, ErrDeviceChanged = 20108, ErrBaseCard = 40222, ErrMaxLevel = 40230,
			ErrCostOver = 40507, ErrStaminaMax = 40801, ErrSlotMax = 40802, ErrName = 50101, ErrNameChars = 50301;
		// Codes of this stand-in's own, for errors the game's files give no number for.
		public const long ErrAuth = 20101, ErrRegistered = 20107, ErrInvite = 20201, ErrShort = 40301,
			ErrStamina = 40601, ErrSerial = 70101, ErrBadInput = 90400, ErrUnknownPath = 90404;

		static readonly JsonSerializerOptions Output = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

		readonly State state;
		readonly Dictionary<string, Func<Request, JsonNode>> routes = new Dictionary<string, Func<Request, JsonNode>>();
		readonly HashSet<string> anonymous = new HashSet<string>();
		readonly Random random = new Random();
		HttpListener listener;

		public Server() : this(Path.Combine(AppContext.BaseDirectory, "seed.json")) { }

		public Server(string seedPath)
		{
			state = new State(seedPath);
			RegisterAccount();
			RegisterCards();
			RegisterSocial();
			RegisterStage();
			RegisterEvents();
		}

		public int Port { get; private set; }
		public string Url { get { return "http://127.0.0.1:" + Port; } }
		/// <summary>The state, for a test that wants to look at or set up the data.</summary>
		public State State { get { return state; } }

		/// <summary>Listens on 127.0.0.1:port; 0 takes a free port.</summary>
		public void Start(int port)
		{
			for (int attempt = 0; ; attempt++)
			{
				int p = port != 0 ? port : FreePort();
				var l = new HttpListener();
				l.Prefixes.Add("http://127.0.0.1:" + p + "/");
				try
				{
					l.Start();
				}
				catch (HttpListenerException) when (port == 0 && attempt < 5)
				{
					l.Close();
					continue;
				}
				listener = l;
				Port = p;
				break;
			}
			Task.Run(Loop);
		}

		public void Stop()
		{
			if (listener == null) return;
			listener.Close();
			listener = null;
		}

		public void Dispose() { Stop(); }

		static int FreePort()
		{
			var t = new TcpListener(IPAddress.Loopback, 0);
			t.Start();
			int p = ((IPEndPoint)t.LocalEndpoint).Port;
			t.Stop();
			return p;
		}

		async Task Loop()
		{
			HttpListener l = listener;
			while (l.IsListening)
			{
				HttpListenerContext ctx;
				try
				{
					ctx = await l.GetContextAsync().ConfigureAwait(false);
				}
				catch (Exception)
				{
					return;
				}
				_ = Task.Run(() => Handle(ctx));
			}
		}

		void Handle(HttpListenerContext ctx)
		{
			var q = new Request();
			JsonObject answer;
			try
			{
				answer = Answer(ctx.Request, q);
			}
			catch (Exception e)
			{
				lock (state) answer = Envelope(q, e as ApiError ?? Bad(e.Message), null);
			}
			// Always 200: the game reads any HTTP error as "no connection" and retries for ever.
			byte[] bytes = Encoding.UTF8.GetBytes(answer.ToJsonString(Output));
			try
			{
				ctx.Response.ContentType = "application/json; charset=utf-8";
				ctx.Response.ContentLength64 = bytes.Length;
				ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
				ctx.Response.Close();
			}
			catch (Exception)
			{
			}
		}

		JsonObject Answer(HttpListenerRequest http, Request q)
		{
			q.Path = http.Url.AbsolutePath.Trim('/');
			string body;
			using (var r = new StreamReader(http.InputStream, Encoding.UTF8)) body = r.ReadToEnd();
			// GetJSON posts a single zero byte when it has no fields.
			foreach (string pair in body.Trim('\0').Split('&'))
			{
				if (pair.Length == 0) continue;
				int eq = pair.IndexOf('=');
				string k = Unescape(eq < 0 ? pair : pair.Substring(0, eq)), v = eq < 0 ? "" : Unescape(pair.Substring(eq + 1));
				q.Form[k] = v;
			}
			lock (state)
			{
				Identify(q, http.Headers["app_id_1"], http.Headers["app_id_2"]);
				q.User = state.UserByDevice(q.Device);
				Func<Request, JsonNode> handler;
				if (!routes.TryGetValue(q.Path, out handler)) throw new ApiError(ErrUnknownPath, "不明なAPIです: " + q.Path);
				if (q.User == null && !anonymous.Contains(q.Path))
				{
					if (state.Changed(q.Device)) throw new ApiError(ErrDeviceChanged, "この端末は機種変更手続済みです。");
					throw new ApiError(ErrNoUser, "ユーザーIDが見つかりませんでした。");
				}
				if (q.User != null) state.Recover(q.User);
				// Fields sent as DES "iv" + "json" (ApiBroker.encryptSendData, the stage result).
				if (q.Form.ContainsKey("json") && q.Form.ContainsKey("iv"))
				{
					string text = Decrypt(Convert.FromBase64String(q.Form["json"]), Convert.FromBase64String(q.Form["iv"]));
					q.Body = JsonNode.Parse(text).AsObject();
				}
				return Envelope(q, null, handler(q));
			}
		}

		static string Unescape(string s) { return Uri.UnescapeDataString(s.Replace('+', ' ')); }

		/// <summary>Reads the device id from app_id_1 and checks the hash that leads app_id_2.</summary>
		void Identify(Request q, string appId1, string appId2)
		{
			try
			{
				string[] parts = appId1.Split(',');
				q.Device = Decrypt(Convert.FromBase64String(parts[0]), Convert.FromBase64String(parts[1]));
			}
			catch (Exception)
			{
				throw new ApiError(ErrAuth, "app_id_1 が読めません。");
			}
			string[] id2 = (appId2 ?? "").Split(',');
			byte[] hash = SHA1.HashData(Encoding.UTF8.GetBytes(state.S("secret_string") + q.Device));
			if (id2[0] != Convert.ToBase64String(hash)) throw new ApiError(ErrAuth, "app_id_2 が端末と合いません。");
		}

		/// <summary>DES-CBC with the client's key; strips the PKCS7 padding or the zero padding the
		/// client uses (BtlManager pads the stage result with zeros).</summary>
		string Decrypt(byte[] cipher, byte[] iv)
		{
			using (DES des = DES.Create())
			{
				des.Key = Encoding.UTF8.GetBytes(state.S("secret_key_1"));
				des.IV = iv;
				des.Padding = PaddingMode.None;
				byte[] plain;
				using (ICryptoTransform t = des.CreateDecryptor()) plain = t.TransformFinalBlock(cipher, 0, cipher.Length);
				int n = plain.Length, pad = n > 0 ? plain[n - 1] : 0;
				if (pad >= 1 && pad <= 8 && pad <= n && Array.TrueForAll(plain[(n - pad)..], b => b == pad)) n -= pad;
				while (n > 0 && plain[n - 1] == 0) n--;
				return Encoding.UTF8.GetString(plain, 0, n);
			}
		}

		/// <summary>The fields GetJSON reads, with their types: error_code a number, the stamina and
		/// version fields strings (the seed's latest and required app versions), retry 0 unless asked
		/// (no retry: the broker's error path runs).</summary>
		JsonObject Envelope(Request q, ApiError error, JsonNode apiReturn)
		{
			JsonObject u = q.User;
			return J.O(
				"user_id", u == null ? "0" : J.S(u, "user_id"),
				"server_datetime", J.Now,
				"error_code", error == null ? Success : error.Code,
				"error_message", error == null ? "" : error.Message,
				"retry", error == null ? 0 : error.Retry,
				"latest_version", state.S("latest_version"),
				"request_version", state.S("required_version"),
				"current_stamina", u == null ? "" : J.S(u, "stamina"),
				"last_stamina_recover", u == null ? "" : J.S(u, "date_recovery"),
				"api_return", apiReturn);
		}

		void R(string path, Func<Request, JsonNode> handler) { routes[path] = handler; }

		/// <summary>A path answered without a registered device (registration, version).</summary>
		void A(string path, Func<Request, JsonNode> handler)
		{
			routes[path] = handler;
			anonymous.Add(path);
		}

		static ApiError Bad(string message) { return new ApiError(ErrBadInput, message); }
	}
}
