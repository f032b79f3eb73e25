/*
 * Shows the versus badge by activating the label's parent on any nonzero updatedVersusCount value;
 * a zero count leaves the badge and text unchanged.
 */
using UnityEngine;

public class UpdateVersusCount : MonoBehaviour {

    public UILabel label;

    private void VersusCountUpdated( int count ) {
		if( count == 0 ) {
			return;
		}
		label.transform.parent.gameObject.SetActive(true);
        label.text = count.ToString();
    }

    void Start () {
		Player.Instance.updatedVersusCount += VersusCountUpdated;
    }

    void OnDestroy () {
		Player.Instance.updatedVersusCount -= VersusCountUpdated;
    }
}
