/*
 * Fetches records from the Parse Scores class, either everyone's best scores from the past week or
 * the current user's best scores. The results go back as HighScoresUserObject arrays through the
 * retrievedWorldScores and retrievedMyScores events. Each query runs asynchronously, and results
 * are passed to the main thread before they are converted. Failures are only logged, and no event
 * fires for them.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Parse;

public class HighScores {
	public delegate void ScoresRetreivedEvent(HighScoresUserObject[] highscoreUsers);
	public event ScoresRetreivedEvent retrievedMyScores;
	public event ScoresRetreivedEvent retrievedWorldScores;

	public HighScores () {

	}

	public void GetWorldTopScores(int hours, int limit) {
		// Get general scores and avg scores
		TimeSpan timeDifference = new TimeSpan(7, 0, 0, 0);
		// The window runs seven days back from the current UTC time; scores are sorted highest
		// first and capped at limit.
		DateTime previousWeek = DateTime.UtcNow.Subtract(timeDifference);
		ParseQuery<ParseObject> query = ParseObject.GetQuery("Scores")
				.WhereGreaterThan("createdAt", previousWeek)
				.OrderByDescending("score")
				.Limit(limit);
		
		// On an exception, the error is logged and the method returns, so listeners are never
		// called.
		query.FindAsync().ContinueWith(t => {
			// Handle the possible exceptions
			if(t.Exception != null) {
				FailedTopScoresRetrieval(t.Exception);
				return;
			}
			FacebookDB.CallOnMainThread(delegate() {
				ReceivedTopScores(t.Result);
			});
		});
	}

	public void GetMyTopScores(int hours, int limit) {
		// Without a logged-in user, no query is made and no event fires.
		if(ParseUser.CurrentUser == null) {
			return;
		}
		// Get general scores and avg scores
		ParseQuery<ParseObject> query = ParseObject.GetQuery("Scores")
				.WhereEqualTo("user",ParseUser.CurrentUser)
				.OrderByDescending("score")
				.Limit(limit);
		
		query.FindAsync().ContinueWith(t => {
			// Handle the possible exceptions
			if(t.Exception != null) {
				FailedTopScoresRetrieval(t.Exception);
				return;
			}
			FacebookDB.CallOnMainThread(delegate() {
				ReceivedMyTopScores(t.Result);
			});
		});
	}

	void ReceivedMyTopScores(IEnumerable<ParseObject> scores) {
		List<HighScoresUserObject> scoreList = new List<HighScoresUserObject>();

		foreach(ParseObject score in scores) {
			DateTime timestamp;
			// A record with no creation time is stamped with the local current time.
			if(score.CreatedAt != null) {
				timestamp = score.CreatedAt.Value;
			} else {
				timestamp = DateTime.Now;
			}

			// Personal entries carry only the time and score, so name and facebookId stay empty.
			scoreList.Add(new HighScoresUserObject(timestamp, score.Get<int>("score")));
		}

		if(retrievedMyScores != null) {
			retrievedMyScores(scoreList.ToArray());
		}
	}

	void ReceivedTopScores(IEnumerable<ParseObject> scores) {
		List<HighScoresUserObject> scoreList = new List<HighScoresUserObject>();
		foreach(ParseObject score in scores) {
			DateTime timestamp;
			if(score.CreatedAt != null) {
				timestamp = score.CreatedAt.Value;
			} else {
				timestamp = DateTime.Now;
			}
			// World entries use the stored username and leave facebookId empty.
			scoreList.Add(new HighScoresUserObject(score.Get<string>("username"), score.Get<int>("score"), timestamp));
		}
		
		if(retrievedWorldScores != null) {
			retrievedWorldScores(scoreList.ToArray());
		}
	}
	
	void FailedTopScoresRetrieval(Exception error) {
		Debug.LogError("Couldn't get the top scores: " + error.Message);
	}
}
