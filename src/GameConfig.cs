/*
 * Reads the seven booster tier coin counts from the Parse config, and defers work until
 * InitializeData has loaded that config.
 */
using UnityEngine;
using Parse;

/// <summary>
/// This serves as a quick fetch for the Booster tier coin array
/// </summary>
public static class GameConfig {

    public static int TierOneCoins {
        get { return ParseConfig.CurrentConfig.Get<int>("tierOneCoins"); }
    }
    
    public static int TierTwoCoins {
        get { return ParseConfig.CurrentConfig.Get<int>("tierTwoCoins"); }
    }
    
    public static int TierThreeCoins {
        get { return ParseConfig.CurrentConfig.Get<int>("tierThreeCoins"); }
    }

    public static int TierFourCoins {
        get { return ParseConfig.CurrentConfig.Get<int>("tierFourCoins"); }
    }

    public static int TierFiveCoins {
        get { return ParseConfig.CurrentConfig.Get<int>("tierFiveCoins"); }
    }

    public static int TierSixCoins {
        get { return ParseConfig.CurrentConfig.Get<int>("tierSixCoins"); }
    }

    public static int TierSevenCoins {
        get { return ParseConfig.CurrentConfig.Get<int>("tierSevenCoins"); }
    }

    /// <summary>
    /// Builds a new array on each read, ordered tier one to seven, so index 0 is tier one; each
    /// value is read from the current config at that moment.
    /// </summary>
    public static int[] TierCoins
    {
        get
        {
            return new int[] { TierOneCoins, TierTwoCoins, TierThreeCoins, TierFourCoins, TierFiveCoins, TierSixCoins, TierSevenCoins };
        }
    }

    /// <summary>
    /// Runs method at once if the config is already loaded; otherwise queues it on dataInitialized,
    /// which InitializeData raises once from its Update.
    /// </summary>
    public static void ExecuteOnConfig(InitializeData.DataInitializedEvent method) {
        if(InitializeData.Initialized) {
            method(ParseConfig.CurrentConfig);
        } else {
            InitializeData.dataInitialized += method;
        }
    }
}
