/*
 * Base for a tappable power-up button that costs coins. Start greys the button out, reads its cost
 * from the Parse config under its Name, and subscribes to game state changes and to any power-up
 * being used. The button turns on when play starts if the player can pay. A tap goes through
 * PowerupManager, which calls Execute. The base Execute spends the coins, plays a sound and raises
 * the static powerupUsed event, so every power-up rechecks whether it is still affordable.
 */
using UnityEngine;
using Parse;

public class Powerup : MonoBehaviour {
	public delegate void PowerupEvent(Powerup powerup);
	public static event PowerupEvent powerupUsed;
	public int coinCost;
	public UILabel costLabel;

	public string Name {
		get; protected set;
	}

	public bool EnoughCoins {
		// When there is no successful connection, every power-up counts as affordable.
		get {	return !Game.Instance.SuccessfulConnection || Player.Instance.Coins >= coinCost; }
	}

	void Start () {
		Disable();
		coinCost = ParseConfig.CurrentConfig.Get<int>(Name);
		costLabel.text = coinCost.ToString();
		Game.Instance.stateChanged += Instance_stateChanged;
		powerupUsed += Powerup_powerupUsed;
	}

	void Powerup_powerupUsed (Powerup powerup)
	{
		CheckDisable();
	}

	void Instance_stateChanged (Game.State previousState, Game.State currentState)
	{
		if (currentState == Game.State.Playing && EnoughCoins) {
			Enable();
		}
	}

	/// <summary>
	/// Used by the on_click for the UI ...
	/// </summary>
	public void TapButton() {
		if (!EnoughCoins || !PowerupManager.Instance.CanUsePowerup) {
			CheckDisable();
			return;
		}
		PowerupManager.Instance.ExecutePowerup(this);
		CheckDisable();
	}

	public virtual bool Execute() {
		Player.Instance.SpendCoins(coinCost);
		GameAudioManager.Instance.PlayButtonPopSound();
		if (powerupUsed != null) {
			powerupUsed(this);
		}
		return true;
	}

	protected void Enable() {
		GetComponent<UISprite>().color = new Color(1, 1, 1, 1);
		GetComponent<BoxCollider>().enabled = true;
	}

	protected void Disable() {
		GetComponent<UISprite>().color = new Color(0.5f, 0.5f, 0.5f, 0.5f);
		GetComponent<BoxCollider>().enabled = false;
	}

	void CheckDisable() {
		if (!EnoughCoins && GetComponent<UISprite>()) {
			Disable();
		}
	}

	void OnDestroy() {
		Game.Instance.stateChanged -= Instance_stateChanged;
		powerupUsed -= Powerup_powerupUsed;
	}
}
