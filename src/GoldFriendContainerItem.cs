/*
 * One gold friend slot. Initialize fills name, percent text and icon and marks the slot filled.
 * Tapping an empty slot opens the GoldFriendList scene; a filled one does nothing.
 */
using UnityEngine;

public class GoldFriendContainerItem : MonoBehaviour {

	public UILabel PlayerName;
	public UILabel PlayerPercent;
	
	public UITexture PlayerIcon;
	public bool isEmpty = true;
	
	public void Initialize(string name, string percent, Texture2D icon ) {
		PlayerName.text = name;
		PlayerPercent.text = percent + "%";
		PlayerIcon.mainTexture = icon;
		isEmpty = false;
	}
	
	public void AddGoldFriend() {
		if (!isEmpty) {
			return;
		}
		
		Application.LoadLevel("GoldFriendList");
	}
}
