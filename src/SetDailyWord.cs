/*
 * Shows today's daily word on the label, or a completion message when the player's daily word is
 * null or empty.
 */
using UnityEngine;

public class SetDailyWord : MonoBehaviour {

	// Use this for initialization
	void Start () {
		if (!string.IsNullOrEmpty(Player.Instance.DailyWord)) {
			GetComponent<UILabel>().text = "Today's Word:\n" + Player.Instance.DailyWord;
		} else {
			GetComponent<UILabel>().text = "You've achieved today's daily word!";
		}
	}
}
