using UnityEngine;

public class UV_Scroll : MonoBehaviour {
	
	public float scrollSpeedX = 0.01f;
	public float scrollSpeedY = 0.01f;
	private float currentScrollSpeedX = 0.0f;
	private float currentScrollSpeedY = 0.0f;

	/// <summary>
	/// The offset grows per frame, not per second, so speed follows frame rate. At 0.01 it wraps to
	/// 0 after about 100 frames.
	/// </summary>
	void Update () {
		renderer.material.SetTextureOffset("_MainTex", new Vector2(currentScrollSpeedX, currentScrollSpeedY));
		currentScrollSpeedX += scrollSpeedX;
		currentScrollSpeedY += scrollSpeedY;

		//Reset the offset per update to avoid bloated numbers. This should help keep the GFX card happy when animating for longer durations.
		if (currentScrollSpeedX > 1.0f)
			currentScrollSpeedX = 0.0f;

		// Y wraps the same way as X.
		if (currentScrollSpeedY > 1.0f)
			currentScrollSpeedY = 0.0f;
		
	}
}
