/*
 * Shows the player's avatar. An already loaded Player.Avatar is used at once. Otherwise, for a
 * logged-in user, the image is requested by Facebook ID, first waiting for FacebookDB's info
 * request if the ID is still empty. avatarChanged then updates the texture whenever Player reports
 * a new image.
 */
using UnityEngine;

public class UpdatePlayerAvatar : MonoBehaviour {

	public UITexture image;
	
	/// <summary>
	/// The argument is cast, so the event must pass a Texture2D or null.
	/// </summary>
	public void SetupAvatar ( object avatar ) {
		image.mainTexture = (Texture2D)avatar;
	}

	void Start () {
		if (Player.Instance.Avatar != null) {
			SetupAvatar(Player.Instance.Avatar);
		} else if (Parse.ParseUser.CurrentUser != null) {
			if (string.IsNullOrEmpty(FacebookDB.Instance.FacebookID)) {
				FacebookDB.InfoRequestSucceeded += FacebookDB_InfoRequestSucceeded;
			} else {
				Player.Instance.GetMyImageFromFBID();
			}
		}
		Player.Instance.avatarChanged += SetupAvatar;
	}

    private void FacebookDB_InfoRequestSucceeded(System.Collections.Generic.Dictionary<string, object> obj)
    {
        Player.Instance.GetMyImageFromFBID();
    }
	
	void OnDestroy () {
		Player.Instance.avatarChanged -= SetupAvatar;
		FacebookDB.InfoRequestSucceeded -= FacebookDB_InfoRequestSucceeded;
	}
	
}
