/*
 * Shows the latest rank from Player's updatedRank event and activates the ranking UI on the first
 * update; the handler is removed on destroy.
 */
using UnityEngine;

public class RankUpdateText : MonoBehaviour {

	public GameObject rankingUI;
	public UILabel rankingLabel;
	
	private void RankUpdated(int rank) {
		if (!rankingUI.activeSelf) {
			rankingUI.SetActive(true);
		}
		rankingLabel.text = rank.ToString();
	}
	
	private void Start () {
		Player.Instance.updatedRank += RankUpdated;
	}
	private void OnDestroy() {
		Player.Instance.updatedRank -= RankUpdated;
	}
}
