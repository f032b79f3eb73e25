/*
 * Checks coin-pack purchases against the Parse Purchases table. Buying while logged out records
 * nothing, and an unpaid purchase is stored as failedPurchase with no coins added. Once
 * Unibiller.PayPurchases is set, a paid pack adds its coins and stores a completed row with price,
 * currency, location and receipt.
 */
using System.Linq;
using Parse;
using UnityEngine;
using Xunit;

public class StoreTests : GameTest
{
	static ParseObject[] Purchases()
	{
		// FindAsync completes over engine frames, so the helper waits before reading Result.
		var rows = ParseObject.GetQuery("Purchases").FindAsync();
		Wait(0.05f);
		return rows.Result.ToArray();
	}

	[Fact]
	public void CoinPackUnpaidIsReportedFailedAndPaidAddsTheServersCoins()
	{
		StartToTitle();
		Click("StoreButton");
		Wait(1);
		Click("CoinPack2");
		Assert.Empty(Purchases());
		Assert.False(Shown("NoticeUI"));

		LogIn();
		EngineHost.Run(() => GameObject.Find("CoinPack3").GetComponent<PurchaseButton>().shopLocation = "OutOfCoins");
		Click("CoinPack3");
		ParseObject failed = Purchases().Single();
		Assert.Equal(new object[] { "failedPurchase", 3, 2400, "OutOfCoins" }, new object[] { failed["status"], failed.Get<int>("priceTier"), failed.Get<int>("coins"), failed["purchaseLocation"] });
		Assert.Equal("100 Coins", Text("Main/Coins"));

		Unibiller.PayPurchases = true;
		Click("CoinPack1");
		// Coins go from 100 to 600 only once payment succeeds.
		Assert.Equal("600 Coins", Text("Main/Coins"));
		ParseObject paid = Purchases().Last();
		Assert.Equal(new object[] { "completePurchase", 0.99, "USD", "MainCoinShop" }, new object[] { paid["status"], paid.Get<double>("localPrice"), paid["currencySymbol"], paid["purchaseLocation"] });
		Assert.Contains(GameObject.Find("CoinPack1").GetComponent<PurchaseButton>().sku, (string)paid["receipt"]);
		Assert.Empty(EngineHost.Errors);
	}
}
