/*
 * Spins the object about one world axis chosen by direction, at speed degrees per second since
 * each step is scaled by frame time.
 */
using UnityEngine;

public class Rotation : MonoBehaviour {

	public enum Direction
	{
		Forward,
		Up,
		Side
	}

	public Rotation.Direction direction;
	public float speed = 1;

	// Update is called once per frame
	void Update () {
		if (direction == Rotation.Direction.Forward)
		{
			transform.Rotate(Vector3.forward * Time.deltaTime * speed,Space.World);
		}
		else if (direction == Rotation.Direction.Up)
		{
			transform.Rotate(Vector3.up * Time.deltaTime * speed,Space.World);
		}
		else if (direction == Rotation.Direction.Side)
		{
			transform.Rotate(Vector3.right * Time.deltaTime * speed,Space.World);
		}
	}

	void SetSpeed (string setSpeed)
	{
		// For example, "1" gives (1 + 0.5) × 5 = 7.5, and "0" gives 2.5; a non-numeric string
		// makes float.Parse throw.
		speed = (float.Parse(setSpeed) + 0.5f) * 5;
	}
}
