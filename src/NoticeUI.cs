/*
 * Fills a one-button notice with a title, text and a confirm caption whose button runs the given
 * callback.
 */
using UnityEngine;
using System;

public class NoticeUI : MonoBehaviour
{
    public UILabel titleLabel;
    public UILabel descriptionLabel;
    public ButtonUI confirmButton;

    public void Initialize(string title, string description, string confirm, System.Action confirmCallback)
    {
        titleLabel.text = title;
        descriptionLabel.text = description;
        confirmButton.Initialize(confirm, confirmCallback);
    }
}
