/*
 * Builds the scrolling versus list. PulledFacebookFriend carries one friend's account and round
 * data. FriendGrid collects friends through Populate, then Begin requests every versus round and
 * matches each one to a friend. A matched friend gets score, turn, record and words from its round
 * and moves to the challenge group. Challenges are spawned first, then a gap, then the unmatched
 * friends. Only MAX_VIEWED_FRIENDS buttons are visible at first; the rest stay hidden until
 * ShowMore reveals them, and avatars load one by one in a coroutine.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Collections;
using Boomlagoon.JSON;

/// <summary>
/// One friend row's data. The account is created from the constructor's name and Facebook ID, and
/// Begin fills the round fields later.
/// </summary>
public class PulledFacebookFriend
{
    public PlayerAccount account;
    /// <summary>
    /// Begin fills score with the friend's current round score and playersScore with the current
    /// user's.
    /// </summary>
    public int score = 0;
	public int playersScore = 0;
	public int wins = 0;
	public int losses = 0;
    /// <summary>
    /// Begin sets this to false when the round's turn value points at the current user's side and
    /// to true otherwise. FriendButton treats true as waiting on the friend.
    /// </summary>
    public bool turn = false;
    public bool replayedMatch = false;
    /// <summary>
    /// Begin sets this to true for friends who have no round data.
    /// </summary>
    public bool firstMatch = false;
    public bool isGoldFriend = false;
    /// <summary>
    /// Copied from the matched round and otherwise left at 0.
    /// </summary>
    public int seed = 0;
    /// <summary>
    /// Begin fills this with the friend side's word list from the round; it stays empty when that
    /// side has no words key.
    /// </summary>
    public string[] words = new string[0];
    public PulledFacebookFriend (string name = "", string facebookId = "" , bool goldFriend = false) {
        account = new PlayerAccount(name, facebookId);
        isGoldFriend = goldFriend;
    }
}

public class FriendGrid : MonoBehaviour
{
    /// <summary>
    /// Page size, both for the first batch of visible buttons and for each ShowMore reveal.
    /// </summary>
    public const int MAX_VIEWED_FRIENDS = 15;

    /// <summary>
    /// Vertical step added to currentOffset after each spawned button.
    /// </summary>
    public float offset = -136f;
    public UnityEngine.GameObject friendPrefab;
    public GameObject viewMoreObject;
    public UIScrollView friendScrollview;
    private UIGrid thisGrid;
    private List<PulledFacebookFriend> friends = new List<PulledFacebookFriend>();
    private List<PulledFacebookFriend> challenges = new List<PulledFacebookFriend>();
    /// <summary>
    /// Running local y position for the next button. It decreases by offset per button and by 50
    /// between the challenge group and the remaining friends.
    /// </summary>
    private float currentOffset = 0f;
    /// <summary>
    /// Count of buttons made visible so far, through spawning or ShowMore.
    /// </summary>
    private int currentViewIndex = 0;
    /// <summary>
    /// Total number of buttons queued for spawning across all batches. The view-more control hides
    /// once currentViewIndex reaches it.
    /// </summary>
    private int maxViewIndex = 0;
    /// <summary>
    /// Last spawned button, used to place viewMoreObject one step past the newest visible button.
    /// </summary>
    private GameObject previousObj;
    /// <summary>
    /// Buttons spawned hidden because the first page was full, waiting for ShowMore.
    /// </summary>
    private List<GameObject> unViewedObjects = new List<GameObject>();

    public GameObject loadSpinner;

    /// <summary>
    /// The spinner starts active and stays on until Populate delivers the first friend.
    /// </summary>
    void Awake() {
        thisGrid = GetComponent<UIGrid>();
        if (loadSpinner) {
            loadSpinner.SetActive(true);
        }
    }

    /// <summary>
    /// Friends must be in this list by the time Begin's response is handled; any added later are
    /// not matched to rounds.
    /// </summary>
    public void Populate(PulledFacebookFriend friend) {
        friends.Add(friend);
        if (loadSpinner) {
            loadSpinner.SetActive(false);
        }
    }

    string RemoveEscape(string str) {
        return str.Replace("\\", string.Empty);
    }

    /// <summary>
    /// Sends the GetAll versus round request. In the callback, each round's facebook_id is compared
    /// with "fb:" plus each friend's FacebookId. The first matching friend is updated and moved
    /// from friends into challenges. Buttons are then spawned for both lists and the lists are
    /// cleared. Errors are only logged.
    /// </summary>
    public void Begin() {
        BMSAPI.Instance.Fire(BMSAPI.Endpoint("versusRound", "GetAll"), null, json => {
            JSONObject currentA = null;
            JSONObject currentB = null;
            // iterate through each object and process its type
            foreach (var round in json["challenges"].Array) {
                currentB = null;
                currentA = null;
                // A missing current_a or current_b leaves the local null.
                if (round.Obj["current_a"].Obj != null) {
                    currentA = round.Obj["current_a"].Obj;
                }
                if (round.Obj["current_b"].Obj != null) {
                    currentB = round.Obj["current_b"].Obj;
                }
                for (int i = 0; i < friends.Count; i++) {
                    if ("fb:" + friends[i].account.FacebookId == round.Obj["facebook_id"].Str) {
                        friends[i].seed = (int) round.Obj["seed"].Number;

                        var roundTurn = (int)round.Obj["turn"].Number;
                        // Set if this data is on A or B and if its the current or past matches
                        if (Parse.ParseUser.CurrentUser.ObjectId == round.Obj["account_id_a"].Str) {
                            if (roundTurn == 1) {
                                // current
                                friends[i].score = (int) currentB["score"].Number;
                                friends[i].turn = false;
                                friends[i].playersScore = (int) currentA["score"].Number;
                            } else { // past
                                friends[i].turn = true;
                            }
                            // wins holds the friend side's count (wins_b) and losses the user
                            // side's (wins_a), which FriendButton prints as "wins/losses".
                            friends[i].wins = (int)round.Obj["wins_b"].Number;
                            friends[i].losses = (int)round.Obj["wins_a"].Number;

                            // The friend's words come from the friend side's current entry.
                            if (currentB != null && currentB.ContainsKey("words")) {
                                var wrdA = new List<string>();
                                foreach (JSONValue wrd in currentB["words"].Array) {
                                    wrdA.Add(wrd.Str);
                                }
                                friends[i].words = wrdA.ToArray();
                                if (friends[i].words.Length > 0) {
                                    Logger.Log("Top word: " + friends[i].words[0]);
                                }
                            }
                        } else { // This friend data is on B
                            // On the B side the roles swap: turn value 2 is the user's move, and
                            // the friend's data is in current_a.
                            if (roundTurn == 2) {
                                // current
                                friends[i].score = (int) currentA["score"].Number;
                                friends[i].turn = false;
                                friends[i].playersScore = (int)currentB["score"].Number;
                            } else {
                                friends[i].turn = true;
                            }
                            friends[i].wins = (int)round.Obj["wins_a"].Number;
                            friends[i].losses = (int)round.Obj["wins_b"].Number;

                            if (currentA != null && currentA.ContainsKey("words")) {
                                var wrdA = new List<string>();
                                foreach (JSONValue wrd in currentA["words"].Array) {
                                    wrdA.Add(wrd.Str);
                                }
                                friends[i].words = wrdA.ToArray();
                                if (friends[i].words.Length > 0) {
                                    Logger.Log("Top word: " + friends[i].words[0]);
                                }
                            }
							
                        }

                        // Insert All Challenges On Top
                        if (friends[i].turn) {
                            challenges.Add(friends[i]);
                        } else {
                            challenges.Insert(0, friends[i]);
                        }
                        // Removing during the loop is tolerated only because break follows at
                        // once. Each round updates at most one friend.
                        friends.Remove(friends[i]);
                        break;
                    }
                }
            }
            if (challenges.Count != 0) {
                var buttonArr = new List<FriendButton>();
                // The total grows before spawning, so FriendGridSpawn can compare visible count
                // against the final total.
                maxViewIndex += challenges.Count;
                for (int i = 0; i < challenges.Count; i++) {
                    // The first MAX_VIEWED_FRIENDS buttons across both groups are visible; every
                    // later one is spawned hidden.
                    if (currentViewIndex < MAX_VIEWED_FRIENDS) {
                        buttonArr.Add(this.FriendGridSpawn(challenges[i], true, true));
                    } else {
                        buttonArr.Add(this.FriendGridSpawn(challenges[i], true , false));
                    }
                }
                // The scroll view's bounds are recalculated after adding buttons, then it scrolls
                // back to its start.
                friendScrollview.InvalidateBounds();
                friendScrollview.ResetPosition();
                StartCoroutine(LoadImage(buttonArr.ToArray()));
                // The list is cleared after spawning, so a second Begin response does not spawn
                // these friends again.
                challenges.Clear();
                // spawn a distance between challenges and remainder
                currentOffset -= 50f;
            }
            // The friends left here had no matching round.
            if (friends.Count != 0) {
                var buttonArr = new List<FriendButton>();
                maxViewIndex += friends.Count;
                for (int i = 0; i < friends.Count; i++) {
                    friends[i].firstMatch = true;
                    if (currentViewIndex < MAX_VIEWED_FRIENDS) {
                        buttonArr.Add(this.FriendGridSpawn(friends[i], false, true));
                    } else {
                        buttonArr.Add(FriendGridSpawn(friends[i], false , false));
                    }
                }
                friendScrollview.InvalidateBounds();
                friendScrollview.ResetPosition();
                StartCoroutine(LoadImage(buttonArr.ToArray()));
                friends.Clear();
            }
        }, error => { Logger.Error(error["error"].Str); });
    }

    /// <summary>
    /// Fetches each button's Facebook Graph square profile picture in turn, waiting for each
    /// request before starting the next. On any error a null texture is passed to the button.
    /// </summary>
    public IEnumerator LoadImage(FriendButton[] button) {
        foreach (var fBut in button) {
            WWW www = new WWW("https://graph.facebook.com/" + fBut.Me.account.FacebookId +
                              "/picture?type=square");

            yield return www;

            Texture2D avatar = null;
            if (www.error == null) {
                avatar = www.texture;
            }
            fBut.InitializeImage(avatar);
        }
    }

    /// <summary>
    /// Pressing Space adds 20 identical friend entries and spawns their buttons with the same
    /// paging as Begin, without resetting the scroll view.
    /// </summary>
    void Update() {
        if (Input.GetKeyDown(KeyCode.Space)) {

            for (int i = 0; i < 20; i++) {
                Populate(new PulledFacebookFriend { account = new PlayerAccount("Sample Friend", "100000000000001") });
            }
            
            var buttonArr = new List<FriendButton>();
            maxViewIndex += friends.Count;
            for (int i = 0; i < friends.Count; i++) {
                if (currentViewIndex < MAX_VIEWED_FRIENDS) {
                    buttonArr.Add(this.FriendGridSpawn(friends[i], false, true));
                } else {
                    buttonArr.Add(FriendGridSpawn(friends[i], false , false));
                }
            }
            StartCoroutine(LoadImage(buttonArr.ToArray()));
            friends.Clear();
        }
    }

    /// <summary>
    /// Reveals the next page, or everything left when less than a full page remains. Example with
    /// 40 buttons: 15 visible becomes 30 with a page reveal, and a second call sets 40 and reveals
    /// the last 10.
    /// </summary>
    public void ShowMore() {
        if (currentViewIndex < maxViewIndex && (currentViewIndex + MAX_VIEWED_FRIENDS) < maxViewIndex) {
            currentViewIndex += MAX_VIEWED_FRIENDS;
            UpdateViewedList();
        } else if (currentViewIndex < maxViewIndex) {
            currentViewIndex = maxViewIndex;
            UpdateViewedList( true);
        }
        if (loadSpinner) {
            loadSpinner.SetActive(true);
        }
    }

    /// <summary>
    /// Activates and dequeues the first amount hidden buttons, walking indices downward so removals
    /// never shift an entry still to be visited. ShowMore takes a page only when more than
    /// MAX_VIEWED_FRIENDS remain hidden, so the indices stay in range.
    /// </summary>
    void UpdateViewedList( bool showAll = false) {
        int amount = 0;
        if (showAll) {
            amount = unViewedObjects.Count;
        }
        else {
            amount = MAX_VIEWED_FRIENDS;
        }
        for (int i = amount; i > 0; i--) {
            unViewedObjects[i-1].SetActive(true);
            unViewedObjects.Remove(unViewedObjects[i-1]);
        }
        // With nothing left hidden, the view-more control is removed.
        if (unViewedObjects.Count == 0) {
            viewMoreObject.SetActive(false);
        }
        if (loadSpinner) {
            loadSpinner.SetActive(false);
        }
    }

    /// <summary>
    /// Instantiates a button from the prefab under this object, fills it, places it at
    /// currentOffset and advances the offset. A visible button is counted. A hidden one is
    /// deactivated and queued.
    /// </summary>
    private FriendButton FriendGridSpawn(PulledFacebookFriend friend, bool challenge = false, bool isVisible = true) {
        var newButton = NGUITools.AddChild(this.gameObject, friendPrefab);
        FriendButton b = newButton.GetComponent<FriendButton>();
        b.Initialize(friend, challenge);
        newButton.transform.localPosition += Vector3.up * this.currentOffset;
        currentOffset += offset;
        if (challenge && challenges.Count == 0) {
            currentOffset += offset * .5f;
        }
        if (isVisible) {
            currentViewIndex++;
            if (previousObj) {
                // Places viewMoreObject one spacing past the new button by repeating the gap from
                // the previous button. For example, buttons at y -136 and -272 put it at -408.
                viewMoreObject.transform.position = newButton.transform.position + (newButton.transform.position - previousObj.transform.position);
            }
        }
        else {
            unViewedObjects.Add(newButton);
            newButton.SetActive(false);
        }
        // The control shows only while some queued button is still not visible.
        if (currentViewIndex == maxViewIndex) {
            viewMoreObject.SetActive(false);
        } else {
            viewMoreObject.SetActive(true);
        }
        previousObj = newButton;
        return b;
    }

    private static BMSAPI.FailedResponse eo;
}
