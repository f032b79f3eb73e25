/*
 * Shows one friend as a clickable entry with their name and avatar texture, turns it red when the
 * friend is flagged gold, and reports clicks to GoldFriendListController.Instance.
 */
using UnityEngine;

public class GoldFriendButton : MonoBehaviour
{
	#region Private

	#endregion

	#region Published
	public PulledFacebookFriend Me { get; private set; }

	public UITexture	friendImage;
	public UILabel	    friendName;

	public UIButton myButton;

	#endregion

	#region Unity API

	#endregion

    #region Public methods
	/// <summary>
	/// Assigns myButton before anything else, because SetGoldFriendButton writes to it when the
	/// friend is gold.
	/// </summary>
	public void Initialize(PulledFacebookFriend pulledFriend)
	{
		myButton = GetComponent<UIButton>();
		Me = pulledFriend;
		friendName.text = Me.account.Name;

		if(pulledFriend.isGoldFriend)
		{
			SetGoldFriendButton();
		}
	}

	public void InitializeImage(Texture2D image)
	{
		friendImage.mainTexture = image;
	}

	public void SetGoldFriendButton()
	{
		UISprite buttonBackground = GetComponent<UISprite>();
		buttonBackground.color = Color.red;
		myButton.defaultColor = Color.red;
	}
	#endregion

	#region Private methods

	void OnClick()
	{
		GoldFriendListController.Instance.SelectFriend(this);
	}
	#endregion
}
