/*
 * Runs the whole start path in the Player: a seeded user with 12,345 coins goes from the Logo
 * scene through Title sign-in to a Lobby that shows "12,345".
 */
using Xunit;

// The Player starts the Logo scene and a registered user signs in to the lobby.
public class StartTests
{
	[Fact]
	public void LogoFadesToTitleAndSignInReachesLobbyWithCoins()
	{
		Harness.NewUser("starter1", 12345);
		Harness.Start("Logo");
		Assert.Contains("Logo (Logo/logo)", Harness.Show());
		Harness.Run(0.5f);
		float alpha = Harness.Show() == "" ? 0 : UnityEngine.GameObject.Find("Canvas/Logo").GetComponent<UnityEngine.UI.Image>().color.a;
		// Half a second in, the logo's alpha must lie between 0.2 and 0.9, so the fade is under
		// way but not finished.
		Assert.InRange(alpha, 0.2f, 0.9f);
		Assert.True(Harness.RunUntil(() => Harness.Scene() == "Title", 6));
		Harness.Run(0.2f);
		Assert.Contains("Sign in", Harness.Show("Canvas/Main"));
		Harness.Do("type Canvas/Main/ID starter1");
		Harness.Do("type Canvas/Main/Password secret1");
		Harness.Do("click Canvas/Main/SignIn");
		Assert.True(Harness.RunUntil(() => Harness.Scene() == "Lobby"), Harness.Show());
		Harness.Run(1);
		Assert.Contains("Coin \"12,345\"", Harness.Show("Canvas/Main"));
	}
}
