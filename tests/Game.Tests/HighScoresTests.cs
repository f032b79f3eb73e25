/*
 * Checks the Highscores scene's world and own lists against score rows saved straight to the
 * store.
 */
using System.Linq;
using Parse;
using UnityEngine;
using Xunit;

public class HighScoresTests : GameTest
{
	static string[] Rows() { return Object.FindObjectsOfType(typeof(HighscoreItem)).Select(i => ((HighscoreItem)i).Name.text + " " + ((HighscoreItem)i).Score.text).ToArray(); }

	[Fact]
	public void WorldAndOwnListsComeFromTheStoredScores()
	{
		StartToTitle();
		LogIn();
		// Rows 8 and 16 belong to the logged-in user as Ada Palmer (scores 80 and 160); the other
		// 15 are other players. The world list keeps 15 rows, highest score first.
		for (int i = 1; i <= 17; i++)
		{
			ParseObject score = new ParseObject("Scores");
			score["user"] = i % 8 == 0 ? ParseUser.CurrentUser : null;
			score["username"] = i % 8 == 0 ? "Ada Palmer" : "Player " + i;
			score["score"] = i * 10;
			score.SaveAsync().Wait();
		}
		Click("HighscoresButton");
		string[] world = Rows();
		Assert.Equal(15, world.Length);
		Assert.Equal(new[] { "Player 17 170", "Ada Palmer 160", "Player 15 150" }, world.Take(3));
		Click("MineButton");
		Assert.Equal(new[] { "Ada Palmer 160", "Ada Palmer 80" }, Rows());
		Click("BackButton");
		Assert.Equal("Title", Application.loadedLevelName);
	}
}
