/*
 * Fills a friend grid from the Facebook friends list and flags friends who are also in the
 * player's gold friends. The first response is cached in a static field, so later loads reuse it
 * without another request.
 */
using UnityEngine;
using Boomlagoon.JSON;

public class FriendLoader : MonoBehaviour {
	/* public references */
	public FriendGrid friendGrid;
    public GameObject loadSpinner;


    /* Cached data... saves server trips */
    private static JSONObject friendJsonCache = null;

	// Use this for initialization
	void Start () {

        // Without a cache, the spinner shows until ReceivedFriends hides it; with a cache, the
        // grid fills at once.
        if (friendJsonCache == null)
        {
            FacebookDB.Instance.GetFriends(Singleton<Player>.Instance.FacebookId, ReceivedFriends);
            if (loadSpinner)
            {
                loadSpinner.SetActive(true);
            }
        } else {
            ReceivedFriends(friendJsonCache);
            if (loadSpinner)
            {
                loadSpinner.SetActive(false);
            }
        }
	}
		
	public void GoToMainMenu() {
		Application.LoadLevel("Title");
	}
	
	void ReceivedFriends(JSONObject json) {
		// A response with no data key changes nothing, so the spinner stays visible and the grid
		// is never started.
		if(json.ContainsKey("data")) {
            if (friendJsonCache == null) {
                friendJsonCache = json;
            }
			
			PulledFacebookFriend friend = null;
			bool goldUser = false;
			
			foreach(JSONValue player in json["data"].Array) {
				// Matches by Facebook ID; goldUser is reset after each friend so a flag doesn't
				// carry over to the next.
				foreach(PlayerAccount otherPlayer in Singleton<Player>.Instance.GoldFriends) {
					if(player.Obj["id"].Str == otherPlayer.FacebookId) {
						goldUser = true;
						break;	
					}
				}
				
				friend = new PulledFacebookFriend(player.Obj["name"].Str, player.Obj["id"].Str, goldUser);
				friendGrid.Populate(friend);
				
				goldUser = false;
			}

			if(loadSpinner) {
				loadSpinner.SetActive(false);
			}

			// Begin is called only after every friend has been added to the grid.
			friendGrid.Begin();
		}
	}
}
