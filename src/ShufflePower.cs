/*
 * Shuffle power-up: clears the word selection and shuffles the grid. It returns false, spending
 * nothing, when the grid can't replace cubes.
 */
using UnityEngine;
using Parse;

public class ShufflePower : Powerup {
	public float scoreModifyer = 1.25f;
	public int wordCountToStop = 5;

	void Awake () {
		Name = "Shuffle_Board";
	}
	
	public override bool Execute ()
	{
		if (!GameGrid.Instance.CanReplaceCubes) {
			return false;
		}
		WordProcessor.Instance.ResetSelection();
		GameGrid.Instance.Shuffle();
		return base.Execute();
	}
}
