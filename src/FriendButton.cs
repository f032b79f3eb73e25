/*
 * Drives one friend entry in the versus list. Initialize copies a pulled friend's name, win/loss
 * record and turn state into the labels. InitializeImage sets the avatar later, once it has been
 * fetched. A click prepares a versus round against that friend and loads the Play scene.
 */
using UnityEngine;

public class FriendButton : MonoBehaviour
{
    public UITexture friendImage;
    public UILabel friendName;
	public UILabel myTurn;
	public UILabel myWinLoss;
    public UIButton myButton;
    public PulledFacebookFriend Me { get; private set; }

    /// <summary>
    /// FriendGrid passes challenged as true only for friends matched to a round, so only those
    /// buttons can be disabled by the turn flag.
    /// </summary>
    public void Initialize(PulledFacebookFriend pulledFriend, bool challenged = false) {
        myButton = GetComponent<UIButton>();
        Me = pulledFriend;
        friendName.text = Me.account.Name;
        // The record appears only once at least one game is counted; a 0/0 pairing gets an empty
        // label.
        if (pulledFriend.losses > 0 || pulledFriend.wins > 0) {
            this.myWinLoss.text = "Win/Loss: " + pulledFriend.wins + "/" + pulledFriend.losses;
        } else {
            this.myWinLoss.text = string.Empty;
        }
        // Set the text to if it is the friends turn or if it is the players turn
        if (challenged && pulledFriend.turn) {
            myTurn.text = "Friend's Turn";
            myTurn.color = Color.grey;
            myButton.isEnabled = false;
        } else if( pulledFriend.score > 0 || pulledFriend.playersScore > 0 ) {
			myTurn.text = "It's your turn!";
			myTurn.color = Color.green;
		} else {
			myTurn.text = "Play Now!";
			myTurn.color = Color.green;
		}
    }

    public void InitializeImage(Texture2D image) {
        friendImage.mainTexture = image;
    }

    private void OnClick() {
        Game.PrepareNextRound(Game.RoundType.Versus, Me);

        Application.LoadLevel("Play");
    }
}
