/*
 * Vowels power-up: picks REPLACE_COUNT random cubes and replaces them with the letters a, e, i, o,
 * u. It returns false, spending nothing, when the grid can't replace cubes.
 */
using UnityEngine;
using Parse;

public class VowelsPower : Powerup {
	public const int REPLACE_COUNT = 3;
	void Awake () {
		Name = "Vowels";
	}

	public override bool Execute ()
	{
		if (!GameGrid.Instance.CanReplaceCubes) {
			return false;
		}
		Cube[] cubes = new Cube[REPLACE_COUNT];
		cubes[0] = GameGrid.Instance.SelectRandomCube();
        // The first cube is chosen before the word selection is cleared; the remaining cubes are
        // chosen after.
        WordProcessor.Instance.ResetSelection();
		for (int i = 1; i < REPLACE_COUNT; i++) {
			cubes[i] = GameGrid.Instance.SelectRandomCube(cubes);
		}
		GameGrid.Instance.ReplaceCubes(cubes, false, "aeiou".ToCharArray());
		return base.Execute();
	}
}
