// Stand-in for the game's room server (not the real server): FreeNet packets on each channel's port, tables of
// eight seats, the round flow that RoomMessageHandler and PlayManager expect, and bots that fill a table.
// Hands are judged with the game's own CardDefine.CardInt.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Sockets;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Threading.Tasks;
using CardDefine;
using FreeNet;
using GameServerMI;

namespace GameServer
{
	public class Conn
	{
		public CNetSession Net;
		public Channel Channel;
		public User User;	// set by USER_INIT
		public Room Room;
		public Seat Seat;
	}

	public class Seat
	{
		public User User;
		public Conn Conn;		// null for a bot, or a person whose connection dropped
		public int Joined;
		public bool Playing;	// in the round in progress
		public bool Dropped;	// dropped during the round: the stand-in plays the seat to the round's end
		public bool Exiting;	// CALL_EXIT_ROOM came during the round
		public bool Done;		// the step the table waits for
		public bool HasBet, Caught, Win;
		public int Bet, CatchMult;
		public readonly List<int> Cards = new List<int>();	// card ints of CardInt (number * 10 + shape)
		public bool Auto { get { return User.Bot || Conn == null || Dropped; } }
	}

	public enum Phase { Idle, WaitStart, Bonus, DealerBet, UserBet, Card1, Card2, Third, ChoiceReady, DealerChoice, DealerDraw, Result }

	public class Room
	{
		public int Id;
		public Channel Channel;
		public bool Private, Dead;
		public string Password;
		public int TabStd, BetMin, Dealer, Bank, Held, Joins;
		public readonly Seat[] Seats = new Seat[8];
		public Phase Phase;
		public int Token;		// changes with the phase, so a timer of an earlier phase does nothing
		public bool Scheduled, BotPending, BotCaught;
		public bool Next;		// a round was played: the dealer role moves on and the table waits with WAIT_NEXT_GAME
		public readonly List<int> Deck = new List<int>();
		public int Count { get { return Seats.Count(s => s != null); } }
		public bool InRound { get { return Phase >= Phase.Bonus; } }
		public Seat D { get { return Seats[Dealer]; } }
	}

	public partial class StandInServer
	{
		int roomIds, botIds;

		void AcceptLoop(Channel ch, TcpListener l)
		{
			while (!stopped)
			{
				Socket s;
				try { s = l.AcceptSocket(); }
				catch (Exception) { return; }
				Conn c = new Conn { Net = new CNetSession(s), Channel = ch };
				c.Net.on_message = m =>
				{
					lock (store)
					{
						if (stopped) return;
						try { OnPacket(c, m); }
						catch (Exception e) { Console.Error.WriteLine("room server: " + e); }
					}
				};
				// not on the sending thread: a send that fails closes the session in the middle of a loop over seats
				c.Net.on_closed = () => Task.Run(() => { lock (store) if (!stopped) OnClosed(c); });
				lock (store) ch.Conns.Add(c);
				c.Net.start_receive();
			}
		}

		void KeepAlive()
		{
			lock (store)
				if (!stopped)
					foreach (Channel ch in store.Channels)
						foreach (Conn c in ch.Conns.ToList()) Send(c, PROTOCOL.KEEP_ALIVE);
		}

		static void Send(Conn c, PROTOCOL p, params object[] args)
		{
			CPacket m = CPacket.create((short)p);
			foreach (object a in args)
			{
				if (a is int) m.push((int)a);
				else if (a is short) m.push((short)a);
				else m.push((string)a);
			}
			c.Net.send(m);
		}

		static void Send(Seat s, PROTOCOL p, params object[] args)
		{
			if (s.Conn != null) Send(s.Conn, p, args);
		}

		static void All(Room r, PROTOCOL p, params object[] args)
		{
			foreach (Seat s in r.Seats)
				if (s != null) Send(s, p, args);
		}

		static readonly JsonSerializerOptions JsonText = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

		static string Json(object o) { return JsonSerializer.Serialize(o, JsonText); }

		void OnPacket(Conn c, CPacket m)
		{
			PROTOCOL p = (PROTOCOL)m.pop_protocol_id();
			if (p == PROTOCOL.USER_INIT)
			{
				Init(c, m.pop_string());
				return;
			}
			if (c.User == null) return;
			if (p == PROTOCOL.ENTER_GAME_ROOM_REQ)
			{
				string target = m.pop_string();
				Enter(c, target, m.pop_string());
				return;
			}
			if (p == PROTOCOL.CREATE_GAME_ROOM_REQ)
			{
				int bank = m.pop_int32();
				Create(c, bank, m.pop_string());
				return;
			}
			Room r = c.Room;
			Seat s = c.Seat;
			if (r == null) return;
			bool dealer = s == r.D;
			switch (p)
			{
				case PROTOCOL.SEND_ROOM_MESSAGE_REQ:
					All(r, p, m.pop_string());
					return;
				case PROTOCOL.CALL_EXIT_ROOM:
					Exit(r, s);
					return;
				case PROTOCOL.CANCEL_EXIT_ROOM:
					s.Exiting = false;
					return;
				// a seat that came back asks again for the cards it holds
				case PROTOCOL.CALL_FIRST_CARD:
					if (s.Playing && r.Phase >= Phase.Card1) GiveCard(r, s, 0, PROTOCOL.FIRST_CARD);
					break;
				case PROTOCOL.CALL_SECOND_CARD:
					if (s.Playing && r.Phase >= Phase.Card2) GiveCard(r, s, 1, PROTOCOL.SECOND_CARD);
					break;
				// a seat that came back shows the result too, and the next round waits for it
				case PROTOCOL.GAME_DONE:
					if (r.Phase == Phase.Result) s.Done = true;
					break;
			}
			if (s.Dropped) return;
			switch (p)
			{
				case PROTOCOL.GAME_START:
				case PROTOCOL.START_NEXT_GAME:
					if (r.Phase == Phase.WaitStart && dealer) StartRound(r);
					break;
				case PROTOCOL.GAME_BONUS_START:
					if (r.Phase == Phase.WaitStart && dealer) Bonus(r);
					break;
				case PROTOCOL.GAME_BONUS_DONE:
					if (r.Phase == Phase.Bonus) s.Done = true;
					break;
				case PROTOCOL.DEALER_BATTING:
					if (r.Phase == Phase.DealerBet && dealer) DealerBet(r, m.pop_int32());
					break;
				case PROTOCOL.USER_BATTING:
					if (r.Phase == Phase.UserBet && s.Playing && !dealer && !s.HasBet) UserBet(r, s, m.pop_int32());
					break;
				case PROTOCOL.FIRST_CARD_DONE:
					if (r.Phase == Phase.Card1 && s.Cards.Count >= 1) s.Done = true;
					break;
				case PROTOCOL.SECOND_CARD_DONE:
					if (r.Phase == Phase.Card2 && s.Cards.Count >= 2) s.Done = true;
					break;
				case PROTOCOL.CALL_THIRD_CARD:
					if (r.Phase == Phase.Third && s.Playing && !dealer && !s.Done && s.Cards.Count == 2) GiveCard(r, s, 2, PROTOCOL.THIRD_CARD);
					break;
				case PROTOCOL.THIRD_CARD_DONE:
					if (r.Phase == Phase.Third && s.Cards.Count == 3) s.Done = true;
					break;
				case PROTOCOL.CHECK_THIRD_CARD:
					if (r.Phase == Phase.Third && s.Playing && !dealer) s.Done = true;
					break;
				case PROTOCOL.DEALER_CHOICE_READY:
					if (r.Phase == Phase.ChoiceReady && dealer) OpenChoice(r);
					break;
				case PROTOCOL.DEALER_ONE_MATCHING_CHOICE:
					if (r.Phase == Phase.DealerChoice && dealer) Catch(r, m.pop_int32());
					break;
				case PROTOCOL.DEALER_CHECK_THIRD_CARD:
					if (r.Phase == Phase.DealerChoice && dealer) Finish(r);
					break;
				case PROTOCOL.DEALER_CALL_THIRD_CARD:
					if (r.Phase == Phase.DealerChoice && dealer && s.Cards.Count == 2)
					{
						GiveCard(r, s, 2, PROTOCOL.THIRD_CARD);
						SetPhase(r, Phase.DealerDraw);
					}
					break;
				case PROTOCOL.DEALER_TURN_DONE:
					if ((r.Phase == Phase.DealerChoice || r.Phase == Phase.DealerDraw) && dealer) Finish(r);
					break;
			}
			Advance(r);
		}

		void Init(Conn c, string id)
		{
			User u;
			if (c.User != null) return;
			if (!store.Users.TryGetValue(id, out u) || u.Bot)
				Send(c, PROTOCOL.USER_INIT_FAIL_LOCK);
			else if (store.Channels.Any(ch => ch.Conns.Any(o => o.User == u)))
				Send(c, PROTOCOL.USER_INIT_FAIL_DUPLICATION_ID);
			else
			{
				c.User = u;
				Send(c, PROTOCOL.USER_INIT_DONE);
			}
		}

		void OnClosed(Conn c)
		{
			c.Channel.Conns.Remove(c);
			Room r = c.Room;
			Seat s = c.Seat;
			if (r == null || s.Conn != c) return;
			if (r.InRound && s.Playing)
			{
				s.Conn = null;
				s.Dropped = true;
				Advance(r);
			}
			else
			{
				Remove(r, Array.IndexOf(r.Seats, s));
				AfterLeave(r);
			}
		}

		// "" takes a seat at a public table of this channel (the private channel has none); a login id, the table where
		// that user sits.
		void Enter(Conn c, string target, string password)
		{
			if (c.Room != null) return;
			int k;
			Room r = store.RoomOf(c.User.Id, out k);
			if (r != null && r.Channel == c.Channel && r.Seats[k].Conn == null)
			{
				Rejoin(c, r, k);
				return;
			}
			int code = 0;
			if (string.IsNullOrEmpty(target))
			{
				Level l = c.Channel.Level;
				r = c.Channel.Rooms.FirstOrDefault(o => !o.Private && o.Count < 8);
				if (l.Id == 99) code = 1;
				else if (c.User.Money < l.EnterMin) code = 4;
				else if (r == null) r = NewRoom(c.Channel, false, "", l.TableBatting, l.BattingMin);
			}
			else
			{
				r = store.RoomOf(target, out k);
				if (r == null || r.Channel != c.Channel) code = 1;
				else if (r.Private && r.Password != password) code = 2;
				else if (r.Count == 8) code = 3;
				else if (c.User.Money < r.BetMin) code = 4;
			}
			if (code != 0) Send(c, PROTOCOL.ENTER_ROOM_ERROR, code);
			else Place(r, c.User, c);
		}

		void Create(Conn c, int bank, string password)
		{
			if (c.Room != null) return;
			if (bank <= 0 || c.User.Money < bank) Send(c, PROTOCOL.ENTER_ROOM_ERROR, 4);
			else Place(NewRoom(c.Channel, true, password, bank, bank / 10), c.User, c);
		}

		Room NewRoom(Channel ch, bool priv, string password, int tab, int betMin)
		{
			Room r = new Room { Id = ++roomIds, Channel = ch, Private = priv, Password = password, TabStd = tab, BetMin = Math.Max(1, betMin) };
			ch.Rooms.Add(r);
			return r;
		}

		void Place(Room r, User u, Conn c)
		{
			int k = Array.IndexOf(r.Seats, null);
			All(r, PROTOCOL.ENTER_NEW_USER_INFO, Json(new { user_position = k, name = u.Id, coin = u.Money }));
			Seat s = new Seat { User = u, Conn = c, Joined = ++r.Joins };
			r.Seats[k] = s;
			if (r.Count == 1) r.Dealer = k;
			if (c != null)
			{
				c.Room = r;
				c.Seat = s;
				Send(c, PROTOCOL.ENTER_GAME_ROOM_DONE, k);
				Send(c, PROTOCOL.GET_ROOM_INFO, RoomInfo(r));
				Send(c, PROTOCOL.ROOM_UID_INFO, r.Channel.Port + "-" + r.Id);
				if (r.InRound) Send(c, PROTOCOL.WAIT_GAME_END);
			}
			FillBots(r);
			TryStart(r);
		}

		// A person whose connection dropped during the round comes back to the seat and plays it on from there.
		void Rejoin(Conn c, Room r, int k)
		{
			Seat s = r.Seats[k];
			s.Conn = c;
			s.Dropped = false;
			if (r.Phase == Phase.Result) s.Done = true;	// the result was shown before the return
			c.Room = r;
			c.Seat = s;
			Send(c, PROTOCOL.ENTER_GAME_ROOM_DONE, k);
			Send(c, PROTOCOL.GET_ROOM_INFO, RoomInfo(r));
			Send(c, PROTOCOL.ROOM_UID_INFO, r.Channel.Port + "-" + r.Id);
			if (r.InRound && s.Playing)
				Send(c, PROTOCOL.GAME_INFO, Json(new { data = Playing(r).Select(o => new { name = o.User.Id, idx = Array.IndexOf(r.Seats, o),
					bat = o.Bet, isD = o == r.D, card_info = o.Cards }) }));
		}

		void Exit(Room r, Seat s)
		{
			if (r.InRound && s.Playing)
			{
				s.Exiting = true;
				return;
			}
			Send(s, PROTOCOL.EXIT_ROOM_SUCCESS);
			Remove(r, Array.IndexOf(r.Seats, s));
			AfterLeave(r);
		}

		void Remove(Room r, int k)
		{
			Seat s = r.Seats[k];
			r.Seats[k] = null;
			if (s.Conn != null)
			{
				s.Conn.Room = null;
				s.Conn.Seat = null;
			}
			All(r, PROTOCOL.EXIT_USER_INFO, Json(new { user_position = k }));
			// the bots leave with the last person
			if (!r.Seats.Any(o => o != null && !o.User.Bot))
			{
				r.Dead = true;
				r.Channel.Rooms.Remove(r);
			}
		}

		void AfterLeave(Room r)
		{
			if (r.Dead) return;
			if ((r.Phase == Phase.WaitStart || r.Phase == Phase.Bonus) && (r.D == null || r.Count < 2)) SetPhase(r, Phase.Idle);
			FillBots(r);
			TryStart(r);
			Advance(r);
		}

		// A table with a person and fewer than three seats taken gets a bot, one after another.
		void FillBots(Room r)
		{
			if (r.Dead || r.BotPending || r.Count >= 3 || !r.Seats.Any(s => s != null && !s.User.Bot)) return;
			r.BotPending = true;
			Later(BotJoinMs, () =>
			{
				r.BotPending = false;
				if (r.Dead || r.Count >= 3) return;
				User u = store.Users.Values.FirstOrDefault(o => o.Bot && o.Money >= r.TabStd && store.RoomOf(o.Id, out _) == null);
				if (u == null)
				{
					string name;
					do name = "robot" + (++botIds).ToString("00");
					while (store.Users.ContainsKey(name));
					u = new User { Id = name, Nick = name, Password = null, Phone = "", BankInfo = "", ManagerCode = "", Money = (long)r.TabStd * 10, Bot = true };
					store.Users[name] = u;
				}
				Place(r, u, null);
				Advance(r);
			});
		}

		// An idle table with two seats or more gets its dealer and waits for the dealer's start: after a round the
		// next seat that can bank, else the one seated longest that can.
		void TryStart(Room r)
		{
			if (r.Dead || r.Phase != Phase.Idle) return;
			if (r.Count < 2)
			{
				r.Next = false;
				All(r, PROTOCOL.WAIT_GAME_USER);
				return;
			}
			if (r.BotPending && r.Count < 3) return;
			int d = -1;
			if (r.Next) d = NextDealer(r);
			else
				foreach (Seat s in r.Seats)
					if (CanBank(r, s) && (d < 0 || s.Joined < r.Seats[d].Joined)) d = Array.IndexOf(r.Seats, s);
			if (d < 0)
			{
				All(r, PROTOCOL.ALL_USER_DEALER_FAIL);
				return;
			}
			if (d != r.Dealer) r.Held = 0;
			r.Dealer = d;
			All(r, PROTOCOL.DEALER_SELECT, d);
			All(r, r.Next ? PROTOCOL.WAIT_NEXT_GAME : PROTOCOL.WAIT_GAME_START);
			SetPhase(r, Phase.WaitStart);
		}

		static bool CanBank(Room r, Seat s)
		{
			return s != null && !s.Exiting && (s.Conn != null || s.User.Bot) && s.User.Money >= r.TabStd;
		}

		// The next seat after the dealer that can bank; the dealer itself when nobody else can; -1 for none.
		static int NextDealer(Room r)
		{
			for (int i = 1; i <= 8; i++)
				if (CanBank(r, r.Seats[(r.Dealer + i) % 8])) return (r.Dealer + i) % 8;
			return -1;
		}

		void SetPhase(Room r, Phase p)
		{
			r.Phase = p;
			r.Token++;
			r.Scheduled = false;
			foreach (Seat s in r.Seats)
				if (s != null) s.Done = false;
		}

		void Schedule(Room r, int ms, Action a)
		{
			r.Scheduled = true;
			int t = r.Token;
			Later(ms, () =>
			{
				if (r.Dead || r.Token != t) return;
				r.Scheduled = false;
				a();
				Advance(r);
			});
		}

		static List<Seat> Playing(Room r)
		{
			return r.Seats.Where(s => s != null && s.Playing).ToList();
		}

		static int[] Hand(Seat s)
		{
			int[] h = new int[3];
			s.Cards.CopyTo(h);
			return h;
		}

		static string ShapeName(int card)
		{
			return ((ShapeSingle)((int)CardInt.ToShape(card) - 1)).ToString();
		}

		// A player beats the dealer with an auto against a non-auto or with more points; the dealer wins ties.
		static bool Beats(int[] player, int[] dealer)
		{
			bool pa = CardInt.isAuto(player), da = CardInt.isAuto(dealer);
			return pa != da ? pa : CardInt.getSumSKM(player) > CardInt.getSumSKM(dealer);
		}

		int Draw(Room r)
		{
			int c = r.Deck[r.Deck.Count - 1];
			r.Deck.RemoveAt(r.Deck.Count - 1);
			return c;
		}

		void GiveCard(Room r, Seat s, int i, PROTOCOL p)
		{
			while (s.Cards.Count <= i) s.Cards.Add(Draw(r));
			Send(s, p, ShapeName(s.Cards[i]), (int)CardInt.ToValue(s.Cards[i]));
		}

		string RoomInfo(Room r)
		{
			return Json(new { tab_std = r.TabStd, tab = r.InRound && r.Bank > 0 ? r.Bank : r.TabStd, dea_po = r.Dealer, war_co = r.Held,
				players = r.Seats.Where(s => s != null).Select(s => new { name = s.User.Id, pos = Array.IndexOf(r.Seats, s), coin = s.User.Money,
					is_d = s == r.D && r.Phase != Phase.Idle, wait = r.InRound && !s.Playing }) });
		}

		void StartRound(Room r)
		{
			r.Deck.Clear();
			for (int n = 1; n <= 13; n++)
				for (int sh = 1; sh <= 4; sh++) r.Deck.Add(CardInt.encode(CardInt.intToValue(n), CardInt.intToShape(sh)));
			for (int i = r.Deck.Count - 1; i > 0; i--)
			{
				int j = rng.Next(i + 1);
				int t = r.Deck[i];
				r.Deck[i] = r.Deck[j];
				r.Deck[j] = t;
			}
			r.Bank = 0;
			r.BotCaught = false;
			foreach (Seat s in r.Seats.Where(o => o != null))
			{
				s.Playing = true;
				s.HasBet = s.Caught = s.Win = false;
				s.Bet = 0;
				s.CatchMult = 1;
				s.Cards.Clear();
			}
			SetPhase(r, Phase.DealerBet);
			All(r, PROTOCOL.GAME_START, RoomInfo(r));
			All(r, PROTOCOL.DEALER_SELECT, r.Dealer);
			All(r, PROTOCOL.WAIT_DEALER_BATTING);
		}

		// The dealer's jackpot draw: a random seat wins a part of the jackpot.
		void Bonus(Room r)
		{
			List<Seat> seats = r.Seats.Where(o => o != null).ToList();
			SetPhase(r, Phase.Bonus);
			if (store.Jackpot <= 0)
			{
				All(r, PROTOCOL.JACKPOT_REFUSE);
				return;
			}
			Seat w = seats[rng.Next(seats.Count)];
			long get = Math.Max(1, store.Jackpot * rng.Next(10, 31) / 100);
			store.Jackpot -= get;
			w.User.Money += get;
			All(r, PROTOCOL.JACKPOT_WINNER, Json(seats.Select(s => new { pos = Array.IndexOf(r.Seats, s), get_money = s == w ? get : 0,
				result_money = s.User.Money, win = s == w })));
		}

		void DealerBet(Room r, int amount)
		{
			Seat d = r.D;
			r.Bank = (int)Math.Max(0, Math.Min(amount, d.User.Money));
			d.Bet = r.Bank;
			d.User.Money -= r.Bank;
			All(r, PROTOCOL.DEALER_BATTING_DONE, r.Bank);
			All(r, PROTOCOL.WAIT_USER_BATTING);
			SetPhase(r, Phase.UserBet);
		}

		void UserBet(Room r, Seat s, int amount)
		{
			s.Bet = (int)Math.Max(0, Math.Min(amount, Math.Min(s.User.Money, r.Bank)));
			s.HasBet = true;
			s.User.Money -= s.Bet;
			All(r, PROTOCOL.USER_BATTING, s.User.Id, s.Bet);
		}

		void OpenChoice(Room r)
		{
			All(r, PROTOCOL.WAIT_DEALER_CHOICE);
			SetPhase(r, Phase.DealerChoice);
		}

		// The dealer compares its two cards with one player's hand before its own draw.
		void Catch(Room r, int k)
		{
			Seat t = k >= 0 && k < 8 ? r.Seats[k] : null;
			if (t == null || !t.Playing || t == r.D || t.Caught || CardInt.isAuto(Hand(t))) return;
			int[] dh = Hand(r.D);
			t.Caught = true;
			t.Win = Beats(Hand(t), dh);
			t.CatchMult = CardInt.getMultiplier(dh);
			All(r, PROTOCOL.ONE_RESULT, Json(new { index = k, result = t.Win ? "win" : "lose" }));
		}

		// A bot dealer (or a dropped one): no choice with an auto; else perhaps catch one seat, then draw on 4 or less.
		void BotDealer(Room r)
		{
			Seat d = r.D;
			List<Seat> play = Playing(r);
			if (!CardInt.isAuto(Hand(d)))
			{
				if (!r.BotCaught && play.Count > 2)
				{
					r.BotCaught = true;
					List<Seat> can = play.Where(s => s != d && !s.Caught && !CardInt.isAuto(Hand(s))).ToList();
					int pick = rng.Next(can.Count + 1);
					if (pick < can.Count)
					{
						Catch(r, Array.IndexOf(r.Seats, can[pick]));
						return;
					}
				}
				if (CardInt.getSumSKM(Hand(d)) <= 4) d.Cards.Add(Draw(r));
			}
			Finish(r);
		}

		// Money moves as PlayManager.startResultShow computes it: the losers pay into the bank, then the winners are
		// paid from it in WinMoneyOrder while it lasts; the bank goes back to the dealer.
		void Finish(Room r)
		{
			Seat d = r.D;
			int[] dh = Hand(d);
			List<Seat> seats = Enumerable.Range(1, 8).Select(i => r.Seats[(r.Dealer + i) % 8]).Where(s => s != null && s.Playing).ToList();
			long bank = r.Bank, bets = 0;
			foreach (Seat s in seats)
			{
				if (s == d) continue;
				bets += s.Bet;
				if (!s.Caught) s.Win = Beats(Hand(s), dh);
				if (s.Win) continue;
				long pay = Math.Min((long)s.Bet * (s.Caught ? s.CatchMult : CardInt.getMultiplier(dh)), s.User.Money + s.Bet);
				bank += pay;
				s.User.Money += s.Bet - pay;
			}
			List<int> caught = Enumerable.Range(0, seats.Count).Where(i => seats[i].Caught).ToList();
			foreach (int i in CardInt.WinMoneyOrder(seats.Select(Hand).ToList(), caught))
			{
				Seat s = seats[i];
				if (s == d || !s.Win) continue;
				long paid = Math.Max(0, Math.Min((long)s.Bet * CardInt.getMultiplier(Hand(s)), bank));
				bank -= paid;
				s.User.Money += s.Bet + paid;
			}
			d.User.Money += bank;
			r.Bank = (int)bank;
			store.Jackpot += bets / 100;
			All(r, PROTOCOL.RESULT, Json(new {
				user = seats.Where(s => s != d).Select(s => new { name = s.User.Id, seat = Array.IndexOf(r.Seats, s),
					result = s.Win ? "win" : "lose", bet = s.Bet, money = s.User.Money, card = s.Cards }),
				dealer = new { dealerbet = r.Bank, money = d.User.Money, card = d.Cards } }));
			SetPhase(r, Phase.Result);
		}

		// After every GAME_DONE: the dealer's result, then reserved exits, seats whose connection stayed away and bots
		// that cannot bank leave.
		void EndRound(Room r)
		{
			int next = NextDealer(r);
			r.Held = next == r.Dealer ? r.Held + 1 : 0;
			string game = next != r.Dealer ? "NEW_GAME" : r.Held <= 3 ? "DEALER_THREE" : "CONTINUE_GAME";
			All(r, PROTOCOL.DEALER_RESULT, Json(new { game = game, warring_count = r.Held, table_batting = r.Bank, dealer_money = r.D.User.Money }));
			for (int k = 0; k < 8; k++)
			{
				Seat s = r.Seats[k];
				if (s == null) continue;
				bool exit = s.Exiting;
				s.Playing = s.Dropped = s.Exiting = false;
				if (exit) Send(s, PROTOCOL.EXIT_ROOM_SUCCESS);
				if (exit || s.Conn == null && !s.User.Bot || s.User.Bot && s.User.Money < r.TabStd) Remove(r, k);
			}
			if (r.Dead) return;
			SetPhase(r, Phase.Idle);
			r.Next = true;
			FillBots(r);
			TryStart(r);
		}

		// Makes the seats that the stand-in plays act, and moves the round on once everyone the table waits for is done.
		void Advance(Room r)
		{
			for (Phase was = Phase.Idle; !r.Dead && r.Phase != was; )
			{
				was = r.Phase;
				Seat d = r.D;
				List<Seat> play = Playing(r);
				List<Seat> players = play.Where(s => s != d).ToList();
				switch (r.Phase)
				{
					case Phase.WaitStart:
						if (d.Auto && !r.Scheduled)
							Schedule(r, PauseMs, () => { if (!r.Next && rng.Next(5) == 0) Bonus(r); else StartRound(r); });
						break;
					case Phase.Bonus:
						if (r.Seats.All(s => s == null || s.Auto || s.Done)) StartRound(r);
						break;
					case Phase.DealerBet:
						if (d.Auto) DealerBet(r, r.TabStd);
						break;
					case Phase.UserBet:
						foreach (Seat s in players)
							if (s.Auto && !s.HasBet) UserBet(r, s, r.BetMin * rng.Next(1, 4));
						if (players.All(s => s.HasBet))
						{
							All(r, PROTOCOL.USER_BATTING_DONE);
							All(r, PROTOCOL.WAIT_FIRST_CARD);
							SetPhase(r, Phase.Card1);
						}
						break;
					case Phase.Card1:
					case Phase.Card2:
						int n = r.Phase == Phase.Card1 ? 1 : 2;
						foreach (Seat s in play)
							if (s.Auto)
							{
								while (s.Cards.Count < n) s.Cards.Add(Draw(r));
								s.Done = true;
							}
						if (!play.All(s => s.Done)) break;
						if (n == 1) All(r, PROTOCOL.WAIT_SECOND_CARD);
						else All(r, PROTOCOL.DEALER_AUTO, (short)(CardInt.isAuto(Hand(d)) ? 0 : 1));
						SetPhase(r, n == 1 ? Phase.Card2 : Phase.Third);
						break;
					case Phase.Third:
						// the same rule as PlayManager's forced choices and botPlay_draw
						bool dealerAuto = CardInt.isAuto(Hand(d));
						foreach (Seat s in players)
							if (s.Auto && !s.Done)
							{
								if (!dealerAuto && !CardInt.isAuto(Hand(s)) && CardInt.getSumSKM(Hand(s)) <= 4) s.Cards.Add(Draw(r));
								s.Done = true;
							}
						if (!players.All(s => s.Done)) break;
						All(r, PROTOCOL.ALL_CARD, Json(new { data = play.Select(s => new { user_position = Array.IndexOf(r.Seats, s),
							user_uid = s.User.Id, is_dealer = s == d,
							cards = s.Cards.Select(c => new { card_pa = ShapeName(c), card_va = (int)CardInt.ToValue(c) }) }) }));
						SetPhase(r, Phase.ChoiceReady);
						break;
					case Phase.ChoiceReady:
						// as long as the dealer's client shows the others' third cards
						if (d.Auto && !r.Scheduled) Schedule(r, PauseMs * (players.Count + 1) / 3, () => OpenChoice(r));
						break;
					case Phase.DealerChoice:
						if (d.Auto && !r.Scheduled) Schedule(r, PauseMs, () => BotDealer(r));
						break;
					case Phase.DealerDraw:
						if (d.Auto) Finish(r);
						break;
					case Phase.Result:
						if (play.All(s => s.User.Bot || s.Conn == null || s.Done)) EndRound(r);
						break;
				}
			}
		}
	}
}
