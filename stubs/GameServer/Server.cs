// Stand-in for the game's server (a plain HTTP server on this machine's loopback): answers the paths
// the scripts post with {"result", "data", "error"}, worked out from a small in-memory store of accounts
// seeded from accounts.json beside it. The sign-up's activation code is a licence check: every code is
// refused (107).
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using LitJson;

namespace GameServer
{
	public class Server : IDisposable
	{
		private readonly HttpListener m_Listener = new HttpListener();
		private readonly JsonData m_Seed;
		private readonly List<JsonData> m_Accounts = new List<JsonData>();
		private readonly Dictionary<string, JsonData> m_Sessions = new Dictionary<string, JsonData>();
		private readonly object m_Lock = new object();
		private int m_NextConnect = 1;
		public int port { get; private set; }
		public string url { get { return "http://127.0.0.1:" + port; } }

		/// <summary>Starts on the port that GAME_SERVER_PORT names, or on a free one.</summary>
		public static Server Start()
		{
			string setting = Environment.GetEnvironmentVariable("GAME_SERVER_PORT");
			return new Server(string.IsNullOrEmpty(setting) ? FreePort() : int.Parse(setting));
		}

		private static int FreePort()
		{
			TcpListener l = new TcpListener(IPAddress.Loopback, 0);
			l.Start();
			int p = ((IPEndPoint)l.LocalEndpoint).Port;
			l.Stop();
			return p;
		}

		public Server(int port)
		{
			this.port = port;
			m_Seed = JsonMapper.ToObject(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "GameServer", "accounts.json")));
			for (int i = 0; i < m_Seed["accounts"].Count; i++) m_Accounts.Add(m_Seed["accounts"][i]);
			m_Listener.Prefixes.Add(url + "/");
			m_Listener.Start();
			new Thread(Serve) { IsBackground = true }.Start();
		}

		public void Dispose() { try { m_Listener.Close(); } catch (ObjectDisposedException) {} }

		/// <summary>The stored account with this udid, or null.</summary>
		public JsonData Account(string udid)
		{
			lock (m_Lock) return m_Accounts.Find(a => a["udid"].ToString() == udid);
		}

		private void Serve()
		{
			while (m_Listener.IsListening)
			{
				HttpListenerContext context;
				try { context = m_Listener.GetContext(); }
				catch (Exception) { return; }
				string reply;
				lock (m_Lock) reply = Handle(context.Request);
				byte[] bytes = Encoding.UTF8.GetBytes(reply);
				context.Response.ContentType = context.Request.Url.AbsolutePath == "/notice/" ? "text/html" : "application/json";
				context.Response.OutputStream.Write(bytes, 0, bytes.Length);
				context.Response.Close();
			}
		}

		private string Handle(HttpListenerRequest request)
		{
			string path = request.Url.AbsolutePath;
			if (path == "/notice/") return m_Seed["notice"].ToString();
			try
			{
				string body = new StreamReader(request.InputStream, Encoding.UTF8).ReadToEnd();
				if (request.Headers["encrypt"] == "1") body = DecryptDES(body);
				JsonData q = JsonMapper.ToObject(body);
				switch (path)
				{
					case "/version/check/": return Reply(0, Hash("force_update", new Version(q["version"].ToString()) < new Version(m_Seed["min_version"].ToString())));
					case "/server/list/": return Reply(0, List(Hash("server_ip", "127.0.0.1", "server_port", port)));
					case "/account/login/": return Login(q["udid"].ToString());
					case "/account/signup/": return Reply(107, null, "invalid activation code");
				}
				string token = request.Headers["token"];
				JsonData account;
				if (token == null || !m_Sessions.TryGetValue(token, out account)) return Reply(1001, null, "not logged in");
				return Play(path, q, account);
			}
			catch (Exception e) when (e is KeyNotFoundException || e is FormatException || e is InvalidCastException || e is ArgumentException || e is JsonException || e is CryptographicException)
			{
				return Reply(1, null, "bad request: " + e.Message);
			}
		}

		private string Login(string udid)
		{
			JsonData account = m_Accounts.Find(a => a["udid"].ToString() == udid);
			if (account == null) return Reply(101, null, "no account for this udid");
			string token = Guid.NewGuid().ToString("N");
			m_Sessions[token] = account;
			// ToJson() would answer with the text kept from an earlier login; a writer walks the account as it is now.
			JsonWriter writer = new JsonWriter();
			account.ToJson(writer);
			JsonData data = JsonMapper.ToObject(writer.ToString());
			data["token"] = token;
			data["connect_id"] = (m_NextConnect++).ToString();
			data["server_date_time"] = DateTime.Now.Ticks.ToString();
			data["events_interval"] = m_Seed["events_interval"];
			return Reply(0, data);
		}

		private string Play(string path, JsonData q, JsonData a)
		{
			JsonData equipment = a["equipment"];
			switch (path)
			{
				case "/pve/win/":
					Add(a["resources"], "4", Num(q["cash"]));
					// A win at wave 10 when the wave is already 10 is the boss's: the next level opens.
					bool boss = Num(q["wave"]) == 10 && Num(a["wave"]) == 10;
					a["level"] = Math.Max(Num(a["level"]), Num(q["level"]) + (boss ? 1 : 0));
					if (boss) a["wave"] = 0;
					else if (Num(q["wave"]) >= 0) a["wave"] = Num(q["wave"]);
					return Reply(0, Hash("gold", Num(a["resources"]["4"])));
				case "/pve/loost/":
					return Reply(0, Hash("level", Num(a["level"])));
				case "/statistics/sync/":
					a["statistics"] = q["statistics"];
					return Reply(0, null);
				case "/mail/list/":
					return Reply(0, a["mails"]);
				case "/mail/accept/":
					return AcceptMail(a, Num(q["mail_id"]));
				case "/achievement/reward/":
					return AchievementReward(a, q["achievement_tag"].ToString(), (int)Num(q["level"]));
				case "/reward/random_reward/":
					long type = Num(q["reward_type"]);
					if (type < 1 || type > 4) return Reply(1031, null, "unknown reward type");
					Add(a["resources"], type == 1 || type == 3 ? "4" : "2", Num(q["add_value"]));
					return Reply(0, a["resources"]);
				case "/upgrade/hero/":
					a["hero_level"] = Num(q["level"]);
					Add(a["resources"], "4", -Num(q["cost"]));
					return Reply(0, null);
				case "/upgrade/skill/":
					a["skills"][(int)Num(q["skill_id"]) - 1] = Num(q["level"]);
					Add(a["resources"], "4", -Num(q["cost"]));
					return Reply(0, null);
				case "/player/relive/":
					a["level"] = 1; a["wave"] = 0; a["hero_level"] = 1;
					a["resources"]["4"] = 0L;
					Add(a["resources"], "3", Num(q["revial"]));
					a["relive_count"] = Num(a["relive_count"]) + 1;
					return Reply(0, null);
				case "/pvp/result/":
					bool win = (bool)q["win"];
					a["last_pvp"] = q;
					a["statistics"][6] = Num(a["statistics"][6]) + 1;
					long honor = win ? Num(m_Seed["pvp_win_honor"]) : 0;
					if (win) a["statistics"][5] = Num(a["statistics"][5]) + 1;
					Add(a["resources"], "1", honor);
					return Reply(0, Hash("honor", honor));
				case "/equip/loot_equipment/":
					JsonData item = q["equipment"];
					item["game_level"] = Num(q["level"]);
					item["upgradeCost"] = 0;
					equipment[q["equipment"]["pos"].ToString()] = item;
					return Reply(0, null);
				case "/equip/equip_equipment/":
					return MoveItem(equipment, Num(q["id"]), q["pos"].ToString());
				case "/equip/takeoff_equipment/":
					for (int i = 6; i < 6 + Num(a["back_pack_capacity"]); i++)
					{
						if (!equipment.Keys.Contains(i.ToString())) return MoveItem(equipment, Num(q["id"]), i.ToString());
					}
					return Reply(1042, null, "the bag is full");
				case "/upgrade/equipment/":
					string at = Find(equipment, Num(q["id"]));
					if (at == null) return Reply(1040, null, "no such item");
					if (Num(a["resources"]["3"]) < Num(q["costValue"])) return Reply(1041, null, "not enough revial");
					Add(a["resources"], "3", -Num(q["costValue"]));
					equipment[at]["equipment_quality"] = Num(q["to_quality"]);
					equipment[at]["equipment_level"] = Num(q["to_level"]);
					equipment[at]["bufList"] = q["bufList"];
					equipment[at]["upgradeCost"] = Num(equipment[at]["upgradeCost"]) + Num(q["costValue"]);
					return Reply(0, null);
				case "/equip/sale_equipment/":
					string key = Find(equipment, Num(q["id"]));
					if (key == null) return Reply(1040, null, "no such item");
					((IDictionary)equipment).Remove(key);
					Add(a["resources"], "3", Num(q["saleNum"]));
					return Reply(0, null);
			}
			return Reply(404, null, "unknown path " + path);
		}

		private string AcceptMail(JsonData a, long mailID)
		{
			JsonData mails = a["mails"];
			for (int i = 0; i < mails.Count; i++)
			{
				if (Num(mails[i]["id"]) != mailID) continue;
				JsonData goods = mails[i].Keys.Contains("goods") ? mails[i]["goods"] : List();
				for (int g = 0; g < goods.Count; g++) Add(a["resources"], goods[g]["item"].ToString(), Num(goods[g]["count"]));
				JsonData rest = List();
				for (int j = 0; j < mails.Count; j++) if (j != i) rest.Add(mails[j]);
				a["mails"] = rest;
				return Reply(0, goods);
			}
			return Reply(1021, List(), "no such mail");
		}

		private string AchievementReward(JsonData a, string tag, int level)
		{
			JsonData table = m_Seed["achievements"];
			for (int i = 0; i < table.Count; i++)
			{
				if (table[i]["tag"].ToString() != tag) continue;
				if (level <= Num(a["achievements"][i])) return Reply(1012, null, "reward already collected");
				if (level > table[i]["thresholds"].Count || Num(a["statistics"][i]) < Num(table[i]["thresholds"][level - 1]))
				{
					return Reply(1013, null, "achievement not completed");
				}
				a["achievements"][i] = level;
				Add(a["resources"], "2", Num(table[i]["rewards"][level - 1]));
				return Reply(0, Hash("level", level));
			}
			return Reply(1011, null, "tag not exist");
		}

		private string MoveItem(JsonData equipment, long id, string pos)
		{
			string from = Find(equipment, id);
			if (from == null) return Reply(1040, null, "no such item");
			JsonData item = equipment[from];
			if (equipment.Keys.Contains(pos)) equipment[from] = equipment[pos];
			else ((IDictionary)equipment).Remove(from);
			equipment[pos] = item;
			return Reply(0, null);
		}

		private static string Find(JsonData equipment, long id)
		{
			foreach (string key in equipment.Keys) if (Num(equipment[key]["id"]) == id) return key;
			return null;
		}

		private static long Num(JsonData d) { return long.Parse(d.ToString()); }
		private static void Add(JsonData resources, string key, long value)
		{
			long now = resources.Keys.Contains(key) ? Num(resources[key]) : 0;
			resources[key] = Math.Max(0, now + value);
		}

		private static JsonData Hash(params object[] kv)
		{
			JsonData d = new JsonData();
			d.SetJsonType(JsonType.Object);
			for (int i = 0; i < kv.Length; i += 2) d[(string)kv[i]] = kv[i + 1] is JsonData j ? j : new JsonData(kv[i + 1]);
			return d;
		}

		private static JsonData List(params JsonData[] items)
		{
			JsonData d = new JsonData();
			d.SetJsonType(JsonType.Array);
			foreach (JsonData item in items) d.Add(item);
			return d;
		}

		private static string Reply(int result, JsonData data, string error = "")
		{
			JsonData reply = Hash("result", result, "error", error);
			reply["data"] = data;
			return reply.ToJson();
		}

		/// <summary>The bodies' DES, with the key and IV that the game encrypts them with.</summary>
		private static string DecryptDES(string text)
		{
			using (DES des = DES.Create())
			{
				des.Mode = CipherMode.CBC;
				des.Padding = PaddingMode.PKCS7;
				byte[] input = Convert.FromBase64String(text);
				ICryptoTransform t = des.CreateDecryptor(Encoding.UTF8.GetBytes("12345678"), Encoding.UTF8.GetBytes("12345678"));
				return Encoding.UTF8.GetString(t.TransformFinalBlock(input, 0, input.Length));
			}
		}
	}
}
