/*
 * Tints a sprite by blending through a color list according to a progress bar's value, or the
 * sprite's fill amount when there is no bar. The sprite keeps its own alpha.
 */
using UnityEngine;

/// <summary>
/// Changes the color of the UISprite based on the slider's value.
/// </summary>

[AddComponentMenu("NGUI/Examples/Slider Colors")]
public class UISliderColors : MonoBehaviour
{
	public UISprite sprite;
	public Color[] colors = new Color[] { Color.red, Color.yellow, Color.green };

	UIProgressBar mBar;
	UIBasicSprite mSprite;

	void Start ()
	{
		mBar = GetComponent<UIProgressBar>();
		mSprite = GetComponent<UIBasicSprite>();
		Update();
	}

	void Update ()
	{
		if (sprite == null || colors.Length == 0) return;
        Color valueColor;
		float val = (mBar != null) ? mBar.value : mSprite.fillAmount;
		// Spreads the 0 to 1 value across the gaps between colors: with three colors, 0.75 becomes
		// 1.5, halfway from yellow to green.
		val *= colors.Length - 1;

		int index = Mathf.FloorToInt(val);
		valueColor = colors[0];

		// A value of exactly 1 lands on the last index and uses that color unblended; a negative
		// index keeps the first color.
		if (index >= 0)
		{
			if (index + 1 < colors.Length)
			{
				float percent = val - index;
				valueColor = Color.Lerp(colors[index], colors[index + 1], percent);
			}
			else if (index < colors.Length)
			{
				valueColor = colors[index];
			}
			else valueColor = colors[colors.Length - 1];
		}

        valueColor.a = sprite.color.a;
        sprite.color = valueColor;
	}
}
