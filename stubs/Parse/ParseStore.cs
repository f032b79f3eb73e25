// Stand-in for the Parse backend's storage: every class's rows, kept as JSON in parse.json in the
// data folder with the signed-in user and the last fetched config; dates and pointers are stored
// as Parse stores them ({"__type": "Date", "iso"} and {"__type": "Pointer", "className", "objectId"}).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine;

namespace Parse
{
	internal static class Store
	{
		internal static object Lock = new object();
		static Dictionary<string, object> db;
		static string loadedFrom;
		static System.Random random = new System.Random();

		static string FilePath { get { return Path.Combine(EngineHost.DataFolder, "parse.json"); } }

		internal static Dictionary<string, object> Db
		{
			get
			{
				if (db == null || loadedFrom != FilePath)
				{
					loadedFrom = FilePath;
					db = File.Exists(loadedFrom) ? (Dictionary<string, object>)FromJson(JsonDocument.Parse(File.ReadAllText(loadedFrom)).RootElement) : new Dictionary<string, object>();
				}
				return db;
			}
		}

		internal static void Save()
		{
			Directory.CreateDirectory(EngineHost.DataFolder);
			File.WriteAllText(FilePath, JsonSerializer.Serialize(Db));
		}

		/// <summary>Work of the client or the server, run on the engine's scheduler with the store locked.</summary>
		internal static Task<T> Run<T>(Func<T> work)
		{
			return Task.Factory.StartNew(() => { lock (Lock) return work(); }, CancellationToken.None, TaskCreationOptions.None, EngineHost.Scheduler);
		}

		internal static List<object> Table(string className)
		{
			object classes, table;
			if (!Db.TryGetValue("classes", out classes)) Db["classes"] = classes = new Dictionary<string, object>();
			Dictionary<string, object> all = (Dictionary<string, object>)classes;
			if (!all.TryGetValue(className, out table)) all[className] = table = new List<object>();
			return (List<object>)table;
		}

		internal static List<Dictionary<string, object>> Rows(string className) { return Table(className).Cast<Dictionary<string, object>>().ToList(); }

		internal static Dictionary<string, object> Find(string className, string id) { return Rows(className).FirstOrDefault(r => id.Equals(Field(r, "objectId"))); }

		/// <summary>Adds a new row (one without createdAt) or stamps a changed one, and writes the file.</summary>
		internal static void Put(string className, Dictionary<string, object> row)
		{
			object now = Encode(DateTime.UtcNow);
			if (!row.ContainsKey("createdAt"))
			{
				if (!row.ContainsKey("objectId")) row["objectId"] = NewId(10);
				row["createdAt"] = now;
				Table(className).Add(row);
			}
			row["updatedAt"] = now;
			Save();
		}

		internal static string NewId(int length)
		{
			const string chars = "ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz0123456789";
			return new string(Enumerable.Range(0, length).Select(i => chars[random.Next(chars.Length)]).ToArray());
		}

		internal static object Field(Dictionary<string, object> row, string key)
		{
			object v;
			return row != null && row.TryGetValue(key, out v) ? v : null;
		}

		internal static Dictionary<string, object> Pointer(string className, string id)
		{
			return new Dictionary<string, object> { { "__type", "Pointer" }, { "className", className }, { "objectId", id } };
		}

		internal static string FacebookId(Dictionary<string, object> user)
		{
			Dictionary<string, object> auth = Field(user, "authData") as Dictionary<string, object>;
			return Field(Field(auth, "facebook") as Dictionary<string, object>, "id") as string;
		}

		internal static Dictionary<string, object> UserByFacebook(string facebookId)
		{
			return Rows("_User").FirstOrDefault(r => facebookId == FacebookId(r));
		}

		/// <summary>Read or write access of the signed-in user to a row; a row without ACL is public.</summary>
		internal static bool Allowed(Dictionary<string, object> row, string access)
		{
			Dictionary<string, object> acl = Field(row, "ACL") as Dictionary<string, object>;
			ParseUser user = ParseUser.CurrentUser;
			return acl == null || Grants(acl, "*", access) || (user != null && Grants(acl, user.ObjectId, access));
		}

		internal static bool Grants(Dictionary<string, object> acl, string who, string access)
		{
			return true.Equals(Field(Field(acl, who) as Dictionary<string, object>, access));
		}

		/// <summary>A client value as stored: numbers as long or double, lists, maps, dates and pointers.</summary>
		internal static object Encode(object v)
		{
			if (v == null || v is string || v is bool) return v;
			if (v is ParseObject) return Pointer(((ParseObject)v).ClassName, ((ParseObject)v).ObjectId);
			if (v is ParseACL) return Encode(((ParseACL)v).rules);
			if (v is DateTime) return new Dictionary<string, object> { { "__type", "Date" }, { "iso", ((DateTime)v).ToUniversalTime().ToString("yyyy-MM-ddTHH:mm:ss.fffZ") } };
			if (v is IDictionary)
			{
				Dictionary<string, object> map = new Dictionary<string, object>();
				foreach (DictionaryEntry e in (IDictionary)v) map[e.Key.ToString()] = Encode(e.Value);
				return map;
			}
			if (v is IEnumerable) return ((IEnumerable)v).Cast<object>().Select(Encode).ToList();
			if (v is float || v is double || v is decimal) return Convert.ToDouble(v, CultureInfo.InvariantCulture);
			if (v is IConvertible && !(v is char)) return Convert.ToInt64(v, CultureInfo.InvariantCulture);
			return Convert.ToString(v, CultureInfo.InvariantCulture).Trim('"');
		}

		/// <summary>A stored value as the client reads it.</summary>
		internal static object Decode(object v)
		{
			Dictionary<string, object> map = v as Dictionary<string, object>;
			if (map != null)
			{
				object type = Field(map, "__type");
				if ("Pointer".Equals(type)) return ParseObject.Pointer((string)map["className"], (string)map["objectId"]);
				if ("Date".Equals(type)) return DateTime.Parse((string)map["iso"], CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal);
				return map.ToDictionary(p => p.Key, p => Decode(p.Value));
			}
			List<object> list = v as List<object>;
			return list != null ? list.Select(Decode).ToList() : v;
		}

		internal static object FromJson(JsonElement e)
		{
			long l;
			switch (e.ValueKind)
			{
				case JsonValueKind.Object: return e.EnumerateObject().ToDictionary(p => p.Name, p => FromJson(p.Value));
				case JsonValueKind.Array: return e.EnumerateArray().Select(FromJson).ToList();
				case JsonValueKind.String: return e.GetString();
				case JsonValueKind.Number: return e.TryGetInt64(out l) ? (object)l : e.GetDouble();
				case JsonValueKind.True: return true;
				case JsonValueKind.False: return false;
				default: return null;
			}
		}

		/// <summary>A stored number or date as a number to compare or sort by, else null.</summary>
		internal static double? Num(object v)
		{
			Dictionary<string, object> map = v as Dictionary<string, object>;
			if (map != null && "Date".Equals(Field(map, "__type"))) return ((DateTime)Decode(map)).Ticks;
			return v is long || v is double ? Convert.ToDouble(v) : (double?)null;
		}

		/// <summary>What equality compares: a pointer's objectId, a number's value, else the JSON text.</summary>
		internal static string Key(object v)
		{
			Dictionary<string, object> map = v as Dictionary<string, object>;
			if (map != null && "Pointer".Equals(Field(map, "__type"))) return (string)map["objectId"];
			double? n = Num(v);
			return n != null ? n.Value.ToString("R", CultureInfo.InvariantCulture) : JsonSerializer.Serialize(v);
		}

		/// <summary>A client value converted to T: numbers to any number type, lists to typed lists.</summary>
		internal static T To<T>(object v)
		{
			if (v is T) return (T)v;
			if (v is IEnumerable && !(v is string))
			{
				Type item = typeof(T).IsGenericType ? typeof(T).GetGenericArguments()[0] : typeof(object);
				IList list = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(item));
				foreach (object x in (IEnumerable)v) list.Add(Convert.ChangeType(x, item, CultureInfo.InvariantCulture));
				return (T)list;
			}
			return (T)Convert.ChangeType(v, typeof(T), CultureInfo.InvariantCulture);
		}
	}
}
