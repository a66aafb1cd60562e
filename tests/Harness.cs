using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using GameServer;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Runs the game as the Player joins it, in process, against the server stand-in: frames of 1/30 s
/// of game time, paced so that the real HTTP and TCP answers arrive in time.
/// </summary>
public static class Harness
{
	public static readonly StandInServer Server;
	public const float Frame = 1f / 30f;
	static readonly string prefs = Path.Combine(Path.GetTempPath(), "cardgame-tests-" + Environment.ProcessId);
	static int runs;

	static Harness()
	{
		// The test thread blocks between frames; keep pool threads free for the HTTP and TCP work.
		ThreadPool.SetMinThreads(32, 32);
		int http = FreePort();
		for (int tries = 0; ; tries++)
		{
			Server = new StandInServer(http, 20000 + new System.Random().Next(400) * 100, new[] { "AGENT1" }, 7) { BotJoinMs = 200, PauseMs = 300, KeepAliveMs = 500 };
			try { Server.Start(); break; }
			catch (SocketException) when (tries < 5) { Server.Stop(); }
		}
		Debug.unityLogger.logEnabled = Environment.GetEnvironmentVariable("TESTLOG") != null;
		Host.Setup("http://127.0.0.1:" + http + "/", prefs);
		GameManager.Instance.Init();
		// The first request of a process is slow (JIT on both sides); make it before the game's
		// own requests, which time out after 5 s of game time.
		WWW warm = new WWW(WebProtocolManager.WEB_URL + "Game/user/login", System.Text.Encoding.UTF8.GetBytes(delme.AesBase64Wrapper.encrypt("{}")), new System.Collections.Generic.Dictionary<string, string>());
		for (int i = 0; i < 1000 && !warm.isDone; i++) Thread.Sleep(10);
	}

	static int FreePort()
	{
		TcpListener l = new TcpListener(IPAddress.Loopback, 0);
		l.Start();
		int port = ((IPEndPoint)l.LocalEndpoint).Port;
		l.Stop();
		return port;
	}

	/// <summary>A new world in the given scene, in English, with no user signed in.</summary>
	public static void Start(string scene, bool newPrefs = true)
	{
		EngineLoop.Reset();
		if (newPrefs) PlayerPrefs.FilePath = Path.Combine(prefs, "prefs" + ++runs + ".txt");
		CFG.WhereLanguage = CountryLanguage.English;
		Lang.Instance.ReadTable();
		USER.MyInfo.Init();
		USER.Notice.Init(null);
		ReconnectionTimeCounter.timeLeft = 0;
		SceneManager.LoadScene(scene);
		Run(0.2f);
	}

	/// <summary>Starts the server stand-in again: every room and connection is gone, the users stay.</summary>
	public static void EmptyRooms()
	{
		Server.Stop();
		Server.Start();
	}

	/// <summary>A user of the server stand-in with the given coins.</summary>
	public static User NewUser(string id, long money)
	{
		lock (Server.store)
			return Server.store.AddUser(id, "secret1", "Nick" + id, "09" + id.GetHashCode(), money);
	}

	public static void Run(float seconds)
	{
		for (float t = 0; t < seconds; t += Frame) Step();
	}

	public static bool RunUntil(Func<bool> done, float seconds = 30)
	{
		for (float t = 0; t < seconds; t += Frame)
		{
			Step();
			if (done()) return true;
		}
		return false;
	}

	static void Step()
	{
		EngineLoop.RunFrame(Frame);
		Thread.Sleep(5);
	}

	/// <summary>
	/// A person of the server stand-in who opens a private room from a plain room client and stays
	/// seated there, so that the Player's user can join the room.
	/// </summary>
	public static FreeNet.CNetSession PrivateRoomOwner(string id, int bank, string password)
	{
		NewUser(id, bank * 2);
		int port;
		lock (Server.store) port = Server.store.Channels.Find(c => c.Level.Id == 99).Port;
		FreeNet.CNetSession owner = FreeNet.CNetSession.Connect("127.0.0.1", port);
		owner.start_receive();
		FreeNet.CPacket init = FreeNet.CPacket.create((short)GameServerMI.PROTOCOL.USER_INIT);
		init.push(id);
		owner.send(init);
		Thread.Sleep(100);
		FreeNet.CPacket create = FreeNet.CPacket.create((short)GameServerMI.PROTOCOL.CREATE_GAME_ROOM_REQ);
		create.push(bank);
		create.push(password);
		owner.send(create);
		Thread.Sleep(100);
		return owner;
	}

	/// <summary>Runs a Player command and what it prints.</summary>
	public static string Do(string command)
	{
		float wait;
		string output = Host.Execute(command, out wait);
		Run(wait);
		return output;
	}

	public static string Show(string path = null)
	{
		return Do(path == null ? "show" : "show " + path);
	}

	public static bool Shown(string path)
	{
		try { return Host.Find(path).activeInHierarchy; } catch (Exception) { return false; }
	}

	public static string L(string key)
	{
		return Lang.Instance.getValue(key);
	}

	/// <summary>The message of the message box on top, which the call closes.</summary>
	public static string Message()
	{
		System.Collections.Generic.List<GameObject> popups = UIManager.Instance.m_popupList;
		Assert.True(popups.Count > 0, "no popup: " + Show());
		string text = popups[popups.Count - 1].transform.Find("Message").GetComponent<UnityEngine.UI.Text>().text;
		UIManager.Instance.OffLastPopup();
		Run(0.3f);
		return text;
	}

	public static string Scene()
	{
		return SceneManager.GetActiveScene().name;
	}

	/// <summary>Signs in from the Title scene and waits for the lobby.</summary>
	public static void SignIn(string id, bool newPrefs = true)
	{
		Start("Title", newPrefs);
		Do("type Canvas/Main/ID " + id);
		Do("type Canvas/Main/Password secret1");
		Do("click Canvas/Main/SignIn");
		Assert.True(RunUntil(() => Scene() == "Lobby" && USER.Notice.list != null), "no lobby after sign-in");
		Run(0.3f);
		while (UIManager.Instance.m_popupList.Count > 0) UIManager.Instance.OffLastPopup();
		Run(0.5f);
	}
}
