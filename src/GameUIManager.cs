/*
 * Carries a round's results in ResultsObject and switches the game scene's UI panels as Game
 * changes state. GameUIManager listens to Game's stateChanged and complete events and to the
 * powerup and results panels. It forwards timer ticks to the countdown display or the time bar,
 * and starts the round when powerups are confirmed. After an online round without a friend, it
 * waits for the prize pick, shows the prize message for 3 seconds, then opens the results screen;
 * otherwise it opens the results screen at once. When the results panel finishes, Game moves to
 * End.
 */
using UnityEngine;
using System.Collections;
using System;

public class ResultsObject
{
    public int Score;
    public int Coins;
	public int Exp;
    public int RankPoints;
    public int VersusMaxScore;
    public int PowerUpCosts;
    public ResultsWinner Winner;
    public PulledFacebookFriend Friend;
    public string [] FriendsWords;

    public ResultsObject(int score, int coins, int powerUpCosts, int xp, int rankPoints, PulledFacebookFriend friend, ResultsWinner victory, int maxScore, string [] friendsWords)
    {
        Score = score;
        Coins = coins;
		Exp = xp;
        RankPoints = rankPoints;
        Friend = friend;
        Winner = victory;
        VersusMaxScore = maxScore;
        FriendsWords = friendsWords;
        PowerUpCosts = powerUpCosts;
    }

    /// <summary>
    /// Produces JSON-like text with every value quoted as a string. RankPoints, PowerUpCosts and
    /// Friend are left out, and the opponent's words are comma-joined, so {"a","b"} becomes "a,b".
    /// </summary>
    public override string ToString()
    {
        string words = String.Empty;
        if (FriendsWords != null)
        {
            for (int i = 0; i < FriendsWords.Length; i++)
            {
                // True only for the last word, which gets no trailing comma.
                if (i >= FriendsWords.Length - 1)
                {
                    words += FriendsWords[i];
                    continue;
                }
                words = words + FriendsWords[i] + ",";
            }
        }
        return "{\"Score\": \"" + Score + "\", \"Coin\": \"" +
            Coins + "\", \"Exp\": \"" + Exp +
            "\", \"Versus Max Score\": \"" + VersusMaxScore + "\", \"Winner\": \"" + Winner +
            "\", \"FriendsWords\": \"" + words +
            "\" }";
    }
}
public class GameUIManager : SceneSingleton<GameUIManager>
{
    public GameUI gameUI;
    public PowerUPUI powerupUI;
    public PrizeUI prizeUI;
    public ResultsUI resultsUI;
    public CountdownObject Countdown;
    public GameObject ConfirmButton;
    public GameObject dailyWord;
    private Prize previousPrize;
    private ResultsObject resultsObj;

    protected override void Awake()
    {
        base.Awake();
        SceneSingleton<GameUIManager>.Instance = this;
    }

	// Use this for initialization
	void Start () {
        Game.Instance.stateChanged += UpdateUI;
        Game.Instance.complete += InitializeResultsScreen;
        powerupUI.PowerUpsConfirmed += FinalizePowerups;
        resultsUI.FinishedRacking += ResultsUIOnFinishedRacking;
	}

    private void UpdateUI(Game.State previousState, Game.State currentState)
    {
        switch (currentState)
        {
            case Game.State.None:
                break;
            case Game.State.PickingPowerups:
                gameUI.gameObject.SetActive(false);
			    prizeUI.gameObject.SetActive(false);
				resultsUI.gameObject.SetActive(false);
                // Subscribed on PickingPowerups, which Game enters once per scene load in Start.
                Game.Instance.Timer.oneSecondPassed += UpdateTimer;
                ConfirmButton.SetActive(true);
                dailyWord.SetActive(true);
                gameUI.SetupTime(Game.Instance.RoundLength);
                break;
            case Game.State.Countdown:
                gameUI.gameObject.SetActive(true);
				prizeUI.gameObject.SetActive(false);
				resultsUI.gameObject.SetActive(false);
                Countdown.gameObject.SetActive(true);
                ConfirmButton.SetActive(false);
                dailyWord.SetActive(false);
                break;
            case Game.State.Playing:
                Countdown.gameObject.SetActive(false);
                break;
            case Game.State.PickingPrize:
                gameUI.gameObject.SetActive(false);
                prizeUI.gameObject.SetActive(true);
                powerupUI.gameObject.SetActive(false);
                resultsUI.gameObject.SetActive(false);
                break;
            case Game.State.CountingScores:
                break;
            case Game.State.End:

                break;
            case Game.State.ServerFailure:
                break;
        }
    }

    /// <summary>
    /// Offline rounds and friend rounds, which are already in CountingScores, switch to results at
    /// once. Others wait for the prize pick, which needs Game.PrizePicker to be set before complete
    /// fires.
    /// </summary>
    public void InitializeResultsScreen(ResultsObject obj, bool offline)
    {
        resultsObj = obj;

        if (!offline && Game.Instance.state != Game.State.CountingScores)
        {
            Game.Instance.PrizePicker.pickedPrize += PickedPrize;
        }
        else
        {
            SwitchToScore();
        }
    }

    public void PickedPrize(Prize prize)
    {
        prizeUI.UpdatePrizeText(Prize.Message(prize.type));
            previousPrize = prize;
            StartCoroutine(DelaySwitchToScore(3f));
    }

    /// <summary>
    /// The sender is Game's Timer, cast back to read TimeLeft.
    /// </summary>
    public void UpdateTimer(TimeManagement sender, float timeLeft)
    {
        if (Game.Instance.state == Game.State.Countdown)
        {
            Countdown.UpdateCountdownTimer(sender as Timer);
            GameAudioManager.Instance.CountdownGame(3);
		} else if (Game.Instance.state == Game.State.Playing)
		{
            gameUI.UpdateTime(sender as Timer);

            // From 5 seconds left, every tick asks for the countdown sound; GameAudioManager
            // ignores calls while one is running.
            if ((sender as Timer).TimeLeft <= 5)
            {
                GameAudioManager.Instance.CountdownGame(4);
            }
		}
    }

    public void FinalizePowerups()
    {
        Game.Instance.BeginGame();
    }

    private void SwitchToScore()
    {
        gameUI.gameObject.SetActive(false);
        powerupUI.gameObject.SetActive(false);
        prizeUI.gameObject.SetActive(false);
        resultsUI.gameObject.SetActive(true);

        if (resultsObj != null)
        {
            resultsUI.UpdateWordsUsed(resultsObj);
        }
        else
        {
            // Reaching the results screen without results is treated as an error.
            throw new Exception("The results object must not be null for the results screen.");
        }

        
    }

    private IEnumerator DelaySwitchToScore(float delay)
    {
        yield return new WaitForSeconds(delay);

        SwitchToScore();
    }

    private void ResultsUIOnFinishedRacking()
    {
        Game.Instance.ChangeState(Game.State.End);
    }
}
