/*
 * Plays whole room jobs through the Harness. Sit restarts the server's rooms, zeroes its jackpot,
 * creates a user, signs in and waits until the name shows on Seat7; each test then waits on UI
 * paths or PlayManager state with RunUntil and acts through Do. Server.store is read and changed
 * only under its lock, to check coins and banks and to force states such as a large jackpot or
 * negative money. Server settings a test changes are put back in finally blocks.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using static Harness;

// Game-room jobs, run as the Player joins the Game scene, against the room stand-in. The
// cards are the server's shuffle, so a round's test follows whichever branch the cards take.
public class GameTests
{
	/// <summary>
	/// Found afresh on each read, so it follows whichever Game scene is loaded.
	/// </summary>
	static PlayManager Pm { get { return GameObject.Find("PlayManager").GetComponent<PlayManager>(); } }

	/// <summary>Signs in and sits at a table of the level.</summary>
	static void Sit(string id, long money, int level = 1)
	{
		EmptyRooms();
		lock (Server.store) Server.store.Jackpot = 0;
		NewUser(id, money);
		SignIn(id);
		Do("click Canvas/Main/UI_GroupRoom/Level" + level + "/Enter");
		SeatOf(id);
	}

	static void SeatOf(string id)
	{
		Assert.True(RunUntil(() => Scene() == "Game" && Show("Canvas/Seats/Seat7").Contains(id)), Show());
	}

	/// <summary>Makes the dealer's jackpot draw (a Random.Range(0, 5) of 0) come out as asked.</summary>
	static void Jackpot(bool win)
	{
		// Tries seeds 1, 2, … until the first Random.Range(0, 5) of a seed is 0 exactly when win
		// is asked, then seeds again with it, because the probe used up that draw; the game's next
		// draw must be the jackpot's for this to hold.
		int seed = 0;
		do { Random.InitState(++seed); } while ((Random.Range(0, 5) == 0) != win);
		Random.InitState(seed);
	}

	static bool BetOpen() { return Show("Canvas/Betting").Contains("Bet [button]"); }

	/// <summary>The user's part of a round as a plain player, up to the result on the own seat.</summary>
	static void PlayRound(bool draw)
	{
		Assert.True(RunUntil(BetOpen, 60), Show());
		Do("click Canvas/Betting/Bet");
		Assert.True(RunUntil(() => Shown("Canvas/Hand/Open")), Show());
		Do("click Canvas/Hand/Open");
		Assert.True(RunUntil(() => Show("Canvas/Choice").Contains("Draw [button]") || Pm.playerMe.myCards.Count == 3 || Shown("Canvas/MeWin")), Show());
		// The Draw/Check choice is clicked only if it appears, since a third card or an early
		// result can come instead.
		if (Show("Canvas/Choice").Contains("Draw [button]")) Do(draw ? "click Canvas/Choice/Draw" : "click Canvas/Choice/Check");
		Assert.True(RunUntil(() => Shown("Canvas/MeWin/Win") || Shown("Canvas/MeWin/Lose"), 60), Show());
	}

	static long Money(string id)
	{
		lock (Server.store) return Server.store.Users[id].Money;
	}

	[Fact]
	public void SeatErrorsShowTheirMessageAndGoBackToTheLobby()
	{
		// The owner's connection holds the private room; closing it in finally frees it even when
		// an assertion fails.
		EmptyRooms();
		FreeNet.CNetSession owner = PrivateRoomOwner("gameowner1", 10000, "right99");
		try
		{
			NewUser("gameguest1", 20000);
			SignIn("gameguest1");
			Do("click Canvas/Main/PrivateEnter");
			Run(0.3f);
			Do("type Canvas/Popup_Invite(Clone)/Name gameowner1");
			Do("type Canvas/Popup_Invite(Clone)/Password wrong99");
			Do("click Canvas/Popup_Invite(Clone)/OK");
			// A wrong password still loads the Game scene and shows WrongPassword there; OK then
			// returns to the Lobby.
			Assert.True(RunUntil(() => Scene() == "Game" && Shown("Canvas/Popup")), Show());
			Assert.Contains(L("WrongPassword"), Show("Canvas/Popup"));
			Do("click Canvas/Popup/OK");
			Assert.True(RunUntil(() => Scene() == "Lobby"));
		}
		finally
		{
			owner.close();
		}
	}

	[Fact]
	public void AloneTheWaitingMessageShowsUntilASecondPlayerSits()
	{
		// A robot join delay of 1.5 s leaves WaitUser on screen right after sitting; 200 ms,
		// restored in finally, matches the Harness setting.
		Server.BotJoinMs = 1500;
		try
		{
			Sit("gamewait1", 3000);
			Assert.True(Shown("Canvas/WaitUser"), Show());
			Assert.True(RunUntil(() => !Shown("Canvas/WaitUser")));
			Assert.Contains("robot", Show("Canvas/Seats"));
		}
		finally
		{
			Server.BotJoinMs = 200;
		}
	}

	[Fact]
	public void WholeRoundAsAPlayer()
	{
		Sit("gameplayer1", 3000);
		Assert.True(RunUntil(BetOpen, 60), Show());
		// The dealer's seat index comes from players, and that seat shows the 5,000 bet.
		Assert.Contains("Bet \"5,000\"", Show("Canvas/Seats/Seat" + Pm.players.ToList().IndexOf(Pm.playerDealer)));
		string betting = Show("Canvas/Betting");
		// With 3000 coins the bet runs from 100 to 3,000 and starts at the minimum.
		Assert.Contains("Min [button]\n    Text \"100\"", betting);
		Assert.Contains("Max [button]\n    Text \"3,000\"", betting);
		Assert.Contains("Value \"100\"", betting);
		// The 100 and 1000 buttons add to the starting 100, giving 1,200; the slider at 537 snaps
		// to 540.
		Do("click Canvas/Betting/100");
		Do("click Canvas/Betting/1000");
		Assert.Contains("Value \"1,200\"", Show("Canvas/Betting"));
		Do("slide Canvas/Betting/Slider 537");
		Run(0.1f);
		Assert.Contains("Value \"540\"", Show("Canvas/Betting"));
		Do("click Canvas/Betting/Bet");
		// Waits until each seat in play has a bet.
		Assert.True(RunUntil(() => Pm.players.All(p => !p.imPlaying || p.betSize > 0)));
		Assert.Contains("Bet \"540\"", Show("Canvas/Seats/Seat7"));
		Assert.True(RunUntil(() => Shown("Canvas/Hand/Open")), Show());
		// Hand cards use sprites named Cards/shape_value.
		Assert.Matches("Card1 \\(Cards/[a-z]+_[a-z]+\\)", Show("Canvas/Hand"));
		Do("click Canvas/Hand/Open");
		Assert.True(RunUntil(() => Show("Canvas/Choice").Contains("Draw [button]") || Pm.playerMe.myCards.Count == 3 || Shown("Canvas/MeWin")), Show());
		if (Show("Canvas/Choice").Contains("Draw [button]"))
		{
			Do("click Canvas/Choice/Draw");
			Assert.True(RunUntil(() => Pm.playerMe.myCards.Count == 3));
		}
		Assert.True(RunUntil(() => Shown("Canvas/MeWin/Win") || Shown("Canvas/MeWin/Lose"), 60), Show());
		// Each other non-dealer seat in play must show a Win or Lose mark before the coins are
		// read.
		Assert.True(RunUntil(() => Pm.players.All(p => !p.imPlaying || p.dealer || Shown("Canvas/Seats/" + p.name + "/Winner/Win") || Shown("Canvas/Seats/" + p.name + "/Winner/Lose") || p == Pm.playerMe), 30), Show());
		long money = Money("gameplayer1");
		// The server balance has moved from 3000, and that amount then shows on Seat7 and, after
		// ExitNow, on the lobby's coin label.
		Assert.NotEqual(3000, money);
		Assert.True(RunUntil(() => Show("Canvas/Seats/Seat7").Contains("Money \"" + money.ToString("N0") + " Coins\"")), Show());
		Pm.ExitNow();
		Assert.True(RunUntil(() => Scene() == "Lobby" && Show("Canvas/Main/Coin").Contains(money.ToString("N0"))));
	}

	static bool ResultsShown()
	{
		return Pm.players.All(p => !p.imPlaying || p.dealer || Shown("Canvas/Seats/" + p.name + "/Winner/Win") || Shown("Canvas/Seats/" + p.name + "/Winner/Lose") || (p == Pm.playerMe && Shown("Canvas/MeWin")));
	}

	[Fact]
	public void WholeRoundAsTheDealer()
	{
		Sit("gamedealer1", 30000);
		// No jackpot win this round, so its popup does not cover the dealer's choice.
		Jackpot(false);
		Assert.True(RunUntil(() => Pm.playerMe.dealer && Show("Canvas/Seats/Seat7").Contains("Bet \"5,000\""), 60), Show());
		// Either the choice panel or a nonzero ResultMoneyBuffer ends the wait; if no choice
		// appears, the user's hand must be an auto, under 4 points or three cards.
		Assert.True(RunUntil(() => Shown("Canvas/DealerChoice") || Pm.playerDealer.ResultMoneyBuffer != 0, 60), Show());
		if (Shown("Canvas/DealerChoice"))
		{
			// The first seat with both a Catch button and catchable set; FirstOrDefault falls back
			// to 0, which the next assert then checks.
			int target = Enumerable.Range(0, 7).FirstOrDefault(i => Shown("Canvas/DealerChoice/Catch" + i) && Pm.players[i].catchable);
			Assert.True(Shown("Canvas/DealerChoice/Catch" + target), "a catch button for each catchable seat");
			Do("click Canvas/DealerChoice/Catch" + target);
			Assert.True(RunUntil(() => Shown("Canvas/Seats/Seat" + target + "/Winner/Win") || Shown("Canvas/Seats/Seat" + target + "/Winner/Lose")), Show());
			// A second choice may follow the catch; Check ends it.
			Assert.True(RunUntil(() => Shown("Canvas/DealerChoice") || Pm.playerDealer.ResultMoneyBuffer != 0), Show());
			if (Shown("Canvas/DealerChoice")) Do("click Canvas/DealerChoice/Check");
		}
		else
			Assert.True(Pm.playerMe.auto || CardDefine.CardInt.getSumSKM(Pm.playerMe.finalCards) < 4 || Pm.playerMe.myCards.Count == 3);
		// the result show steps the dealer's bank label seat by seat, 2 s apart, up to the server's final bank
		Assert.True(RunUntil(() => Pm.playerDealer.ResultMoneyBuffer != 0, 30), Show());
		int bank;
		// The bank is read from the server while the label is still stepping toward it.
		lock (Server.store) bank = Server.store.RoomOf("gamedealer1", out _).Bank;
		// Two seconds per non-dealer seat in play, plus one: with three such seats, 7 s.
		Run(2 * Pm.players.Count(p => p.imPlaying && !p.dealer) + 1);
		Assert.Contains("Bet \"" + bank.ToString("N0") + "\"", Show("Canvas/Seats/Seat7"));
		Assert.True(ResultsShown(), Show());
		Assert.True(RunUntil(() => Show("Canvas/Seats/Seat7/Money").Contains(Money("gamedealer1").ToString("N0"))), Show());
	}

	[Fact]
	public void NextRoundStartsByItselfWithTheNextDealer()
	{
		Sit("gamenext1", 3000);
		PlayRound(false);
		// The dealer seat is noted after the round; the next betting phase must come with a
		// different one, and the user must not be it.
		int dealer = Pm.dealerSeat;
		Assert.True(RunUntil(() => Pm.dealerSeat != dealer && BetOpen(), 60), Show());
		Assert.False(Pm.playerMe.dealer);
		Assert.True(Pm.playerDealer.dealerMarker.activeSelf);
	}

	[Fact]
	public void ChatGoesToTheRoomAndShowsOverTheSeatAndInTheLog()
	{
		Sit("gamechat1", 3000);
		// Typing in the chat sends the line, which shows over Seat7 and in the log as "id : text".
		Do("click Canvas/Chat");
		Do("keyboard hello table");
		Assert.True(RunUntil(() => Show("Canvas/Seats/Seat7/Chat").Contains("hello table")), Show());
		Assert.Contains("gamechat1 : hello table", Show("Canvas/ChatPanel/Log"));
	}

	[Fact]
	public void JackpotWinnerShowsAndTheRoundGoesOn()
	{
		Sit("gamejack1", 30000);
		// A jackpot win is seeded together with a 20,000,000,000 pot so that the win popup shows.
		Jackpot(true);
		long before = 20000000000;
		lock (Server.store) Server.store.Jackpot = before;
		Assert.True(RunUntil(() => Shown("Canvas/JackpotWin"), 60), Show());
		string win = Show("Canvas/JackpotWin");
		// The winner is a robot or the user, shown with the default profile picture.
		Assert.Matches("Name \"(robot\\d+|gamejack1)\"", win);
		Assert.Contains("Profile (Game/profile)", win);
		// Waits until the amount has moved off 0 and the popup has closed; the label must then
		// equal what left the server's pot.
		Assert.True(RunUntil(() => !Show("Canvas/JackpotWin/Money").Contains("\"0\"") && !Shown("Canvas/JackpotWin") , 20), Show());
		long won;
		lock (Server.store) won = before - Server.store.Jackpot;
		Assert.Equal(string.Format("{0:N0}", won), Pm.jackpotWin.winMoneyText.text);
		// After the popup the round goes on and some non-dealer seat bets.
		Assert.True(RunUntil(() => Pm.players.Any(p => !p.dealer && p.betSize > 0), 30), Show());
	}

	[Fact]
	public void MenuTurnsTheMusicOffAndOn()
	{
		Sit("gamemenu1", 3000);
		AudioSource music = GameObject.Find("BGMPlayer").GetComponent<AudioSource>();
		Do("click Canvas/MenuButton");
		Run(0.3f);
		Do("click Canvas/Menu/MusicOff");
		Assert.False(music.isPlaying);
		Assert.True(Shown("Canvas/Menu/MusicOn") && !Shown("Canvas/Menu/MusicOff"));
		Do("click Canvas/Menu/MusicOn");
		Assert.True(music.isPlaying);
		Assert.True(Shown("Canvas/Menu/MusicOff"));
		Do("click Canvas/Menu/Close");
		Assert.False(Shown("Canvas/Menu"));
	}

	static void AskExit()
	{
		// Menu, Home, then OK on the confirm box, with 0.3 s of frames after each click.
		Do("click Canvas/MenuButton");
		Run(0.3f);
		Do("click Canvas/Menu/Home");
		Run(0.3f);
		Do("click Canvas/Confirm/OK");
		Run(0.3f);
	}

	[Fact]
	public void ExitLeavesAtOnceOrAtTheRoundsEndAndTheLobbyHoldsReentry()
	{
		Sit("gameexit1", 30000);
		// Exiting while the jackpot popup shows leaves for the Lobby within 2 s, and a second
		// later the server's coins are unchanged.
		Jackpot(true);
		lock (Server.store) Server.store.Jackpot = 1000000;
		Assert.True(RunUntil(() => Shown("Canvas/JackpotWin"), 60), Show());
		long coins = Money("gameexit1");
		AskExit();
		Assert.True(RunUntil(() => Scene() == "Lobby", 2));
		Run(1);
		Assert.Equal(coins, Money("gameexit1"));
		lock (Server.store) Server.store.Users["gameexit1"].Money = 3000;
		// Entering again right away shows ReEnterWait before seating.
		Do("click Canvas/Main/UI_GroupRoom/Level1/Enter");
		Assert.True(RunUntil(() => Shown("Canvas/Popup_ReEnterWait(Clone)")));
		SeatOf("gameexit1");
		Assert.True(RunUntil(BetOpen, 60), Show());
		// During betting, exit is only reserved: ExitReserve shows and Cancel removes it. A second
		// request keeps the user in Game until the round ends, then goes to the Lobby with the
		// re-entry wait running.
		AskExit();
		Assert.True(Shown("Canvas/ExitReserve"));
		Do("click Canvas/ExitReserve/Cancel");
		Assert.False(Shown("Canvas/ExitReserve"));
		AskExit();
		Assert.True(Shown("Canvas/ExitReserve") && Scene() == "Game");
		PlayRound(false);
		Assert.True(RunUntil(() => Scene() == "Lobby", 30), Show());
		Assert.True(ReconnectionTimeCounter.timeLeft > 0);
	}

	[Fact]
	public void ServerGoingAwayShowsTheDisconnectPopupAndGoesToTheLobby()
	{
		Sit("gamedrop1", 3000);
		// Closes the server side of the user's own connection.
		lock (Server.store)
			Server.store.Channels.SelectMany(c => c.Conns).First(c => c.User != null && c.User.Id == "gamedrop1").Net.close();
		Assert.True(RunUntil(() => Shown("Canvas/Popup")), Show());
		Assert.Contains(L("Disconnected"), Show("Canvas/Popup"));
		Do("click Canvas/Popup/OK");
		Assert.True(RunUntil(() => Scene() == "Lobby"));
	}

	[Fact]
	public void OutOfMoneyIsToldAndTakenToTheLobby()
	{
		Sit("gamebroke1", 1000);
		Assert.True(RunUntil(BetOpen, 60), Show());
		// Max bets all 1000 coins, so the server balance reaches 0; the balance is then forced to
		// -10000 before the round ends, and the LostAllMoney popup must follow.
		Do("click Canvas/Betting/Max");
		Do("click Canvas/Betting/Bet");
		Assert.True(RunUntil(() => Money("gamebroke1") == 0), Show());
		lock (Server.store) Server.store.Users["gamebroke1"].Money = -10000;
		Assert.True(RunUntil(() => Shown("Canvas/Popup"), 60), Show());
		// The popup text is compared with its line breaks written as \n, the form Show prints.
		Assert.Contains(L("LostAllMoney").Replace("\n", "\\n"), Show("Canvas/Popup"));
		Do("click Canvas/Popup/OK");
		Assert.True(RunUntil(() => Scene() == "Lobby"));
	}

	[Fact]
	public void ComingBackToARoundInProgressRestoresTheTable()
	{
		Sit("gameback1", 3000);
		try
		{
			Assert.True(RunUntil(BetOpen, 60), Show());
			// An 8 s server pause keeps the round in progress while the user leaves and returns;
			// 300 ms is restored after the check and again in finally.
			Server.PauseMs = 8000;
			Do("click Canvas/Betting/Bet");
			Assert.True(RunUntil(() => Pm.playerMe.myCards.Count == 2 && Shown("Canvas/Hand/Open"), 30), Show());
			int[] cards = (int[])Pm.playerMe.finalCards.Clone();
			// After the pause command the game must end up in the Lobby's main panel.
			Do("pause");
			Assert.True(RunUntil(() => Scene() == "Lobby" && Shown("Canvas/Main")));
			Do("click Canvas/Main/UI_GroupRoom/Level1/Enter");
			SeatOf("gameback1");
			Assert.True(RunUntil(() => Pm.playerMe.myCards.Count >= 2), Show());
			// The restored seat shows the bet of 100 and the same first two cards, and the first
			// card's face appears within 3 s on the seat or in the hand.
			Assert.Contains("Bet \"100\"", Show("Canvas/Seats/Seat7"));
			Assert.Equal(cards.Where(c => c != 0), Pm.playerMe.finalCards.Take(2));
			string face = "(Cards/" + CardDefine.CardInt.ToShape(cards[0]) + "_" + CardDefine.CardInt.ToValue(cards[0]) + ")";
			Assert.True(RunUntil(() => Show("Canvas/Seats/Seat7/Cards").Contains(face) || Show("Canvas/Hand").Contains(face), 3), Show());
			Server.PauseMs = 300;
			Assert.True(RunUntil(BetOpen, 120), Show());
		}
		finally
		{
			Server.PauseMs = 300;
		}
	}

	[Fact]
	public void DebugButtonsSwitchBotPlayAndTheLogView()
	{
		Sit("gamebot1", 3000);
		// LLLRRR then Reset turns on Cheat and bot play, which bets through a round alone; Reset
		// turns both off again. LLRRRL then Reset toggles DebugView.
		foreach (char b in "LLLRRR") Do("click Canvas/Debug1/" + b);
		Do("click Canvas/Debug1/Reset");
		Assert.True(Shown("Canvas/Cheat") && Pm.botPlaying);
		Assert.True(RunUntil(() => Shown("Canvas/MeWin/Win") || Shown("Canvas/MeWin/Lose"), 90), Show());
		Assert.True(Pm.playerMe.betSize > 0);
		Do("click Canvas/Debug1/Reset");
		Assert.False(Shown("Canvas/Cheat") || Pm.botPlaying);
		foreach (char b in "LLRRRL") Do("click Canvas/Debug1/" + b);
		Do("click Canvas/Debug1/Reset");
		Assert.True(Shown("Canvas/DebugView"));
		Do("click Canvas/Debug1/Reset");
		Assert.False(Shown("Canvas/DebugView"));
		Do("click Canvas/Debug1/Logger");
		Assert.True(Shown("Canvas/Logger"));
	}
}
