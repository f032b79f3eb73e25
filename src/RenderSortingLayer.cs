/*
 * At start, sets the renderer's sorting layer and the particle renderer's sorting order.
 */
using UnityEngine;

public class RenderSortingLayer : MonoBehaviour {

	public int sortOrder = 0;
	public string sortLayerName = string.Empty;

	void Start () {
		gameObject.renderer.sortingLayerName = sortLayerName;
		particleSystem.renderer.sortingOrder = sortOrder;
	}

}
