/*
 * Shows a leaderboard of up to MAX_LIMIT rows that switches between world and personal scores.
 * Awake builds every row once and hides it. Each button hides all rows and requests scores. The
 * retrieval events then reactivate and fill one row per returned entry. Start subscribes the
 * handlers before issuing the first world request.
 */
using UnityEngine;
using System.Collections.Generic;

public class HighScoresManager : MonoBehaviour {

	/// <summary>
	/// Passed as the first argument of both HighScores queries.
	/// </summary>
	private const int HOURS = 1000;
	private const int MAX_LIMIT = 15;

	public UIScrollView HighscoreView;
	public UIGrid HighscoreGrid;
	public Transform HighscoreItemPrefab;

	private List<HighscoreItem> _items;

	private HighScores _hScores;

	/// <summary>
	/// The rows are created once and reused by every query, so at most MAX_LIMIT scores can ever be
	/// shown.
	/// </summary>
	public void Awake() {
		_hScores = new HighScores();
		_items = new List<HighscoreItem>();

		// create the grid entires
        for (int i = 0; i < MAX_LIMIT; i++) {
            Transform t = Instantiate(HighscoreItemPrefab, Vector3.zero, Quaternion.identity) as Transform;
            t.parent = HighscoreGrid.transform;

            t.name = "HighscoreGridItem" + i.ToString("000");

            t.GetComponent<UIDragScrollView>().scrollView = HighscoreView;
            t.transform.localScale = Vector3.one;

            _items.Add(t.GetComponent<HighscoreItem>());
        }
		
		// The layout runs while the rows are active so the grid places them, and runs again after
		// hiding.
		HighscoreGrid.Reposition();
		HighscoreView.ResetPosition();

		// once everything is in place deactivate
		for (int i = 0; i < _items.Count; i++) {
			_items[i].gameObject.SetActive(false);
		}

		HighscoreGrid.Reposition();
		HighscoreView.ResetPosition();
	}

	public void Start() {
		_hScores.retrievedMyScores += OnRetrievedMyScores;
		_hScores.retrievedWorldScores += OnRetrievedWorldScores;

		GetWorldScoresButton();
	}

	/// <summary>
	/// Rows are hidden first so entries from the previous query vanish even if fewer results come
	/// back.
	/// </summary>
	public void GetMyScoresButton() {
		// turn off all items
		for (int i = 0; i < _items.Count; i++) {
			_items[i].gameObject.SetActive(false);
		}

		_hScores.GetMyTopScores(HOURS, MAX_LIMIT);
	}

	public void GetWorldScoresButton() {
		// turn off all items
		for (int i = 0; i < _items.Count; i++) {
			_items[i].gameObject.SetActive(false);
		}

		_hScores.GetWorldTopScores(HOURS, MAX_LIMIT);
	}

	public void GoBackToMain() {
		Application.LoadLevel("Title");
	}
	
    /// <summary>
    /// Fills rows in result order. Results past MAX_LIMIT are logged and dropped, and rows beyond
    /// the result count stay hidden.
    /// </summary>
    private void OnRetrievedWorldScores(HighScoresUserObject[] highscoreUsers) {
        for (int i = 0; i < highscoreUsers.Length; i++) {
            if (i >= _items.Count) {
                Logger.Error("Too many users recieved to what is available");
                break;
            }

            _items[i].gameObject.SetActive(true);
            _items[i].SetItem(highscoreUsers[i].name, highscoreUsers[i].score);
        }
    }
	
	private void OnRetrievedMyScores(HighScoresUserObject[] highscoreUsers) {
        for (int i = 0; i < highscoreUsers.Length; i++) {
            if (i >= _items.Count) {
                Logger.Error("Too many users recieved to what is available");
                break;
            }
			
            _items[i].gameObject.SetActive(true);
            // Every personal row is labelled with the player's own username; only the score
            // varies.
            _items[i].SetItem(Player.Instance.Username, highscoreUsers[i].score);
        }
    }

}
