/*
 * Wraps the EtceteraAndroid plugin calls for store reviews, alerts, scheduled notifications,
 * toasts and mail in one component that persists across scene loads. It also relays the alert
 * events from EtceteraAndroidManager to whichever callbacks the latest ShowAlert call stored. The
 * first instance claims the static slot, polls for notifications and is kept alive, whether it was
 * placed in a scene or created on demand by Instance. Any later copy destroys itself in Awake.
 * Event subscriptions follow the component's enabled state.
 */
using UnityEngine;

public class EtceteraDB : MonoBehaviour
{
    public string iTunesAppID = "YOUR_ITUNES_APP_ID";

    public delegate void ConfirmedAlert(string response);

    public event ConfirmedAlert AlertConfirmed;

    public delegate void CanceledAlert();

    public event CanceledAlert AlertCanceled;

    private static EtceteraDB _instance = null;

    /// <summary>
    /// A second copy destroys its GameObject and returns before Initialize, so it never claims
    /// _instance or polls for notifications.
    /// </summary>
    private void Awake()
    {
        if (_instance != null)
        {
            Destroy(gameObject);
            return;
        }

        Initialize();
    }

    /// <summary>
    /// Subscribing here and unsubscribing in OnDisable means a disabled component stops hearing
    /// manager events.
    /// </summary>
    private void OnEnable()
    {
        EtceteraAndroidManager.alertButtonClickedEvent += AlertButtonPositiveClicked;
        EtceteraAndroidManager.alertCancelledEvent += AlertButtonNegativeClicked;
        EtceteraAndroidManager.notificationReceivedEvent += AndroidNotificationsRecieved;
    }

    private void OnDisable()
    {
        EtceteraAndroidManager.alertButtonClickedEvent -= AlertButtonPositiveClicked;
        EtceteraAndroidManager.alertCancelledEvent -= AlertButtonNegativeClicked;
        EtceteraAndroidManager.notificationReceivedEvent -= AndroidNotificationsRecieved;
    }

    /// <summary>
    /// When no instance exists, this creates a GameObject and adds the component to it.
    /// AddComponent runs Awake, which already stores the new object in _instance, so the assignment
    /// here stores that same object.
    /// </summary>
    public static EtceteraDB Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new GameObject("EtceteraDB").AddComponent<EtceteraDB>();
                DontDestroyOnLoad(_instance.gameObject);
            }

            return _instance;
        }
    }

    public void AskForReview(string title, string message, bool isAmazonAppStore = false)
    {
        EtceteraAndroid.askForReviewNow(title, message, isAmazonAppStore);
    }

    public void OpenStoreReviewPage(bool isAmazonAppStore = false)
    {
        EtceteraAndroid.openReviewPageInPlayStore(isAmazonAppStore);
    }

    /// <summary>
    /// Both stored callbacks are overwritten on every call, so only the latest alert's handlers
    /// fire, and a null argument clears the earlier one. A null or empty negativeButton gives a
    /// single-button alert.
    /// </summary>
    public void ShowAlert(string title, string message, string positiveButton, ConfirmedAlert confirmed = null, string negativeButton = null, CanceledAlert canceled = null)
    {
        AlertConfirmed = confirmed;
        AlertCanceled = canceled;

        if (string.IsNullOrEmpty(negativeButton))
        {            
            EtceteraAndroid.showAlert(title, message, positiveButton);
        }
        else
        {
            EtceteraAndroid.showAlert(title, message, positiveButton, negativeButton);
        }
    }

    /// <summary>
    /// Passes -1 as the final plugin argument and returns the plugin's id, which can later be given
    /// to CancelNotification.
    /// </summary>
    public int ScheduleNotificationAndroid(long secondsFromNow, string title, string subtitle, string tickerText, string extraData = "") 
    {
        return EtceteraAndroid.scheduleNotification(secondsFromNow, title, subtitle, tickerText, extraData, -1);
    }

    public void CancelNotification(int id)
    {
        EtceteraAndroid.cancelNotification(id);
    }

    public void CancelAllNotification()
    {
        EtceteraAndroid.cancelAllNotifications();
    }

    public void ShowToast(string text, bool useShortDuration = false)
    {
        EtceteraAndroid.showToast(text, useShortDuration);
    }

    public void CheckForAndroidNotifications()
    {        
        EtceteraAndroid.checkForNotifications();
    }

    public void ShowMailComposer(string toAddress, string subject, string body, bool isHTML)
    {
        EtceteraAndroid.showEmailComposer(toAddress, subject, body, isHTML);
    }

    /// <summary>
    /// Runs only from Awake, and only for the first instance: it takes the static slot, asks the
    /// plugin to check for notifications, then keeps the object across scenes.
    /// </summary>
    private void Initialize()
    {
        _instance = this;
        CheckForAndroidNotifications();        
        DontDestroyOnLoad(gameObject);
    }

    /// <summary>
    /// Raised by the manager's button-clicked event; the null check covers alerts shown without a
    /// confirmed callback.
    /// </summary>
    private void AlertButtonPositiveClicked(string response)
    {
        if (AlertConfirmed != null)
        {
            AlertConfirmed(response);
        }
    }

    private void AlertButtonNegativeClicked()
    {
        if (AlertCanceled != null)
        {
            AlertCanceled();
        }
    }

    private void AndroidNotificationsRecieved(string notification)
    {
        Logger.Log("Recieved Notification: " + notification);
    }

}
