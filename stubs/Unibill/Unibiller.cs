// Stand-in for the Unibill billing plug-in: the inventory of the seven coin packs, and purchases
// that the store answers as unpaid unless a test has set PayPurchases.
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;

public enum UnibillState { SUCCESS, SUCCESS_WITH_ERRORS, CRITICAL_ERROR }

public class PurchasableItem
{
	public string Id { get; private set; }
	public decimal priceInLocalCurrency { get; private set; }
	/// <summary>
	/// Always USD here. The real plug-in reports the currency of the player's store.
	/// </summary>
	public string isoCurrencySymbol { get { return "USD"; } }

	internal PurchasableItem(string id, decimal price)
	{
		Id = id;
		priceInLocalCurrency = price;
	}
}

public class PurchaseEvent
{
	public PurchasableItem PurchasedItem { get; private set; }
	public string Receipt { get; private set; }

	internal PurchaseEvent(PurchasableItem item, string receipt)
	{
		PurchasedItem = item;
		Receipt = receipt;
	}
}

public static class Unibiller
{
	public static event Action<UnibillState> onBillerReady;
	public static event Action<PurchaseEvent> onPurchaseCompleteEvent;
	public static event Action<PurchasableItem> onPurchaseCancelled;
	public static event Action<PurchasableItem> onPurchaseFailed;
	public static event Action<PurchasableItem> onPurchaseRefunded;

	/// <summary>Whether the store takes payment; only a test's own call sets it.</summary>
	public static bool PayPurchases;

	static PurchasableItem[] items = new[] { 0.99m, 1.99m, 4.99m, 9.99m, 19.99m, 49.99m, 99.99m }
		.Select((price, i) => new PurchasableItem("wordlab_coinpack_0" + (i + 1), price)).ToArray();

	/// <summary>
	/// Always reports SUCCESS here. The real plug-in reports SUCCESS_WITH_ERRORS or CRITICAL_ERROR
	/// when its setup or the store fails.
	/// </summary>
	public static void Initialise() { if (onBillerReady != null) onBillerReady(UnibillState.SUCCESS); }

	public static PurchasableItem GetPurchasableItemById(string id) { return items.FirstOrDefault(i => i.Id == id); }

	public static void initiatePurchase(PurchasableItem item)
	{
		EngineHost.Print("Purchase " + item.Id + " for " + item.priceInLocalCurrency.ToString(CultureInfo.InvariantCulture) + " " + item.isoCurrencySymbol + (PayPurchases ? ": paid" : ": unpaid"));
		if (!PayPurchases) {
			if (onPurchaseFailed != null) onPurchaseFailed(item);
			return;
		}
		string receipt = "{\"orderId\":\"GPA." + Guid.NewGuid().ToString("N").Substring(0, 20) + "\",\"productId\":\"" + item.Id
			+ "\",\"purchaseTime\":" + DateTimeOffset.UtcNow.ToUnixTimeMilliseconds() + ",\"purchaseState\":0,\"purchaseToken\":\"" + Guid.NewGuid().ToString("N") + "\"}";
		if (onPurchaseCompleteEvent != null) onPurchaseCompleteEvent(new PurchaseEvent(item, receipt));
	}
}
