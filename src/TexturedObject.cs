/*
 * LoadedTexture sets the shared material's main texture to the bundle entry keyed by AssetName.
 */
using UnityEngine;


public class TexturedObject : MonoBehaviour {

	public string AssetName = string.Empty;

	public void Start () {
	
	}
	
	public void LoadedTexture()
	{
		// A non-Texture2D entry becomes null through the as cast.
		renderer.sharedMaterial.mainTexture = BBundleManager.Instance.Bundles[AssetName] as Texture2D;		
	}
	
	
}
