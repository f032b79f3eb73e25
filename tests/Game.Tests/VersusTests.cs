/*
 * Plays versus matches between Facebook accounts by restarting as each one in turn, so both sides
 * of a match read the same saved data. Play picks the first friend, records the seeded board,
 * replaces it with known letters, spells the given cubes and waits out the 30-second round. The
 * facts then check friend lists, paging, turn labels, the win/loss tally, the results grids and
 * scores, and the Winner, Loser or Tie screen with its share link.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

public class VersusTests : GameTest
{
	/// <summary>Restarts the program in the same data folder as another Facebook account, and logs in.</summary>
	void StartAs(int account)
	{
		Environment.SetEnvironmentVariable("FACEBOOK_ACCOUNT", account.ToString());
		StartToTitle();
		LogIn();
		Click("VersusButton");
		Wait(1);
	}

	/// <summary>
	/// Collects every FriendButton in the scene, in the order FindObjectsOfType returns them.
	/// </summary>
	static FriendButton[] Friends() { return UnityEngine.Object.FindObjectsOfType(typeof(FriendButton)).Cast<FriendButton>().ToArray(); }

	/// <summary>
	/// Joins the texts of all labels under one results grid, inactive ones included.
	/// </summary>
	static string Words(Func<ResultsUI, UIGrid> grid) { return string.Join(",", grid(GameUIManager.Instance.resultsUI).GetComponentsInChildren<UILabel>(true).Select(l => l.text)); }

	/// <summary>Plays the first friend listed: the seeded board's letters, then the words spelt on a board of these letters.</summary>
	static string Play(string letters, params int[] cubes)
	{
		Click("FriendButton(Clone)");
		Click("ConfirmPowerups");
		Wait(3);
		Assert.Equal(30, Game.Instance.RoundLength);
		// The board is read before BoardOf replaces it, so callers can compare the seeded boards
		// both players got.
		string board = new string(Enumerable.Range(0, 25).Select(i => GameObject.Find("Cube" + i).GetComponent<Cube>().Letter).ToArray());
		BasicRoundTests.BoardOf(letters);
		BasicRoundTests.Spell(cubes);
		Click("SubmitButton");
		Wait(30);
		return board;
	}

	[Fact]
	public void TwoFriendsPlayAMatchOnOneBoardAndTheWinnerShares()
	{
		StartAs(2);
		Assert.Equal(new[] { "Ada Palmer", "Ben Okafor" }, Friends().Select(f => f.friendName.text));
		Assert.All(Friends(), f => Assert.NotNull(f.friendImage.mainTexture));
		string board = Play("bear", 0, 1, 2, 3);
		// A 4-cube bear scores 20 on a bar of 500, so the slider reads 20 / 500 = 0.04.
		Assert.Equal("20\\500", Text("PlayerScore/Value"));
		Assert.Equal(0.04f, GameUIManager.Instance.resultsUI.PlayerScoreSlider.value, 3);
		Assert.Equal("0\\500", Text("OpponentScore/Value"));
		Assert.Equal("bear", Words(r => r.PlayerGrid));
		Assert.True(Shown("MainMenuButton"));

		StartAs(0);
		Assert.Equal(new[] { "Chloe Martin", "Ben Okafor", "Diego Alvarez" }, Friends().Select(f => f.friendName.text));
		Assert.Equal(new[] { "It's your turn!", "Play Now!", "Play Now!" }, Friends().Select(f => f.myTurn.text));
		// The second account gets the same seeded board and spells beard for 30. It sees the first
		// account's bear as the opponent's words.
		Assert.Equal(board, Play("beard", 0, 1, 2, 3, 4));
		Assert.Equal("bear", Words(r => r.OpponentGrid));
		Assert.Equal("Winner", Text("VictoryUI/Title"));
		Assert.Equal("30", Text("VictoryUI/Score"));

		Click("VictoryShareButton");
		// The link holds the current Parse user's id and the escaped operating system. Exactly one
		// Shares row of type Versus with that url is expected, after one frame lets the count
		// finish.
		string link = "http://localhost:8080/api/page/versus/" + Parse.ParseUser.CurrentUser.ObjectId + "?os=" + Uri.EscapeDataString(SystemInfo.operatingSystem);
		Assert.Contains(EngineHost.Printed, l => l.StartsWith("Facebook share dialog: link=" + link + ", name=Ada Palmer won a versus match"));
		int shares = 0;
		Parse.ParseObject.GetQuery("Shares").WhereEqualTo("type", "Versus").WhereEqualTo("url", link).CountAsync().ContinueWith(t => shares = t.Result);
		EngineHost.Frame();
		Assert.Equal(1, shares);
		Assert.Empty(EngineHost.Errors);
	}

	[Fact]
	public void FriendsPageByFifteenAndEitherSideSeesWhoseTurnTheTallyAndALossOrATie()
	{
		StartAs(1);
		EngineHost.Key(KeyCode.Space);
		EngineHost.Key(KeyCode.Space);
		// Friends come in pages of 15: 15, then 30, then 43 with the last 13, after which View
		// More is hidden.
		Assert.Equal(15, Friends().Length);
		Click("ViewMoreButton");
		Assert.Equal(30, Friends().Length);
		Click("ViewMoreButton");
		Assert.Equal(43, Friends().Length);
		Assert.False(Shown("ViewMoreButton"));
		Assert.Empty(EngineHost.Errors);

		StartAs(0);
		Play("bear", 0, 1, 2, 3);
		Click("MainMenuButton");
		Click("GoldFriendsButton");
		Click("GoldFriendSlot1");
		Click("GoldFriendButton(Clone)");
		Click("VersusButton");
		Wait(1);
		// After playing, the friend's button shows Friend's Turn and can't be clicked.
		FriendButton ben = Friends()[0];
		Assert.Equal("Friend's Turn", ben.myTurn.text);
		Assert.Throws<InvalidOperationException>(() => Click("FriendButton(Clone)"));

		StartAs(1);
		// Spelling nothing on zzz scores 0, which shows as Loser.
		Play("zzz");
		Assert.Equal("Loser", Text("VictoryUI/Title"));
		Assert.Equal("0", Text("VictoryUI/Score"));
		Click("VictoryCloseButton");
		Click("VersusButton");
		Wait(1);
		Assert.Equal(new[] { "Friend's Turn", "Win/Loss: 1/0" }, new[] { Friends()[0].myTurn.text, Friends()[0].myWinLoss.text });

		StartAs(0);
		ben = Friends()[0];
		Assert.Equal(new[] { "It's your turn!", "Win/Loss: 0/1" }, new[] { ben.myTurn.text, ben.myWinLoss.text });
		// Only the first listed friend is flagged as gold.
		Assert.Equal(new[] { true, false, false }, Friends().Select(f => f.Me.isGoldFriend));
		Play("bear", 0, 1, 2, 3);
		// The bar now reads 40, the 20 from each bear played so far.
		Assert.Equal("40\\500", Text("PlayerScore/Value"));
		Assert.True(Shown("MainMenuButton"));

		StartAs(1);
		Assert.Equal("It's your turn!", Friends()[0].myTurn.text);
		Play("bear", 0, 1, 2, 3);
		// Both sides scoring 20 with bear gives a Tie.
		Assert.Equal("Tie", Text("VictoryUI/Title"));
		Assert.Equal("20", Text("VictoryUI/Score"));
		Assert.Empty(EngineHost.Errors);
	}
}
