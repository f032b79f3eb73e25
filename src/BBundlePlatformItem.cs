/*
 * Serializable pairing of a RuntimePlatform value with a location URL string.
 */
using UnityEngine;



[System.Serializable]
public class BBundlePlatformItem {

	
	[SerializeField]
	public RuntimePlatform Platform;
	
	[SerializeField]
	public string LocationUrl;
}
