/*
 * Checks the gold friend slots on the title and the GoldFriendList scene that fills them. It picks
 * friends after a login, then restarts the program to check that the picks are kept.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class GoldFriendsTests : GameTest
{
	static GoldFriendButton[] Listed() { return Object.FindObjectsOfType(typeof(GoldFriendButton)).Cast<GoldFriendButton>().ToArray(); }

	[Fact]
	public void EmptySlotListsFriendsAndThePickFillsTheSlot()
	{
		StartToTitle();
		LogIn();
		Click("GoldFriendsButton");
		Click("GoldFriendSlot1");
		Wait(1);
		Assert.Equal("GoldFriendList", Application.loadedLevelName);
		// An empty slot opens the list; it shows three friends in this order.
		Assert.Equal(new[] { "Ben Okafor", "Chloe Martin", "Diego Alvarez" }, Listed().Select(b => b.friendName.text));

		Click("GoldFriendButton(Clone)");
		Assert.Equal("Title", Application.loadedLevelName);
		// The chosen friend is stored on the current user under goldFriends as a list holding that
		// one id.
		Assert.Equal(new object[] { "fb:100001234560002" }, (System.Collections.IList)Parse.ParseUser.CurrentUser["goldFriends"]);
		Click("GoldFriendsButton");
		Assert.Equal("Ben Okafor", Text("GoldFriendSlot1/Name"));
		Assert.NotNull(EngineHost.Find("GoldFriendSlot1/Icon").GetComponent<UITexture>().mainTexture);
		Click("GoldFriendSlot1");
		Assert.Equal("Title", Application.loadedLevelName);

		// Restarting reuses the same data folder, so the slot still shows Ben Okafor, while slot 2
		// is still empty.
		StartToTitle();
		Click("GoldFriendsButton");
		Assert.Equal("Ben Okafor", Text("GoldFriendSlot1/Name"));
		Assert.Equal("Add a gold friend", Text("GoldFriendSlot2/Name"));
		Assert.Empty(EngineHost.Errors);
	}

	[Fact]
	public void GoldFriendsAreMarkedKeptOnceShownInThreeSlotsAndListedInPagesOf15()
	{
		StartToTitle();
		LogIn();
		// Five entries, including an empty string and an id with no friend behind it, are stored
		// before the list opens.
		EngineHost.Run(() => Player.Instance.SetGoldFriends(Boomlagoon.JSON.JSONArray.Parse("[\"fb:100001234560005\", \"fb:100001234560004\", \"\", \"fb:100001234560002\", \"fb:999\"]")));
		EngineHost.Run(() => Application.LoadLevel("GoldFriendList"));
		Wait(1);
		// Of the three listed friends, the first and third are already gold friends and are shown
		// red; the second is white.
		Assert.Equal(new[] { Color.red, Color.white, Color.red }, Listed().Select(b => b.GetComponent<UISprite>().color));

		GoldFriendGrid grid = Object.FindObjectOfType<GoldFriendGrid>();
		// Twenty more friends make 23 in all. The first page shows 15, and ViewMore adds the other
		// 8, then hides itself because none are left.
		for (int i = 0; i < 20; i++) grid.Populate(new PulledFacebookFriend("Friend " + i, "2000" + i));
		EngineHost.Run(grid.Begin);
		Assert.Equal(15, Listed().Length);
		Click("ViewMoreButton");
		Assert.Equal(23, Listed().Length);
		Assert.False(Shown("ViewMoreButton"));

		Click("GoldFriendButton(Clone)");
		// Picking one more friend brings the stored list to 4.
		Assert.Equal(4, Player.Instance.GoldFriends.Length);
		Click("GoldFriendsButton");
		Assert.Equal(new[] { "Emma Lindqvist", "Diego Alvarez", "Ben Okafor" }, new[] { 1, 2, 3 }.Select(i => Text("GoldFriendSlot" + i + "/Name")));
		Assert.Empty(EngineHost.Errors);
	}
}
