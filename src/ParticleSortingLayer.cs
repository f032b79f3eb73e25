/*
 * At start, puts this object's particle renderer on the named sorting layer with the given order.
 */
using UnityEngine;

public class ParticleSortingLayer : MonoBehaviour {
	public int sortOrder = 0;
	public string layerName = string.Empty;


	// Use this for initialization
	void Start () {
		particleSystem.renderer.sortingLayerName = layerName;
		particleSystem.renderer.sortingOrder = sortOrder;
	}
}
