using UnityEngine;

public class PurchaseButton : MonoBehaviour {

	/// <summary>
	/// An empty sku makes Purchase do nothing.
	/// </summary>
	public string sku = string.Empty;
	public string shopLocation = "MainCoinShop";
	
	/// <summary>
	/// calls the unibill manager to purchase from shopLocation using sku
	/// </summary>
	public void Purchase()
	{
		if (string.IsNullOrEmpty(sku)) {
			return;
		}
		// Passes sku and shopLocation to the Unibill manager.
		Singleton<UnibillManager>.Instance.PurchaseItem(sku, shopLocation);
		Debug.Log(string.Format("Purchasing {0} from {1}", sku, shopLocation));

	}

}
