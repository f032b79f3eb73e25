/*
 * Keeps the local player's profile as one JSON object, which Awake reads from PlayerPrefs, Start
 * fills with zero defaults, and later Parse cloud functions and queries replace. Typed properties
 * read and write keys of that object, while separate properties hold versus data, purchases,
 * sales, gold friends and the current collection. Parse task continuations run off the main
 * thread, so they hand work to CallOnMainThread, whose lock-guarded list Update drains; MapData
 * only sets a flag, and Update then raises updatedCoinCount. Coroutines download Facebook names
 * and pictures, then raise events or update PlayerAccount objects.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using Boomlagoon.JSON;
using System.Collections;
using Parse;

public class Player : Singleton<Player>
{
    public delegate void DataChangeEvent(object data);
    public event DataChangeEvent fanPageLikeChanged;
    public event DataChangeEvent avatarChanged;
    public event DataChangeEvent updatedGoldFriends;

    public delegate void IntUpdateEvent(int count);
    public event IntUpdateEvent updatedVersusCount;
    public event IntUpdateEvent updatedCoinCount;
    public event IntUpdateEvent updatedRank;

    public const string FANPAGE_ID = "287576381374866";

    // data
    public JSONObject Data { get; private set; } // Last received JSON
    /// <summary>
    /// Prefers the Facebook first and last name once a first name is known, and otherwise falls
    /// back to the stored username.
    /// </summary>
    public string Username
    {
        get
        {
            if (!string.IsNullOrEmpty(FacebookDB.Instance.FirstName))
            {
                return FacebookDB.Instance.FirstName + " " + FacebookDB.Instance.LastName;
            } else
            {
                return Data["username"].Str;
            }
        }
        // Every setter in this class except those of Coins and LikedFanPage writes only while the
        // stored entry's Str is null or empty, so a key that already holds text is left unchanged.
        set
        {
            if (string.IsNullOrEmpty(Data["username"].Str))
            {
                Data["username"] = value;
            }
        }
    }
    public int UserId
    {
        get
        {
            return (int)Data["account_id"].Number;
        }
        set
        {
            if (string.IsNullOrEmpty(Data["account_id"].Str))
            {
                Data["account_id"] = value;
            }
        }
    }
    public string FacebookId
    {
        get
        {
            return Data["facebook_id"].Str;
        }
        set
        {
            if (string.IsNullOrEmpty(Data["facebook_id"].Str))
            {
                Data["facebook_id"] = value;
            }
        }
    }
    /// <summary>
    /// Coins writes unconditionally, and SpendCoins goes through it; no event is raised here, since
    /// updatedCoinCount fires only after MapData.
    /// </summary>
    public int Coins
    {
        get
        {
            return (int)Data["coins"].Number;
        }
        set
        {
            Data["coins"] = value;
        }
    }
    public int TournamentTokens
    {
        get
        {
            return (int)Data["tokens"].Number;
        }
        set
        {
            if (string.IsNullOrEmpty(Data["tokens"].Str))
            {
                Data["tokens"] = value;
            }
        }
    }
    public int Exp
    {
        get
        {
            return (int)Data["exp"].Number;
        }
        set
        {
            if (string.IsNullOrEmpty(Data["exp"].Str))
            {
                Data["exp"] = value;
            }
        }
    }
    public int RankPoints
    {
        get
        {
            return (int)Data["rankPoints"].Number;
        }
        set
        {
            if (string.IsNullOrEmpty(Data["rankPoints"].Str))
            {
                Data["rankPoints"] = value;
            }
        }
    }
    public int Rank
    {
        get
        {
            return (int)Data["rank"].Number;
        }
        set
        {
            if (string.IsNullOrEmpty(Data["rank"].Str))
            {
                Data["rank"] = value;
            }
        }

    }
    /// <summary>
    /// Any positive number counts as pro; UpdatePlayerFromServer stores 1 or 0.
    /// </summary>
    public bool Pro
    {
        get
        {
            return Data["pro"].Number > 0 ? true : false; 
        }
        set
        {
            if (string.IsNullOrEmpty(Data["pro"].Str))
            {
                Data["pro"] = value;
            }
        }

    }
    /// <summary>
    /// Set only from the Login graph request callback, which then raises fanPageLikeChanged.
    /// </summary>
    public bool LikedFanPage
    {
        get
        {
            return Data["fan"].Boolean;
        }
        private set
        {
            Data["fan"] = value;
        }
    }

    public Texture2D AvatarFrame { get; private set; }
    public Texture2D Avatar { get; private set; }

    public Collection CurrentCollection { get; private set; }
    public JSONObject VersusData { get; private set; }
    /// <summary>
    /// Reads 1000 until SetupVersusData supplies an object, after which the value comes from its
    /// max_score key.
    /// </summary>
    public int MaxVersusScore
    {
        get
        {
            if (VersusData == null)
            {
                return 1000;
            }
            return (int)VersusData["max_score"].Number;
        }
        set
        {
            if (string.IsNullOrEmpty(VersusData["max_score"].Str))
            {
                VersusData["max_score"] = value;
            }
        }

    }

    public JSONArray PurchasedItems { get; private set; }
    public bool AreTherePurchases
    {
        get
        {
            return PurchasedItems != null && PurchasedItems.Length > 0 ? true : false;
        }
    }

    public List<Sale> Sales { get; private set; }
    public bool AreThereSales
    {
        get
        {
            return Sales != null && Sales.Count > 0 ? true : false;
        }
    }

    public PlayerAccount[] GoldFriends { get; private set; }
    /// <summary>
    /// Builds one PlayerAccount per non-empty string entry, then publishes the array through
    /// updatedGoldFriends even when it is empty. The Facebook lookup coroutine starts only when
    /// there is at least one friend.
    /// </summary>
    public void SetGoldFriends(JSONArray friends)
    {
        List<PlayerAccount> accounts = new List<PlayerAccount>();
        foreach (var item in friends)
        {
            if (!string.IsNullOrEmpty(item.Str))
            {
                // TrimStart removes any leading 'f', 'b' or ':' characters, not just the prefix,
                // so "fb:12345" becomes "12345".
                accounts.Add(new PlayerAccount(string.Empty, item.Str.TrimStart("fb:".ToCharArray())));
            }
        }
        GoldFriends = accounts.ToArray();
        if (GoldFriends.Length > 0)
        {
            StartCoroutine(GetFriendsFBData());
        }
        if (updatedGoldFriends != null)
        {
            updatedGoldFriends(GoldFriends);
        }
    }

    /// <summary>
    /// Friends are fetched one at a time: name first, then the square picture. A failed picture
    /// still calls SetImage, with null.
    /// </summary>
    IEnumerator GetFriendsFBData()
    {
        foreach (var friend in GoldFriends)
        {
            WWW webUser = new WWW("https://graph.facebook.com/" + friend.FacebookId);
            yield return webUser;
            // A failed or nameless profile request leaves the friend's name as it was, and the
            // picture request still follows.
            if (webUser.error == null)
            {
                JSONObject userObject = JSONObject.Parse(webUser.text);
                if (userObject.ContainsKey("name"))
                {
                    friend.SetName(userObject["name"].Str);
                }
            }
            WWW www = new WWW("https://graph.facebook.com/" + friend.FacebookId + "/picture?type=square");
            yield return www;
            Texture2D avatar = null;
            if (www.error == null)
            {
                avatar = www.texture;
            }
            friend.SetImage(avatar);
        }
    }

    public void SetAvatarFrame(Collection collection, int collectionLevel)
    {
        if (collection == null)
        {
            throw new System.Exception("A valid collection is required.");
        }
    }

	/// <summary>
	/// If the download fails, Avatar keeps its previous texture, yet avatarChanged is still raised
	/// with it, so listeners hear back either way.
	/// </summary>
	IEnumerator GetMyImage(string fbid)
    {
        WWW www = new WWW("https://graph.facebook.com/" + fbid + "/picture?type=square");
        yield return www;
        Logger.Log(www.url);
        if (www.error == null)
        {
            Avatar = www.texture;
        }

        if (avatarChanged != null)
        {
            avatarChanged(Avatar);
        }
    }

    /// <summary>
    /// Looks up each purchased id in the Store catalog, which is loaded and parsed from the bundle
    /// on every call, and keeps the matching catalog objects. Ids with no catalog entry are
    /// dropped, and a repeated id adds its entry again: purchases [3, 3, 9] against a catalog
    /// holding ids 1 to 5 give two copies of entry 3.
    /// </summary>
    public void SetPurchases(JSONArray purchasesJson)
    {
        // Clearing the old array also empties it for any caller still holding that reference,
        // before a fresh array replaces it.
        if (PurchasedItems != null)
        {
            PurchasedItems.Clear();
        }
        PurchasedItems = new JSONArray();
        JSONArray arr = JSONArray.Parse(BBundleManager.Instance.GetAssetOfType<TextAsset>("Store").text);

        foreach (JSONValue p in purchasesJson)
        {
            foreach (JSONValue t in arr)
            {
                // Both ids are cast to int before comparing, and break keeps only the first
                // catalog match.
                if ((int)t.Obj["id"].Number == (int)p.Number)
                {
                    PurchasedItems.Add(t.Obj);
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Replaces the list contents and returns the first sale, or null for an empty array.
    /// </summary>
    public Sale SetSales(JSONArray salesJson)
    {
        // Because the list is cleared in place rather than reallocated, a caller holding the Sales
        // list sees the new contents.
        if (Sales != null)
        {
            Sales.Clear();
        } else
        {
            Sales = new List<Sale>();
        }

        foreach (var item in salesJson)
        {
            Sales.Add(new Sale(item.Obj));
        }

        return Sales.Count > 0 ? Sales[0] : null;
    }

    public void RedeemPurchase()
    {
        if (PurchasedItems.Length == 0)
        {
            return;
        }
    }


    public string DailyWord { get; private set; }
    public int DictionaryVersion { get; private set; }
    public int ScoringVersion { get; private set; }
    public int PricesVersion { get; private set; }

    /// <summary>
    /// True only once the account_id key exists and holds a positive number or a Parse object id.
    /// </summary>
    public bool Available { get { return Data.ContainsKey("account_id") && (UserId > 0 || !string.IsNullOrEmpty(Data["account_id"].Str)); } }


    protected override void Awake()
    {
        base.Awake();
        Instance = this;
        // DontDestroyOnLoad keeps this profile object alive across scene loads.
        DontDestroyOnLoad(gameObject);
        // Load reads saved data only while Data is null; Start later fills in defaults for the keys
        // it lacks.
        Load();
    }

    public void SetupVersusData(JSONObject data)
    {
        VersusData = data;
    }

    /// <summary>
    /// Swaps in the whole object, dropping any keys the new one lacks. It only sets updateEvents
    /// because it may be called from a Parse task thread; the next Update raises updatedCoinCount
    /// on the main thread.
    /// </summary>
    public void MapData(JSONObject data)
    {
        Data = data;
        updateEvents = true;
    }

    object callOnMainThreadMutex = new object();
    List<System.Action> callOnMainThread = new List<System.Action>();
    /// <summary>
    /// Callable from task threads, because the action is only appended under the lock and runs
    /// during a later Update.
    /// </summary>
    private void CallOnMainThread(System.Action action)
    {
        lock (callOnMainThreadMutex)
        {
            callOnMainThread.Add(action);
        }
    }

    bool updateEvents;
    void Update()
    {
        
        // The unlocked count check lets frames with nothing queued skip the lock. Queued actions
        // then run under the lock in the order added, and the list is emptied.
        if (callOnMainThread.Count > 0)
        {
            lock (callOnMainThreadMutex)
            {
                foreach (var action in callOnMainThread)
                {
                    action();
                }
                callOnMainThread.Clear();
            }
        }

        if (updateEvents)
        {
            updateEvents = false;
            if (updatedCoinCount != null)
            {
                updatedCoinCount((int)Data["coins"].Number);
            }
        }
    }

    /// <summary>
    /// Records today's day of year and the word in PlayerPrefs. If GotDaily already holds this same
    /// word, AchievedDailyWord runs and DailyWord ends up empty: GotDaily "crane" with a new word
    /// "crane" leaves DailyWord empty, while "crate" keeps it.
    /// </summary>
    void SetDailyWord(string word)
    {
        DailyWord = word;
        PlayerPrefs.SetInt("LastLaunch", System.DateTime.Today.DayOfYear);
        PlayerPrefs.SetString("DailyWord", DailyWord);
        if (PlayerPrefs.GetString("GotDaily", string.Empty) == DailyWord)
        {
            AchievedDailyWord();
        }
    }

    /// <summary>
    /// Lays the loaded profile over zeroed defaults so every getter finds its key before the server
    /// replies.
    /// </summary>
    void Start()
    {
        JSONObject defaults = new JSONObject();
        defaults.Add("username", string.Empty);
        defaults.Add("account_id", 0d);
        defaults.Add("facebook_id", string.Empty);
        defaults.Add("coins", 0d);
        defaults.Add("tokens", 0d);
        defaults.Add("exp", 0d);
        defaults.Add("rankPoints", 0d);
        defaults.Add("rank", 0d);
        defaults.Add("pro", 0d);
        // Loaded values are copied over the defaults, so they win wherever both have a key.
        foreach (var pair in Data)
        {
            defaults[pair.Key] = pair.Value;
        }
        MapData(defaults);
        GoldFriends = new PlayerAccount[0];

        // A failed call is logged, and a response carrying an error key is logged and dropped.
        // Otherwise the daily word goes through the main-thread queue, because SetDailyWord writes
        // PlayerPrefs.
        ParseCloud.CallFunctionAsync<string>("initializeGame", new Dictionary<string, object>())
            .ContinueWith(t =>
            {
                if (t.Exception != null)
                {
                    Logger.Exception(t.Exception);
                }
                else
                {
                    JSONObject response = JSONObject.Parse(t.Result);
                    if (response.ContainsKey("error"))
                    {
                        Logger.Error(response["error"].Str);
                        return;
                    }

                    CallOnMainThread(() =>
                    {
                        SetDailyWord(response["dailyWord"].Str);
                    });
                }
            });
    }

    /// <summary>
    /// Does nothing without a signed-in Parse user. Otherwise it starts two independent requests,
    /// the getPlayer function and a count of Versus games, whose results arrive on task threads in
    /// either order.
    /// </summary>
    public void UpdatePlayerFromServer()
    {
        if (ParseUser.CurrentUser == null)
        {
            return;
        }
        
        ParseCloud.CallFunctionAsync<string>("getPlayer", new Dictionary<string, object>()).ContinueWith(t =>
        {
            if (t.Exception != null)
            {
                UnityEngine.Debug.LogException(t.Exception);
                return;
            }

            JSONObject response = JSONObject.Parse(t.Result);
            // The profile is built fresh rather than edited, so keys not listed here, such as fan,
            // are gone once MapData installs it, and account_id now holds the Parse object id
            // string.
            JSONObject profile = new JSONObject();
            profile.Add("username", ParseUser.CurrentUser.Username);
            profile.Add("account_id", ParseUser.CurrentUser.ObjectId);
            profile.Add("facebook_id", FacebookDB.Instance.FacebookID);
            profile.Add("coins", (int)response["coins"].Number);
            profile.Add("tokens", (int)response["tokens"].Number);
            profile.Add("exp", (int)response["exp"].Number);
            profile.Add("rankPoints", (int)response["rankPoints"].Number);
            profile.Add("pro", ParseUser.CurrentUser.Get<bool>("pro") ? 1 : 0);
            // The gold friends and the current collection come with the player record.
            CallOnMainThread(() =>
            {
                SetGoldFriends(response["goldFriends"].Array);
                SetupCollection(response["collection"].Obj);
            });

            // rankPointsSet is handed the response's rankPoints, which becomes the profile's rank.
            // MapData then installs the profile from this task thread, and the rank event and
            // avatar fetch are queued after the friends and collection update, so they run after
            // it on the main thread.
            Action<int> rankPointsSet = rank =>
            {
                profile.Add("rank", rank);
                MapData(profile);

                if (updatedRank != null)
                {
                    CallOnMainThread(() =>
                    {
                        updatedRank(rank);
                    });
                }
                CallOnMainThread(GetMyImageFromFBID);
            };
            rankPointsSet((int)response["rankPoints"].Number);
        });

        var queryA = ParseObject.GetQuery("Versus").WhereEqualTo("userA", ParseUser.CurrentUser);
        var queryB = ParseObject.GetQuery("Versus").WhereEqualTo("userB", ParseUser.CurrentUser);
        // Or combines the two queries, so the count covers games where the player is either userA
        // or userB.
        var query = ParseObject.GetQuery("Versus").Or(new ParseQuery<ParseObject>[] { queryA, queryB });
        // updatedVersusCount is raised through the main-thread queue, since its listeners touch Unity
        // objects.
        query.CountAsync().ContinueWith(q =>
            {
                if (q.Exception != null)
                {
                    UnityEngine.Debug.LogException(q.Exception);
                    return;
                }
                int count = q.Result;
                CallOnMainThread(() =>
                {
                    if (updatedVersusCount != null)
                    {
                        updatedVersusCount(count); 
                    }
                });
            });
    }

    /// <summary>
    /// Subtracts straight from Coins and raises no event: 30 coins less 50 leaves -20, and a
    /// negative amount adds coins.
    /// </summary>
    public void SpendCoins(int amount)
    {
        Coins -= amount;
    }

    public void AchievedDailyWord()
    {
        // Storing the word in GotDaily lets SetDailyWord recognise it when the same word arrives
        // again.
        PlayerPrefs.SetString("GotDaily", DailyWord);
        DailyWord = string.Empty;
    }

    public void GetMyImageFromFBID()
    {
        
        // Needs a signed-in Parse user, and takes the id from FacebookDB rather than from Data.
        if (ParseUser.CurrentUser != null)
        {
            StartCoroutine(GetMyImage(FacebookDB.Instance.FacebookID));
        }
    }
    /// <summary>
    /// Replaces Data wholesale with the server response and strips leading 'f', 'b' and ':'
    /// characters from facebook_id. It then saves to PlayerPrefs, starts the avatar download and
    /// sends a graph request for the fan page like.
    /// </summary>
    public void Login(JSONObject response)
    {
        Data = response;
        Data["facebook_id"].Str = Data["facebook_id"].Str.TrimStart("fb:".ToCharArray());
        Save();
        GetMyImageFromFBID();
        FacebookDB.Instance.GraphRequest("me/likes/" + FANPAGE_ID, json =>
        {
            // A null reply leaves LikedFanPage unchanged; otherwise any entry in the data array
            // means the page is liked.
            if (json == null)
            {
                return;
            }
            LikedFanPage = json["data"].Array.Length > 0;
            if (fanPageLikeChanged != null)
            {
                fanPageLikeChanged(LikedFanPage);
            }
        });
        string[] frames = Data["avatar_frame"].Str.Split(new char[] { ',' });
    }
    
    void Save()
    {
        // Writes the whole Data object as JSON text under the Player key, which Load reads back.
        PlayerPrefs.SetString("Player", Data.ToString());
    }

	public void Load()
    {

        if (Data == null)
        {

            // With nothing saved, "{}" parses to an empty object, which Start then fills with
            // defaults.
            Data = JSONObject.Parse(PlayerPrefs.GetString("Player", "{}"));
        }


    }

    public void SetupCollection(JSONObject collectionJson)
    {
        CurrentCollection = new Collection(collectionJson);
    }
}
