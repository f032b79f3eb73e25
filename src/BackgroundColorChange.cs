/*
 * Tints the gameplay background, the bubble particles and the light shafts from green toward red
 * as the round's time runs out. Start looks up the three targets. Each frame, Update reads the
 * game state and sets the colors. While playing, it blends them by the fraction of time left. It
 * holds green during countdown, tutorial and any unlisted state, and holds red while scores are
 * counted or at the end. Each target is checked before use, so a missing UITexture or material
 * leaves only that target untouched.
 */
using UnityEngine;

public class BackgroundColorChange : MonoBehaviour {
	
	private Material bubbleMaterial;
	private Material lightShaftsMaterial;
	private UITexture backgroundSprite;
	
	/// <summary>
	/// Fixed end colors for the blend: backgrounds are opaque, while particle tints keep alpha 0.5.
	/// </summary>
	private Color colorGreenBG = new Color (0.12156863f, 0.5058824f, 0f, 1);
	private Color colorRedBG = new Color (0.6313726f, 0f, 0f, 1);
	private Color colorGreenParticles = new Color (0.15686275f, 1f, 0f, 0.5f);
	private Color colorRedParticles = new Color (1f, 0.14117648f, 0.14117648f, 0.5f);
	private Color bgColor;
	private Color particleColor;
	/// <summary>
	/// Fraction of the round left, recomputed each frame while playing: 1 means full time (green),
	/// 0 means none (red).
	/// </summary>
	private float t;
	
	void Start() {
		// Resources.Load returns the shared material asset, so the tint reaches every renderer
		// that uses it.
		bubbleMaterial = Resources.Load("Materials/Background_Bubble_GamePlay") as Material;
		backgroundSprite = transform.FindChild("BG").GetComponent<UITexture>();
		// Reading renderer.material gives this object its own material instance, so only these
		// light shafts change.
		lightShaftsMaterial = transform.FindChild("LightShafts_01").renderer.material;
		bgColor = colorGreenBG;
		particleColor = colorGreenParticles;
	}
	
	void Update () {
		if (Game.Instance.state == Game.State.Playing) {
			t = Game.Instance.Timer.TimeLeft / Game.Instance.RoundLength;
			// Mathf.Lerp clamps t to 0..1. For example, with half the time left t is 0.5, and the
			// red channel becomes 0.6313726 + (0.12156863 - 0.6313726) * 0.5, which is about
			// 0.376.
			bgColor = new Color (Mathf.Lerp (colorRedBG.r, colorGreenBG.r, t), Mathf.Lerp (colorRedBG.g, colorGreenBG.g, t), Mathf.Lerp (colorRedBG.b, colorGreenBG.b, t), 1);
			particleColor = new Color (Mathf.Lerp (colorRedParticles.r, colorGreenParticles.r, t), Mathf.Lerp (colorRedParticles.g, colorGreenParticles.g, t), Mathf.Lerp (colorRedParticles.b, colorGreenParticles.b, t), 0.5f);
			if (bubbleMaterial) {
				bubbleMaterial.SetColor("_TintColor", particleColor);
			}
			if (lightShaftsMaterial) {
				// The light shafts reuse the particle hue but are made fully opaque.
				lightShaftsMaterial.color = new Color (particleColor.r, particleColor.g, particleColor.b, 1);
			}
			if (backgroundSprite) {
				backgroundSprite.color = bgColor;
			}
		} else if (Game.Instance.state == Game.State.Countdown || Game.Instance.state == Game.State.InTutorial) {
			bgColor = colorGreenBG;
			particleColor = colorGreenParticles;
			if (bubbleMaterial) {
				bubbleMaterial.SetColor("_TintColor", particleColor);
			}
			if (lightShaftsMaterial) {
				lightShaftsMaterial.color = new Color (particleColor.r, particleColor.g, particleColor.b, 1);
			}
			if (backgroundSprite) {
				backgroundSprite.color = bgColor;
			}
		} else if (Game.Instance.state == Game.State.CountingScores || Game.Instance.state == Game.State.End) {
			bgColor = colorRedBG;
			particleColor = colorRedParticles;
			if (bubbleMaterial) {
				bubbleMaterial.SetColor("_TintColor", particleColor);
			}
			if (lightShaftsMaterial) {
				lightShaftsMaterial.color = new Color (particleColor.r, particleColor.g, particleColor.b, 1);
			}
			if (backgroundSprite) {
				backgroundSprite.color = bgColor;
			}
		} else {
			bgColor = colorGreenBG;
			particleColor = colorGreenParticles;
			if (bubbleMaterial) {
				bubbleMaterial.SetColor("_TintColor", particleColor);
			}
			if (lightShaftsMaterial) {
				lightShaftsMaterial.color = new Color (particleColor.r, particleColor.g, particleColor.b, 1);
			}
			if (backgroundSprite) {
				backgroundSprite.color = bgColor;
			}
		}
		
	}
}
