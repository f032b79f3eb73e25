// Stand-in for Facebook itself: the accounts of FacebookAccounts.json, the device's session (kept
// in the data folder) with the tokens it issued, and the Graph pages answered in-process for WWW.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using UnityEngine;

namespace Prime31
{
	public static class FacebookAccounts
	{
		static JsonArray accounts;

		internal static JsonArray All
		{
			get
			{
				if (accounts == null) accounts = JsonNode.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Prime31", "FacebookAccounts.json"))).AsArray();
				return accounts;
			}
		}

		internal static JsonNode Find(string id) { return All.FirstOrDefault(a => (string)a["id"] == id); }

		/// <summary>True when Facebook issued this token to that account and it is not a refused one.</summary>
		public static bool IsIssuedToken(string facebookId, string token)
		{
			JsonNode owner = token == null ? null : Session()["issued"][token];
			return owner != null && (string)owner == facebookId;
		}

		static string SessionFile { get { return Path.Combine(EngineHost.DataFolder, "FacebookSession.json"); } }

		internal static JsonObject Session()
		{
			return File.Exists(SessionFile) ? JsonNode.Parse(File.ReadAllText(SessionFile)).AsObject() : new JsonObject { ["issued"] = new JsonObject() };
		}

		static void Save(JsonObject session)
		{
			Directory.CreateDirectory(EngineHost.DataFolder);
			File.WriteAllText(SessionFile, session.ToJsonString());
		}

		/// <summary>The account of the open session, else null; a session kept for another account than the device's user is not open.</summary>
		internal static JsonNode SignedIn()
		{
			JsonObject s = Session();
			return s["expires"] != null && (long)s["expires"] > DateTime.UtcNow.Ticks && (string)s["account"] == (string)User()["id"] ? Find((string)s["account"]) : null;
		}

		/// <summary>The device's user: the account FACEBOOK_ACCOUNT names (an index or an id; else the first).</summary>
		internal static JsonNode User()
		{
			string chosen = Environment.GetEnvironmentVariable("FACEBOOK_ACCOUNT");
			int index;
			JsonNode account = string.IsNullOrEmpty(chosen) ? All[0] : Find(chosen) ?? (int.TryParse(chosen, out index) && index >= 0 && index < All.Count ? All[index] : null);
			if (account == null) throw new ArgumentException("FACEBOOK_ACCOUNT names no account: " + chosen);
			return account;
		}

		/// <summary>Opens a session for the device's user, with what they granted the app before (here, else as their account holds).</summary>
		internal static JsonNode LogIn(string[] permissions)
		{
			JsonNode account = User();
			string id = (string)account["id"], token = "EAA" + Guid.NewGuid().ToString("N");
			JsonObject s = Session();
			IEnumerable<string> granted = (string)s["account"] == id ? Permissions(s) : Permissions(account.AsObject());
			s["account"] = id;
			s["token"] = token;
			s["expires"] = DateTime.UtcNow.AddDays(60).Ticks;
			s["permissions"] = new JsonArray(granted.Concat(permissions).Append("public_profile").Distinct().Select(p => (JsonNode)p).ToArray());
			if (Environment.GetEnvironmentVariable("FACEBOOK_REFUSED_TOKEN") != "1") s["issued"][token] = id;
			Save(s);
			return account;
		}

		static IEnumerable<string> Permissions(JsonObject s) { return s["permissions"] == null ? new string[0] : s["permissions"].AsArray().Select(p => (string)p); }

		internal static bool Granted(string permission) { return Permissions(Session()).Contains(permission); }

		internal static void Grant(string[] permissions)
		{
			JsonObject s = Session();
			s["permissions"] = new JsonArray(Permissions(s).Concat(permissions).Distinct().Select(p => (JsonNode)p).ToArray());
			Save(s);
		}

		internal static DateTime? Extend()
		{
			if (SignedIn() == null) return null;
			JsonObject s = Session();
			DateTime until = DateTime.UtcNow.AddDays(60);
			s["expires"] = until.Ticks;
			Save(s);
			return until.ToLocalTime();
		}

		/// <summary>The account whose open session holds this token; else the request fails.</summary>
		internal static JsonNode Owner(string token)
		{
			JsonNode me = SignedIn();
			if (me == null || token != (string)Session()["token"]) throw new Exception("Invalid OAuth access token.");
			return me;
		}
	}

	public static class FacebookGraph
	{
		static string[] publicFields = { "id", "name", "first_name", "last_name", "gender", "locale" };
		static string[] ownFields = { "id", "name", "first_name", "last_name", "gender", "locale", "timezone", "link", "email" };

		public static void Register() { WWW.RegisterHost("https://graph.facebook.com/", Answer); }

		static string Answer(string url, byte[] postData)
		{
			Uri uri = new Uri(url);
			Dictionary<string, string> query = uri.Query.TrimStart('?').Split(new[] { '&' }, StringSplitOptions.RemoveEmptyEntries)
				.Select(p => p.Split(new[] { '=' }, 2)).ToDictionary(p => Uri.UnescapeDataString(p[0]), p => p.Length > 1 ? Uri.UnescapeDataString(p[1]) : "");
			string token;
			query.TryGetValue("access_token", out token);
			List<string> path = uri.AbsolutePath.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries).ToList();
			// Any version prefix is dropped, so every version answers alike here. The real API's
			// fields and edges differ between versions.
			if (path.Count > 0 && path[0].StartsWith("v") && path[0].Contains(".")) path.RemoveAt(0);
			string edge = path.Count > 1 ? path[1] : "";
			if (edge == "scores" && path.Count == 2) return Scores(FacebookAccounts.Owner(token), Number(query, "limit", 25));
			// A non-"me" account is read here by its id with no token. The real Graph API needs an
			// access token for every request.
			JsonNode user = path.Count == 0 ? null : path[0] == "me" ? FacebookAccounts.Owner(token) : FacebookAccounts.Find(path[0]);
			// Errors are thrown here as exceptions. The real Graph API answers them as a JSON
			// error object with an HTTP error status.
			if (user == null || path.Count > 3) throw new Exception("Unsupported get request.");
			switch (edge) {
				case "":
					bool me = path[0] == "me";
					string[] allowed = me ? ownFields.Where(f => f != "email" || FacebookAccounts.Granted("email")).ToArray() : publicFields;
					string[] wanted = query.ContainsKey("fields") ? query["fields"].Split(',') : me ? new[] { "id", "name" } : publicFields;
					return new JsonObject(wanted.Where(f => allowed.Contains(f) && user[f] != null).Select(f => KeyValuePair.Create(f, user[f].DeepClone()))).ToJsonString();
				case "picture":
					// A line of text stands in for the image here. The real picture edge answers
					// with image data or a redirect to it.
					return "square picture of " + user["name"];
				case "friends":
					Check(user, token, "user_friends");
					return Data(Friends(user).Skip(Number(query, "offset", 0)).Take(Number(query, "limit", 5000)).Select(Entry));
				case "likes":
					Check(user, token, null);
					string page = path.Count > 2 ? path[2] : null;
					return Data(user["likes"].AsArray().Select(l => (string)l).Where(l => page == null || l == page).Select(l => new JsonObject { ["id"] = l }));
			}
			throw new Exception("Unsupported get request.");
		}

		static void Check(JsonNode user, string token, string permission)
		{
			if (FacebookAccounts.Owner(token) != user) throw new Exception("(#200) The user hasn't authorized the application to perform this action");
			if (permission != null && !FacebookAccounts.Granted(permission)) throw new Exception("(#200) Requires permission " + permission);
		}

		static IEnumerable<JsonNode> Friends(JsonNode user) { return user["friends"].AsArray().Select(f => FacebookAccounts.Find((string)f)).Where(f => f != null); }

		static JsonObject Entry(JsonNode user) { return new JsonObject { ["id"] = (string)user["id"], ["name"] = (string)user["name"] }; }

		/// <summary>The app's scores of the user and their friends, best first.</summary>
		static string Scores(JsonNode me, int limit)
		{
			return Data(Friends(me).Prepend(me).OrderByDescending(a => (int)a["score"]).Take(limit)
				.Select(a => new JsonObject { ["user"] = Entry(a), ["score"] = (int)a["score"] }));
		}

		/// <summary>
		/// Lists here carry only the data array. The real Graph API adds a paging object with
		/// cursors and next links.
		/// </summary>
		static string Data(IEnumerable<JsonObject> items) { return new JsonObject { ["data"] = new JsonArray(items.ToArray()) }.ToJsonString(); }

		static int Number(Dictionary<string, string> query, string key, int fallback)
		{
			int n;
			return query.ContainsKey(key) && int.TryParse(query[key], out n) ? n : fallback;
		}
	}
}
