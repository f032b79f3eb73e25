/*
 * Shows a caption and, when clicked, runs the callback last passed to Initialize, so Initialize
 * must come first.
 */
using UnityEngine;
using System;

public class ButtonUI : MonoBehaviour
{
    public UILabel label;

    System.Action clicked;
    public void Initialize(string title, System.Action callback)
    {
        label.text = title;
        clicked = callback;
    }

    void OnClick()
    {
        clicked();
    }
}
