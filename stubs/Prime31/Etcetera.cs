// Stand-in for Prime31's Etcetera plug-in for Android: alerts, toasts, mail and the review page are
// printed; local notifications are kept with their fire times in game time.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static class EtceteraAndroidManager
{
	public static event Action<string> alertButtonClickedEvent;
	public static event Action alertCancelledEvent;
	public static event Action<string> notificationReceivedEvent;

	internal static void Clicked(string button) { if (alertButtonClickedEvent != null) alertButtonClickedEvent(button); }
	internal static void Cancelled() { if (alertCancelledEvent != null) alertCancelledEvent(); }
	internal static void Received(string extraData) { if (notificationReceivedEvent != null) notificationReceivedEvent(extraData); }
}

public static class EtceteraAndroid
{
	class Notification
	{
		public int id;
		public float time;
		public string extraData;
	}

	static List<Notification> notifications = new List<Notification>();
	static int lastId;
	static string openAlertButton;

	public static void askForReviewNow(string title, string message, bool isAmazonAppStore)
	{
		EngineHost.Print("Review prompt: " + title + " - " + message + (isAmazonAppStore ? " (Amazon Appstore)" : " (Play Store)"));
	}

	public static void openReviewPageInPlayStore(bool isAmazonAppStore)
	{
		EngineHost.Print("Review page opened in the " + (isAmazonAppStore ? "Amazon Appstore" : "Play Store"));
	}

	public static void showAlert(string title, string message, string positiveButton) { showAlert(title, message, positiveButton, null); }

	/// <summary>The alert stays open until the user answers it (answerAlert).</summary>
	public static void showAlert(string title, string message, string positiveButton, string negativeButton)
	{
		openAlertButton = positiveButton;
		EngineHost.Print("Alert: " + title + " - " + message + " [" + positiveButton + "]" + (negativeButton == null ? "" : " [" + negativeButton + "]"));
	}

	/// <summary>The user of the device answers the open alert: its positive button, or cancel.</summary>
	public static void answerAlert(bool positive)
	{
		if (openAlertButton == null) throw new InvalidOperationException("No alert is open");
		string button = openAlertButton;
		openAlertButton = null;
		if (positive) EtceteraAndroidManager.Clicked(button);
		else EtceteraAndroidManager.Cancelled();
	}

	/// <summary>A requestCode below 1 takes the next free id; the same id replaces the earlier one.</summary>
	public static int scheduleNotification(long secondsFromNow, string title, string subtitle, string tickerText, string extraData, int requestCode)
	{
		int id = requestCode > 0 ? requestCode : ++lastId;
		cancelNotification(id);
		notifications.Add(new Notification { id = id, time = Time.time + secondsFromNow, extraData = extraData });
		return id;
	}

	public static void cancelNotification(int id) { notifications.RemoveAll(n => n.id == id); }

	public static void cancelAllNotifications() { notifications.Clear(); }

	/// <summary>Reports each notification that is due, once.</summary>
	public static void checkForNotifications()
	{
		foreach (Notification n in notifications.Where(n => n.time <= Time.time).OrderBy(n => n.time).ToList()) {
			notifications.Remove(n);
			EtceteraAndroidManager.Received(n.extraData);
		}
	}

	public static void showToast(string text, bool useShortDuration) { EngineHost.Print("Toast: " + text); }

	public static void showEmailComposer(string toAddress, string subject, string body, bool isHTML)
	{
		EngineHost.Print("Mail to " + toAddress + ": " + subject + " - " + body);
	}
}
