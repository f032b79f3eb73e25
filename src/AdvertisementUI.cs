/*
 * Fills a sale advertisement panel from its arguments and wires its buy and cancel buttons to the
 * given callbacks. Each time the panel is enabled, its scale and fade-in tweens play from the
 * start.
 */
using UnityEngine;
using System;

public class AdvertisementUI : MonoBehaviour
{
    public UILabel titleLabel;
    public UILabel descriptionLabel;
    public UILabel marketTextLabel;
    public ButtonUI buyButton;
    public ButtonUI cancelButton;
    public UISprite marketImage;
    public UILabel timeLeftLabel;

    public TweenAlpha tweenAlpha;
    public TweenScale tweenScale;

    public void Initialize(string title, string description, string marketText, TimeSpan timeLeft, string confirm, string cancel, System.Action buyCallback, System.Action cancelCallback, string marketImageName)
    {
        titleLabel.text = title;
        descriptionLabel.text = description;
        marketTextLabel.text = marketText;
        buyButton.Initialize(confirm, buyCallback);
        cancelButton.Initialize(cancel, cancelCallback);
        marketImage.spriteName = marketImageName;

        // Days are checked before hours, and Math.Round rounds halves to even. For example, 2.6
        // days shows "3 Days left!", 20.4 hours shows "20 Hours left!", and anything under an
        // hour, or negative, shows "Ending now!".
        if (timeLeft.TotalDays > 1)
        {
            timeLeftLabel.text = Math.Round(timeLeft.TotalDays) + " Days left!";
        } else if (timeLeft.TotalDays == 1)
        {
            timeLeftLabel.text = Math.Round(timeLeft.TotalDays) + " Day left!";
        } else if (timeLeft.TotalHours > 1)
        {
            timeLeftLabel.text = Math.Round(timeLeft.TotalHours) + " Hours left!";
        } else if (timeLeft.TotalHours == 1)
        {
            timeLeftLabel.text = Math.Round(timeLeft.TotalHours) + " Hour left!";
        } else
        {
            timeLeftLabel.text = "Ending now!";
        }
    }

    /// <summary>
    /// Both tweens are reset before playing, so a panel that is shown again animates in from its
    /// start.
    /// </summary>
    private void OnEnable()
    {
        tweenScale.ResetToBeginning();
        tweenScale.PlayForward();
        tweenAlpha.ResetToBeginning();
        tweenAlpha.PlayForward();
    }
}
