/*
 * Runs lobby jobs after SignIn and checks both what the scene shows and what the test server
 * stores, always under Server.store's lock. Message reads and closes the top popup, so each check
 * that expects a message box needs that box on top. Start("Lobby", false) keeps the same
 * preferences file, so a choice such as skipping a notice is still there on the next entry.
 */
using UnityEngine;
using Xunit;
using static Harness;

// Lobby jobs, each run as the Player joins the Lobby scene, against the server stand-in.
public class LobbyTests
{
	static long Balance(string id)
	{
		lock (Server.store) return Server.store.Users[id].Money;
	}

	[Fact]
	public void MainPanelShowsCoinsRankJackpotAndLockedLevels()
	{
		NewUser("lobbymain1", 30000);
		lock (Server.store) Server.store.Jackpot = 1000000;
		USER.UserLevel.setLevels(new long[] { 1000, 100000, 2000000 });
		// Clears the panel's static level list by reflection so it is built again from the tiers
		// just set.
		typeof(Panel_Lobby_Main).GetField("m_levelList", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, null);
		SignIn("lobbymain1");
		string main = Show("Canvas/Main");
		Assert.Contains("Coin \"30,000\"", main);
		Assert.Contains("Rank (Rank/Bronze)", main);
		Assert.Contains("Jackpot \"1,000,000 Coins\"", main);
		// The last level shows an open top, "200,000~".
		Assert.Contains("LimitValue \"1,000~100,000\"", main);
		Assert.Contains("LimitValue \"200,000~\"", main);
		// At 30000 coins Level2 is open and Level3 is locked.
		Assert.True(!Shown("Canvas/Main/UI_GroupRoom/Level2/Lock") && Shown("Canvas/Main/UI_GroupRoom/Level3/Lock"));
		lock (Server.store) Server.store.Jackpot = 1300000;
		// 25 s after the pot changes, the label shows neither value; 6 s later it shows the new
		// one.
		Run(25);
		string jackpot = Show("Canvas/Main/Jackpot");
		Assert.DoesNotContain("1,000,000", jackpot);
		Assert.DoesNotContain("1,300,000", jackpot);
		Run(6);
		Assert.Contains("1,300,000", Show("Canvas/Main/Jackpot"));
	}

	[Fact]
	public void NoticesPopUpOnFirstEntryAndOneCanBeSkippedToday()
	{
		NewUser("lobbynote1", 0);
		SignIn("lobbynote1");
		Start("Lobby", false);
		string popups = Show("Canvas");
		Assert.Contains("Welcome to the card table", popups);
		Assert.Contains("Be fair", popups);
		// The skip is kept in the preferences file, so the next entry shows only the first notice.
		Do("click Canvas/Popup_Notice(Clone)/DontShowToday");
		Start("Lobby", false);
		popups = Show("Canvas");
		Assert.Contains("Welcome to the card table", popups);
		Assert.DoesNotContain("Be fair", popups);
	}

	[Fact]
	public void UserInfoShowsTheLevelBarAndChangesThePhone()
	{
		NewUser("lobbyinfo1", 30000).Nick = "Knull Lin";
		SignIn("lobbyinfo1");
		Do("click Canvas/Main/Profile");
		Run(0.2f);
		string info = Show("Canvas/UserInfo");
		Assert.Contains("Name \"Knull Lin\"", info);
		Assert.Contains("Coin \"30,000\"", info);
		// Bar fill: (30000 - 20000) / (100000 - 20000) = 0.125, shown as 0.13.
		Assert.Contains("LevelBar (Lobby/bar) fill 0.13", info);
		Assert.Contains("Min \"20,000\"", info);
		Assert.Contains("Max \"100,000\"", info);
		Do("click Canvas/UserInfo/Edit");
		Do("type Canvas/ChangeUserInfo/Phone 0977123456");
		Do("click Canvas/ChangeUserInfo/ChangePhone");
		Run(0.5f);
		// Success must be followed by the new phone on both client and server.
		Assert.Equal(L("Success"), Message());
		Assert.Equal("0977123456", USER.MyInfo.phone);
		lock (Server.store) Assert.Equal("0977123456", Server.store.Users["lobbyinfo1"].Phone);
	}

	[Fact]
	public void ChangeUserInfoChecksShowTheirMessages()
	{
		NewUser("lobbyinfo2", 0).BankInfo = "Bank 000-111-222";
		NewUser("lobbyinfo3", 0).Phone = "0955000111";
		SignIn("lobbyinfo2");
		Do("click Canvas/Main/Profile");
		Do("click Canvas/UserInfo/Edit");
		// Rows run in order, and each field keeps what was typed: field, value, button and
		// expected message, where an empty button only types. 0955000111 is lobbyinfo3's phone,
		// and the bank text equals lobbyinfo2's own. Both new-password fields end at other11, so
		// the last ChangePassword succeeds.
		string[][] cases = {
			new[] { "CurrentPassword", "wrong11", "ChangePassword", "NowPwFail" },
			new[] { "CurrentPassword", "secret1", "ChangePassword", "PasswordShort" },
			new[] { "Password", "secret1", "ChangePassword", "NewPwFail" },
			new[] { "PasswordConfirm", "secret1", "ChangePassword", "NowPwMatch" },
			new[] { "Password", "other11", "", "" },
			new[] { "PasswordConfirm", "other11", "", "" },
			new[] { "Phone", "0911", "ChangePhone", "PhoneShort" },
			new[] { "Phone", new string('1', 31), "ChangePhone", "PhoneLong" },
			new[] { "Phone", USER.MyInfo.phone, "ChangePhone", "PhoneMatchFail" },
			new[] { "Phone", "0955000111", "ChangePhone", "PhoneDuplicate" },
			new[] { "BankInfo", "short", "ChangeBankInfo", "BInfoShort" },
			new[] { "BankInfo", "Bank 000-111-222", "ChangeBankInfo", "BIfnoMatchFail" },
		};
		foreach (string[] c in cases)
		{
			Do("type Canvas/ChangeUserInfo/" + c[0] + " " + c[1]);
			if (c[2] == "") continue;
			Do("click Canvas/ChangeUserInfo/" + c[2]);
			Run(0.5f);
			Assert.Equal(L(c[3]), Message());
		}
		Do("click Canvas/ChangeUserInfo/ChangePassword");
		Run(0.5f);
		Assert.Equal(L("Success"), Message());
		lock (Server.store) Assert.Equal("other11", Server.store.Users["lobbyinfo2"].Password);
	}

	[Fact]
	public void SettingsSwitchSoundAndLanguageAndSignOut()
	{
		NewUser("lobbyset1", 0);
		SignIn("lobbyset1");
		AudioSource music = GameObject.Find("BGMPlayer").GetComponent<AudioSource>();
		Assert.True(music.isPlaying);
		Do("click Canvas/Bottom/Setting");
		Run(0.5f);
		Do("toggle Canvas/Setting/Sound");
		Assert.False(music.isPlaying);
		// Sound off stops the music and stores IsEnableSFX as 0.
		Assert.Equal(0, PlayerPrefs.GetInt(PREF.IsEnableSFX, 1));
		Do("toggle Canvas/Setting/Sound");
		Assert.True(music.isPlaying);
		// Thai is set and stored, and the Private label then reads the Thai text rather than the
		// English.
		Do("click Canvas/Setting/Thai");
		Run(0.5f);
		Assert.Equal(CountryLanguage.Thai, CFG.WhereLanguage);
		Assert.Equal((int)CountryLanguage.Thai, PlayerPrefs.GetInt(PREF.WhereContury, 0));
		Assert.Contains(L("Private"), Show("Canvas/Main/Private"));
		Assert.DoesNotContain("Private room", Show("Canvas/Main/Private"));
		Do("click Canvas/Bottom/Setting");
		Run(0.5f);
		Do("click Canvas/Setting/SignOut");
		Run(0.3f);
		Assert.Equal("Title", Scene());
	}

	[Fact]
	public void ShopDepositsAndWithdrawsWithItsChecks()
	{
		NewUser("lobbyshop1", 20000);
		SignIn("lobbyshop1");
		Do("click Canvas/Bottom/Shop");
		Run(0.5f);
		Assert.Contains("Stand-in Bank", Show("Canvas/Shop/DepositView/BankInfo"));
		// With no coin entered the message is InputDeposit, and with no name it is DepositName.
		Do("click Canvas/Shop/DepositView/OK");
		Assert.Equal(L("InputDeposit"), Message());
		Do("type Canvas/Shop/DepositView/Coin 5000");
		Do("click Canvas/Shop/DepositView/OK");
		Assert.Equal(L("DepositName"), Message());
		Do("type Canvas/Shop/DepositView/Name My Name");
		Do("click Canvas/Shop/DepositView/OK");
		Do("click Canvas/Popup_MessageBox(Clone)/Positive");
		// The first box is answered, and the second is confirmed once it is the only popup; the
		// server balance then rises from 20000 to 25000.
		Assert.True(RunUntil(() => UIManager.Instance.m_popupList.Count == 1), Show());
		Do("click Canvas/Popup_MessageBox(Clone)/Positive");
		Run(1);
		Assert.Equal(25000, Balance("lobbyshop1"));
		Assert.True(RunUntil(() => USER.MyInfo.money == 25000));
		Assert.Contains("Kind \"Deposit\"", Show("Canvas/Shop/ListView"));
		Assert.Contains("Money \"5000\"", Show("Canvas/Shop/ListView"));
		Assert.Contains("Status \"" + L("Consent") + "\"", Show("Canvas/Shop/ListView"));

		Do("click Canvas/Shop/WithdrawTab");
		Do("click Canvas/Shop/WithdrawView/OK");
		Assert.Equal(L("InputWithdraw"), Message());
		Do("type Canvas/Shop/WithdrawView/Coin 99999");
		// An entry over the 25000 balance is cut to 25000; 9000 gives MinWithdraw, and 12000
		// leaves 13000.
		Assert.Contains("Coin input \"25000\"", Show("Canvas/Shop/WithdrawView"));
		Do("type Canvas/Shop/WithdrawView/Coin 9000");
		Do("click Canvas/Shop/WithdrawView/OK");
		Do("click Canvas/Popup_MessageBox(Clone)/Positive");
		Run(0.5f);
		Assert.Equal(L("MinWithdraw"), Message());
		Do("type Canvas/Shop/WithdrawView/Coin 12000");
		Do("click Canvas/Shop/WithdrawView/OK");
		Do("click Canvas/Popup_MessageBox(Clone)/Positive");
		Assert.True(RunUntil(() => USER.MyInfo.money == 13000));
		Assert.Equal(13000, Balance("lobbyshop1"));
		Do("click Canvas/Popup_MessageBox(Clone)/Positive");
		Run(1);
		Assert.Contains("Kind \"Withdraw\"", Show("Canvas/Shop/ListView"));
		Do("click Canvas/Shop/Close");
		Run(0.5f);
		Assert.Contains("Coin \"13,000\"", Show("Canvas/Main"));
	}

	[Fact]
	public void NoticeListOpensANoticeAndHelpShowsTheServerText()
	{
		NewUser("lobbynote2", 0);
		SignIn("lobbynote2");
		Do("click Canvas/Bottom/Notice");
		Run(0.5f);
		Assert.Contains("Index \"3\"", Show("Canvas/NoticeList/List"));
		Do("click Canvas/NoticeList/List/ListItem_Notice(Clone)/Notice");
		Run(0.3f);
		Assert.Contains("Be fair", Show("Canvas/Popup_Notice2(Clone)"));
		Do("click Canvas/Popup_Notice2(Clone)/Close");
		Do("click Canvas/NoticeList/Close");
		Run(0.5f);
		Do("click Canvas/Bottom/Help");
		Run(0.5f);
		Assert.Contains("How to play", Show("Canvas/Help/Text"));
	}

	[Fact]
	public void BackKeyClosesPopupThenPanelThenAsksToQuit()
	{
		NewUser("lobbyback1", 0);
		bool quit = false;
		// Watches Application.quitting so the quit can be seen; Host.quit is cleared at the end.
		Application.quitting += () => quit = true;
		SignIn("lobbyback1");
		Do("click Canvas/Bottom/Shop");
		Run(0.5f);
		Do("click Canvas/Shop/DepositView/OK");
		Run(0.3f);
		// The first Escape closes the popup, the second the Shop panel, and the third asks
		// QuitGame without quitting.
		Do("key Escape");
		Run(0.5f);
		Assert.Empty(UIManager.Instance.m_popupList);
		Assert.True(Shown("Canvas/Shop"));
		Do("key Escape");
		Run(0.5f);
		Assert.True(Shown("Canvas/Main") && !Shown("Canvas/Shop"));
		Do("key Escape");
		Run(0.3f);
		Assert.False(quit);
		Assert.Equal(L("QuitGame"), Show("Canvas/Popup_MessageBox(Clone)/Message").Split('"')[1]);
		Do("click Canvas/Popup_MessageBox(Clone)/Positive");
		Assert.True(quit && Host.quit);
		Host.quit = false;
	}

	[Fact]
	public void NewsTickerScrollsTheNoticesAndPingMarkShowsTheLink()
	{
		NewUser("lobbynews1", 0);
		SignIn("lobbynews1");
		Assert.True(RunUntil(() => Show("Canvas/Main/News").Contains("Welcome to the card table"), 20));
		float x = GameObject.Find("Canvas/Main/News").transform.localPosition.x;
		Run(1);
		// The ticker moves about 100 units in one second.
		Assert.InRange(x - GameObject.Find("Canvas/Main/News").transform.localPosition.x, 90, 110);
		Assert.Contains("PingMark (Lobby/ping4)", Show("Canvas/Main"));
	}

	static void SeatShown(string id)
	{
		Assert.True(RunUntil(() => Scene() == "Game" && Show("Canvas/Seats/Seat7").Contains(id)), Show());
	}

	[Fact]
	public void LevelButtonEntersAnOpenLevelAndWaitsAfterLeavingARoom()
	{
		NewUser("lobbyenter1", 30000);
		SignIn("lobbyenter1");
		// Level3 is locked at 30000 coins, so the scene stays in the Lobby.
		Do("click Canvas/Main/UI_GroupRoom/Level3/Enter");
		Run(1);
		Assert.Equal("Lobby", Scene());
		lock (Server.store) Server.store.Users["lobbyenter1"].Money = 40000;
		Do("click Canvas/Main/UI_GroupRoom/Level1/Enter");
		Run(0.3f);
		// Two quick clicks: the table found after seating must still exist a second later, so it
		// was built only once.
		Do("click Canvas/Main/UI_GroupRoom/Level1/Enter");
		SeatShown("lobbyenter1");
		GameObject table = GameObject.Find("PlayManager");
		Run(1);
		Assert.True(table != null, "the table was built twice");
		// The server's 40000 reaches the client on entry, and the joined channel belongs to level
		// 1.
		Assert.Equal(40000, USER.MyInfo.money);
		lock (Server.store) Assert.Contains(Server.store.Channels, c => c.Level.Id == 1 && c.Port == CommOptions.ServerDefine.Port);
		GameObject.Find("PlayManager").GetComponent<PlayManager>().ExitNow();
		Assert.True(RunUntil(() => Scene() == "Lobby" && Shown("Canvas/Main")));
		Do("click Canvas/Main/UI_GroupRoom/Level1/Enter");
		// Entering right after ExitNow shows the wait popup with 1–4 seconds and stays in the
		// Lobby, then seats the user.
		Assert.True(RunUntil(() => Shown("Canvas/Popup_ReEnterWait(Clone)")));
		Run(0.1f);
		Assert.Matches("Time \"Please wait [1-4] seconds.\"", Show("Canvas/Popup_ReEnterWait(Clone)"));
		Assert.Equal("Lobby", Scene());
		SeatShown("lobbyenter1");
	}

	[Fact]
	public void PrivateRoomIsCreatedWithinItsLimitsAndJoinedByOwnerAndPassword()
	{
		NewUser("lobbypriv1", 60000);
		SignIn("lobbypriv1");
		Do("click Canvas/Main/Private");
		Run(0.3f);
		// 4000 is below the allowed bank and shows Alert; 70000 is above the user's 60000 and only
		// disables Enter.
		Do("type Canvas/Popup_PrivateRoom(Clone)/BankMoney 4000");
		Assert.Contains("Enter [button, off]", Show("Canvas/Popup_PrivateRoom(Clone)"));
		Assert.True(Shown("Canvas/Popup_PrivateRoom(Clone)/Alert"));
		Do("type Canvas/Popup_PrivateRoom(Clone)/BankMoney 70000");
		Assert.Contains("Enter [button, off]", Show("Canvas/Popup_PrivateRoom(Clone)"));
		Assert.False(Shown("Canvas/Popup_PrivateRoom(Clone)/Alert"));
		Do("type Canvas/Popup_PrivateRoom(Clone)/BankMoney 20000");
		Do("click Canvas/Popup_PrivateRoom(Clone)/Enter");
		Assert.Equal(L("InputPassword"), Message());
		Do("type Canvas/Popup_PrivateRoom(Clone)/Password pw1234");
		Do("click Canvas/Popup_PrivateRoom(Clone)/Enter");
		SeatShown("lobbypriv1");
		Assert.Equal(CommOptions.ConnectionMode.OpenPrivate, CommOptions.ServerDefine.connectionMode);
		// The created room's TabStd is the 20000 bank.
		lock (Server.store) Assert.Equal(20000, Server.store.RoomOf("lobbypriv1", out _).TabStd);

		// A too-short name, a missing password and an unknown owner each show their message; the
		// owner's name and password then seat the user beside the owner.
		FreeNet.CNetSession owner = PrivateRoomOwner("lobbyowner1", 10000, "secret9");
		try
		{
			SignIn("lobbypriv1");
			Do("click Canvas/Main/PrivateEnter");
			Run(0.3f);
			Do("type Canvas/Popup_Invite(Clone)/Name short");
			Do("click Canvas/Popup_Invite(Clone)/OK");
			Assert.Equal(L("IDShort"), Message());
			Do("type Canvas/Popup_Invite(Clone)/Name lobbyowner1");
			Do("click Canvas/Popup_Invite(Clone)/OK");
			Assert.Equal(L("InputPassword"), Message());
			Do("type Canvas/Popup_Invite(Clone)/Name nobodyhere");
			Do("type Canvas/Popup_Invite(Clone)/Password secret9");
			Do("click Canvas/Popup_Invite(Clone)/OK");
			Run(0.5f);
			Assert.Equal(L("RoomNotExist"), Message());
			Do("type Canvas/Popup_Invite(Clone)/Name lobbyowner1");
			Do("click Canvas/Popup_Invite(Clone)/OK");
			SeatShown("lobbypriv1");
			Assert.Contains("lobbyowner1", Show("Canvas/Seats"));
		}
		finally
		{
			// Closing the owner frees the room even if a check fails.
			owner.close();
		}
	}
}
