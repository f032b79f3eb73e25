/*
 * Plays a whole offline round through the engine host and checks the round's states, labels,
 * sounds and score along the way. BoardOf and Spell build a known board and tap letters by index,
 * and OnlineTests reuses them for its own rounds.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class BasicRoundTests : GameTest
{
	/// <summary>Lays the letters out on the board as the round starts, and waits for play.</summary>
	internal static void BoardOf(string letters)
	{
		// Padding to 25 with 'z' fills the unused places; for example, "bear" becomes those four
		// letters followed by 21 'z'.
		EngineHost.Run(() => SceneSingleton<GameGrid>.Instance.CreateCustomGrid(letters.PadRight(25, 'z').ToCharArray()));
		// The board is laid during the countdown, so play starts only after waiting
		// COUNTDOWN_TIMER seconds.
		Wait(Game.COUNTDOWN_TIMER);
		Assert.Equal(Game.State.Playing, Game.Instance.state);
	}

	/// <summary>Taps the cubes at those places on the board.</summary>
	internal static void Spell(params int[] cubes)
	{
		// Cubes are tapped in the order given, and the taps build the word.
		foreach (int cube in cubes) Tap("Cube" + cube);
	}

	internal static void GoOffline()
	{
		Click("ConfirmPowerups");
		Assert.Equal("Disconnected", Text("ConfirmUI/Title"));
		Click("CancelButton");
		Assert.Equal(Game.State.Countdown, Game.Instance.state);
	}

	[Fact]
	public void OfflineRoundFromTitleToResults()
	{
		StartToTitle();
		Click("BasicButton");
		Assert.Equal(Game.State.PickingPowerups, Game.Instance.state);
		Assert.Equal("60", GameUIManager.Instance.gameUI.timeCounter.text);
		Assert.Equal(1f, GameUIManager.Instance.gameUI.timeBar.value);
		Assert.Equal("Today's Word:\n" + Player.Instance.DailyWord, Text("PowerupUI/DailyWord"));

		Click("ConfirmPowerups");
		Assert.False(Shown("ConfirmPowerups"));
		Click("ConfirmButton");
		Assert.Equal("Try Again", Text("ConfirmButton/Label"));
		Click("CancelButton");
		string daily = Player.Instance.DailyWord;
		// The daily word fills cubes 0 to b-1, then "bear" sits at b to b+3, a second "bear" at
		// b+4 to b+7, and "xq" at b+8 and b+9.
		BoardOf(daily + "bearbearxq");
		Assert.Equal("GO!", GameUIManager.Instance.Countdown.CountdownLabel.text);
		GameAudioManager audio = GameAudioManager.Instance;
		Assert.Equal("tick", audio.countdownSource.clip.name);

		int b = daily.Length;
		// The last tap lands on the E that is already in BEAR, and the word drops back to BE.
		Spell(b, b + 1, b + 2, b + 3, b + 1);
		Assert.Equal("BE", Text("WordLabel"));
		Spell(b + 2, b + 3);
		Assert.Equal("BEAR", Text("WordLabel"));
		Click("SubmitButton");
		Assert.Equal("", Text("WordLabel"));
		Assert.Equal("Score: 20", Text("ScoreLabel"));
		Assert.Equal("success", audio.audio.clip.name);

		// Submitting "bear" a second time scores nothing and plays the failed sound.
		Spell(b + 4, b + 5, b + 6, b + 7);
		Click("SubmitButton");
		Assert.Equal("failed", audio.audio.clip.name);
		Spell(b + 8, b + 9);
		Click("SubmitButton");
		Spell(Enumerable.Range(0, b).ToArray());
		Click("SubmitButton");
		Assert.Equal(new[] { "bear", daily }, WordProcessor.Instance.CorrectWords);
		// Once the daily word is found, the player's DailyWord is emptied.
		Assert.Equal("", Player.Instance.DailyWord);

		// After 30 seconds of the 60-second round, the counter still reads between 1 and 30; after
		// 60 the grid is gone, and 3 more seconds reach End.
		Wait(30);
		Assert.Equal("tick", audio.countdownSource.clip.name);
		Assert.InRange(float.Parse(Text("GameUI/TimeCounter")), 1, 30);
		Wait(30);
		Assert.Null(EngineHost.Find("GameGrid"));
		Wait(3);
		Assert.Equal(Game.State.End, Game.Instance.state);
		Assert.Equal(ScoreManager.Instance.Score.ToString(), Text("ResultsUI/Score/Value"));
		Assert.Equal(new[] { "bear", daily }, Object.FindObjectsOfType(typeof(WordsUsedObject)).Select(w => ((WordsUsedObject)w).WordsLabel.text));

		Click("ReplayButton");
		Assert.Equal(Game.State.PickingPowerups, Game.Instance.state);
		Assert.Empty(WordProcessor.Instance.CorrectWords);
		Assert.Empty(EngineHost.Errors);
	}
}
