/*
 * Starts a round of the configured type from a menu button and loads the play scene. A Master
 * round with coins below Game.MASTER_ROUND_COST instead shows a confirm dialog whose buy option
 * slides to the store, and no round is prepared.
 */
using UnityEngine;

public class GoToPlay : MonoBehaviour {

	public Game.RoundType roundType;
	public MainMenuController cameraController;
	public string playSceneName = "Play";
	
	private void OnClick () {
		if (roundType == Game.RoundType.Master && Player.Instance.Coins < Game.MASTER_ROUND_COST) {
			PersistentUI.Instance.ShowConfirm("Insufficient Funds", "You do not have enough coins to play Master (ranked) mode. You can get coins by playing Basic or by purchasing them. What would you like to do?", "Buy Coins", "Cancel",
                cameraController.GoToStore );
			return;
		}
		Game.PrepareNextRound(roundType);

		Application.LoadLevel (playSceneName);
	}
}
