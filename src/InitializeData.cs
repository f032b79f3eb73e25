/*
 * Loads the Parse config at startup, falls back to the cached current config if the fetch fails or
 * is cancelled, and then tells listeners once it is ready.
 */
using UnityEngine;
using Parse;

public class InitializeData : MonoBehaviour {
    public delegate void DataInitializedEvent(ParseConfig config);
    public static event DataInitializedEvent dataInitialized;
    public static bool Initialized { get; private set; }
    public static ParseConfig Config { get; private set; }

	void Start () {
        ParseAnalytics.TrackAppOpenedAsync();

        ParseConfig.GetAsync().ContinueWith(t =>
        {
            // The continuation only stores the config and sets the flag; the event itself is
            // raised later from Update.
            if (t.IsFaulted || t.IsCanceled) {
                Config = ParseConfig.CurrentConfig;
            } else {
                Config = t.Result;
            }
            Initialized = true;
        });
	}

    /// <summary>
    /// This flag is static, so dataInitialized fires at most once per run, even if another
    /// InitializeData is created.
    /// </summary>
    private static bool finished = false;
    void Update() {
        if(Initialized && !finished) {
            if(dataInitialized != null) {
                dataInitialized(Config);
            }
            finished = true;
        }
    }
}
