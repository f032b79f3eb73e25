// Stand-in for the Parse SDK's services: ParseConfig (served by the game-server stand-in and kept in
// the store), ParseCloud (the game server's cloud functions), ParseAnalytics and ParseFacebookUtils.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Parse
{
	public class ParseConfig
	{
		static ParseConfig current;
		Dictionary<string, object> values;

		ParseConfig(Dictionary<string, object> values) { this.values = values; }

		/// <summary>The last config fetched, on this start or an earlier one; empty before any.</summary>
		public static ParseConfig CurrentConfig
		{
			get
			{
				lock (Store.Lock)
					return current ?? (current = new ParseConfig(Store.Field(Store.Db, "config") as Dictionary<string, object> ?? new Dictionary<string, object>()));
			}
		}

		public static Task<ParseConfig> GetAsync()
		{
			return Store.Run(() =>
			{
				Dictionary<string, object> values = (Dictionary<string, object>)Store.Encode(GameServer.Config);
				Store.Db["config"] = values;
				Store.Save();
				return current = new ParseConfig(values);
			});
		}

		/// <summary>A missing key throws KeyNotFoundException.</summary>
		public T Get<T>(string key) { return Store.To<T>(values[key]); }
	}

	public static class ParseCloud
	{
		/// <summary>The parameters travel as JSON values; the answer is the function's JSON text.</summary>
		public static Task<T> CallFunctionAsync<T>(string name, IDictionary<string, object> parameters)
		{
			return Store.Run(() => (T)(object)GameServer.Call(name, (Dictionary<string, object>)Store.Encode(parameters ?? new Dictionary<string, object>())));
		}
	}

	public static class ParseAnalytics
	{
		/// <summary>Counts the app's starts in the store.</summary>
		public static Task TrackAppOpenedAsync()
		{
			return Store.Run(() =>
			{
				Store.Db["appOpened"] = Convert.ToInt64(Store.Field(Store.Db, "appOpened")) + 1;
				Store.Save();
				return 0;
			});
		}
	}

	public static class ParseFacebookUtils
	{
		/// <summary>
		/// Signs in the Parse user of that Facebook id, made on its first sign-in, when the Facebook
		/// stand-in issued the token; else the task fails.
		/// </summary>
		public static Task<ParseUser> LogInAsync(string facebookId, string accessToken, DateTime expiration)
		{
			return Store.Run(() =>
			{
				if (!Prime31.FacebookAccounts.IsIssuedToken(facebookId, accessToken)) throw new ParseException("Invalid Facebook session.");
				Dictionary<string, object> row = Store.UserByFacebook(facebookId);
				if (row == null)
				{
					string id = Store.NewId(10);
					row = new Dictionary<string, object> { { "objectId", id }, { "username", Store.NewId(25) } };
					row["ACL"] = Store.Encode(new ParseACL((ParseUser)ParseObject.Pointer("_User", id)) { PublicReadAccess = true });
				}
				row["authData"] = Store.Encode(new Dictionary<string, object> { { "facebook", new Dictionary<string, object> { { "id", facebookId }, { "access_token", accessToken }, { "expiration_date", expiration } } } });
				Store.Put("_User", row);
				ParseUser user = (ParseUser)ParseObject.FromRow("_User", row);
				ParseUser.CurrentUser = user;
				return user;
			});
		}
	}
}
