/*
 * Fills a two-button confirmation dialog with its title, text, button captions and callbacks.
 */
using UnityEngine;
using System;

public class ConfirmUI : MonoBehaviour
{
    public UILabel titleLabel;
    public UILabel descriptionLabel;
    public ButtonUI confirmButton;
    public ButtonUI cancelButton;
    public UISprite lowerImage;

    public void Initialize(string title, string description, string confirm, string cancel, System.Action confirmCallback, System.Action cancelCallback, string spriteName = "")
    {
        titleLabel.text = title;
        descriptionLabel.text = description;
        confirmButton.Initialize(confirm, confirmCallback);
        cancelButton.Initialize(cancel, cancelCallback);
        // An empty or omitted spriteName leaves lowerImage on whatever sprite it already shows.
        if (!string.IsNullOrEmpty(spriteName))
        {
            lowerImage.spriteName = spriteName;
        }
    }
}
