/*
 * Fills in the victory screen's score and title and wires two buttons: Main Menu loads the Title
 * scene, Share runs the caller's callback.
 */
using System;
using UnityEngine;

public class VictoryUI : MonoBehaviour
{
	public UILabel TitleLabel;
	public UILabel ScoreLabel;
	public ButtonUI CloseButton;
	public ButtonUI ShareButton;
	
	#region Public Methods
	
	public void CloseVictoryUI() {
		Application.LoadLevel("Title");
	}
	
	public void SetScore(int score, string title, Action callback) {
		ScoreLabel.text = score.ToString();
		TitleLabel.text = title;
		
		CloseButton.Initialize("Main Menu", CloseVictoryUI);
		ShareButton.Initialize("Share", callback);
	}
	
	#endregion
}
