/*
 * Runs rounds and logins that talk to the game's server, which here is the store in the data
 * folder, and checks the coins, prizes, rows and error screens that come back. Each test logs in
 * from a fresh title, then reads results through the UI and through Parse queries.
 */
using System;
using System.IO;
using System.Linq;
using Parse;
using UnityEngine;
using Xunit;

public class OnlineTests : GameTest
{
	static bool Enabled(string button) { return EngineHost.Find(button).GetComponent<UIButton>().isEnabled; }

	/// <summary>
	/// Blocks on the query's task so that the test can read every stored row of the class at once.
	/// </summary>
	static ParseObject[] Rows(string className) { return ParseObject.GetQuery(className).FindAsync().Result.ToArray(); }

	/// <summary>Plays an online round from the title, spelling BEAR, until the server's answer.</summary>
	static void PlayBear(string mode)
	{
		Click(mode + "Button");
		Click("ConfirmPowerups");
		Assert.Equal(Game.State.Countdown, Game.Instance.state);
		BasicRoundTests.BoardOf("bear");
		BasicRoundTests.Spell(0, 1, 2, 3);
		Click("SubmitButton");
		// Waiting 60 seconds runs the round to its end, so the server's answer is in.
		Wait(60);
	}

	[Fact]
	public void FacebookLoginFillsThePlayerAndStaysSignedIn()
	{
		StartToTitle();
		Assert.False(Enabled("VersusButton"));
		int thread = 0;
		// Records the thread that raises the versus-count event, to check that it arrives on the
		// test's own thread.
		Player.Instance.updatedVersusCount += count => thread = Environment.CurrentManagedThreadId;
		LogIn();
		Assert.Equal(Environment.CurrentManagedThreadId, thread);
		Assert.False(Shown("FacebookLoginButton"));
		Assert.True(Enabled("VersusButton"));
		// A new player starts with 100 coins and rank 0.
		Assert.Equal("100 Coins", Text("Main/Coins"));
		Assert.Equal("0", Text("Rank/RankValue"));
		Assert.NotNull(EngineHost.Find("Avatar").GetComponent<UITexture>().mainTexture);
		Assert.Equal("ada.palmer@example.com", ParseUser.CurrentUser.Email);
		Assert.Equal("Palmer", ParseUser.CurrentUser.Get<string>("lastName"));
		Assert.False(ParseUser.CurrentUser.Get<bool>("pro"));

		// Restarting with the same data folder keeps the user signed in.
		StartToTitle();
		Assert.True(Enabled("VersusButton"));
		Assert.False(Shown("FacebookLoginButton"));
		Assert.Empty(EngineHost.Errors);
	}

	[Fact]
	public void RefusedLoginBringsTheLoginButtonBack()
	{
		// Set to "1", this makes the Facebook login be refused; Dispose clears it.
		Environment.SetEnvironmentVariable("FACEBOOK_REFUSED_TOKEN", "1");
		StartToTitle();
		LogIn();
		Assert.True(Shown("FacebookLoginButton"));
		Assert.Null(ParseUser.CurrentUser);
		Assert.False(Enabled("VersusButton"));
	}

	[Fact]
	public void BasicRoundPicksAPrizeAndShowsTheServersResults()
	{
		StartToTitle();
		LogIn();
		PlayBear("Basic");
		Assert.Equal(Game.State.PickingPrize, Game.Instance.state);
		// The prize is chosen when the round is stored, so its kind is read from the round's
		// single row before the box is opened.
		Prize.Kind kind = (Prize.Kind)Rows("Rounds").Single().Get<int>("prizeType");
		Tap("PrizeBox2");
		Assert.Equal(25, EngineHost.Find("PrizeBox2/Burst").GetComponent<ParticleSystem>().emitted);
		Assert.Equal(200, EngineHost.Find("PrizeBox2/Burst/Sparks").GetComponent<ParticleSystem>().emitted);
		Assert.Equal("prize", GameAudioManager.Instance.audio.clip.name);
		if (kind == Prize.Kind.Compliment) Assert.StartsWith("Complement:\n", Text("PrizeLabel"));
		else Assert.Equal(Prize.Message(kind), Text("PrizeLabel"));
		Wait(5);
		Assert.Equal("20", Text("ResultsUI/Score/Value"));
		// BEAR's 20 points earn 2 coins; Double_Coins makes that 4 and Triple_Coins 6.
		int coins = kind == Prize.Kind.Double_Coins ? 4 : kind == Prize.Kind.Triple_Coins ? 6 : 2;
		Assert.Equal(coins.ToString(), Text("CoinsEarned/Value"));
		Assert.Equal("0", Text("PowerUpCosts"));
		Assert.Equal(100 + coins, Player.Instance.Coins);
		Assert.Empty(EngineHost.Errors);
	}

	[Fact]
	public void MasterRoundChargesEarnsPointsThenOffersTheStore()
	{
		StartToTitle();
		LogIn();
		PlayBear("Master");
		Tap("PrizeBox1");
		Wait(5);
		Assert.StartsWith("You've earned ", Text("ResultsUI/Rank/Value"));
		// After a master round, fewer coins are left than another master round costs.
		Assert.True(Player.Instance.Coins < Game.MASTER_ROUND_COST);

		Click("ReplayButton");
		Click("ConfirmPowerups");
		Assert.Equal("Insufficient Funds", Text("ConfirmUI/Title"));
		Click("CancelButton");
		// Cancelling the insufficient-funds notice falls back to a Basic round that is still
		// picking power-ups.
		Assert.Equal(new object[] { Game.RoundType.Basic, Game.State.PickingPowerups }, new object[] { Game.Instance.TypeOfRound, Game.Instance.state });
		// Forces a Master round without the coins for it; confirming the notice then returns to
		// the title.
		EngineHost.Run(() => { Game.PrepareNextRound(Game.RoundType.Master); Application.LoadLevel("Play"); });
		Wait(1);
		Click("ConfirmPowerups");
		Click("ConfirmButton");
		Assert.Equal("Title", Application.loadedLevelName);
		Click("PlayButton");
		Click("MasterButton");
		Assert.Equal("Insufficient Funds", Text("ConfirmUI/Title"));
		Click("ConfirmButton");
		// From the title, confirming the notice for a master round opens the store section
		// instead.
		Assert.Equal(MainMenuController.MainMenuSection.Purchase, UnityEngine.Object.FindObjectOfType<MainMenuController>().Current);
	}

	[Fact]
	public void PrizeChancesAndTheRoundRowAreKeptForTheUser()
	{
		StartToTitle();
		LogIn();
		// With doubleCoins at 101, the round's prize comes out Double_Coins; with all three
		// chances at 0, the next round gets NONE.
		GameServer.Config["doubleCoins"] = 101;
		EngineHost.Run(() => ParseConfig.GetAsync());
		Click("BasicButton");
		Click("ConfirmPowerups");
		Assert.Equal((int)Prize.Kind.Double_Coins, Rows("Rounds").Single().Get<int>("prizeType"));
		GameServer.Config["doubleCoins"] = 0;
		GameServer.Config["tripleCoins"] = 0;
		GameServer.Config["doubleMasterPoints"] = 0;
		EngineHost.Run(() => ParseConfig.GetAsync());
		EngineHost.Run(() => Application.LoadLevel("Play"));
		Wait(1);
		Click("ConfirmPowerups");
		ParseObject round = Rows("Rounds").Single();
		Assert.Equal((int)Game.BonusType.NONE, round.Get<int>("prizeType"));
		// The second round updates the same row for the user, so there is still a single row, and
		// its count reaches 2.
		Assert.Equal(2, round.Get<int>("count"));
	}

	[Fact]
	public void ServerErrorShowsDisconnectedAndRestoresTheCoins()
	{
		StartToTitle();
		LogIn();
		Click("BasicButton");
		Click("ConfirmPowerups");
		Player.Instance.SpendCoins(30);
		string store = Path.Combine(Data, "parse.json");
		File.Delete(store);
		// Putting a folder where the store file was makes the server's reads and writes fail, so
		// the round ends in ServerFailure.
		Directory.CreateDirectory(store);
		Wait(70);
		Assert.Equal(Game.State.ServerFailure, Game.Instance.state);
		Assert.Equal("Disconnected", Text("NoticeUI/Title"));
		// The 30 coins spent during the round are given back after the failure, leaving 100.
		Assert.Equal(100, Player.Instance.Coins);
		Click("NoticeButton");
		Assert.Equal("Title", Application.loadedLevelName);

		Click("BasicButton");
		Click("ConfirmPowerups");
		// While the store is still a folder, a new round fails again at once, and the coins stay
		// at 100.
		Assert.Equal("Disconnected", Text("NoticeUI/Title"));
		Assert.Equal(100, Player.Instance.Coins);
		Directory.Delete(store);
	}
}
