/*
 * Button handler that opens the Facebook invite-friends dialog through FacebookDB.Instance.
 */
using UnityEngine;

public class InviteFriendsButton : MonoBehaviour {

	public void OnInviteFriendsButton() {
		FacebookDB.Instance.ShowInviteFriendsDialog();
	}
}
