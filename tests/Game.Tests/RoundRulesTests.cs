/*
 * Checks board rules in the Play scene. A seeded board spawns cubes gradually and repeats under
 * the same seed. Replaced cubes can become obstructions that refuse selection, and neighbours are
 * counted on the 5 by 5 grid. A hand-driven Timer is checked for triggers, ticks, added time and
 * time scale.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class RoundRulesTests : GameTest
{
	/// <summary>
	/// Letters are kept in cube order rather than sorted, so a comparison also checks where each
	/// letter sits.
	/// </summary>
	static string Letters() { return new string(Enumerable.Range(0, 25).Select(i => GameObject.Find("Cube" + i).GetComponent<Cube>().Letter).ToArray()); }

	[Fact]
	public void SeededBoardSpawnsOneCubeAtATimeAndRepeats()
	{
		StartToTitle();
		Click("BasicButton");
		Click("ConfirmPowerups");
		// The seed is set after ConfirmPowerups and before CancelButton, so the board built from
		// then on draws from seed 7.
		UnityEngine.Random.seed = 7;
		Click("CancelButton");
		GameGrid grid = GameGrid.Instance;
		// Right after, only 3 to 8 cubes exist and replacing is blocked. After 3 seconds replacing
		// is allowed.
		Assert.False(grid.CanReplaceCubes);
		Assert.InRange(grid.transform.childCount, 3, 8);
		Wait(3);
		Assert.True(grid.CanReplaceCubes);
		string first = Letters();

		// Reloading Play and repeating the same steps with seed 7 gives the same letters in the
		// same places.
		EngineHost.Run(() => Application.LoadLevel("Play"));
		Wait(1);
		Click("ConfirmPowerups");
		UnityEngine.Random.seed = 7;
		Click("CancelButton");
		Wait(3);
		Assert.Equal(first, Letters());
	}

	[Fact]
	public void ReplacedCubesSometimesObstructAndObstructionsCannotBeSelected()
	{
		StartToTitle();
		Click("BasicButton");
		BasicRoundTests.GoOffline();
		BasicRoundTests.BoardOf("abandoned");
		GameGrid grid = GameGrid.Instance;
		Cube cube = GameObject.Find("Cube20").GetComponent<Cube>();
		// Replacement is random, so the cube is replaced up to 200 times until it obstructs. With
		// false, replacements can obstruct; with true, as below, the obstruction is cleared.
		for (int i = 0; i < 200 && !cube.IsObstruction; i++) grid.ReplaceCubes(new[] { cube }, false, null);
		Assert.Equal(new[] { cube }, grid.FindObstructions());
		// Tapping the obstruction adds nothing to the word label.
		Tap("Cube20");
		Assert.Equal("", Text("WordLabel"));
		// Cube 12, the centre of the 5 by 5 grid, has 8 neighbours, and corner cube 0 has 3.
		Assert.Equal(8, grid.FindSurrounding(GameObject.Find("Cube12").GetComponent<Cube>()).Length);
		Assert.Equal(3, grid.FindSurrounding(GameObject.Find("Cube0").GetComponent<Cube>()).Length);

		grid.ReplaceCubes(new[] { cube }, true, null);
		Assert.Empty(grid.FindObstructions());
		// The letter array limits the replacement to a vowel.
		grid.ReplaceCubes(new[] { cube }, false, "aeiou".ToCharArray());
		Assert.Contains(cube.Letter, "aeiou");

		// The nine cubes 0 to 8 spell abandoned for 85 points.
		BasicRoundTests.Spell(0, 1, 2, 3, 4, 5, 6, 7, 8);
		Click("SubmitButton");
		Assert.Equal(35 + 50, ScoreManager.Instance.Score);
	}

	[Fact]
	public void TimerRunsOutOnceAndAddedTimeExtendsIt()
	{
		// Here the Timer is driven by hand: each EngineHost.Frame advances time and Update
		// processes it.
		EngineHost.Reset(Data);
		Timer timer = new Timer();
		int completed = 0, ticks = 0;
		timer.Completed = () => completed++;
		timer.oneSecondPassed += (sender, time) => ticks++;
		System.Collections.Generic.List<float> fired = new System.Collections.Generic.List<float>();
		timer.timeTriggered = (time, index) => fired.Add(time);
		timer.TriggerTime(1);
		timer.TriggerTime(2);
		// Starting without a Length throws.
		Assert.Throws<System.Exception>(() => timer.Start());
		timer.Length = 2;
		timer.Start();
		// AddTime raises one oneSecondPassed at once, before any frame.
		timer.AddTime(1);
		Assert.Equal(1, ticks);
		for (int i = 0; i < 30; i++)
		{
			EngineHost.Frame();
			timer.Update();
		}
		// Triggers fire as time left falls. With 3 seconds in total, the trigger at 2 fires within
		// the first 30 frames and the one at 1 later, so they arrive as 2 then 1.
		Assert.Equal(new[] { 2f }, fired);
		for (int i = 0; i < 40; i++)
		{
			EngineHost.Frame();
			timer.Update();
		}
		Assert.Equal(new[] { 2f, 1f }, fired);
		// Completion fires once and TimeLeft stops at 0.
		Assert.Equal(1, completed);
		Assert.Equal(0, timer.TimeLeft);
		Assert.InRange(ticks, 3, 5);

		// With timeScale 2, only 20 frames are needed for 3 to 5 ticks.
		Time.timeScale = 2;
		ticks = 0;
		timer.Start();
		for (int i = 0; i < 20; i++)
		{
			EngineHost.Frame();
			timer.Update();
		}
		Assert.InRange(ticks, 3, 5);
	}
}
