// Stand-in for Prime31's Facebook plug-in for Android: the session, dialogs and Graph requests,
// over the accounts in FacebookAccounts.json and the Graph pages that FacebookGraph answers.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using Prime31;
using UnityEngine;

public enum FacebookSessionLoginBehavior { SSOWithFallback, SSOOnly, SuppressSSO }

public enum FacebookSessionDefaultAudience { None, OnlyMe, Friends, Everyone }

public static class FacebookManager
{
	public static event Action reauthorizationSucceededEvent;
	public static event Action<Dictionary<string, object>> shareDialogSucceededEvent;
	public static event Action<P31Error> shareDialogFailedEvent;

	internal static void Reauthorized() { if (reauthorizationSucceededEvent != null) reauthorizationSucceededEvent(); }
	internal static void Shared(Dictionary<string, object> post) { if (shareDialogSucceededEvent != null) shareDialogSucceededEvent(post); }
	internal static void ShareFailed(P31Error error) { if (shareDialogFailedEvent != null) shareDialogFailedEvent(error); }
}

public static class FacebookAndroid
{
	static FacebookSessionLoginBehavior loginBehavior;

	public static bool isSessionValid() { return FacebookAccounts.SignedIn() != null; }

	public static string getAccessToken() { return isSessionValid() ? (string)FacebookAccounts.Session()["token"] : string.Empty; }

	public static void setSessionLoginBehavior(FacebookSessionLoginBehavior behavior) { loginBehavior = behavior; }

	public static void login() { loginWithReadPermissions(new string[0]); }

	/// <summary>The user of the device (FACEBOOK_ACCOUNT) accepts at once.</summary>
	public static void loginWithReadPermissions(string[] permissions)
	{
		// Only prints the login behavior. The real plug-in uses it to choose between the Facebook
		// app and a web dialog.
		EngineHost.Print("Facebook login (" + loginBehavior + ") as " + FacebookAccounts.LogIn(permissions)["name"]);
	}

	/// <summary>
	/// The audience argument is ignored here. The real plug-in asks Facebook for it as the default
	/// audience of the app's posts.
	/// </summary>
	public static void reauthorizeWithPublishPermissions(string[] permissions, FacebookSessionDefaultAudience audience)
	{
		if (!isSessionValid()) return;
		FacebookAccounts.Grant(permissions);
		FacebookManager.Reauthorized();
	}

	public static void showDialog(string dialogType, Dictionary<string, string> parameters)
	{
		// Only prints the dialog. The real plug-in shows it on the device.
		EngineHost.Print("Facebook dialog " + dialogType + ": " + string.Join(", ", parameters.Select(p => p.Key + "=" + p.Value)));
	}

	/// <summary>The user posts what the dialog shows.</summary>
	public static void showFacebookShareDialog(Dictionary<string, object> parameters)
	{
		if (!isSessionValid()) {
			FacebookManager.ShareFailed(new P31Error("The session is not open"));
			return;
		}
		EngineHost.Print("Facebook share dialog: " + string.Join(", ", parameters.Select(p => p.Key + "=" + p.Value)));
		FacebookManager.Shared(new Dictionary<string, object>(parameters));
	}
}

public class Facebook : MonoBehaviour
{
	static Facebook current;

	public static Facebook instance
	{
		get
		{
			if (!current) {
				GameObject go = new GameObject("Facebook");
				DontDestroyOnLoad(go);
				current = go.AddComponent<Facebook>();
			}
			return current;
		}
	}

	/// <summary>Fetches the Graph page; the result is decoded as Prime31 does (dictionaries, lists, strings, numbers).</summary>
	public void graphRequest(string path, Action<string, object> completion) { StartCoroutine(Request(path, completion)); }

	IEnumerator Request(string path, Action<string, object> completion)
	{
		WWW www = new WWW("https://graph.facebook.com/" + path.TrimStart('/'));
		yield return www;
		completion(www.error, www.error == null ? Decode(JsonDocument.Parse(www.text).RootElement) : null);
	}

	/// <summary>
	/// appId and appSecret are ignored here and completion runs at once. The real call sends them
	/// to Facebook to exchange the token.
	/// </summary>
	public void extendAccessToken(string appId, string appSecret, Action<DateTime?> completion) { completion(FacebookAccounts.Extend()); }

	static object Decode(JsonElement e)
	{
		switch (e.ValueKind) {
			case JsonValueKind.Object: return e.EnumerateObject().ToDictionary(p => p.Name, p => Decode(p.Value));
			case JsonValueKind.Array: return e.EnumerateArray().Select(Decode).ToList();
			case JsonValueKind.String: return e.GetString();
			case JsonValueKind.Number: long n; return e.TryGetInt64(out n) ? (object)n : e.GetDouble();
			case JsonValueKind.True: return true;
			case JsonValueKind.False: return false;
			default: return null;
		}
	}
}

namespace Prime31
{
	public class P31Error
	{
		public string message;

		public P31Error(string message) { this.message = message; }

		public override string ToString() { return "P31Error: " + message; }
	}
}
