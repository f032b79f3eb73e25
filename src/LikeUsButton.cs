/*
 * On click, opens the GoogleUrl field through Application.OpenURL, with no platform check.
 */
using UnityEngine;

public class LikeUsButton : MonoBehaviour {

	public string IOSUrl = string.Empty;
	public string GoogleUrl = string.Empty;
	public string Wp8Url = string.Empty;
	public string W8MetroUrl = string.Empty;

	public void LikeButtonClick () {
        Application.OpenURL( GoogleUrl );
	}

}
