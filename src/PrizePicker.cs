/*
 * Lets the player pick one of the prize boxes by clicking it. While the game is in PickingPrize
 * and nothing has been picked, a click raycasts from the main camera. A hit on a box bursts its
 * child particle systems, raises pickedPrize with the prize given to Initialize, and plays the
 * pick sound. Complete, subscribed in Start, blocks further picks and destroys the object after
 * DESTROY_DELAY seconds.
 */
using UnityEngine;

public class PrizePicker : MonoBehaviour {
	public delegate void PickedPrizeEvent(Prize prize);
	public event PickedPrizeEvent pickedPrize;
	public const float DESTROY_DELAY = 3;
	private Prize prize;
	private bool picked = false;
	public Transform[] boxes = new Transform[3];
	
	public void Initialize (Prize prize)
	{
		this.prize = prize;
	}
	
	// Use this for initialization
	void Start () {
		pickedPrize += Complete;
	}

	void Complete(Prize prize) {
		picked = true;
		Destroy(gameObject, DESTROY_DELAY);

	}
	
	// Update is called once per frame
	void Update () {
		if (picked) {
			return;
		}
		if (Game.Instance.state == Game.State.PickingPrize && Input.GetMouseButtonDown(0)) {
			RaycastHit hit;
			if (Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out hit)) {
				foreach (Transform box in boxes) {
					if (hit.transform == box) {
						box.GetChild(0).particleSystem.Emit(25);
						box.GetChild(0).GetChild(0).particleSystem.Emit(200);
						pickedPrize(prize);
						GameAudioManager.Instance.PrizePicked();
						return;
					}
				}
			}
		}
	}
}
