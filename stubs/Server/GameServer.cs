// Stands in for the game's server: a small HTTP server on 127.0.0.1 answering the scripts' actions from memory.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using System.Threading;

namespace GameServerStandIn
{
	public class GameServer
	{
		// The salt and offset the clients sign their queries with
		public const string hashSalt = "YOUR_HASH_SALT";
		public const int hashOffset = 13;

		// The fields each action must carry
		static readonly Dictionary<string, string[]> required = new Dictionary<string, string[]>
		{
			{ "get_time", new[] { "udid", "ugdid", "rand", "hash" } },
			{ "check_currency2", new[] { "udid", "ugdid", "rand", "hash" } },
			{ "accept_currency2", new[] { "udid", "ugdid", "transaction_ids", "coins_delta", "add_revert", "rand", "hash" } },
			{ "post_score", new[] { "id", "score", "udid", "ugdid", "hash" } },
			{ "install", new[] { "udid", "ugdid", "rand", "hash" } },
			{ "visit", new[] { "udid", "ugdid", "daily", "rand", "hash" } },
			{ "init", new[] { "udid", "ugdid", "pn_token", "gcm_token", "rand", "hash" } },
			{ "validate_iap", new[] { "signedData", "signature", "udid", "ugdid", "rand", "hash" } },
			{ "get_config", new[] { "name", "version", "udid", "ugdid", "rand", "hash" } },
		};

		// Every request received, in order: its query fields by name
		public readonly List<Dictionary<string, string>> log = new List<Dictionary<string, string>>();
		// Best score posted per user id
		public readonly Dictionary<string, int> scores = new Dictionary<string, int>();
		// The live config table (JSON text) and its version, as get_config answers them
		public string config;
		public int configVersion = 1;

		readonly List<Reward> rewards = new List<Reward>();
		int nextTransactionId = 1;
		HttpListener listener;

		class Reward
		{
			public string deviceId;
			public int transactionId;
			public int coins;
			public bool taken;
		}

		public void Start(int port)
		{
			listener = new HttpListener();
			listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
			listener.Start();
			string defaults = Path.Combine(AppContext.BaseDirectory, "Resources", "config.json");
			if (config == null && File.Exists(defaults))
				config = File.ReadAllText(defaults);
			HttpListener serving = listener;
			new Thread(() => Serve(serving)) { IsBackground = true }.Start();
		}

		public void Stop()
		{
			listener.Close();
		}

		// Leaves coins for a device, handed out by its next check_currency2 / accept_currency2
		public void Grant(string deviceId, int coins)
		{
			lock (this)
				rewards.Add(new Reward { deviceId = deviceId, transactionId = nextTransactionId++, coins = coins });
		}

		void Serve(HttpListener serving)
		{
			while (true)
			{
				HttpListenerContext context;
				try
				{
					context = serving.GetContext();
				}
				catch (Exception)
				{
					return;
				}

				List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
				foreach (string pair in context.Request.Url.Query.TrimStart('?').Split('&', StringSplitOptions.RemoveEmptyEntries))
				{
					string[] parts = pair.Split('=', 2);
					fields.Add(new KeyValuePair<string, string>(WebUtility.UrlDecode(parts[0]), parts.Length > 1 ? WebUtility.UrlDecode(parts[1]) : string.Empty));
				}
				Dictionary<string, string> query = new Dictionary<string, string>();
				foreach (KeyValuePair<string, string> field in fields)
					query[field.Key] = field.Value;

				string answer;
				lock (this)
				{
					log.Add(query);
					answer = Answer(query, fields);
				}
				Console.WriteLine("[server] " + (query.ContainsKey("action") ? query["action"] : "?") + " -> " + (answer.Length > 120 ? answer.Substring(0, 120).Replace('\n', ' ') + "..." : answer));

				byte[] body = Encoding.UTF8.GetBytes(answer);
				context.Response.ContentType = "application/json";
				context.Response.ContentLength64 = body.Length;
				context.Response.OutputStream.Write(body, 0, body.Length);
				context.Response.Close();
			}
		}

		string Answer(Dictionary<string, string> query, List<KeyValuePair<string, string>> fields)
		{
			string failed = JsonSerializer.Serialize(new { success = false });
			string action;
			string[] names;
			if (!query.TryGetValue("action", out action) || !required.TryGetValue(action, out names) || !names.All(query.ContainsKey))
				return failed;
			if (query.ContainsKey("hash") && query["hash"] != Hash(fields))
				return failed;

			string udid = query.ContainsKey("udid") ? query["udid"] : null;
			switch (action)
			{
			case "get_time":
				return JsonSerializer.Serialize(new { timestamp = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds() / 1000.0 });
			case "check_currency2":
				List<Reward> pending = rewards.Where(r => r.deviceId == udid && !r.taken).ToList();
				return JsonSerializer.Serialize(new { success = true, coins_delta = pending.Sum(r => r.coins), add_revert = 0, transaction_ids = pending.Select(r => r.transactionId) });
			case "accept_currency2":
				string[] ids = query["transaction_ids"].Split(',');
				List<Reward> accepted = rewards.Where(r => r.deviceId == udid && !r.taken && ids.Contains(r.transactionId.ToString())).ToList();
				accepted.ForEach(r => r.taken = true);
				return JsonSerializer.Serialize(new { success = true, coins_delta = accepted.Sum(r => r.coins), add_revert = 0 });
			case "post_score":
				int score;
				if (!int.TryParse(query["score"], out score))
					return failed;
				scores[query["id"]] = Math.Max(score, scores.GetValueOrDefault(query["id"]));
				return JsonSerializer.Serialize(new { success = true });
			case "get_config":
				return config == null ? failed : "{\"version\": " + configVersion + ", \"config\": " + config + "}";
			default:
				return JsonSerializer.Serialize(new { success = true });
			}
		}

		// The client's signature: salt, then per field (in query order) the key's length, its value and the
		// salt, then salt; SHA1 in lower-case hex, rotated left by hashOffset.
		static string Hash(List<KeyValuePair<string, string>> fields)
		{
			StringBuilder signature = new StringBuilder(hashSalt);
			foreach (KeyValuePair<string, string> field in fields)
			{
				if (field.Key != "hash")
					signature.Append(field.Key.Length).Append(field.Value).Append(hashSalt);
			}
			signature.Append(hashSalt);
			string hash = Convert.ToHexString(SHA1.HashData(Encoding.ASCII.GetBytes(signature.ToString()))).ToLowerInvariant();
			return hash.Substring(hashOffset) + hash.Substring(0, hashOffset);
		}
	}
}
