// Stand-in for the Parse SDK's objects: ParseObject, ParseUser (the signed-in user is kept between
// starts), ParseACL and ParseException, saved to and read from the in-process store.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Parse
{
	/// <summary>
	/// This carries only a message here, while the SDK's ParseException also has an error Code.
	/// </summary>
	public class ParseException : Exception
	{
		internal ParseException(string message) : base(message) { }
	}

	public class ParseObject
	{
		internal Dictionary<string, object> data = new Dictionary<string, object>();
		HashSet<string> dirty = new HashSet<string>();
		Dictionary<string, long> increments = new Dictionary<string, long>();

		public ParseObject(string className) { ClassName = className; }

		internal string ClassName { get; private set; }
		public string ObjectId { get; internal set; }
		public DateTime? CreatedAt { get; private set; }

		public ParseACL ACL
		{
			get { object acl; data.TryGetValue("ACL", out acl); return acl as ParseACL; }
			set { this["ACL"] = value; }
		}

		/// <summary>A missing key throws KeyNotFoundException, as in Parse.</summary>
		public object this[string key]
		{
			get { return data[key]; }
			set { data[key] = value; dirty.Add(key); increments.Remove(key); }
		}

		public T Get<T>(string key) { return Store.To<T>(data[key]); }

		/// <summary>Counts up at once here and adds to the stored value on save.</summary>
		public void Increment(string key)
		{
			long by, now = data.ContainsKey(key) ? Convert.ToInt64(data[key]) : 0;
			increments.TryGetValue(key, out by);
			increments[key] = by + 1;
			data[key] = now + 1;
		}

		/// <summary>Writes the changed fields; fails when the row is gone or its ACL denies writing.</summary>
		public Task SaveAsync()
		{
			return Store.Run(() =>
			{
				Dictionary<string, object> row = ObjectId == null ? new Dictionary<string, object>() : Store.Find(ClassName, ObjectId);
				if (row == null || !Store.Allowed(row, "write")) throw new ParseException("Object not found for update.");
				foreach (string key in dirty) row[key] = Store.Encode(data[key]);
				foreach (KeyValuePair<string, long> i in increments)
					if (!dirty.Contains(i.Key)) row[i.Key] = (row.ContainsKey(i.Key) ? Convert.ToInt64(row[i.Key]) : 0) + i.Value;
				Store.Put(ClassName, row);
				Load(row);
				return row;
			});
		}

		public static ParseQuery<ParseObject> GetQuery(string className) { return new ParseQuery<ParseObject>(className); }

		internal void Load(Dictionary<string, object> row)
		{
			data.Clear();
			dirty.Clear();
			increments.Clear();
			foreach (KeyValuePair<string, object> field in row)
			{
				if (field.Key == "objectId") ObjectId = (string)field.Value;
				else if (field.Key == "createdAt") CreatedAt = (DateTime)Store.Decode(field.Value);
				else if (field.Key == "ACL") data["ACL"] = new ParseACL { rules = (Dictionary<string, object>)Store.Decode(field.Value) };
				else if (field.Key != "updatedAt") data[field.Key] = Store.Decode(field.Value);
			}
		}

		internal static ParseObject Pointer(string className, string id)
		{
			ParseObject o = className == "_User" ? new ParseUser() : new ParseObject(className);
			o.ObjectId = id;
			return o;
		}

		internal static ParseObject FromRow(string className, Dictionary<string, object> row)
		{
			ParseObject o = Pointer(className, null);
			o.Load(row);
			return o;
		}
	}

	public class ParseUser : ParseObject
	{
		static ParseUser current;
		static bool loaded;

		/// <summary>
		/// The constructor is internal here, so code outside the stub cannot make a ParseUser as it
		/// can with the SDK's public constructor.
		/// </summary>
		internal ParseUser() : base("_User") { }

		/// <summary>The user signed in through ParseFacebookUtils, kept in the store between starts while the device's Facebook user is theirs.</summary>
		public static ParseUser CurrentUser
		{
			get
			{
				lock (Store.Lock)
				{
					if (!loaded)
					{
						loaded = true;
						string id = Store.Field(Store.Db, "currentUser") as string;
						Dictionary<string, object> row = id == null ? null : Store.Find("_User", id);
						if (row != null && Store.FacebookId(row) == (string)Prime31.FacebookAccounts.User()["id"]) current = (ParseUser)FromRow("_User", row);
					}
					return current;
				}
			}
			internal set
			{
				current = value;
				loaded = true;
				Store.Db["currentUser"] = value.ObjectId;
				Store.Save();
			}
		}

		/// <summary>
		/// Username is read-only here, while the SDK's ParseUser lets it be set too.
		/// </summary>
		public string Username { get { return Store.Field(data, "username") as string; } }

		public string Email
		{
			get { return Store.Field(data, "email") as string; }
			set { this["email"] = value; }
		}
	}

	public class ParseACL
	{
		internal Dictionary<string, object> rules = new Dictionary<string, object>();

		internal ParseACL() { }

		public ParseACL(ParseUser owner)
		{
			Set(owner.ObjectId, "read", true);
			Set(owner.ObjectId, "write", true);
		}

		public bool PublicReadAccess
		{
			get { return Store.Grants(rules, "*", "read"); }
			set { Set("*", "read", value); }
		}

		public bool PublicWriteAccess
		{
			get { return Store.Grants(rules, "*", "write"); }
			set { Set("*", "write", value); }
		}

		public void SetWriteAccess(ParseUser user, bool allowed) { Set(user.ObjectId, "write", allowed); }

		void Set(string who, string access, bool allowed)
		{
			Dictionary<string, object> entry = Store.Field(rules, who) as Dictionary<string, object> ?? new Dictionary<string, object>();
			if (allowed) entry[access] = true;
			else entry.Remove(access);
			if (entry.Count > 0) rules[who] = entry;
			else rules.Remove(who);
		}
	}
}
