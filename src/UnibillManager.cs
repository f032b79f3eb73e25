/*
 * Connects Unibiller's billing events to ParseActions reports. Awake subscribes the handlers and
 * initialises the biller, Ready turns true only on a SUCCESS state, and PurchaseItem starts a
 * purchase while remembering where it was made. Each outcome handler maps the item id to a tier
 * and a coin count read from the current Parse config, and reports them with the stored purchase
 * location.
 */
using UnityEngine;
using System.Collections.Generic;

public class UnibillManager : Singleton<UnibillManager>
{
    /// <summary>
    /// Shared by all outcome handlers: each reports whichever location the last started purchase
    /// set, or MainCoinShop if none has started.
    /// </summary>
    string currentPurchaseLocation = "MainCoinShop";

    public bool Ready { get; private set; }


    protected override void Awake()
    {
        base.Awake();
        Instance = this;
        // Handlers are attached before Initialise, so an event raised during initialisation is not
        // missed.
        Unibiller.onBillerReady += ChangeState;
        Unibiller.onPurchaseCompleteEvent += PurchaseComplete;
        Unibiller.onPurchaseCancelled += PurchaseCancelled;
        Unibiller.onPurchaseFailed += PurchaseFailed;
        Unibiller.onPurchaseRefunded += PurchaseRefunded;

        Unibiller.Initialise();
    }

    /// <summary>
    /// Coin counts are read from the current Parse config when the event arrives, not when the
    /// purchase starts, and any id outside the seven coin packs gives 0.
    /// </summary>
    int GetCoinCountFromItem(PurchasableItem item)
    {
        switch (item.Id)
        {
            case "wordlab_coinpack_01":
                return Parse.ParseConfig.CurrentConfig.Get<int>("tierOneCoins");
            case "wordlab_coinpack_02":
                return Parse.ParseConfig.CurrentConfig.Get<int>("tierTwoCoins");
            case "wordlab_coinpack_03":
                return Parse.ParseConfig.CurrentConfig.Get<int>("tierThreeCoins");
            case "wordlab_coinpack_04":
                return Parse.ParseConfig.CurrentConfig.Get<int>("tierFourCoins");
            case "wordlab_coinpack_05":
                return Parse.ParseConfig.CurrentConfig.Get<int>("tierFiveCoins");
            case "wordlab_coinpack_06":
                return Parse.ParseConfig.CurrentConfig.Get<int>("tierSixCoins");
            case "wordlab_coinpack_07":
                return Parse.ParseConfig.CurrentConfig.Get<int>("tierSevenCoins");
            default:
                return 0;
        }
    }

    /// <summary>
    /// Pack ids 01 to 07 map to tiers 1 to 7, and any other id gives tier 0.
    /// </summary>
    int GetTierFromItem(PurchasableItem item)
    {
        switch (item.Id)
        {
            case "wordlab_coinpack_01":
                return 1;
            case "wordlab_coinpack_02":
                return 2;
            case "wordlab_coinpack_03":
                return 3;
            case "wordlab_coinpack_04":
                return 4;
            case "wordlab_coinpack_05":
                return 5;
            case "wordlab_coinpack_06":
                return 6;
            case "wordlab_coinpack_07":
                return 7;
            default:
                return 0;
        }
    }

    private void PurchaseRefunded(PurchasableItem item)
    {
        int tier = GetTierFromItem(item);
        int coins = GetCoinCountFromItem(item);
        ParseActions.PurchaseRefund(tier, coins, currentPurchaseLocation);
    }

    private void PurchaseFailed(PurchasableItem item)
    {
        int tier = GetTierFromItem(item);
        int coins = GetCoinCountFromItem(item);
        ParseActions.PurchaseFailed(tier, coins, currentPurchaseLocation);
    }

    private void PurchaseCancelled(PurchasableItem item)
    {
        int tier = GetTierFromItem(item);
        int coins = GetCoinCountFromItem(item);
        ParseActions.PurchaseCancelled(tier, coins, currentPurchaseLocation);
    }

    private void PurchaseComplete(PurchaseEvent purchaseEvent)
    {
        int tier = GetTierFromItem(purchaseEvent.PurchasedItem);
        int coins = GetCoinCountFromItem(purchaseEvent.PurchasedItem);
        // Alongside tier and coins, the report carries the store receipt and the local price,
        // converted to double, with its currency code.
        ParseActions.PurchaseComplete(tier, coins, purchaseEvent.Receipt, currentPurchaseLocation, 
            (double)purchaseEvent.PurchasedItem.priceInLocalCurrency, purchaseEvent.PurchasedItem.isoCurrencySymbol);
    }

    static Dictionary<string, int> coinStore;

    static Dictionary<string, int> tierStore;

    private void ChangeState(UnibillState state)
    {
        // Any state other than SUCCESS leaves Ready false, which makes PurchaseItem ignore
        // requests.
        Ready = state == UnibillState.SUCCESS;
    }

    public void PurchaseItem(string sku, string purchasingLocation)
    {
        // Requests made before the biller is ready, or for an unknown sku, are dropped without
        // notice, and the location is updated only when a purchase actually starts.
        if (!Ready)
        {
            return;
        }
        PurchasableItem item = Unibiller.GetPurchasableItemById(sku);
        if (item != null)
        {
            currentPurchaseLocation = purchasingLocation;
            Unibiller.initiatePurchase(item);
        }

    }
}
