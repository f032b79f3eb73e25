using UnityEngine;

public class UV_Scroll : MonoBehaviour {
	
	public float scrollSpeedX = 0.01f;
	public float scrollSpeedY = 0.01f;
	private float currentOffsetX = 0.0f;
	private float currentOffsetY = 0.0f;

	/// <summary>
	/// The offset grows per frame, not per second, so speed follows frame rate. At 0.01 it wraps to
	/// 0 after about 100 frames.
	/// </summary>
	void Update () {
		renderer.material.SetTextureOffset("_MainTex", new Vector2(currentOffsetX, currentOffsetY));
		currentOffsetX += scrollSpeedX;
		currentOffsetY += scrollSpeedY;

		//Reset the offset per update to avoid bloated numbers. This should help keep the GFX card happy when animating for longer durations.
		if (currentOffsetX > 1.0f)
			currentOffsetX = 0.0f;

		// Y wraps the same way as X.
		if (currentOffsetY > 1.0f)
			currentOffsetY = 0.0f;
		
	}
}
