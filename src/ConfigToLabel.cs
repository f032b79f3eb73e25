/*
 * Once the remote config is loaded, sets the attached UILabel to the config value under keyName,
 * parsed as an int, formatted, and wrapped in an optional prefix and suffix.
 */
using UnityEngine;

public class ConfigToLabel : MonoBehaviour {
    public string keyName = string.Empty;
    public string prefix = string.Empty;
    public string suffix = string.Empty;
    public string format = string.Empty;

	void Start () {
        GameConfig.ExecuteOnConfig(delegate(Parse.ParseConfig config) {
            // Example: prefix "Win", format "{0}", value 20 and suffix "coins" give "Win 20 coins
            // " with a trailing space; an empty format leaves the middle empty.
            GetComponent<UILabel>().text = (!string.IsNullOrEmpty(prefix) ? prefix + " " : string.Empty) + string.Format(format, int.Parse(config.Get<object>(keyName).ToString())) + " " + (!string.IsNullOrEmpty(suffix) ? suffix + " " : string.Empty);
        });
	}
}
