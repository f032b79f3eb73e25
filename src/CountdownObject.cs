/*
 * Shows a whole-second countdown on a label from a Timer passed in, ending with a "GO!" animation,
 * then hides the label.
 */
using UnityEngine;

public class CountdownObject : MonoBehaviour 
{
	public UILabel CountdownLabel;
	public AnimationClip CountdownClip;
	public AnimationClip GoClip;

	public void UpdateCountdownTimer(Timer timer)
	{
		// The cast truncates toward zero, so 2.7 shows "2", -0.5 still shows "GO!", and the label
		// hides only from -1.0 down.
		if ((int)timer.TimeLeft >= 0)
		{
			CountdownLabel.animation.Stop();
			if ((int)timer.TimeLeft == 0)
			{
				CountdownLabel.text = "GO!";
				CountdownLabel.color = Color.white;
				CountdownLabel.transform.localScale = Vector3.one;
				CountdownLabel.animation.Play(GoClip.name);
			}
			else
			{
				CountdownLabel.text = ((int)timer.TimeLeft).ToString();

				CountdownLabel.animation[CountdownClip.name].time = 0f;
				CountdownLabel.animation.Play(CountdownClip.name);
			}
		}
		else
		{
			CountdownLabel.gameObject.SetActive(false);
		}
	}
}
