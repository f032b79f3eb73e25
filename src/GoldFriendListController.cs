/*
 * Fetches the player's friend list and shows each friend in the grid, marked by whether they are
 * already a gold friend. A pick rewrites the gold friend list with that friend added, then returns
 * to the Title scene.
 */
using System.Collections.Generic;
using Boomlagoon.JSON;
using Parse;
using UnityEngine;

/// <summary>
/// The GoldFriendList scene: lists the player's Facebook friends; a pick makes that friend a gold
/// friend, kept on the player's account, and returns to the title.
/// </summary>
public class GoldFriendListController : MonoBehaviour
{
    public static GoldFriendListController Instance { get; private set; }

    public GoldFriendGrid friendGrid;

    void Awake()
    {
        Instance = this;
    }

    void Start()
    {
        FacebookDB.Instance.GetFriends(Player.Instance.FacebookId, ReceivedFriends);
    }

    void ReceivedFriends(JSONObject json)
    {
        // Expects a data array whose entries carry id and name; the grid is started only after
        // every friend is added.
        foreach (JSONValue friend in json["data"].Array)
        {
            string id = friend.Obj["id"].Str;
            friendGrid.Populate(new PulledFacebookFriend(friend.Obj["name"].Str, id, IsGoldFriend(id)));
        }
        friendGrid.Begin();
    }

    bool IsGoldFriend(string facebookId)
    {
        foreach (PlayerAccount account in Player.Instance.GoldFriends)
        {
            if (account.FacebookId == facebookId)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Rebuilds the whole list as fb: plus each id and appends the pick only if it is absent. With
    /// gold friends A and B, picking C saves fb:A, fb:B, fb:C, while picking A saves fb:A, fb:B
    /// unchanged. The same list goes to Player and, when a user is logged in, to that user's
    /// goldFriends field.
    /// </summary>
    public void SelectFriend(GoldFriendButton button)
    {
        List<object> saved = new List<object>();
        foreach (PlayerAccount account in Player.Instance.GoldFriends)
        {
            saved.Add("fb:" + account.FacebookId);
        }
        if (!IsGoldFriend(button.Me.account.FacebookId))
        {
            saved.Add("fb:" + button.Me.account.FacebookId);
        }
        JSONArray ids = new JSONArray();
        foreach (string id in saved)
        {
            ids.Add(id);
        }
        Player.Instance.SetGoldFriends(ids);
        if (ParseUser.CurrentUser != null)
        {
            ParseUser.CurrentUser["goldFriends"] = saved;
            ParseUser.CurrentUser.SaveAsync();
        }
        Application.LoadLevel("Title");
    }
}
