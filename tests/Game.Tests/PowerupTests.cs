/*
 * Plays basic rounds to check power-ups. It covers their coin costs, the
 * POWERUP_INTERVAL_WAIT_TIME cooldown waited out before each use, refusals that record nothing,
 * modifiers that count words, and the PowerupTraces list kept for the round. The helpers find
 * cubes by their names Cube0 to Cube24, compare boards by sorted letters, and treat a power-up as
 * usable while its collider is enabled.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class PowerupTests : GameTest
{
	static Cube Cube(int i) { return GameObject.Find("Cube" + i).GetComponent<Cube>(); }

	/// <summary>
	/// Sorting the 25 letters gives a string that changes only when the set of letters changes, so
	/// a shuffled board compares equal.
	/// </summary>
	static string Board() { return new string(Enumerable.Range(0, 25).Select(i => Cube(i).Letter).OrderBy(c => c).ToArray()); }

	static bool Usable(string power) { return EngineHost.Find(power).GetComponent<BoxCollider>().enabled; }

	[Fact]
	public void PowerUpsCostCoinsCoolDownAndAreSentWithTheRound()
	{
		StartToTitle();
		LogIn();
		Click("BasicButton");
		// Power-ups are not usable while they are still being picked, before ConfirmPowerups.
		Assert.False(Usable("Vowels"));
		Click("ConfirmPowerups");
		BasicRoundTests.BoardOf("bear");
		BasicRoundTests.Spell(0, 1, 2, 3);
		Click("SubmitButton");

		Click("Vowels");
		// Vowels leaves at least three vowel cubes on the board.
		Assert.True(Enumerable.Range(0, 25).Count(i => "aeiou".Contains(Cube(i).Letter)) >= 3);
		Click("TimeWarp");
		// After Vowels and TimeWarp the logged-in player holds 80 coins.
		Assert.Equal(80, Player.Instance.Coins);
		Wait(PowerupManager.POWERUP_INTERVAL_WAIT_TIME);
		float left = Game.Instance.Timer.TimeLeft;
		Click("TimeWarp");
		// The second TimeWarp adds between 9 and 10 seconds. The range allows for time passing
		// during the click.
		Assert.InRange(Game.Instance.Timer.TimeLeft - left, 9, 10);
		Wait(PowerupManager.POWERUP_INTERVAL_WAIT_TIME);
		string letters = Board();
		Click("Shuffle");
		// Shuffle moves cubes without changing the sorted letters and brings coins to 25.
		Assert.Equal(letters, Board());
		Assert.Equal(25, Player.Instance.Coins);
		Assert.False(Usable("Bomb"));
		Assert.True(Usable("Shuffle"));

		// Three traces are kept in order of use, each with word index 0.
		Assert.Equal(new[] { "Vowels", "Time_Warp", "Shuffle_Board" }, PowerupManager.Instance.PowerupTraces.Select(t => t.name));
		Assert.All(PowerupManager.Instance.PowerupTraces, t => Assert.Equal(0, t.currentWordIndex));
		// Waiting 80 seconds outlasts the round. After the prize box, the cost label reads 75.
		Wait(80);
		Tap("PrizeBox1");
		Wait(5);
		Assert.Equal("75", Text("PowerUpCosts"));
	}

	[Fact]
	public void RefusalsCostNothingAndModifiersCountTheirWords()
	{
		StartToTitle();
		Click("BasicButton");
		BasicRoundTests.GoOffline();
		BasicRoundTests.BoardOf("bcdefgaaaa");
		// With no obstruction on the board, Bomb is refused and records no trace.
		Click("Bomb");
		Assert.Empty(PowerupManager.Instance.PowerupTraces);

		Click("Energize");
		Assert.False(Usable("Energize"));
		Wait(PowerupManager.POWERUP_INTERVAL_WAIT_TIME);
		Click("MultiplierX5");
		Assert.Single(PowerupManager.Instance.PowerupTraces);
		// The board bcdefgaaaa puts b, c, d, e and f on cubes 0 to 4. Spelling each as a
		// one-letter word adds 7, 6, 6, 2 and 7, 28 in all, after which Energize is usable again.
		for (int i = 0; i < 5; i++)
		{
			BasicRoundTests.Spell(i);
			Click("SubmitButton");
		}
		Assert.Equal(7 + 6 + 6 + 2 + 7, ScoreManager.Instance.Score);
		Assert.True(Usable("Energize"));
		// A second multiplier on cube 5, the g, adds 30. Its particles sit at that cube's position
		// minus Vector3.forward.
		Click("MultiplierX5");
		BasicRoundTests.Spell(5);
		Click("SubmitButton");
		Assert.Equal(28 + 30, ScoreManager.Instance.Score);
		Assert.Equal(Cube(5).transform.position - Vector3.forward, EngineHost.Find("MultiplierParticles").transform.position);

		// All obstructions are cleared first so cube 12 is the only one. Bomb then removes it,
		// adds 4 points and shows the explosion.
		GameGrid.Instance.ReplaceCubes(GameGrid.Instance.FindObstructions(), true, null);
		Cube(12).MakeObstruction();
		Wait(PowerupManager.POWERUP_INTERVAL_WAIT_TIME);
		Click("Bomb");
		Assert.Empty(GameGrid.Instance.FindObstructions());
		Assert.Equal(28 + 30 + 4, ScoreManager.Instance.Score);
		Assert.True(Shown("Explosion"));

		Wait(PowerupManager.POWERUP_INTERVAL_WAIT_TIME);
		Click("TimeWarp");
		Wait(PowerupManager.POWERUP_INTERVAL_WAIT_TIME);
		Click("TimeWarp");
		// After two TimeWarps it is no longer usable in this round, and five traces have been
		// kept.
		Assert.False(Usable("TimeWarp"));
		Assert.Equal(5, PowerupManager.Instance.PowerupTraces.Count);

		// Reloading Play starts a fresh round in which TimeWarp adds time again.
		EngineHost.Run(() => Application.LoadLevel("Play"));
		Wait(1);
		BasicRoundTests.GoOffline();
		BasicRoundTests.BoardOf("bear");
		float left = Game.Instance.Timer.TimeLeft;
		Click("TimeWarp");
		Assert.InRange(Game.Instance.Timer.TimeLeft - left, 9, 10);
	}
}
