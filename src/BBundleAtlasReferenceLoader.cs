/*
 * Bundle loader that, once its bundle has loaded, gets a named Transform asset from the bundle
 * manager. It then sets the replacement of the UIAtlas on this object to the UIAtlas found on that
 * asset.
 */
using UnityEngine;


[RequireComponent(typeof(UIAtlas))]
public class BBundleAtlasReferenceLoader : BBundleLoader
{
		public string AtlasReplacementName = "Fantasy Atlas";
		
		private UIAtlas _thisAtlas;
		
		protected override void Start ()
		{
			
			BBundleManager.Instance.LoadBundle (new BBundleObject(this));
		}
		
		protected override void LoadedAsset ()
		{
			_thisAtlas = gameObject.GetComponent<UIAtlas>();
			
			// The asset must be a Transform carrying a UIAtlas; the as cast turns any other type
			// into null.
			Transform ReplacementObject = BBundleManager.Instance.GetAssetOfType(AtlasReplacementName, typeof(Transform)) as Transform;
			
			
			_thisAtlas.replacement = ReplacementObject.GetComponent<UIAtlas>();
		}
	
	}
