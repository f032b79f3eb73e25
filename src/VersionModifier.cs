using UnityEngine;

[RequireComponent(typeof(UILabel))]
public class VersionModifier : MonoBehaviour {

	/// <summary>
	/// Shows the version string on the label required on this object.
	/// </summary>
	void Awake () {
		// get our UILabel component
		GetComponent<UILabel>().text = WordLab.Instance.Version;
	}
}
