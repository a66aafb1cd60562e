// Stand-in for the game's servers (not the real web API or room server): the data they keep, in memory.
// One Store serves both halves, so the lobby sees the money that a round moved. Lock the Store to touch it.
using System;
using System.Collections.Generic;

namespace GameServer
{
	public class User
	{
		public string Id, Password, Nick, Phone, BankInfo, ManagerCode;
		public long Money;
		public bool Bot;
	}

	// A deposit (tag 2) or withdraw (tag 1) request; status 2 = settled.
	public class MoneyRequest
	{
		public int Index, Tag, Status;
		public string UserId, Info;
		public long Money;
		public DateTime Date;
	}

	public class Notice
	{
		public int Idx, Status;
		public string Text;
	}

	// A room level of Game/room/get_info. Level 99 holds the private rooms: its BattingMin 99 is the client's marker, and
	// its TableBatting 0 keeps its channel out of RoomChannelInfo's choice for a public level (which matches table_batt).
	public class Level
	{
		public int Id, TableBatting, BattingMin, EnterMin, EnterMax;
	}

	// A room-server port: tables of one level (or the private rooms), and the connections made to it.
	public class Channel
	{
		public int Idx, Port;
		public Level Level;
		public readonly List<Room> Rooms = new List<Room>();
		public readonly List<Conn> Conns = new List<Conn>();
	}

	public class Store
	{
		public readonly Dictionary<string, User> Users = new Dictionary<string, User>();
		public readonly List<MoneyRequest> Requests = new List<MoneyRequest>();
		public readonly List<Notice> Notices = new List<Notice>();
		public readonly List<Level> Levels = new List<Level>();
		public readonly List<Channel> Channels = new List<Channel>();
		public readonly HashSet<string> ManagerCodes;
		public long Jackpot = 1000000;
		public string HelpText = "How to play\n" +
			"Every player gets two cards and may draw a third. Points are the sum of the card values (ace 1, ten and faces 0) modulo 10.\n" +
			"Two cards making 8 or 9 are an auto and win against any hand that is not an auto.\n" +
			"Two cards of one suit or number pay double; three of one suit pay 3 times, three of one number 5 times.\n" +
			"The dealer banks the table and wins ties. The dealer may catch a player before drawing.";
		public string BankInfo = "Deposit to: Stand-in Bank\nAccount: 000-0000-0000\nHolder: Card Table\nWrite your login id with the deposit.";

		public Store(string[] managerCodes, int roomBasePort)
		{
			ManagerCodes = new HashSet<string>(managerCodes);
			int[,] levels = { { 1, 5000, 100, 1000, 100000 }, { 2, 20000, 500, 10000, 500000 },
				{ 3, 100000, 2000, 50000, 2000000 }, { 4, 500000, 10000, 200000, 10000000 }, { 99, 0, 99, 5000, 1000000 } };
			for (int i = 0; i < levels.GetLength(0); i++)
			{
				Level l = new Level { Id = levels[i, 0], TableBatting = levels[i, 1], BattingMin = levels[i, 2], EnterMin = levels[i, 3], EnterMax = levels[i, 4] };
				Levels.Add(l);
				// two channels per public level on base + level * 10 (+1), one for the private rooms on base + 990
				for (int k = 0; k < (l.Id == 99 ? 1 : 2); k++)
					Channels.Add(new Channel { Idx = Channels.Count + 1, Port = roomBasePort + l.Id * 10 + k, Level = l });
			}
			string[] notices = { "Welcome to the card table! Deposits and withdrawals are settled at once.",
				"A part of every round's bets goes to the jackpot. The dealer's draw may win it for a lucky seat.",
				"Be fair: one account per player." };
			for (int i = 0; i < notices.Length; i++) Notices.Add(new Notice { Idx = i + 1, Text = notices[i], Status = 1 });
		}

		public User AddUser(string id, string password, string nick, string phone, long money)
		{
			User u = new User { Id = id, Password = password, Nick = nick, Phone = phone, BankInfo = "", ManagerCode = "", Money = money };
			Users[id] = u;
			return u;
		}

		// The room and seat index where a user sits, or null.
		public Room RoomOf(string userId, out int seat)
		{
			foreach (Channel c in Channels)
				foreach (Room r in c.Rooms)
					for (seat = 0; seat < 8; seat++)
						if (r.Seats[seat] != null && r.Seats[seat].User.Id == userId) return r;
			seat = -1;
			return null;
		}
	}
}
