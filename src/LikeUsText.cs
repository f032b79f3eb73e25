using UnityEngine;

/// <summary>
/// Switches the label between "News" and "Like Us" when Player reports a like change; the event
/// argument must be a boxed bool.
/// </summary>
public class LikeUsText : MonoBehaviour {

	public UILabel label;
	
	void SetupLikeUsText( object likeStatus ) {
		label.text = ((bool)likeStatus) ? "News" : "Like Us";
	}

	void Start () {
		Player.Instance.fanPageLikeChanged += SetupLikeUsText;
	}
}
