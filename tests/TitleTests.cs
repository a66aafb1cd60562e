/*
 * Drives the Title scene's Register and Sign in panels by typing and clicking, then checks the
 * shown text, the message popup and the Server.store user table. Every test starts Title afresh,
 * and store reads are made under a lock on Server.store.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Harness;

// Title jobs: register and sign in, through the Title scene as the Player builds it.
public class TitleTests
{
	/// <summary>
	/// Retypes every Register field, clicks SignUp and waits half a second, so each call can vary
	/// one value; the bank field defaults to empty, which the form lets through to later checks.
	/// </summary>
	static void Form(string id, string pw, string pw2, string name, string phone, string code, string bank = "")
	{
		Do("type Canvas/Register/ID " + id);
		Do("type Canvas/Register/Password " + pw);
		Do("type Canvas/Register/PasswordConfirm " + pw2);
		Do("type Canvas/Register/Name " + name);
		Do("type Canvas/Register/Phone " + phone);
		Do("type Canvas/Register/ManagerCode " + code);
		Do("type Canvas/Register/BankInfo " + bank);
		Do("click Canvas/Register/SignUp");
		Run(0.5f);
	}

	static void OpenRegister()
	{
		Start("Title");
		Do("click Canvas/Main/Register");
		Run(0.3f);
	}

	[Fact]
	public void RegisterSignsUpAndGoesBackToSignIn()
	{
		OpenRegister();
		Form("newuser1", "secret1", "secret1", "New User", "0911000111", "agent1", "Bank 123-456-789");
		Assert.Equal(L("Registered"), Message());
		Assert.True(Shown("Canvas/Main") && !Shown("Canvas/Register"));
		// The lowercase manager code is stored uppercased.
		lock (Server.store) Assert.Equal("AGENT1", Server.store.Users["newuser1"].ManagerCode);
	}

	[Fact]
	public void RegisterFormChecksShowTheirMessages()
	{
		OpenRegister();
		// Each call corrects the last failing field and breaks the next rule, so the expected
		// messages fix the order of the checks; blanks and mismatched passwords show in the Error
		// text, the rest in a popup.
		Form("abcdef", "", "", "Some Name", "0911", "AGENT1");
		Assert.Contains(L("FillBlank"), Show("Canvas/Register/Error"));
		Form("abcdef", "secret1", "secret2", "Some Name", "0911222333", "AGENT1");
		Assert.Contains(L("CheckPassword"), Show("Canvas/Register/Error"));
		Form("abc12", "secret1", "secret1", "Some Name", "0911222333", "AGENT1");
		Assert.Equal(L("IDShort"), Message());
		Form("abcdef_1", "secret1", "secret1", "Some Name", "0911222333", "AGENT1");
		Assert.Equal(L("InputLetterOrNumber"), Message());
		Form("abcdef1", "12345", "12345", "Some Name", "0911222333", "AGENT1");
		Assert.Equal(L("PasswordShort"), Message());
		Form("abcdef1", "secret1", "secret1", "Some Name", "09112", "AGENT1");
		Assert.Equal(L("PhoneShort"), Message());
		Form("abcdef1", "secret1", "secret1", "Name", "0911222333", "AGENT1");
		Assert.Equal(L("NameShort"), Message());
		Form("abcdef1", "secret1", "secret1", "Some Name", "0911222333", "AGENT1", "short");
		Assert.Equal(L("BInfoShort"), Message());
		// None of the refused attempts may have created the account.
		lock (Server.store) Assert.False(Server.store.Users.ContainsKey("abcdef1"));
	}

	[Fact]
	public void RegisterShowsEachServerRefusal()
	{
		NewUser("takenid1", 0).Nick = "Taken Name";
		OpenRegister();
		Form("takenid1", "secret1", "secret1", "Other Name", "0933000001", "AGENT1");
		Assert.Equal(L("IDDuplicate"), Message());
		Form("freshid1", "secret1", "secret1", "Taken Name", "0933000001", "AGENT1");
		Assert.Equal(L("NicknameDuplicate"), Message());
		// This expects the seeded takenid1 to hold the phone "09" followed by the hash of its ID.
		Form("freshid1", "secret1", "secret1", "Other Name", "09" + "takenid1".GetHashCode(), "AGENT1");
		Assert.Equal(L("PhoneDuplicate"), Message());
		Form("freshid1", "secret1", "secret1", "Other Name", "0933000001", "NOPE9");
		Assert.Equal(L("NoMatchManagerCode"), Message());
		Form("freshid1", "secret1", "secret1", "Other Name", "0933000001", "");
		Run(1f);
		// An empty manager code must end with exactly one popup, whose message names the manager
		// code field.
		Assert.Single(UIManager.Instance.m_popupList);
		Assert.Contains(L("ManagerCode"), Message());
	}

	[Fact]
	public void RegisterInputsAreFilteredAsTyped()
	{
		OpenRegister();
		Do("type Canvas/Register/ID ab c d1");
		Do("type Canvas/Register/Name  Jo  hn-Doe! ");
		Do("type Canvas/Register/ManagerCode ab1-x");
		// Text is filtered as typed: spaces drop out of the ID, the name is trimmed to single
		// inner spaces without symbols, and the manager code is uppercased and cut to "AB1".
		Assert.Contains("ID input \"abcd1\"", Show("Canvas/Register"));
		Assert.Contains("Name input \"Jo hnDoe\"", Show("Canvas/Register"));
		Assert.Contains("ManagerCode input \"AB1\"", Show("Canvas/Register"));
	}

	[Fact]
	public void SignInChecksFailsThenSucceedsAndRemembersTheId()
	{
		NewUser("signin01", 100);
		Start("Title");
		Do("type Canvas/Main/ID short");
		Do("type Canvas/Main/Password secret1");
		Do("click Canvas/Main/SignIn");
		// A five-letter ID is refused at once, with no frames run.
		Assert.Equal(L("CheckIDPassword"), Message());
		Do("type Canvas/Main/ID signin01");
		Do("type Canvas/Main/Password wrong11");
		Do("click Canvas/Main/SignIn");
		// A wrong password needs frames to run before the message box appears, and the SignIn
		// button stays in place.
		Assert.True(RunUntil(() => Shown("Canvas/Popup_MessageBox(Clone)")));
		Assert.Equal(L("LoginFail"), Message());
		Assert.Contains("SignIn [button]", Show("Canvas/Main"));
		Do("type Canvas/Main/Password secret1");
		Do("click Canvas/Main/SignIn");
		Assert.True(RunUntil(() => Scene() == "Lobby"), Show());
		GameManager.Instance.ToTitle();
		Run(0.5f);
		// Back on Title after signing in, the ID is refilled while the password is left empty.
		Assert.Contains("ID input \"signin01\"", Show("Canvas/Main"));
		Assert.Contains("Password input \"\"", Show("Canvas/Main"));
	}
}
