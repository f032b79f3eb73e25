/*
 * At start, moves the particle renderer onto the named sorting layer.
 */
using UnityEngine;

public class SetRenderLayer : MonoBehaviour {
	public string sortLayerName = string.Empty;

	void Start () {
		particleSystem.renderer.sortingLayerName = sortLayerName;
	}
}
