/*
 * Keeps each achievement's unlock flag, progress count and target counter in PlayerPrefs, under
 * keys built from a fixed prefix plus the achievement name, and shows an unlock banner by laying
 * out its labels and playing an animation clip. Awake publishes the component as the static
 * Instance, so other code can reach it only once Awake has run. An achievement reads as unlocked
 * only when its flag is set and its count has reached its counter. Showing and hiding each stop
 * both delay coroutines before starting their own, so only the latest request plays its clip.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AchievementObject : MonoBehaviour
{
	public static AchievementObject Instance;
	public UILabel AchievementText;
	public UILabel CoinsText;
	public UISprite CoinIcon;
	public Rect TextPositionSide;
	public Rect TextPositionFull;
    public AnimationClip AchievementShowClip;
    public AnimationClip AchievementHideClip;
	
	private String ACHIEVEMENTSPREF = "Achievement";
	private String ACHIEVEMENTCOUNTPREF = "AchievementCount";
	private String ACHIEVEMENTSCOUNTERPREF = "AchievementCounter";
	private Animation _thisAnimation;

	public void Awake()
	{
		Instance = this;
		_thisAnimation = GetComponent<Animation>();
	}

	/// <summary>
	/// Example: flag 1, count 3, counter 5 gives false, and count 5 gives true. With no counter
	/// stored it reads as 0, so the flag alone decides.
	/// </summary>
	public bool IsAchievementUnlocked(String Achievement)
	{
		if (PlayerPrefs.GetInt(ACHIEVEMENTSPREF+Achievement, 0) == 1)
		{
			if (PlayerPrefs.GetInt(ACHIEVEMENTCOUNTPREF+Achievement, 0) >= PlayerPrefs.GetInt(ACHIEVEMENTSCOUNTERPREF+Achievement, 0))
				return true;
			else
				return false;
		}
		else
			return false;
	}

	public int GetAchievementCounter(String Achievement)
	{
		return PlayerPrefs.GetInt(ACHIEVEMENTSCOUNTERPREF+Achievement, 0);
	}

	/// <summary>
	/// Each setter calls PlayerPrefs.Save, so the value is written to storage right away rather
	/// than only on quit.
	/// </summary>
	public void SetAchievementCounter(String Achievement, int counter)
	{
		PlayerPrefs.SetInt(ACHIEVEMENTSCOUNTERPREF+Achievement, counter);
		PlayerPrefs.Save();
	}

	public int GetAchievementCount(String Achievement)
	{
		return PlayerPrefs.GetInt(ACHIEVEMENTCOUNTPREF+Achievement, 0);
	}

	public void SetAchievementCount(String Achievement, int counter)
	{
		PlayerPrefs.SetInt(ACHIEVEMENTCOUNTPREF+Achievement, counter);
		PlayerPrefs.Save();
	}
	
	public void SetAchievementUnlocked(String Achievement)
	{
		PlayerPrefs.SetInt(ACHIEVEMENTSPREF+Achievement, 1);
		PlayerPrefs.Save();
	}

	public void ShowAchievement(String UnlockText, int CoinRewardAmount = 0)
	{
		AchievementText.text=UnlockText;
		// A positive reward shows the coin icon and text and fits the label into the narrower side
		// rectangle. Zero or a negative amount hides them and uses the full rectangle. Both
		// branches keep the label's current z.
		if(CoinRewardAmount > 0) {
			CoinIcon.enabled=true;
			CoinsText.enabled=true;
			CoinsText.text= CoinRewardAmount + " Coins Earned";
			AchievementText.transform.localPosition = new Vector3(TextPositionSide.x, TextPositionSide.y, AchievementText.transform.localPosition.z);
			AchievementText.width = (int)TextPositionSide.width;
			AchievementText.height = (int)TextPositionSide.height;
		}
		else
		{
			CoinIcon.enabled=false;
			CoinsText.enabled=false;
			AchievementText.transform.localPosition = new Vector3(TextPositionFull.x, TextPositionFull.y, AchievementText.transform.localPosition.z);
			AchievementText.width = (int)TextPositionFull.width;
			AchievementText.height = (int)TextPositionFull.height;
		}

		// Stopping both coroutines by name cancels a pending hide or show from an earlier call, so
		// it cannot play after this one. Stopping by string works here because they are also
		// started by string.
		StopCoroutine("ShowAchievementWithDelay");
		StopCoroutine("HideAchievementWithDelay");
		StartCoroutine("ShowAchievementWithDelay", 0f);
	}

	private void HideAchievement()
	{
		StopCoroutine("ShowAchievementWithDelay");
		StopCoroutine("HideAchievementWithDelay");
		StartCoroutine("HideAchievementWithDelay", 0f);
	}

	private IEnumerator ShowAchievementWithDelay(float delay) 
	{
		// Waits until the end of the current frame and then the given delay before the show clip
		// plays.
		yield return new WaitForEndOfFrame();
		yield return new WaitForSeconds(delay);
		
		_thisAnimation.Play(AchievementShowClip.name);
	}


	private IEnumerator HideAchievementWithDelay(float delay) 
	{
		yield return new WaitForEndOfFrame();
		yield return new WaitForSeconds(delay);

		_thisAnimation.Play(AchievementHideClip.name);
	}
	
}
