/*
 * Sets text on a label, falling back to this GameObject's UILabel, which RequireComponent ensures
 * exists, when none was assigned.
 */
using UnityEngine;

[RequireComponent(typeof(UILabel))]
public class WordsUsedObject : MonoBehaviour
{
	#region Members
	
	public UILabel WordsLabel;
	
	#endregion
	
	#region Methods
	
	private void Awake() {
		if (WordsLabel == null) {
			WordsLabel = gameObject.GetComponent<UILabel>();
		}
	}
	
	#endregion
	
	#region Public Functions
	
	public void SetText(string text) {
		WordsLabel.text = text;
	}
	
	#endregion
}
