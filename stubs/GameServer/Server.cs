// Stand-in for the game's servers (not the real web API or room server): one process that answers the web API
// on http://127.0.0.1:HTTP/ and runs the room server on 127.0.0.1, a TCP port per channel.
// dotnet run --project stubs/GameServer -- [--http 8080] [--room 7000] [--manager-codes CODE1,CODE2] [--seed N]
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using FreeNet;

namespace GameServer
{
	public partial class StandInServer
	{
		public readonly Store store;
		// bots sit down this long after a person or the bot before them; a bot dealer waits PauseMs before it
		// starts a round or chooses, and PauseMs / 3 per player for the others' third-card show; every
		// connection gets a KEEP_ALIVE each KeepAliveMs
		public int BotJoinMs = 2000, PauseMs = 3000, KeepAliveMs = 5000;

		readonly int httpPort;
		readonly Random rng;
		HttpListener http;
		readonly List<TcpListener> listeners = new List<TcpListener>();
		Timer keepAlive;
		volatile bool stopped;

		public StandInServer(int httpPort, int roomBasePort, string[] managerCodes, int seed)
		{
			this.httpPort = httpPort;
			store = new Store(managerCodes, roomBasePort);
			rng = new Random(seed);
		}

		public void Start()
		{
			stopped = false;
			listeners.Clear();
			http = new HttpListener();
			http.Prefixes.Add("http://127.0.0.1:" + httpPort + "/");
			http.Start();
			new Thread(WebLoop) { IsBackground = true }.Start();
			foreach (Channel c in store.Channels)
			{
				TcpListener l = new TcpListener(IPAddress.Loopback, c.Port);
				l.Start();
				listeners.Add(l);
				new Thread(() => AcceptLoop(c, l)) { IsBackground = true }.Start();
			}
			keepAlive = new Timer(_ => KeepAlive(), null, KeepAliveMs, KeepAliveMs);
		}

		public void Stop()
		{
			stopped = true;
			keepAlive?.Dispose();
			try { http?.Close(); } catch (ObjectDisposedException) { }
			foreach (TcpListener l in listeners) l.Stop();
			lock (store)
				foreach (Channel c in store.Channels)
				{
					foreach (Conn n in c.Conns) n.Net.close();
					c.Conns.Clear();
					c.Rooms.Clear();
				}
		}

		// Runs a on the state after ms, unless the server stopped.
		void Later(int ms, Action a)
		{
			Task.Delay(ms).ContinueWith(_ => { lock (store) if (!stopped) a(); });
		}

		public static void Main(string[] args)
		{
			int http = 8080, room = 7000, seed = Environment.TickCount;
			string[] codes = { "AGENT1" };
			for (int i = 0; i + 1 < args.Length; i += 2)
			{
				switch (args[i])
				{
					case "--http": http = int.Parse(args[i + 1]); break;
					case "--room": room = int.Parse(args[i + 1]); break;
					case "--manager-codes": codes = args[i + 1].Split(','); break;
					case "--seed": seed = int.Parse(args[i + 1]); break;
					default: Console.Error.WriteLine("unknown setting " + args[i]); return;
				}
			}
			StandInServer s = new StandInServer(http, room, codes, seed);
			s.Start();
			Console.WriteLine("Server stand-in: web API on http://127.0.0.1:" + http + "/, room channels on " +
				string.Join(", ", s.store.Channels.ConvertAll(c => c.Port + " (level " + c.Level.Id + ")")) +
				", manager codes " + string.Join(",", codes) + ", seed " + seed);
			Thread.Sleep(Timeout.Infinite);
		}
	}
}
