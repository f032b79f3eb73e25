/*
 * Cycles a UILabel through random lines from babble about once per second, never repeating the
 * current line.
 */
using UnityEngine;

public class DownloadingBabble : MonoBehaviour {

	UILabel label;
	
	public string[] babble;
	float currentTime = 0;
	float interval = 1;

	void Awake() {
		label = GetComponent<UILabel>();
		ChangeText();
	}
	
	void ChangeText() {
		string chosen = string.Empty;
		do {
			chosen = babble[Random.Range(0, babble.Length)];
		} while (chosen == label.text);
		label.text = chosen;
		// Resetting the timer starts a fresh one-second wait after every change, including the
		// first change made in Awake.
		currentTime = 0;
	}
	
	void Update () {
		currentTime += Time.deltaTime;
		if (currentTime >= interval) {
			ChangeText();
		}
	}
}
