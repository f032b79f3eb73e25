/*
 * Builds a vertical list of friend buttons from friends queued through Populate; Begin spawns them
 * into this object, each `offset` units below the last. Only the first MAX_VIEWED_FRIENDS visible
 * spawns are shown; the rest are hidden in unViewedObjects until ShowMore reveals them.
 * viewMoreObject sits one spacing step past the newest visible button and stays active while any
 * spawn is still hidden. After spawning, avatars download one at a time in a coroutine. Pressing
 * Space in Update queues 20 sample friends and spawns them the same way.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GoldFriendGrid : MonoBehaviour {

    public GameObject           friendPrefab;
	private UIGrid 				thisGrid;
	public GameObject			viewMoreObject;
	public UIScrollView			friendScrollview;

	private List<PulledFacebookFriend> friends = new List<PulledFacebookFriend>();

	private List<PulledFacebookFriend> challenges = new List<PulledFacebookFriend>();
	
	private List<GameObject> unViewedObjects = new List<GameObject>();
	/// <summary>
	/// Spacing added after each spawn: the first button gets 0, the second -136, the third -272,
	/// added to the prefab's local y.
	/// </summary>
	public float 				offset = -136;
	private float				currentOffset = 0;

	public const int 			MAX_VIEWED_FRIENDS = 15;
	/// <summary>
	/// Counts spawns that were shown, across every batch; maxViewIndex counts all spawns.
	/// </summary>
	private int					currentViewIndex = 0;
	private int					maxViewIndex = 0;

	private GameObject			previousObj;

    void Awake()
    {
        thisGrid = GetComponent<UIGrid>();
    }

    public void Populate(PulledFacebookFriend friend)
    {
        friends.Add(friend);
    }

    string RemoveEscape(string str)
    {
        return str.Replace("\\", string.Empty);
    }
	
	public void Begin()
	{
		if(friends.Count == 0) return;

        List<GoldFriendButton> friendButtons = new List<GoldFriendButton>();

		// Raised before spawning so FriendGridSpawn compares against the full total and keeps
		// viewMoreObject active while spawns remain hidden.
		maxViewIndex += friends.Count;

		for(int i = 0; i < friends.Count; i++)
		{
			friends[i].firstMatch = true;
			if(currentViewIndex < MAX_VIEWED_FRIENDS)
			{
				friendButtons.Add(FriendGridSpawn(friends[i]));
			}
			else
				friendButtons.Add(FriendGridSpawn(friends[i], false));
        }

        friendScrollview.InvalidateBounds();
        friendScrollview.ResetPosition();

        StartCoroutine(LoadImage(friendButtons.ToArray()));

		// Each queued friend spawns once; a later Begin with nothing newly queued returns at the
		// first check.
		friends.Clear();
	}

    public IEnumerator LoadImage(GoldFriendButton[] button)
    {
        foreach (GoldFriendButton fBut in button)
        {
            // Requests run in sequence; each yield waits for that download. On an error, null is
            // passed, leaving the avatar without a texture.
            WWW www = new WWW("https://graph.facebook.com/" + fBut.Me.account.FacebookId + "/picture?type=square");

            yield return www;

			Texture2D avatar = null;
			if(www.error == null) {
				avatar = www.texture;
			}

			fBut.InitializeImage(avatar);
        }
    }
	
	#region V2
	void Update()
	{
		if(Input.GetKeyDown(KeyCode.Space))
		{
			for(int i = 0; i < 20; i++)
			{
				Populate(new PulledFacebookFriend(string.Empty, string.Empty, false) { account = new PlayerAccount("Sample Player", "FACEBOOK_USER_ID_PLACEHOLDER")});
			}
			
            List<GoldFriendButton> friendButtons = new List<GoldFriendButton>();

			maxViewIndex += friends.Count;
			
			
			for(int i = 0; i < friends.Count; i++)
			{
				if(currentViewIndex < MAX_VIEWED_FRIENDS)
				{
					friendButtons.Add(FriendGridSpawn(friends[i]));
				}
				else
					friendButtons.Add(FriendGridSpawn(friends[i], false));
            }
			
			StartCoroutine(LoadImage(friendButtons.ToArray()));

			friends.Clear();
		}
	}
	
	public void ShowMore()
	{
		// With 40 spawned and 15 shown, 30 < 40, so the index moves to 30 and 15 more appear. On
		// the next call, 45 is not below 40, so the index jumps to 40 and all remaining hidden
		// buttons appear.
		if(currentViewIndex < maxViewIndex  && currentViewIndex + MAX_VIEWED_FRIENDS < maxViewIndex )
		{
			currentViewIndex+= MAX_VIEWED_FRIENDS;
			UpdateViewedList();
			
		}
		else
			if(currentViewIndex < maxViewIndex)
		{
			currentViewIndex = maxViewIndex;
			UpdateViewedList(true);
		}
	}
	
	private void UpdateViewedList(bool showAll = false)
	{
		int amount = 0;
		
		if(showAll)
			amount = unViewedObjects.Count;
		else
			amount = MAX_VIEWED_FRIENDS;
		
		// Walks down from amount-1 to 0, so removals never shift indices still to be visited; this
		// reveals the earliest-hidden buttons first.
		for(int i = amount; i > 0; i--)
		{
			unViewedObjects[i-1].SetActive(true);
			unViewedObjects.Remove(unViewedObjects[i-1]);
		}
		
		
		if(unViewedObjects.Count == 0)
			viewMoreObject.SetActive(false);
	}
	
    private GoldFriendButton FriendGridSpawn(PulledFacebookFriend friend, bool isVisible = true)
    {
        GameObject newButton = Instantiate(friendPrefab) as GameObject;

        GoldFriendButton gFriend = newButton.GetComponent<GoldFriendButton>();

        gFriend.Initialize(friend);

        newButton.transform.parent = transform;
		
		newButton.transform.localPosition +=  Vector3.up * currentOffset;
		
		currentOffset +=offset;
		
		if(isVisible == true)
		{
			currentViewIndex++;
			
			// Extrapolates one spacing step past the new button from the previous one. previousObj
			// is also updated for hidden spawns.
			if(previousObj)
				viewMoreObject.transform.position = newButton.transform.position + (newButton.transform.position - previousObj.transform.position);
		}
		else
		{
			unViewedObjects.Add(newButton);
			newButton.SetActive(false);
		}
		
		// The view-more object is hidden only once every spawned button has been shown.
		if(currentViewIndex == maxViewIndex)
			viewMoreObject.SetActive(false);
		else
			viewMoreObject.SetActive(true);
		
		previousObj = newButton;
		
		return gFriend;
	}
	#endregion
}
