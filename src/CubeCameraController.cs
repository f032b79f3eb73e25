/*
 * Positions the camera at start, scaling its height and distance by the screen's height-to-width
 * ratio.
 */
using UnityEngine;

public class CubeCameraController : MonoBehaviour {

	void Start () {
		float width = Screen.width;
		float height = Screen.height;

		float ratio = height / width;

		transform.localPosition = new Vector3(0, 0.15f * ratio, -4.7636876f * ratio);

	}
}
