/*
 * Sends the Parse server calls for rounds, rank lookups and purchase records. StartRound finds or
 * creates the user's Rounds row, rolls a bonus with RandomPrize using odds from the Parse config,
 * and saves the row. GetMyRank counts the Bank rows with more rankPoints. Every purchase method
 * goes through DoPurchaseAction, which sends a parameter dictionary to a named cloud function.
 * Callbacks run on the main thread through FacebookDB.CallOnMainThread, and null callbacks are
 * skipped.
 */
using UnityEngine;
using System;
using Parse;
using System.Collections.Generic;
using Boomlagoon.JSON;

/// <summary>
/// Contains all parse cloud code endpoint calls and things
/// </summary>
public class ParseActions {

    /// <summary>
    /// Returns true as soon as the query is sent, not when the round is saved. The result comes
    /// later, through success with the prize index or through error.
    /// </summary>
    public static bool StartRound(Game.RoundType roundType, System.Action<int> success, System.Action<Exception> error)
    {
        // Only proceed if we're using the server
        if (ParseUser.CurrentUser == null)
        {
            Logger.Log("Can't start round because player is not logged in");
            return false;
        }

        // Check for a user round
        ParseQuery<ParseObject> query = ParseObject.GetQuery("Rounds");
        query.WhereEqualTo("user", ParseUser.CurrentUser).FirstAsync().ContinueWith(t =>
        {
            ParseObject round = null;
            // Handle any exceptions
            if (t.Exception != null)
            {
                // FirstAsync reports "no results" as an exception, which here means the user has
                // no round yet, so a new one is built. Any other exception is passed to error, and
                // the method stops.
                if (!t.Exception.ToString().ToLower().Contains("no results matched the query"))
                {
                    Logger.Exception(t.Exception);
                    if (error != null)
                    {
                        FacebookDB.CallOnMainThread(() =>
                        {
                            error(t.Exception);
                        });
                    }
                    return;
                }

                // Create the round object
                var roundACL = new ParseACL(ParseUser.CurrentUser);
                // Anyone can read the new row, but only its owner can write to it.
                roundACL.PublicReadAccess = true;
                roundACL.PublicWriteAccess = false;
                roundACL.SetWriteAccess(ParseUser.CurrentUser, true);
                round = new ParseObject("Rounds");
                round.ACL = roundACL;
                round["user"] = ParseUser.CurrentUser;
                // count starts at 0 and is incremented below, so a first round is saved with count
                // 1.
                round["count"] = 0;
            }
            else {
                // This pretty much grabs the round for update
                round = t.Result;
            }

            // Update the round
            int prizeIndex = RandomPrize();
            // The prize is rolled before the save, and the same index is later passed to success.
            round["prizeType"] = prizeIndex;
            round["type"] = roundType.ToString();
            // Applied on the save below, which adds one to the stored count for an existing row.
            round.Increment("count");

            // Save the Round
            round.SaveAsync().ContinueWith(s =>
            {
                // error gets the save exception when there is one and null otherwise, so handlers
                // must accept a null argument.
                if (s.IsFaulted || s.IsCanceled)
                {
                    if (error != null)
                    {
                        if (s.Exception != null)
                        {
                            FacebookDB.CallOnMainThread(() =>
                            {
                                error(s.Exception);
                            });
                        }
                        else
                        {
                            FacebookDB.CallOnMainThread(() =>
                            {
                                error(null);
                            });
                        }
                    }

                }
                else
                {
                    if (success != null)
                    {
                        FacebookDB.CallOnMainThread(() =>
                        {
                            success(prizeIndex);
                        });

                    }
                }
            });
        });
        return true;
    }

    /// <summary>
    /// Rolls an integer from 0 to 100 inclusive and compares it with running totals of the config
    /// percentages, in this order: double coins, triple coins, double master points. A roll at or
    /// above the last total leaves NONE. Example: 10, 5 and 15 give limits of 10, 15 and 30, so a
    /// roll of 12 gives TRIPLE_COINS and a roll of 40 gives NONE. A 10 covers rolls 0 to 9, which
    /// is 10 of the 101 possible rolls.
    /// </summary>
    static int RandomPrize()
    {
        int prizeIndex = (int)Game.BonusType.NONE;

        System.Random random = new System.Random();
        int chance = random.Next(0, 101);
        float modifyer = 0;

        // These should add to a total of no more than 100%. In terms of balancing this should not really give more than 30-40% return on investment
        modifyer += ParseConfig.CurrentConfig.Get<float>("doubleCoins");
        float doubleCoins = modifyer;
        modifyer += ParseConfig.CurrentConfig.Get<float>("tripleCoins");
        float tripleCoins = modifyer;
        modifyer += ParseConfig.CurrentConfig.Get<float>("doubleMasterPoints");
        float doubleMasterPoints = modifyer;

        // Determine the winning randomize number and set the prizeIndex
        if (chance < doubleCoins)
        {
            prizeIndex = (int)Game.BonusType.DOUBLE_COINS;
        }
        else if (chance < tripleCoins)
        {
            prizeIndex = (int)Game.BonusType.TRIPLE_COINS;
        }
        else if (chance < doubleMasterPoints)
        {
            prizeIndex = (int)Game.BonusType.DOUBLE_MASTER_POINTS;
        }

        return prizeIndex;
    }

    /// <summary>
    /// The rank is one more than the number of Bank rows with strictly more rankPoints. With 3
    /// players above, success gets 4, and tied players share a rank.
    /// </summary>
    public static void GetMyRank(System.Action<int> success, System.Action<Exception> error, int currentRankPoints = 0)
    {
        // Only proceed if we're using the server
        if (ParseUser.CurrentUser == null)
        {
            Logger.Log("Can't get the players rank because they are not logged in");
            return;
        }

        ParseQuery<ParseObject> query = ParseObject.GetQuery("Bank");

        query.WhereGreaterThan("rankPoints", currentRankPoints).CountAsync().ContinueWith(t =>
        {
            // Handle the possible exceptions
            if (t.Exception != null)
            {
                Logger.Exception(t.Exception);
                if(error != null) {
                    FacebookDB.CallOnMainThread(() => error(t.Exception));
                }
                return;
            }
           
            if(success != null) {
                FacebookDB.CallOnMainThread(() => success(t.Result + 1));
            }
        });
    }

    /// <summary>
    /// Always sends priceTier, coins and the game version. Receipt, location and currency symbol
    /// are added only when not empty, and local price only when positive, so refund, failure and
    /// cancel calls send no receipt or price.
    /// </summary>
    private static void DoPurchaseAction(string endpoint, System.Action<JSONObject> callback, int priceTier, int coins, string purchaseLocation, string receipt = "", double localPrice = 0, string currencySymbol = "") {
        Dictionary<string, object> dictionary = new Dictionary<string, object>();
        dictionary.Add("priceTier", priceTier);
        dictionary.Add("coins", coins);
        dictionary.Add("gameVersion", Singleton<WordLab>.Instance.VersionNumber);
        if(!string.IsNullOrEmpty(receipt)) {
            dictionary.Add("receipt", receipt);
        }
        if(!string.IsNullOrEmpty(purchaseLocation)) {
            dictionary.Add("purchaseLocation", purchaseLocation);
        }
        if(localPrice > 0) {
            dictionary.Add("localPrice", localPrice);
        }
        if(!string.IsNullOrEmpty(currencySymbol)) {
            dictionary.Add("currencySymbol", currencySymbol);
        }

        
        
        // The cloud function returns a JSON string, which is parsed on the main thread just before
        // callback runs.
        ParseCloud.CallFunctionAsync<string>(endpoint, dictionary)
        .ContinueWith(t =>
        {
            if(t.Exception != null)
            {
                Logger.Exception(t.Exception);
            }

            // A faulted or cancelled call shows a server error notice on the main thread instead
            // of calling back.
            if(!t.IsFaulted && !t.IsCanceled)
            {
                if(callback != null) {
                    FacebookDB.CallOnMainThread(() =>
                    {
                        callback(JSONObject.Parse(t.Result));
                    });
                }
            } else {
               FacebookDB.CallOnMainThread(() =>
                {
                    Singleton<PersistentUI>.Instance.ShowNotice("Error", "There was an issue with the server, please contact the developers for assistance", "Ok", null);
                });
            }
        });
    }

    /// <summary>
    /// Refund, failure and cancel only report to the server; their callbacks ignore the reply.
    /// </summary>
    public static void PurchaseRefund(int priceTier, int coins, string purchaseLocation) {
        DoPurchaseAction("refundPurchase", (json) => {}, priceTier, coins, purchaseLocation);
    }

    public static void PurchaseFailed(int priceTier, int coins, string purchaseLocation) {
        DoPurchaseAction("failedPurchase", (json) => {}, priceTier, coins, purchaseLocation);
    }

    public static void PurchaseCancelled(int priceTier, int coins, string purchaseLocation) {
        DoPurchaseAction("cancelPurchase", (json) => { }, priceTier, coins, purchaseLocation);
    }

	public static void PurchaseComplete(int priceTier, int coins, string receipt, string purchaseLocation, double localPrice, string currencySymbol) {
        DoPurchaseAction("completePurchase", (json) => {
            // The server's coin total, read from the coins key, replaces the local value; then any
            // coin display in the scene is refreshed.
            Singleton<Player>.Instance.Coins = (int)json["coins"].Number;
            UpdatePlayerCoinsDisplay display = GameObject.FindObjectOfType<UpdatePlayerCoinsDisplay>();
            if(display != null) {
                display.SetupUserCoins();
            }
        }, priceTier, coins, purchaseLocation, receipt, localPrice, currencySymbol);
    }
}
