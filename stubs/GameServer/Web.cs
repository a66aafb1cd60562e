// Stand-in for the game's web API (not the real server): every path WebProtocolManager posts to, answered from
// the Store. Bodies that the client encrypts or decrypts go through the game's own delme.AesBase64Wrapper.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.Json;
using delme;

namespace GameServer
{
	public partial class StandInServer
	{
		void WebLoop()
		{
			while (!stopped)
			{
				HttpListenerContext ctx;
				try { ctx = http.GetContext(); }
				catch (Exception) { return; }
				System.Threading.Tasks.Task.Run(() => Serve(ctx));
			}
		}

		void Serve(HttpListenerContext ctx)
		{
			string body;
			using (StreamReader r = new StreamReader(ctx.Request.InputStream, Encoding.UTF8)) body = r.ReadToEnd();
			int status = 200;
			string text;
			try
			{
				lock (store) text = Answer(ctx.Request.Url.AbsolutePath.Trim('/'), body, ref status);
			}
			catch (Exception e)
			{
				// a body that does not decrypt or parse
				status = 400;
				text = e.Message;
			}
			byte[] b = Encoding.UTF8.GetBytes(text ?? "");
			ctx.Response.StatusCode = status;
			ctx.Response.ContentType = "text/plain; charset=utf-8";
			ctx.Response.ContentLength64 = b.Length;
			try { ctx.Response.OutputStream.Write(b, 0, b.Length); ctx.Response.Close(); }
			catch (Exception) { }
		}

		string Answer(string path, string body, ref int status)
		{
			switch (path)
			{
				case "Game/user/signup":
					try { return SignUp(Parse(AesBase64Wrapper.decrypt(body))); }
					catch (Exception) { return "125"; }
				case "Game/user/login":
				{
					JsonElement j = Parse(AesBase64Wrapper.decrypt(body));
					User u = Find(Str(j, "user_id"));
					if (u != null && u.Password == Str(j, "password")) return AesBase64Wrapper.encrypt(UserJson(u));
					status = 401;
					return "wrong id or password";
				}
				case "Game/info/myinfo":
				{
					User u = Find(Str(Parse(AesBase64Wrapper.decrypt(body)), "user_id"));
					if (u != null) return AesBase64Wrapper.encrypt(UserJson(u));
					status = 404;
					return "no such user";
				}
				case "Game/user/update_info":
					return UpdateInfo(Parse(AesBase64Wrapper.decrypt(body)), ref status);
				case "Game/event/in_call_money":
				case "Game/event/out_call_money":
					return CallMoney(Parse(AesBase64Wrapper.decrypt(body)), path.EndsWith("in_call_money") ? 2 : 1, ref status);
				case "Game/event/in_out_list":
				{
					JsonElement j = Parse(AesBase64Wrapper.decrypt(body));
					string id = Str(j, "user_id");
					var list = store.Requests.Where(q => q.UserId == id).OrderByDescending(q => q.Index).Skip((int)Num(j, "offset")).Take(20)
						.Select(q => new { index = q.Index, user_id = q.UserId, tag = q.Tag, money = q.Money, status = q.Status,
							call_date = q.Date.ToString("yyyy-MM-dd HH:mm:ss") });
					return AesBase64Wrapper.encrypt(Json(list));
				}
				case "Game/info/jackpot_money":
					return store.Jackpot.ToString();
				case "Game/room/get_info":
					return Json(store.Levels.Select(l => new { level = l.Id, table_batting = l.TableBatting,
						batting_min = l.BattingMin, enter_min = l.EnterMin, enter_max = l.EnterMax }));
				case "Game/ip_status/get_ip_info":
					return Json(store.Channels.Select(c => new { idx = c.Idx, ip = "127.0.0.1", port = c.Port,
						user_num = c.Conns.Count(n => n.User != null), table_batt = c.Level.TableBatting, level = c.Level.Id, status = 1 }));
				case "Game/in_game/server_info":
				{
					string id = Str(Parse(body), "user_id");
					int seat;
					Room r = store.RoomOf(id, out seat);
					if (r == null) return Json(new { server_ip = (string)null, port = 0, user_id = id, level = 0 });
					return Json(new { server_ip = "127.0.0.1", port = r.Channel.Port, user_id = id,
						level = r.Private ? 99 : r.Channel.Level.Id });
				}
				case "Game/help/bank_info":
					return store.BankInfo;
				case "Game/help/info":
					return store.HelpText;
				case "Adm/event/get_valid_notice":
					return Json(store.Notices.Select(n => new { idx = n.Idx, notice = n.Text, status = n.Status }));
			}
			status = 404;
			return "no such path";
		}

		string SignUp(JsonElement j)
		{
			string id = Str(j, "user_id"), pw = Str(j, "password"), nick = Str(j, "nick_name"), phone = Str(j, "phone_nm");
			string code = Str(j, "manager_code");
			if (id != null && store.Users.ContainsKey(id)) return "121";
			if (nick != null && store.Users.Values.Any(u => u.Nick == nick)) return "122";
			if (!string.IsNullOrEmpty(phone) && store.Users.Values.Any(u => u.Phone == phone)) return "123";
			if (code == null || !store.ManagerCodes.Contains(code)) return "124";
			if (string.IsNullOrEmpty(id) || string.IsNullOrEmpty(pw) || string.IsNullOrEmpty(nick)) return "125";
			User n = store.AddUser(id, pw, nick, phone ?? "", 0);
			n.BankInfo = Str(j, "b_info") ?? "";
			n.ManagerCode = code;
			return "100";
		}

		string UpdateInfo(JsonElement j, ref int status)
		{
			User u = Find(Str(j, "user_id"));
			if (u == null)
			{
				status = 404;
				return "no such user";
			}
			switch (Str(j, "update_info"))
			{
				case "password":
					if (u.Password != Str(j, "now_password") || string.IsNullOrEmpty(Str(j, "new_password")))
					{
						status = 401;
						return "wrong password";
					}
					u.Password = Str(j, "new_password");
					return "100";
				case "b_info":
					u.BankInfo = Str(j, "b_info") ?? "";
					return "100";
				case "hp_num":
					string phone = Str(j, "hp_num") ?? "";
					if (store.Users.Values.Any(o => o != u && o.Phone == phone)) return "123";
					u.Phone = phone;
					return "100";
			}
			status = 400;
			return "unknown update_info";
		}

		// A deposit (tag 2) or withdraw (tag 1), settled at once.
		string CallMoney(JsonElement j, int tag, ref int status)
		{
			User u = Find(Str(j, "user_id"));
			long money = Num(j, "money");
			if (u == null || money <= 0 || (tag == 1 && money > u.Money))
			{
				status = 400;
				return u == null ? "no such user" : "wrong amount";
			}
			u.Money += tag == 2 ? money : -money;
			store.Requests.Add(new MoneyRequest { Index = store.Requests.Count + 1, UserId = u.Id, Tag = tag, Money = money,
				Status = 2, Info = Str(j, "info"), Date = DateTime.Now });
			return "100";
		}

		User Find(string id)
		{
			User u;
			return id != null && store.Users.TryGetValue(id, out u) && !u.Bot ? u : null;
		}

		static string UserJson(User u)
		{
			return Json(new { user_id = u.Id, nick_name = u.Nick, money = u.Money, phone_nm = u.Phone,
				b_info = u.BankInfo, manager_code = u.ManagerCode });
		}

		static JsonElement Parse(string text)
		{
			using (JsonDocument d = JsonDocument.Parse(text)) return d.RootElement.Clone();
		}

		// A member as text, whether the client wrote it as a string or a number; null when missing or null.
		static string Str(JsonElement j, string key)
		{
			JsonElement v;
			if (j.ValueKind != JsonValueKind.Object || !j.TryGetProperty(key, out v) || v.ValueKind == JsonValueKind.Null) return null;
			return v.ValueKind == JsonValueKind.String ? v.GetString() : v.GetRawText();
		}

		static long Num(JsonElement j, string key)
		{
			long n;
			return long.TryParse(Str(j, key), out n) ? n : 0;
		}
	}
}
