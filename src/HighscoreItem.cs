/*
 * Displays one leaderboard row, with the score as plain integer text.
 */
using UnityEngine;

public class HighscoreItem : MonoBehaviour {

	public UILabel Name;
	public UILabel Score;

	public void SetItem( string name, int score) {
		Name.text = name;
		Score.text = score.ToString();
	}
}
