using UnityEngine;

public class RandomRotation : MonoBehaviour 
{
	public float xSpeed = 1f;
	public float ySpeed = 1f;
	public float zSpeed = 1f;
	
	void Start () 
	{
		transform.localEulerAngles = new Vector3(
			Random.Range(0f,360f),
			Random.Range(0f,360f),
			Random.Range(0f,360f));
	}
	
	void Update () 
	{
	    // Each frame adds a random 1–5 degree turn per axis, times that axis's speed, so spin rate
	    // follows frame rate.
	    transform.Rotate(Vector3.forward * Random.Range(1f,5f) * zSpeed);
	    transform.Rotate(Vector3.up * Random.Range(1f,5f) * ySpeed);
	    transform.Rotate(Vector3.right * Random.Range(1f,5f) * xSpeed);
	}
}
