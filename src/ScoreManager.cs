/*
 * Scores each accepted word from per-letter values plus a length bonus and keeps the running
 * total. Start subscribes SuccessfulWord to the word processor. SuccessfulWord computes the
 * points, applies any active multiplier and adds them through the Score setter. The setter masks
 * the stored value with a fresh random key and raises scoreChange, which updates the score label.
 * ScoreModification sets a multiplier for a fixed number of words.
 */
using UnityEngine;
using System.Collections.Generic;

public class ScoreManager : SceneSingleton<ScoreManager> 
{
    public delegate void ScoreEvent(int score);
    public event ScoreEvent receivedFinalScore;
	public event ScoreEvent scoreChange;

    #region INSPECTOR_DATA

    public UILabel scoreLabel;
    /// <summary>
    /// Indexed by word length minus one in SuccessfulWord; longer words use the last entry.
    /// </summary>
    public int[] letterCountScores;    //linear with 0 and 1 letter = 0

    #endregion

    private Dictionary<char, int> letterScores = new Dictionary<char, int>()
	{
		{'a', 3},
		{'b', 6},
		{'c', 5},
		{'d', 5},
		{'e', 2},
		{'f', 6},
		{'g', 6},
		{'h', 5},
		{'i', 5},
		{'j', 7},
		{'k', 9},
		{'l', 4},
		{'m', 6},
		{'n', 4},
		{'o', 3},
		{'p', 6},
		{'q', 9},
		{'r', 4},
		{'s', 4},
		{'t', 4},
		{'u', 3},
		{'v', 7},
		{'w', 7},
		{'x', 10},
		{'y', 7},
		{'z', 13},
	};

	#region SCORE_TAMPERING_PREVENTION
	/// <summary>
	/// The total is stored as val XOR key, and the getter undoes it. Example: value 10 with key 6
	/// stores 12, and 12 XOR 6 gives 10 back.
	/// </summary>
	private int key;
	private int val;
	#endregion

	private int scoreModifyerEndCount;

	public int Score 
	{
		get 
		{
			return (val ^ key);
		}
		private set 
		{
			// A negative total is ignored: nothing is stored and scoreChange is not raised.
			if (value >= 0) 
			{
				key = Random.Range(0, int.MaxValue);
				val = (value ^ key);

			    if (scoreChange != null)
					scoreChange(value);
			}
		}
	}

    public void AddScore(int score)
    {
        Score += score;
    }

	public float ScoreModifyer 
	{
		get; private set;
	}

	public bool ScoreBeingModified
	{
		get { return scoreModifyerEndCount > 0; }
	}

    protected override void Awake()
    {
        base.Awake();

        Instance = this;
    }

	/// <summary>
	/// Sets a multiplier for the next count scored words. It returns false and changes nothing
	/// while an earlier multiplier still has words left.
	/// </summary>
	public bool ScoreModification(float mod, int count)
	{
		if (scoreModifyerEndCount > 0)
			return false;

		ScoreModifyer = mod;
		scoreModifyerEndCount = count;
		return true;
	}

    private void Start()
    {
        WordProcessor.Instance.successfulWord += SuccessfulWord;
        Game.Instance.stateChanged += GetScoreFromServer;
        scoreChange += ScoreManager_scoreChange;
    }

    void ScoreManager_scoreChange(int score)
    {
        scoreLabel.text = @"Score: " + score;
    }

    void GetScoreFromServer(Game.State previousState, Game.State currentState)
    {
        if (currentState == Game.State.PickingPrize)
        {
        }
    }

    void FinalScore(Boomlagoon.JSON.JSONObject json)
    {
        int score = 0;
        if (receivedFinalScore != null)
            receivedFinalScore(score);
    }

    void SuccessfulWord(string word, Cube[] cubes)
    {
        var score = 0;
        // Each character is looked up in letterScores, whose keys are only lowercase a to z.
        foreach (var c in word)
            score += letterScores[c];

        // A seven-letter word with a five-entry table takes index 4, the last entry.
        if (word.Length > letterCountScores.Length)
            score += letterCountScores[letterCountScores.Length - 1];
        else
            score += letterCountScores[word.Length - 1];

        // Example: 20 points with multiplier 1.5 gives 30, truncated toward zero, and uses up one
        // of the remaining words.
        if (scoreModifyerEndCount > 0)
        {
            score = (int) (score*ScoreModifyer);
            scoreModifyerEndCount--;
        }

        Score += score;
    }
}
