namespace CommOptions
{
	/// <summary>
	/// Where the room server and the web server are, how to enter a room, and the waiting times of the table.
	/// Room server ports: 7000 + level * 10 for a level's public tables, 7990 for private rooms.
	/// </summary>
	public static class ServerDefine
	{
		public static string AddressDefault = "203.0.113.10";
		public static string Address = AddressDefault;
		public static int Port = PortBase;
		public const int PortBase = 7000;

		public static string DBip = "203.0.113.10";
		public static string DBAddress = "http://" + DBip + ":8080";

		public static ConnectionMode connectionMode = ConnectionMode.OpenPublic;
		// the login id of the user whose room to join; used once by ConnectHelper, then cleared
		public static string targetRoomId = "";
		public static string PrivateRoomPassword = "";
		public static int PrivateRoomBankSize;

		// seconds the others wait for a player's draw or check (the view opens, then 8 s to choose)
		public const float WaitTime_PlayerChoiceOther = 9f;

		public static void setAddress(string address)
		{
			Address = address;
		}

		public static void setAddressToDefault()
		{
			Address = AddressDefault;
		}

		public static void setPort(int level)
		{
			Port = PortBase + level * 10;
		}

		public static void setPortPrivateDefault()
		{
			Port = PortBase + 990;
		}

		// seconds the dealer has for each choice: more players, more seats to think about
		public static int WaitTime_DealerChoice(int playingUserCount)
		{
			return 6 + playingUserCount;
		}

		// seconds the others wait for each of the dealer's choices
		public static float WaitTime_DealerChoiceOther(int playingUserCount)
		{
			return WaitTime_DealerChoice(playingUserCount) + 1f;
		}
	}

	public enum ConnectionMode
	{
		OpenPublic,		// a public table of the channel (or the table of targetRoomId)
		OpenPrivate,	// create a private room: bank size and password
		InvitePrivate	// join the private room of targetRoomId with its password
	}

	public enum PlayPhase
	{
		Preparing
	}

	public enum ServerPhase
	{
		WaitForPlayersReady,
		WaitForPlayersBet,
		WaitForPlayersHit
	}

	public enum LockingPhase
	{
		LOCK
	}

	public class SingleUserInfo
	{
		public string accout_id;
		public string picture;
		public string userName;
	}
}
