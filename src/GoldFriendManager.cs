/*
 * Fills the gold friend slots from Player.Instance.GoldFriends at Start and again whenever
 * updatedGoldFriends fires while this object is enabled.
 */
using UnityEngine;

public class GoldFriendManager : MonoBehaviour {

	public GoldFriendContainerItem[] GoldFriends;
	
	public void Start() {
		FriendsLoaded(null);
	}

	public void OnEnable() {
		Player.Instance.updatedGoldFriends += FriendsLoaded;
	}

	public void OnDisable() {
		Player.Instance.updatedGoldFriends -= FriendsLoaded;
	}
	
	/// <summary>
	/// Copies by index and stops at the shorter array. An account with an empty name leaves its
	/// slot unchanged, and LastPlaytime's text goes into the percent label.
	/// </summary>
	private void FriendsLoaded(object data) {
			for (int i = 0; i < Player.Instance.GoldFriends.Length; i++ ) {
				if (i+1 > GoldFriends.Length) {
					break;
				}
				PlayerAccount thisAccount = Player.Instance.GoldFriends[i];
				if (!string.IsNullOrEmpty(thisAccount.Name)) {
					GoldFriends[i].Initialize(thisAccount.Name, thisAccount.LastPlaytime.ToString(), thisAccount.image);
				}
			}
	}
}
