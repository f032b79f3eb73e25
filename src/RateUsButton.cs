/*
 * On click, asks EtceteraDB.Instance to open the store review page, passing false.
 */
using UnityEngine;

public class RateUsButton : MonoBehaviour {

	public string IOSUrl = string.Empty;
	public string GoogleUrl = string.Empty;
	public string Wp8Url = string.Empty;
	public string W8MetroUrl = string.Empty;

	public void RateButtonClick () {
		EtceteraDB.Instance.OpenStoreReviewPage(false);
	}
}
