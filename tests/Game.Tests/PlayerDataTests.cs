/*
 * Drives the running game to check player-side data. It covers purchase and sale parsing, login
 * saved to PlayerPrefs, the daily word across a restart, the Facebook and device service wrappers,
 * achievements, stopwatch triggers, animation hooks, bundle loading and the background agent. Work
 * that must run on the engine's side goes through EngineHost.Run, followed by Wait so frames pass
 * before anything is asserted. Calling StartToTitle again reloads from saved data, which the
 * daily-word and achievement checks rely on. Every fact ends by requiring that the engine logged
 * no errors.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Boomlagoon.JSON;
using UnityEngine;
using Xunit;

public class PlayerDataTests : GameTest
{
	[Fact]
	public void PurchasesSalesProfileAndTheDailyWordKeptForTheDay()
	{
		StartToTitle();
		LogIn();
		Player p = Player.Instance;
		// Four ids yield three named items in this order, so one id in the array produces no
		// entry.
		p.SetPurchases(JSONArray.Parse("[3, 9, 1, 3]"));
		Assert.Equal(new[] { "Bag of Coins", "Handful of Coins", "Bag of Coins" }, p.PurchasedItems.Select(v => v.Obj["name"].Str));
		// SetSales returns the parsed sale. The fractional coin_cost 250.7 comes back as 250, so
		// the fraction is dropped rather than rounded up.
		Sale sale = p.SetSales(JSONArray.Parse("[{\"id\":2,\"sku\":\"\",\"name\":\"\",\"description\":\"\",\"market_text\":\"\",\"image_asset_name\":\"\",\"cost\":0.5,\"coin_cost\":250.7,\"quantity\":2,\"start\":1,\"end\":9}]"));
		Assert.Equal(250, sale.coinCost);
		// An empty array yields no sale and clears AreThereSales, even right after a sale was set.
		Assert.Null(p.SetSales(new JSONArray()));
		Assert.False(p.AreThereSales);

		// The login record carries an id with a prefix, but the saved Player string holds the id
		// without it. The wait gives the engine frames before PlayerPrefs is read.
		EngineHost.Run(() => p.Login(JSONObject.Parse("{\"facebook_id\":\"fb:100001234560001\",\"coins\":40,\"avatar_frame\":\"gold,1\"}")));
		Wait(0.5f);
		Assert.Contains("\"facebook_id\":\"100001234560001\"", PlayerPrefs.GetString("Player"));
		// After this login LikedFanPage reads true and the coin count is taken from the record.
		Assert.True(p.LikedFanPage);
		Assert.Equal(40, p.Coins);

		// The restarted player has an empty DailyWord and the title label shows the achieved
		// message, so the achievement outlives the restart.
		EngineHost.Run(p.AchievedDailyWord);
		StartToTitle();
		Assert.Equal("", Player.Instance.DailyWord);
		Assert.Equal("You've achieved today's daily word!", Text("DailyWord"));
		Assert.Empty(EngineHost.Errors);
	}

	[Fact]
	public void FacebookAndDeviceServices()
	{
		StartToTitle();
		FacebookDB fb = FacebookDB.Instance;
		int heard = 0;
		// heard is 1 after both the callback login and LogIn, so the callback ran exactly once.
		EngineHost.Run(() => fb.Login(error => heard++));
		Wait(1);
		LogIn();
		Assert.Equal(1, heard);
		// Raw UserInfo values are read back through typed properties: timezone 5.5 comes out as
		// the whole number 5, and the boolean true as the string True.
		fb.UserInfo["timezone"] = 5.5;
		fb.UserInfo["verified"] = true;
		Assert.Equal(new object[] { 5, "True" }, new object[] { fb.Timezone, fb.Verified });
		List<Dictionary<string, string>> scores = null;
		// friendScoresComplete is attached through the type, not the instance. GetScores(2)
		// delivers two entries with the higher score first: 2100 before 1250.
		FacebookDB.friendScoresComplete += s => scores = s;
		EngineHost.Run(() => fb.GetScores(2));
		Wait(0.1f);
		Assert.Equal(new[] { "Chloe Martin:2100", "Ada Palmer:1250" }, scores.Select(s => s["name"] + ":" + s["score"]));
		// GetUserInfoAbout returns the stored value as a string, here the score 1250.
		Assert.Equal("1250", fb.GetUserInfoAbout("score"));
		bool published = false;
		// PublishLogin's callback has already run when Run returns, with no Wait in between.
		EngineHost.Run(() => fb.PublishLogin(() => published = true));
		Assert.True(published);
		string shared = null;
		// The share dialog hands the link it was given to the completion callback.
		EngineHost.Run(() => fb.ShareToFacebookDialog("http://x/1", "Ada scored", null, "", link => shared = link));
		Assert.Equal("http://x/1", shared);
		Click("InviteFriendsButton");

		EtceteraDB device = EtceteraDB.Instance;
		string answer = null;
		bool cancelled = false;
		// The first alert is answered yes and fills answer. The second, with no yes callback, is
		// answered no and its cancel action sets cancelled.
		device.ShowAlert("Coins", "Buy some?", "Yes", r => answer = r, "No", () => cancelled = true);
		EtceteraAndroid.answerAlert(true);
		device.ShowAlert("Coins", "Buy some?", "Yes", null, "No", () => cancelled = true);
		EtceteraAndroid.answerAlert(false);
		Assert.Equal("Yes", answer);
		Assert.True(cancelled);
		device.ShowToast("Saved");
		device.ShowMailComposer("a@b.c", "Hi", "Body", false);
		// Dialogs, toasts and mail are echoed as printed lines. StartsWith lets each line carry
		// detail after the checked prefix.
		foreach (string line in new[] { "Facebook share dialog: link=http://x/1, name=Ada scored", "Facebook dialog apprequests: app_id=" + fb.fbAppId, "Toast: Saved", "Mail to a@b.c: Hi - Body" })
			Assert.Contains(EngineHost.Printed, l => l.StartsWith(line));

		// Both notifications are due after 5 seconds. Cancelling by the id returned for the first
		// leaves only bonus to be reported after the 6-second wait.
		int daily = device.ScheduleNotificationAndroid(5, "Daily", "", "", "daily");
		device.ScheduleNotificationAndroid(5, "Bonus", "", "", "bonus");
		device.CancelNotification(daily);
		Wait(6);
		// Standard error is swapped for a StringWriter around the check and restored right after,
		// so the captured text holds exactly the one notification line.
		TextWriter error = Console.Error;
		StringWriter log = new StringWriter();
		Console.SetError(log);
		device.CheckForAndroidNotifications();
		Console.SetError(error);
		Assert.Equal("Recieved Notification: bonus" + Environment.NewLine, log.ToString());
		Assert.Empty(EngineHost.Errors);
	}

	[Fact]
	public void AchievementsTimersHooksBundlesAndAgent()
	{
		StartToTitle();
		AchievementObject a = AchievementObject.Instance;
		// After an explicit unlock, a count of 2 against a counter of 3 still reads as locked.
		// Setting the count to 3 makes it read as unlocked after the restart below.
		a.SetAchievementCounter("Speller", 3);
		a.SetAchievementUnlocked("Speller");
		a.SetAchievementCount("Speller", 2);
		Assert.False(a.IsAchievementUnlocked("Speller"));
		a.SetAchievementCount("Speller", 3);
		// A hand-written Player record with 40 coins is what the restart loads. The instance must
		// be fetched again after the restart.
		PlayerPrefs.SetString("Player", "{\"coins\":40}");
		PlayerPrefs.Save();
		StartToTitle();
		Assert.Equal(40, Player.Instance.Coins);
		a = AchievementObject.Instance;
		Assert.True(a.IsAchievementUnlocked("Speller"));
		// ShowAchievement plays AchievementShow, writes the reward as 50 Coins Earned and sizes
		// the text to the side position's width.
		EngineHost.Run(() => a.ShowAchievement("Ten words!", 50));
		Wait(0.1f);
		Assert.Equal("AchievementShow", a.GetComponent<Animation>().playing);
		Assert.Equal("50 Coins Earned", a.CoinsText.text);
		Assert.Equal(a.TextPositionSide.width, a.AchievementText.width);

		Stopwatch watch = new Stopwatch();
		List<float> fired = new List<float>();
		// Triggers added out of order at 1, 3, 2 and 0.5 fire sorted ascending. An Update before
		// Start fires none.
		watch.timeTriggered = (t, i) => fired.Add(t);
		foreach (float t in new[] { 1, 3, 2, 0.5f }) watch.TriggerTime(t);
		watch.Update();
		Assert.Empty(fired);
		int runs = 0;
		TimedGameAction.TimeEvent(() => runs++, 1);
		// 70 waits of 0.05 seconds give about 3.5 seconds. That passes the last trigger at 3 and
		// the one-second TimedGameAction, which runs once.
		watch.Start();
		for (int i = 0; i < 70; i++) { Wait(0.05f); watch.Update(); }
		Assert.Equal(new[] { 0.5f, 1f, 2f, 3f }, fired);
		Assert.Equal(1, runs);

		AnimationEventActivator hooks = new GameObject("Hooks").AddComponent<AnimationEventActivator>();
		// Slot 1 holds null: ActivateAllObjects passes it without throwing, while ActivateObj2
		// reaches past the two slots and throws.
		hooks.animObjs = new[] { new GameObject("A"), null };
		hooks.DeactivateObj0();
		Assert.False(hooks.animObjs[0].activeSelf);
		hooks.ActivateAllObjects();
		Assert.True(hooks.animObjs[0].activeSelf);
		Assert.Throws<IndexOutOfRangeException>(hooks.ActivateObj2);

		// The bundle loader's Data equals VersusData.json read from the Bundles folder under the
		// test binaries.
		Assert.Equal(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Bundles", "VersusData.json")), GameObject.FindObjectOfType<BBundleTextAssetLoader>().Data);
		Assert.NotNull(GameObject.Find("Atlas").GetComponent<UIAtlas>().replacement);
		TexturedObject backdrop = GameObject.FindObjectOfType<TexturedObject>();
		// LoadedTexture puts the texture named Background on the backdrop's shared material.
		EngineHost.Run(backdrop.LoadedTexture);
		Assert.Equal("Background", backdrop.renderer.sharedMaterial.mainTexture.name);
		// Once the agent is initialized, StartPeriodicAgent returns an empty string for Sync.
		MiroVia.BGAgent.Initialize(true, "Periodic", "Intensive");
		Assert.True(MiroVia.BGAgent.AgentsAreEnabled && MiroVia.BGAgent.StartPeriodicAgent("Sync", "") == "");
		Assert.Empty(EngineHost.Errors);
	}
}
