/*
 * Shows one of three prebuilt dialog panels on request, activating the panel and handing it texts
 * plus button actions. Every action first hides its own panel and then runs the caller's callback.
 */
using UnityEngine;

/// <summary>
/// The app-wide dialogs. A button hides its panel, then runs its callback when there is one.
/// </summary>
public class PersistentUI : Singleton<PersistentUI>
{
    /// <summary>
    /// Wired by the Logo scene builder, which leaves each panel inactive until a Show call.
    /// </summary>
    public ConfirmUI confirmUI;
    public NoticeUI noticeUI;
    public EmphasizedConfirmUI emphasizedConfirmUI;

    protected override void Awake()
    {
        base.Awake();
        Instance = this;
        DontDestroyOnLoad(gameObject);
    }

    public void ShowConfirm(string title, string description, string confirm, string cancel, System.Action confirmCallback, System.Action cancelCallback = null)
    {
        confirmUI.gameObject.SetActive(true);
        confirmUI.Initialize(title, description, confirm, cancel, HideThen(confirmUI.gameObject, confirmCallback), HideThen(confirmUI.gameObject, cancelCallback));
    }

    public void ShowNotice(string title, string description, string confirm, System.Action confirmCallback)
    {
        noticeUI.gameObject.SetActive(true);
        noticeUI.Initialize(title, description, confirm, HideThen(noticeUI.gameObject, confirmCallback));
    }

    public void ShowEmphasizedConfirm(string title, string description, string spriteName, string confirm, string cancel, System.Action confirmCallback, System.Action cancelCallback)
    {
        emphasizedConfirmUI.gameObject.SetActive(true);
        emphasizedConfirmUI.Initialize(title, description, spriteName, confirm, cancel, HideThen(emphasizedConfirmUI.gameObject, confirmCallback), HideThen(emphasizedConfirmUI.gameObject, cancelCallback));
    }

    /// <summary>
    /// Hiding comes before the callback, so a callback that opens another dialog, even this same
    /// one, leaves that dialog shown. A null callback is allowed, and the button then only closes
    /// the panel.
    /// </summary>
    private System.Action HideThen(GameObject panel, System.Action callback)
    {
        return () =>
        {
            panel.SetActive(false);
            if (callback != null)
            {
                callback();
            }
        };
    }
}
