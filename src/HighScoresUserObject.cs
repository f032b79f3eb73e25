/*
 * Holds one high-score row with name, score, Facebook ID and time. Three constructors fill
 * different subsets, and any string not set stays empty.
 */
using UnityEngine;
using System;

public class HighScoresUserObject {
	public string facebookId = string.Empty;
	public DateTime timestamp;
	public string name = string.Empty;
	public int score;

	public HighScoresUserObject(DateTime timestamp, int score) {
		this.timestamp = timestamp;
		this.score = score;
	}

	public HighScoresUserObject(string facebookId, string name, int score) {
		this.facebookId = facebookId;
		this.name = name;
		this.score = score;
	}

	/// <summary>
	/// Takes name, score and then timestamp, in a different order from the facebookId constructor.
	/// </summary>
	public HighScoresUserObject(string name, int score, DateTime timestamp) {
		this.name = name;
		this.score = score;
		this.timestamp = timestamp;
	}
}
