/*
 * Bundle loader that, once loaded, reads a named TextAsset from the bundle manager, stores its
 * text in Data and passes that text to OnLoadedTextAsset subscribers.
 */
using UnityEngine;

public class BBundleTextAssetLoader : BBundleLoader
{

	public string TextAssetName;
	
	public string Data;
	
	
	public event LoadedTextAsset OnLoadedTextAsset;
	
	public delegate void LoadedTextAsset(string text);
	
		
	protected override void Start ()
	{	
		BBundleManager.Instance.LoadBundle (new BBundleObject(this));
	}
	
	
	protected override void LoadedAsset ()
	{
		// Direct cast: a result that is not a TextAsset throws InvalidCastException, and a null
		// result throws when .text is read.
		Data = ((TextAsset)BBundleManager.Instance.GetAssetOfType(TextAssetName, typeof(TextAsset))).text;
		
		

		if( OnLoadedTextAsset != null )
		{
			OnLoadedTextAsset(Data);
		}
	}
	
}
