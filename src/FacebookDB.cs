/*
 * Keeps one persistent component that logs a user in through the Android Facebook plugin, loads
 * the profile fields into userInfo and reads friends or app scores into the shared friends list.
 * Login either reports success at once for a valid session, or starts a login and polls in
 * WaitForFBConnection until the session is valid or the timeout passes. On success both paths call
 * LoginComplete, whose graph request is answered in InfoRequest; that fills userInfo for the typed
 * getters. Plugin graph replies arrive as dictionaries, while direct web requests return a parsed
 * JSONObject. Actions queued from any thread by CallOnMainThread run later in Update under a lock.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Boomlagoon.JSON;

public class FacebookDB: MonoBehaviour {

    /// <summary>
    /// Login and InfoRequest pass an empty string for success and an error message otherwise.
    /// </summary>
    public delegate void SimpleCallback(string error);
	public string 		fbAppId = string.Empty;
	public string 		fbAppSecret = string.Empty;
	/// <summary>
	/// Login asks for readPermissions only on a first login; PublishLogin requests
	/// writePermissions.
	/// </summary>
	public string[] 	readPermissions = new string[]{ "public_profile", "email", "user_friends" };
	public string[] 	writePermissions = new string[]{  };
	/// <summary>
	/// LoginComplete joins these with commas into the fields list of the /me request, e.g.
	/// "id,name,email,...", and each returned name becomes a userInfo key read by the getters
	/// below.
	/// </summary>
	public string[] 	information = new string[]{
		"id",
		"name",
		"email",
		"first_name",
		"last_name",
		"link",
		"gender",
		"locale",
		"timezone",
		"updated_time",
		"verified"
	};
	/// <summary>
	/// WaitForFBConnection checks every 0.5 seconds until this many seconds pass; 15 allows 30
	/// checks.
	/// </summary>
	public float		loginTimeoutTime = 15.0f;
	
	public event	SimpleCallback				loginCallback;
	public event	SimpleCallback				userInfoReceived;
	public static	event Action<Dictionary<string,object>>		InfoRequestSucceeded;
    public static event Action<List<Dictionary<string, string>>> friendScoresComplete;
    public static event Action<List<Dictionary<string, string>>> friendsListComplete;

	/// <summary>
	/// Set only in Awake, with no lazy creation, so it stays null until a FacebookDB exists in a
	/// scene.
	/// </summary>
	public static	FacebookDB					Instance { get; private set; }
	/// <summary>
	/// Every access to this list goes through callOnMainThreadMutex; Update drains it.
	/// </summary>
	private static	List<Action>	callOnMainThread = new List<Action>();
	private static	System.Object	callOnMainThreadMutex = new System.Object();
	private			Dictionary<string,object>	userInfo = new Dictionary<string, object>();
	private			List<Dictionary<string, string>> friends = new List<Dictionary<string, string>>();
	private			float loginTimeoutCounter = 0.0f;
	private static Action<DateTime?> dl;
	
	void Awake () {
		if(Instance != null)
		{
			Destroy(gameObject);
			return;
		}
	
		Instance = this;	     
	    DontDestroyOnLoad(gameObject);
	}

	/// <summary>
	/// Any thread may call this; the action runs in a later Update, in the order it was queued.
	/// </summary>
	public static void CallOnMainThread(Action action)
	{
		lock(callOnMainThreadMutex)
		{
			callOnMainThread.Add(action);
		}
	}
	
	/// <summary>
	/// Returns the live dictionary, which InfoRequest replaces on each success and the score
	/// handler can also write to.
	/// </summary>
	public Dictionary<string,object> UserInfo
	{
		get
		{
			return userInfo;
		}
	}
	
	public List<Dictionary<string, string>> Friends
	{
		get
		{
			return friends;
		}
	}

	public bool ValidSession
	{
		get
		{
			return FacebookAndroid.isSessionValid();
		}
	}
	
	public string AccessToken
	{
		get
		{
			return FacebookAndroid.getAccessToken();
		}
	}
	
	public string FacebookID
	{
		get
		{
			// Uses ToString rather than a cast, so any value type stored under id gives a string;
			// the getters below cast and expect strings.
			if(userInfo.ContainsKey("id"))
			{
				return userInfo["id"].ToString();
			}
			
			return string.Empty;
		}
	}

	public string Name
	{
		get
		{
			if(userInfo.ContainsKey("name"))
			{
				return (string)userInfo["name"];
			}
			
			return string.Empty;
		}
	}

	public string Email
	{
		get
		{
			if(userInfo.ContainsKey("email"))
			{
				return (string)userInfo["email"];
			}
			
			return string.Empty;
		}
	}

	public string FirstName
	{
		get
		{
			if(userInfo.ContainsKey("first_name"))
			{
				return (string)userInfo["first_name"];
			}
			
			return string.Empty;
		}
	}
	
	public string LastName
	{
		get
		{
			if(userInfo.ContainsKey("last_name"))
			{
				return (string)userInfo["last_name"];
			}
			
			return string.Empty;
		}
	}

	public string Link
	{
		get
		{
			if(userInfo.ContainsKey("link"))
			{
				return (string)userInfo["link"];
			}
			
			return string.Empty;
		}
	}

	public string Gender
	{
		get
		{
			if(userInfo.ContainsKey("gender"))
			{
				return (string)userInfo["gender"];
			}
			
			return string.Empty;
		}
	}

	public string Locale
	{
		get
		{
			if(userInfo.ContainsKey("locale"))
			{
				return (string)userInfo["locale"];
			}
			
			return string.Empty;
		}
	}
	
	public int Timezone
	{
		get
		{
			if(userInfo.ContainsKey("timezone"))
			{
				// A half-hour offset such as 5.5 is cut to its whole hours.
				return (int)double.Parse(userInfo["timezone"].ToString());
			}
			
			return 0;
		}
	}
	
	public string UpdatedTime
	{
		get
		{
			if(userInfo.ContainsKey("updated_time"))
			{
				return (string)userInfo["updated_time"];
			}
			
			return string.Empty;
		}
	}
	
	/// <summary>
	/// A boolean value reads as "True" or "False".
	/// </summary>
	public string Verified
	{
		get
		{
			if(userInfo.ContainsKey("verified"))
			{
				return userInfo["verified"].ToString();
			}
			
			return string.Empty;
		}
	}
	
	/// <summary>
	/// Returns null for any key the last profile response lacked.
	/// </summary>
	public object GetUserInfoAbout(string key)
	{
		if(userInfo.ContainsKey(key))
		{
			return userInfo[key];
		}
		
		return null;
	}
	
	/// <summary>
	/// Copies writePermissions into a new array and reauthorizes with the Everyone audience. The
	/// handler is attached before the request, so it is already in place when success is reported.
	/// </summary>
	public void PublishLogin(Action callback = null)
	{
		// The callback hears of the reauthorization once.
		Action published = null;
		published = () => { FacebookManager.reauthorizationSucceededEvent -= published; if(callback != null) callback(); };
		FacebookManager.reauthorizationSucceededEvent += published;
		string[] permissions = (new List<string>(writePermissions)).ToArray();
		FacebookAndroid.reauthorizeWithPublishPermissions(permissions, FacebookSessionDefaultAudience.Everyone);
	}

	/// <summary>
	/// A callback passed here joins loginCallback for this one outcome and is removed after it;
	/// other subscribers stay.
	/// </summary>
	public void Login(SimpleCallback callback = null)
	{		
		if(callback != null)
		{
			loginCallback += callback;
		}

		//if already logged in
		if(FacebookAndroid.isSessionValid())
		{
			// Asks the plugin to extend the token with the app id and secret, and ignores the
			// result.
			Facebook.instance.extendAccessToken(fbAppId, fbAppSecret, delegate(DateTime? extension)
			                                    {
			});
			//set this flag to say you've at least authorized with this app one time
			PlayerPrefs.SetString("AlreadyFacebookAuthorized", "True");	
			PlayerPrefs.SetInt("StartLogin", 1);
			
			if(loginCallback != null)
			{
				loginCallback(string.Empty);
			}

			if(callback != null)
			{
				loginCallback -= callback;
			}

			LoginComplete();
		}
		else
		{
			// The flag is written on the valid-session path. It decides between a plain login and
			// a first login that asks for readPermissions; bool.Parse reads the stored "True" or
			// "False".
			bool alreadyAuthorized = bool.Parse(PlayerPrefs.GetString("AlreadyFacebookAuthorized", "False"));
			string[] permissions = (new List<string>(readPermissions)).ToArray();
			FacebookAndroid.setSessionLoginBehavior(FacebookSessionLoginBehavior.SSOOnly);
			//actually authenticate
			if(alreadyAuthorized)
			{
				FacebookAndroid.login();
			}
			else
			{
				FacebookAndroid.loginWithReadPermissions(permissions);				
			}

			StartCoroutine(WaitForFBConnection(callback));
		}	
	}
	
	/// <summary>
	/// The login's own callback is removed once it has heard the outcome, as on the valid-session path.
	/// </summary>
	public IEnumerator WaitForFBConnection(SimpleCallback callback = null)
	{
		bool success = false;

		// The counter is reset so that each wait gets the full timeout.
		loginTimeoutCounter = 0.0f;

		while(true)
		{
			// With a timeout of 15, the counter reaches 15 after 30 waits. The session is checked
			// before the timeout, so a session that becomes valid on that last step still counts
			// as success.
			yield return new WaitForSeconds(0.5f);			
			loginTimeoutCounter += 0.5f;

			if(FacebookAndroid.isSessionValid())
			{
				success = true;
				break;
			}
			else if(loginTimeoutCounter >= loginTimeoutTime)
			{
				success = false;
				break;
			}
		}
		
		if(loginCallback != null)
		{
			// On failure the message reads, e.g., "Login timed out, took longer than 15 seconds."
			loginCallback(success ? string.Empty : "Login timed out, took longer than " + loginTimeoutTime.ToString() + " seconds.");
		}

		if(callback != null)
		{
			loginCallback -= callback;
		}

		if(success)
		{
			LoginComplete();
		}
	}
	
	/// <summary>
	/// Requests "/me?fields=id,name,...&amp;access_token=&lt;token&gt;", and InfoRequest receives
	/// the reply.
	/// </summary>
	private void LoginComplete()
	{
		string infoString = String.Join(",", information);
		Facebook.instance.graphRequest("/me?fields=" + infoString + "&access_token=" + FacebookAndroid.getAccessToken(), InfoRequest);
	}
	
	/// <summary>
	/// On error, only userInfoReceived hears it and userInfo keeps its old contents. A null result
	/// returns silently. Otherwise userInfo is replaced by the response, then InfoRequestSucceeded
	/// and userInfoReceived fire in that order.
	/// </summary>
	private void InfoRequest(string error, object result)
	{
		if(error != null)
		{
			if(userInfoReceived != null)
			{
				userInfoReceived(error);
			}
			return;
		}

		if(result == null)
		{
			return;
		}

		Dictionary<string, object> dict = result as Dictionary<string, object>;
		
		// Clearing first stops keys missing from the new response from lingering, and stops Add
		// from throwing on keys that repeat.
		userInfo.Clear();
		
		foreach(KeyValuePair<string, object> pair in dict)
		{
			userInfo.Add(pair.Key, pair.Value);
		}
		
		if(InfoRequestSucceeded != null)
		{
			InfoRequestSucceeded(userInfo);
		}

		if(userInfoReceived != null)
		{
			userInfoReceived(string.Empty);
		}
	}
	
	/// <summary>
	/// Empties the shared friends list before the fetch; the caller gets the parsed response.
	/// </summary>
	public void GetFriends(string myID, Action<JSONObject> callback)
	{		
		friends.Clear();		
		StartCoroutine(GetFriendsIterator(myID, callback));	
	}

	public void GraphRequest(string url, Action<JSONObject> callback)
	{
		StartCoroutine(GraphRequestIterator(url, callback));	
	}

	/// <summary>
	/// Joins the token with "?" or "&amp;" depending on whether url already has a query, so
	/// "me/friends?limit=10" becomes ".../me/friends?limit=10&amp;access_token=...". The callback
	/// gets null when the request fails.
	/// </summary>
	private IEnumerator GraphRequestIterator(string url, Action<JSONObject> callback)
	{
		string prepend = "?";
		if(url.Contains(prepend))
			prepend = "&";
		string request = "https://graph.facebook.com/v2.1/" + url + prepend + "access_token=" + FacebookAndroid.getAccessToken();
		WWW www = new WWW(request);		
		yield return www;
		
		if(www.error == null)
		{
			callback(JSONObject.Parse(www.text));
		}
		else
		{
			callback(null);
		}
	}

	private IEnumerator GetFriendsIterator(string myID, Action<JSONObject> callback)
	{		 
		// Asks for up to 5000 friends in one request from offset 0; unlike GraphRequestIterator,
		// no callback is made when the request fails.
		WWW www = new WWW("https://graph.facebook.com/v2.1/" + myID + "/friends?limit=5000&offset=0&access_token=" + FacebookAndroid.getAccessToken());
		
		yield return www;
		
		if(www.error == null)
		{
			callback(JSONObject.Parse(www.text));
		}
	}

	/// <summary>
	/// Empties friends and asks for the app's scores, with count as the limit;
	/// Prime31FacebookFriendsScores refills the list.
	/// </summary>
	public void GetScores(int count)
	{
		friends.Clear();		
		Facebook.instance.graphRequest("/" + fbAppId + "/scores?fields=user,score&limit=" + count.ToString() + "&access_token=" + FacebookAndroid.getAccessToken(), Prime31FacebookFriendsScores);
	}
							
	
	/// <summary>
	/// Each entry in the data list that has an id and a name becomes a string dictionary. An entry
	/// that throws on a missing key or a wrong type is skipped, and listeners then get the whole
	/// list.
	/// </summary>
	private void Prime31FacebookFriends(string error, object result)
	{
		if(error != null)
		{
			return;
		}
		
		if(result == null)
		{
			return;
		}
		
		Dictionary<string,object>	dict = result as Dictionary<string,object>;	
		IList data = dict["data"] as IList;

		for(int i = 0; i < data.Count; i++)
		{
			try
			{
				Dictionary<string,object>	friend = data[i] as Dictionary<string,object>;	
				Dictionary<string,string>	friendDic = new Dictionary<string, string>();
				
				friendDic.Add("id", friend["id"].ToString());
				friendDic.Add("name", friend["name"].ToString());

				friends.Add(friendDic);
			}
			catch
			{
                
			}
		}

		if(friendsListComplete != null)
		{
			friendsListComplete(friends);
		}
	}
	
	/// <summary>
	/// Each entry holds a nested user with id and name, and a score at its top level. Entries with
	/// an empty id, or entries that throw, are skipped.
	/// </summary>
	private void Prime31FacebookFriendsScores(string error, object result)
	{
		if(error != null)
		{
			return;
		}
		
		if(result == null)
		{
			return;
		}
		
		Dictionary<string, object>	dict = result as Dictionary<string,object>;	
		IList data = dict["data"] as IList;

		for(int i = 0; i < data.Count; i++)
		{
			try
			{				
				Dictionary<string,object>	user = data[i] as Dictionary<string,object>;					
				object idRaw = (user["user"] as Dictionary<string, object>)["id"];
				
				if(!String.IsNullOrEmpty(idRaw.ToString())) //special cases
				{
					Dictionary<string,string>	friendDic = new Dictionary<string, string>();
					friendDic.Add("id", idRaw.ToString());	
					friendDic.Add("name", (user["user"] as Dictionary<string, object>)["name"].ToString());
					friendDic.Add("score", user["score"].ToString());					
					friends.Add(friendDic);

					// FacebookID is empty when no profile is loaded, and empty ids are skipped
					// above, so no score is copied into userInfo until the profile has arrived.
					if(friendDic["id"] == FacebookID)
					{
						userInfo["score"] = friendDic["score"]; //overwrite the current scores
					}
				}
			}
			catch
			{
			}
		}
		
		if(friendScoresComplete != null)
		{
			friendScoresComplete(friends);
		}
	}

	public static void Log(object log)
	{
        Debug.Log(log);
	}
	
	//Method that allows you to invite your facebook friends to download this game :)
	public void ShowInviteFriendsDialog()
	{
		// Opens the app-request dialog with the app id and a fixed message.
		Dictionary<string, string> inviteParams = 
			new Dictionary<string, string>(){{"app_id", fbAppId}, {"message", "Join me in Wordlab!!"}};
		
		FacebookAndroid.showDialog("apprequests", inviteParams);
	}
	
	private void InvitedFriends(string dialogURL)
	{
		
	}
	
	//Play with so many different parameters that allow you to interact with Facebook other ways than just invites
	public void ShareToFacebookDialog(string link, string name, string caption, string description, Action<string> callback, string picture = null)
	{
		// Only non-empty fields are added, so an omitted picture or caption is simply not sent.
		Dictionary<string, object> shareProperties =
		new Dictionary<string, object>();
		
		if(!string.IsNullOrEmpty(link))
			shareProperties.Add("link", link);
		if(!string.IsNullOrEmpty(name))
			shareProperties.Add("name", name);
		if(!string.IsNullOrEmpty(caption))
			shareProperties.Add("caption", caption);
		if(!string.IsNullOrEmpty(description))
			shareProperties.Add("description", description);
		if(!string.IsNullOrEmpty(picture))
			shareProperties.Add("picture", picture);
		
		// The callback hears of the post once, with the shared link.
		Action<Dictionary<string, object>> shared = null;
		// The callback receives the link passed in, not data from the posted result.
		shared = post => { FacebookManager.shareDialogSucceededEvent -= shared; callback(link); };
		FacebookManager.shareDialogSucceededEvent += shared;
		FacebookAndroid.showFacebookShareDialog(shareProperties);
	}

	/// <summary>
	/// Count is read before locking, so frames with an empty queue skip the lock. Queued actions
	/// then run in order while the lock is held, and the list is cleared afterwards.
	/// </summary>
	private void Update () {
	    
		if(callOnMainThread.Count > 0)
		{
			lock(callOnMainThreadMutex)
			{
				foreach(Action action in callOnMainThread)
				{
					action();
				}
				
				callOnMainThread.Clear();
			}
		}
	}
}
