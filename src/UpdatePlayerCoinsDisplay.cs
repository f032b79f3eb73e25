/*
 * Keeps a coin label current. It reads Player's coin count at Start only when a Parse user exists,
 * then rewrites the label from each updatedCoinCount event.
 */
using UnityEngine;

public class UpdatePlayerCoinsDisplay : MonoBehaviour {

	public UILabel label;
	
	public void SetupUserCoins() {
		label.text = Player.Instance.Coins + " Coins";
	}
	
	void UpdateUserCoins( int count ) {
		label.text = count + " Coins";
	}
	
	void Start() {
		Player.Instance.updatedCoinCount += UpdateUserCoins;
		if (Parse.ParseUser.CurrentUser != null) {
			SetupUserCoins();
		}
	}

	private void OnDestroy() {
		Player.Instance.updatedCoinCount -= UpdateUserCoins;
	}
}
