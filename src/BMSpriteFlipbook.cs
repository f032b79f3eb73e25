/*
 * Animates a sprite sheet by moving a material's texture offset through a grid of equal-sized
 * frames read left to right, then row by row. Start turns the 1-based startFrame to endFrame range
 * into 0-based indices and stores each frame's pixel rectangle. Update then advances one frame
 * every frameTime seconds, wrapping to the first. Without a texture the component disables itself.
 */
using UnityEngine;

public class BMSpriteFlipbook : MonoBehaviour 
{
	public Texture2D sprite;
	public int startFrame;
	public int endFrame = 9;
	public int frameWidth;
	public int frameHeight;
	public float frameTime = 0.5f;

	private int currentFrame;
	private float lastFrame;
	private Rect spriteRect = new Rect(0f, 0f, 64, 64);
	private SpriteFrame[] frames;

	public enum RenderType
	{
		Geometry,
		GUI 
	}

	void Start()
	{
		if (sprite == null)
		{
			Debug.LogWarning ("You have left the sprite for the flipbook empty.");
			enabled = false;
			return;
		}

		if (startFrame == 0)
			startFrame = 1;

		// The frame count includes both ends, so startFrame 3 and endFrame 9 give 7 frames.
		frames = new SpriteFrame[(endFrame -(startFrame - 1))];

		startFrame--;
		endFrame--;
		spriteRect.width = frameWidth;
		spriteRect.height = frameHeight;

		// x starts one frame width to the left, so the first step lands on column 0.
		int x = (int)-spriteRect.width;
		int y = 0;
		
		// Steps past the frames before startFrame, moving to the next row whenever x reaches the
		// sheet width.
		for(int i = 0; i < startFrame; i++)
		{
			x += (int)spriteRect.width;
			if (x >= sprite.width)
			{
				x = 0;
				y += (int)spriteRect.height;
				if (y >= sprite.height)
				{
					Logger.Error("The end frame is larger than the actual frame count.");
					break;
				}
			}
		}
		
		for(int i = 0; i < frames.Length; i++)
		{
			x += (int)spriteRect.width;
			if (x >= sprite.width)
			{
				x = 0;
				y += (int)spriteRect.height;
				if (y >= sprite.height)
				{
					Logger.Error("The end frame is larger than the actual frame count.");
					// If the sheet runs out of rows, the array is cut down to the frames already
					// built.
					System.Array.Resize(ref frames, i);
					break;
				}
			}

			frames[i] = new SpriteFrame(startFrame + i, new Rect(x, y, spriteRect.width, spriteRect.height));
		}
	}

	void Update()
	{
		if (lastFrame + frameTime > Time.time)
			return;

		currentFrame = (currentFrame < (frames.Length -1)) ? currentFrame + 1 : 0;

		spriteRect = frames[currentFrame].Frame;
		// This reduces to x divided by the sheet width: x 128 on a 512-wide sheet gives an offset
		// of 0.25.
		float xOffset = (spriteRect.width / sprite.width) * (spriteRect.x / spriteRect.width);
		float yOffset = (spriteRect.height / sprite.height) * (spriteRect.y / spriteRect.height);
		renderer.material.mainTextureOffset = new Vector2(xOffset, yOffset);

		lastFrame = Time.time;
	}

}

/// <summary>
/// Holds a frame's 0-based index in the whole sheet and its pixel rectangle.
/// </summary>
public class SpriteFrame
{
	private int fullIndex;
	private Rect frame = new Rect(0f, 0f, 64, 64);

	public SpriteFrame(int idx, Rect f)
	{
		fullIndex = idx;
		frame = f;
	}

	public int FullIndex
	{
		get { return fullIndex; }
	}

	public Rect Frame
	{
		get { return frame; }
	}
}
