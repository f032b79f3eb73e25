// Stand-in for the game's own server: its config (served through ParseConfig), the cloud functions
// called through ParseCloud and the web API that BMSAPI calls over WWW. Each answer is computed from
// the request, the signed-in Parse user (the session) and the rows of the Parse stand-in's store.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using Parse;
using UnityEngine;

public static class GameServer
{
	/// <summary>The config values that ParseConfig.GetAsync serves; any key may be added.</summary>
	public static Dictionary<string, object> Config = new Dictionary<string, object>
	{
		{ "doubleCoins", 10 }, { "tripleCoins", 5 }, { "doubleMasterPoints", 5 },
		{ "tierOneCoins", 500 }, { "tierTwoCoins", 1100 }, { "tierThreeCoins", 2400 }, { "tierFourCoins", 5000 },
		{ "tierFiveCoins", 11000 }, { "tierSixCoins", 24000 }, { "tierSevenCoins", 60000 },
		{ "Bomb", 50 }, { "Energize", 40 }, { "Multiplier_X5", 75 }, { "Shuffle_Board", 25 }, { "Time_Warp", 30 }, { "Vowels", 20 },
		{ "maxTimeWarp", 2 },
		{ "complements", new List<string> { "Brilliant!", "What a wordsmith!", "Nicely spelt!", "Your vocabulary shows!" } }
	};

	const int StartingCoins = 100, MasterRoundCost = 100;
	// a..z, then a bonus by word length (the last entry for longer words)
	static int[] letterValues = { 3, 6, 5, 5, 2, 6, 6, 5, 5, 7, 9, 4, 6, 4, 3, 6, 9, 4, 4, 4, 3, 7, 7, 10, 7, 13 };
	static int[] lengthBonus = { 0, 0, 0, 5, 10, 20, 35, 50 };
	static string[] dailyWords = { "beard", "lagoon", "spark", "quest", "plume", "zebra", "frost", "knack", "mango", "vivid" };
	// one per 1000 experience points: name|description
	static string[] collections = { "Driftwood|Odds and ends the tide brought in", "Seashells|Shells from every beach of the lagoon", "Pearls|Rare pearls from the deep", "Treasure|The lost chest of the lagoon" };

	public static void Register(string baseUrl)
	{
		WWW.RegisterHost(baseUrl, (url, post) => { lock (Store.Lock) return Web(baseUrl.TrimEnd('/') + "/", url.Substring(baseUrl.Length).TrimStart('/')); });
	}

	/// <summary>A cloud function: JSON text, {"error"} for an unusable request; a refusal throws.</summary>
	internal static string Call(string name, Dictionary<string, object> p)
	{
		if (name == "initializeGame") return Json("dailyWord", dailyWords[DateTime.UtcNow.Date.Ticks / TimeSpan.TicksPerDay % dailyWords.Length]);
		ParseUser user = ParseUser.CurrentUser;
		if (user == null) return Json("error", "No user is signed in");
		Dictionary<string, object> bank = Bank(user.ObjectId);
		long coins = Int(bank["coins"]), exp = Int(bank["exp"]);
		switch (name)
		{
			case "getPlayer":
				return Json("coins", coins, "tokens", bank["tokens"], "exp", exp, "rankPoints", bank["rankPoints"], "goldFriends", Store.Field(Store.Find("_User", user.ObjectId), "goldFriends") ?? new List<object>(),
					"collection", Collection((int)Math.Min(exp / 1000, collections.Length - 1) + 1));
			case "startRound_Master":
				if (coins < MasterRoundCost) throw new ParseException("You have " + coins + " coins but a Master round costs " + MasterRoundCost + ".");
				return Json("coins", Credit(bank, -MasterRoundCost));
			case "endRound":
				return EndRound(user, bank, p);
			case "completePurchase":
			case "failedPurchase":
			case "cancelPurchase":
			case "refundPurchase":
				if (!(Store.Field(p, "coins") is long)) return Json("error", "No coins given");
				Dictionary<string, object> purchase = new Dictionary<string, object>(p);
				purchase["user"] = Store.Pointer("_User", user.ObjectId);
				purchase["status"] = name;
				Store.Put("Purchases", purchase);
				return Json("coins", name == "completePurchase" ? Credit(bank, Int(p["coins"])) : coins);
		}
		throw new ParseException("Invalid function: " + name);
	}

	static string EndRound(ParseUser user, Dictionary<string, object> bank, Dictionary<string, object> p)
	{
		List<string> words = Words(Store.Field(p, "words"));
		List<object> powerups = Store.Field(p, "powerups") as List<object> ?? new List<object>();
		Dictionary<string, object> me = Store.Find("_User", user.ObjectId);
		string friend = Store.Field(p, "friend") as string;
		if (friend != null && friend.StartsWith("fb:")) friend = friend.Substring(3);
		if (words == null) return Json("error", "No words given");
		if (friend != null && (Store.FacebookId(me) == null || friend == Store.FacebookId(me))) return Json("error", "No such versus match");

		Dictionary<string, object> round = Store.Rows("Rounds").FirstOrDefault(r => Store.Key(r["user"]) == user.ObjectId);
		long prize = friend == null && round != null ? Int(Store.Field(round, "prizeType")) : 3;
		bool master = round != null && "Master".Equals(Store.Field(round, "type"));
		int score = words.Sum(w => w.Where(c => c >= 'a' && c <= 'z').Sum(c => letterValues[c - 'a']) + lengthBonus[Math.Min(w.Length, lengthBonus.Length) - 1]);
		long coins = score / 10 * (prize == 0 ? 2 : prize == 2 ? 3 : 1), rankPoints = master ? score / 10 * (prize == 1 ? 2 : 1) : 0, exp = score / 2;
		long cost = powerups.OfType<Dictionary<string, object>>().Sum(u => Int(Store.Field(Config, Store.Field(u, "name") as string ?? "")));
		bank["exp"] = Int(bank["exp"]) + exp;
		bank["rankPoints"] = Int(bank["rankPoints"]) + rankPoints;
		Credit(bank, coins - cost);
		Store.Put("Scores", new Dictionary<string, object> { { "user", Store.Pointer("_User", user.ObjectId) }, { "username", Name(me) }, { "score", (long)score } });
		Dictionary<string, object> answer = new Dictionary<string, object> { { "score", score }, { "coins", coins }, { "exp", exp }, { "rankPoints", rankPoints }, { "powerupsCost", cost } };
		if (friend != null) Versus(user.ObjectId, Store.FacebookId(me), friend, p, Play(score, words), answer);
		return JsonSerializer.Serialize(answer);
	}

	/// <summary>
	/// Plays one side of the match: the first to play a new match starts it (with its seed), the
	/// other side's play decides it; playing again before the other side replaces one's play.
	/// </summary>
	static void Versus(string userId, string me, string friend, Dictionary<string, object> p, Dictionary<string, object> play, Dictionary<string, object> answer)
	{
		Dictionary<string, object> row = Store.Rows("Versus").FirstOrDefault(r => Side(r, me) != null && Side(r, friend) != null)
			?? new Dictionary<string, object> { { "facebook_id_a", me }, { "facebook_id_b", friend }, { "account_id_a", "" }, { "account_id_b", "" }, { "wins_a", 0L }, { "wins_b", 0L }, { "turn", 1L }, { "seed", 0L }, { "done", true } };
		string s = Side(row, me), o = s == "a" ? "b" : "a";
		long side = s == "a" ? 1 : 2;
		Link(row, s, userId);
		Dictionary<string, object> other = Store.UserByFacebook(friend);
		if (other != null) Link(row, o, (string)other["objectId"]);
		bool starts = true.Equals(row["done"]), ends = !starts && Int(row["turn"]) == side;
		row["current_" + s] = play;
		if (starts)
		{
			row["current_" + o] = Play(0, new List<string>());
			row["done"] = false;
			row["turn"] = 3 - side;
			if (p.ContainsKey("seed")) row["seed"] = Int(p["seed"]);
		}
		if (ends)
		{
			long a = Int(((Dictionary<string, object>)row["current_a"])["score"]), b = Int(((Dictionary<string, object>)row["current_b"])["score"]);
			long victory = a > b ? 1 : b > a ? 2 : 3;
			if (victory < 3) row["wins_" + (victory == 1 ? "a" : "b")] = Int(row["wins_" + (victory == 1 ? "a" : "b")]) + 1;
			row["done"] = true;
			row["turn"] = 3 - side;
			row["seed"] = 0L;
			answer["victory"] = victory;
			answer["versusWinScore"] = Math.Max(a, b);
		}
		Store.Put("Versus", row);
		answer["versus"] = row;
	}

	static string Web(string root, string path)
	{
		string[] parts = path.Split('/').Select(Uri.UnescapeDataString).ToArray();
		ParseUser user = ParseUser.CurrentUser;
		if (user == null) return Json("error", "No user is signed in");
		Dictionary<string, object> userRow = Store.Find("_User", user.ObjectId);
		string me = Store.FacebookId(userRow);
		if (parts[0] == "versusRound" && parts.Length > 1 && parts[1].StartsWith("GetAll"))
			return Json("challenges", Store.Rows("Versus").Where(r => Side(r, me) != null).Select(r => Challenge(r, me)).ToList());
		if (parts[0] != "share" || parts.Length < 4) return Json("error", "Unknown endpoint " + path);
		if (!parts[1].StartsWith("Get"))
		{
			Store.Put("Shares", new Dictionary<string, object> { { "user", Store.Pointer("_User", user.ObjectId) }, { "type", parts[1] }, { "collection", parts[2] }, { "url", string.Join("/", parts.Skip(3)) } });
			return "{}";
		}
		string type = parts[1].Substring(3), who = Name(userRow), name, description;
		int id;
		if (type == "Collection")
		{
			if (!int.TryParse(parts[2], out id) || id < 1 || id > collections.Length) return Json("error", "Unknown collection " + parts[2]);
			name = who + " collected " + Collection(id)["name"];
			description = (string)Collection(id)["description"];
		}
		else if (type == "Versus")
		{
			name = who + " won a versus match";
			description = who + " has won " + Store.Rows("Versus").Where(r => Side(r, me) != null).Sum(r => Int(r["wins_" + Side(r, me)])) + " versus matches.";
		}
		else
		{
			name = who + " scored " + Store.Rows("Scores").Where(r => Store.Key(r["user"]) == user.ObjectId).Select(r => Int(r["score"])).DefaultIfEmpty(0).Max();
			description = "Can you spell a higher " + type.ToLowerInvariant() + " score?";
		}
		return Json("url", root + "page/" + type.ToLowerInvariant() + "/" + user.ObjectId + "?os=" + Uri.EscapeDataString(string.Join("/", parts.Skip(3))),
			"name", name, "caption", "A word game to play against the clock and your friends", "description", description,
			"image_url", root + "images/" + type.ToLowerInvariant() + ".png");
	}

	/// <summary>A versus row as the player's friend list reads it; a side's words only once it has played.</summary>
	static Dictionary<string, object> Challenge(Dictionary<string, object> row, string me)
	{
		Dictionary<string, object> c = new Dictionary<string, object> { { "facebook_id", "fb:" + row[Side(row, me) == "a" ? "facebook_id_b" : "facebook_id_a"] } };
		foreach (string key in new[] { "seed", "turn", "account_id_a", "account_id_b", "wins_a", "wins_b" }) c[key] = row[key];
		foreach (string key in new[] { "current_a", "current_b" })
		{
			Dictionary<string, object> current = new Dictionary<string, object>((Dictionary<string, object>)row[key]);
			if (((IList)current["words"]).Count == 0) current.Remove("words");
			c[key] = current;
		}
		return c;
	}

	static Dictionary<string, object> Bank(string userId)
	{
		Dictionary<string, object> bank = Store.Rows("Bank").FirstOrDefault(r => Store.Key(r["user"]) == userId);
		if (bank == null) Store.Put("Bank", bank = new Dictionary<string, object> { { "user", Store.Pointer("_User", userId) }, { "coins", (long)StartingCoins }, { "tokens", 0L }, { "exp", 0L }, { "rankPoints", 0L } });
		return bank;
	}

	static long Credit(Dictionary<string, object> bank, long coins)
	{
		bank["coins"] = Math.Max(0, Int(bank["coins"]) + coins);
		Store.Put("Bank", bank);
		return (long)bank["coins"];
	}

	static List<string> Words(object words)
	{
		string text = words as string;
		if (text != null)
		{
			try { words = text.TrimStart().StartsWith("[") ? Store.FromJson(JsonDocument.Parse(text).RootElement) : text.Split(','); }
			catch (JsonException) { return null; }
		}
		IEnumerable list = words as IEnumerable;
		return list == null ? null : list.Cast<object>().Select(w => Convert.ToString(w).Trim('"', ' ').ToLowerInvariant()).Where(w => w.Length > 0).ToList();
	}

	static Dictionary<string, object> Play(long score, List<string> words)
	{
		return new Dictionary<string, object> { { "score", score }, { "words", words.Cast<object>().ToList() } };
	}

	static Dictionary<string, object> Collection(int id)
	{
		string[] c = collections[id - 1].Split('|');
		return new Dictionary<string, object> { { "id", id }, { "name", c[0] }, { "description", c[1] } };
	}

	static string Side(Dictionary<string, object> row, string facebookId)
	{
		return facebookId == null ? null : facebookId.Equals(row["facebook_id_a"]) ? "a" : facebookId.Equals(row["facebook_id_b"]) ? "b" : null;
	}

	static void Link(Dictionary<string, object> row, string side, string userId)
	{
		row["user" + side.ToUpperInvariant()] = Store.Pointer("_User", userId);
		row["account_id_" + side] = userId;
	}

	static string Name(Dictionary<string, object> user)
	{
		string name = (Store.Field(user, "firstName") + " " + Store.Field(user, "lastName")).Trim();
		return name.Length > 0 ? name : (string)Store.Field(user, "username");
	}

	static long Int(object v) { return v == null ? 0 : Convert.ToInt64(v); }

	static string Json(params object[] pairs)
	{
		Dictionary<string, object> map = new Dictionary<string, object>();
		for (int i = 0; i < pairs.Length; i += 2) map[(string)pairs[i]] = pairs[i + 1];
		return JsonSerializer.Serialize(map);
	}
}
