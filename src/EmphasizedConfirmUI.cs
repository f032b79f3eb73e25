/*
 * Fills a two-button confirmation dialog like ConfirmUI, but takes the lower image's sprite name
 * as a required third argument.
 */
using UnityEngine;
using System;

public class EmphasizedConfirmUI : MonoBehaviour
{
    public UILabel titleLabel;
    public UILabel descriptionLabel;
    public ButtonUI confirmButton;
    public ButtonUI cancelButton;
    public UISprite lowerImage;

    public void Initialize(string title, string description, string spriteName, string confirm, string cancel, System.Action confirmCallback, System.Action cancelCallback)
    {
        titleLabel.text = title;
        descriptionLabel.text = description;
        confirmButton.Initialize(confirm, confirmCallback);
        cancelButton.Initialize(cancel, cancelCallback);
        // Passing null or an empty name keeps lowerImage's current sprite.
        if (!string.IsNullOrEmpty(spriteName))
        {
            lowerImage.spriteName = spriteName;
        }
    }
}
