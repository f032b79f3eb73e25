using UnityEngine;

/// <summary>
/// Simple script that replicates iPhone's button touch response
/// </summary>
[RequireComponent(typeof(UIButton))]
[RequireComponent(typeof(BoxCollider))]
[RequireComponent(typeof(TweenScale))]
public class ButtonClick : MonoBehaviour
{
	/// <summary>
	/// Scale amount applied to the button on press (default: 10% = 0.9)
	/// </summary>
	float scaleAmount = 0.9f;
	/// <summary>
	/// How quickly optional breathing animation plays
	/// </summary>
	float animationDuration = 0.2f;

	/// <summary>
	/// Whether the mouse drags out from the button it was pressed down on
	/// </summary>
	private bool draggedOut = true;

	/// <summary>
	/// Base object's scale (used only for simple on release scaling)
	/// </summary>
	private Vector3 startScale = Vector3.one;

	TweenScale mTweenScale;
	UIButton mUIButton;

	AudioSource audioSource;
	AudioClip buttonClickSound;

	public bool ignoreSound = false;

	public enum ResponseDelays {
		FinishBounce,
		Instant
	}

	public ResponseDelays buttonResponseDelay = ResponseDelays.FinishBounce;
    /// <summary>
    /// The curve overshoots to 1.75 at 30% of the tween, dips to 0.75, then settles at 1. From 0.9
    /// to 1 the peak scale is 1.075.
    /// </summary>
    AnimationCurve animCurve = new AnimationCurve(new Keyframe(0.0f, 0.0f, 0.0f, 0.0f), new Keyframe(0.3f, 1.75f, 0.0f, 0.0f), new Keyframe(0.75f, 0.75f, 0.0f, 0.0f), new Keyframe(1.0f, 1f, 0.0f, 0.0f));

	Color colorHover = new Color(1, 1, 1, 1);
	/// <summary>
	/// 58/255 is about 0.23, a dark grey while pressed.
	/// </summary>
	Color colorPressed = new Color (58f/255f, 58f/255f, 58f/255f, 1);
	
	public bool changeNormalColor = true;
	public bool changeHoverColor = true;
	public bool changePressedColor = true;
	
	// Use this for initialization
	void Start ()
	{

		// fill out start scale
		startScale = transform.localScale;
		
		// fill in tween settings
		mTweenScale = gameObject.GetComponent<TweenScale>();
		// from is an absolute 0.9 with z 1, while to is the scale at Start.
		mTweenScale.from = new Vector3(scaleAmount, scaleAmount, 1);
		mTweenScale.to = transform.localScale;
		mTweenScale.duration = animationDuration;
        mTweenScale.animationCurve = animCurve;
		// Kept off until release so the bounce does not play on load.
		mTweenScale.enabled = false;

		// The click sound plays through the main camera, so an AudioSource and AudioListener are
		// added there if missing.
		if (!Camera.main.GetComponent<AudioSource>()) {
			Camera.main.gameObject.AddComponent(typeof(AudioSource));
		}
		if (!Camera.main.GetComponent<AudioListener>()) {
			Camera.main.gameObject.AddComponent(typeof(AudioListener));
		}
		audioSource = Camera.main.GetComponent<AudioSource>();
		buttonClickSound = Resources.Load("Audio/letterpop04") as AudioClip;
		
		mUIButton = gameObject.GetComponent<UIButton>();
		if (mUIButton) {
			// A duration of 0 makes NGUI colour changes instant.
			mUIButton.duration = 0f;
			if (changeNormalColor)
				mUIButton.defaultColor = Color.white;
			if (changeHoverColor)
				mUIButton.hover = colorHover;
			if (changePressedColor)
				mUIButton.pressed = colorPressed;
		}

		// In FinishBounce mode the click handlers move to the end of the tween, 0.2 s after
		// release. Clearing onClick keeps them from firing twice.
		if (buttonResponseDelay == ResponseDelays.FinishBounce && mUIButton) {
			mTweenScale.onFinished = mUIButton.onClick;
			mUIButton.onClick = null;
		}
	} 
	
	void OnPress(bool pressed)
	{
		if (pressed) {
			// Pressing shrinks x and y of the current scale, 1 to 0.9.
			transform.localScale = new Vector3(transform.localScale.x * scaleAmount, transform.localScale.y * scaleAmount, transform.localScale.z);
			if (!ignoreSound) {
				audioSource.PlayOneShot(buttonClickSound);
			}
			
		} else {
			// Each release restarts the bounce from its first key.
			mTweenScale.ResetToBeginning();
			mTweenScale.PlayForward();
		}
	}

	void OnDragOut() {
		transform.localScale = startScale;
	}

}
