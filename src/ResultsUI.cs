/*
 * Fills the end-of-round results panel for the current round type, counts up the score and coin
 * values, and runs the Facebook share flow. UpdateWordsUsed stores the results and picks a mode
 * method. That method switches panels, lists the round's words in grids and starts counting
 * coroutines. Each counting coroutine ends in RackingFinishedCheck, which raises FinishedRacking
 * once; in Versus mode this leads to the victory screen or back to the main menu button. Sharing
 * goes from ShareToFacebook's prompt to ShareWithFacebookConfirmed, which fetches share data from
 * the server; Share then opens the Facebook dialog and ShareSucceeded reports the post back to the
 * server.
 */
using Boomlagoon.JSON;
using Prime31;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ResultsUI : MonoBehaviour
{
    public delegate void RackingFinished();

    /// <summary>
    /// Raised by RackingFinishedCheck at most once per component, after the counting coroutines
    /// have ended; VersusMode attaches a handler that removes itself after one call.
    /// </summary>
    public event RackingFinished FinishedRacking;

    private const string REMATCH_TEXT = "Rematch";
    private const string REPLAY_TEXT = "Replay";

    #region INSPECTOR_LISTS

    public GameObject WordsContainer;
    public GameObject PlayerWordsContainer;
    public GameObject OpponentsWordsContainer;
    public GameObject CoinsEarned;
    public GameObject Score;
    public GameObject Rank;
    public GameObject Exp;
    public GameObject playerScoreEarned;
    public GameObject opponentScoreEarned;
    public VictoryUI victoryUI;

    public Transform WordsUsedPrefab;
    public Transform WordsUsedPrefabMultiplayer;
    public UIGrid Grid;
    public UIGrid PlayerGrid;
    public UIGrid OpponentGrid;

    #endregion

    #region INSPECTOR_LABELS

    public UILabel ScoreLabel;
    public UILabel CoinsEarnedValueLabel;
    public UILabel RankLabel;
    public UILabel ReplayButtonLabel;
    public UILabel PlayerScoreLabel;
    public UILabel OpponentScoreLabel;
    public UILabel PowerUpCostsLabel;

    #endregion

    #region INSPECTOR_SLIDER

    public UISlider ExpSlider;
    public UISlider PlayerScoreSlider;
    public UISlider OpponentScoreSlider;

    #endregion

    public UIButton ReplayButton;
    public UIButton MainMenuButton;

    /// <summary>
    /// Number of RackUp coroutines still running. Each RackUp adds one when it starts and removes
    /// one before calling RackingFinishedCheck; RackUpVersusScore does not change it.
    /// </summary>
    private int rackingAmounts = 0;
    /// <summary>
    /// Latch that stops FinishedRacking from being raised more than once; nothing in this class
    /// sets it back to false.
    /// </summary>
    private bool rackingEndCalled = false;

    /// <summary>
    /// Results passed to UpdateWordsUsed, kept for OnVersusFinishedRacking and the Versus share
    /// prompt.
    /// </summary>
    private ResultsObject currentResultsObject;

    public enum ShareType
    {
        Versus,
        Master,
        Basic,
        Score,
        Collection
    }

    /// <summary>
    /// Share payload returned by the server in ShareWithFacebookConfirmed and read by Share.
    /// </summary>
    private JSONObject shareObject;
    /// <summary>
    /// Share kind used to build the server endpoints; it holds Versus, the enum's first member,
    /// until ShareToFacebook sets it.
    /// </summary>
    private ShareType currentShareType;

    /// <summary>
    /// Assign events
    /// </summary>
    private void Awake()
    {
        // The static Facebook dialog events are routed to this instance, so dialog results reach
        // ShareFailed and the matching ShareSucceeded overload.
        FacebookManager.shareDialogFailedEvent += ShareFailed;
        FacebookManager.shareDialogSucceededEvent += ShareSucceeded;
    }

    /// <summary>
    /// Updates the words with the current round type
    /// </summary>
    public void UpdateWordsUsed(ResultsObject obj)
    {
        // Stored before the mode method runs, because VersusMode's finish handler reads it later.
        currentResultsObject = obj;
        // Cooperative and Tournament rounds only store the results; no panel is changed.
        switch (SceneSingleton<Game>.Instance.TypeOfRound)
        {
            case Game.RoundType.Basic:
                BasicMode(obj);
                break;
            case Game.RoundType.Cooperative:
                break;
            case Game.RoundType.Master:
                MasterMode(obj);
                break;
            case Game.RoundType.Tournament:
                break;
            case Game.RoundType.Versus:
                VersusMode(obj);
                break;
        }
    }

    /// <summary>
    /// Button to pres when you want to replay the game
    /// </summary>
    public void HitReplayButton()
    {
        // A friend match can be replayed once. The first press sets replayedMatch and reloads this
        // scene for a new round; a later press with the same friend returns to Title. Without a
        // friend, every press reloads this scene.
        if (Game.Friend != null && Game.Friend.replayedMatch == false)
        {
            Game.Friend.replayedMatch = true;
            Game.PrepareNextRound(SceneSingleton<Game>.Instance.TypeOfRound, Game.Friend);

            Application.LoadLevel(Application.loadedLevel);
        } 
        else if(Game.Friend == null)
        {
            Game.PrepareNextRound(SceneSingleton<Game>.Instance.TypeOfRound, Game.Friend);
            Application.LoadLevel(Application.loadedLevel);
        }
        else
        {
            Application.LoadLevel("Title");
        }
    }

    /// <summary>
    /// Button to pres when you want to hit the main menu button
    /// </summary>
    public void HitMainMenuButton()
    {
        Application.LoadLevel("Title");
    }

    /// <summary>
    /// Shows the single-player layout: replay and main menu buttons, coins and the word list, with
    /// rank, experience, the versus bars and the victory screen hidden. Score counts up from zero
    /// over 1.5 seconds and coins over 1.0 second.
    /// </summary>
    private void BasicMode(ResultsObject obj)
    {
        WordsContainer.SetActive(true);
        ReplayButton.gameObject.SetActive(true);
        MainMenuButton.gameObject.SetActive(true);
        CoinsEarned.SetActive(true);
        Rank.SetActive(false);
        Exp.SetActive(false);
        playerScoreEarned.SetActive(false);
        opponentScoreEarned.SetActive(false);
        victoryUI.gameObject.SetActive(false);

        ReplayButtonLabel.text = REPLAY_TEXT;
        PlayerWordsContainer.SetActive(false);
        OpponentsWordsContainer.SetActive(false);

        StartCoroutine(RackUp(ScoreLabel, "", obj.Score, 1.5f));
        StartCoroutine(RackUp(CoinsEarnedValueLabel, "", obj.Coins, 1.0f));
        PowerUpCostsLabel.text = obj.PowerUpCosts.ToString();

        // Old word entries are cleared before the round's correct words are added to Grid.
        RemovePreviousWords();
        for (int i = 0; i < SceneSingleton<WordProcessor>.Instance.CorrectWords.Count; i++)
        {
            Transform trans = Instantiate(WordsUsedPrefab) as Transform;
            trans.parent = Grid.transform;
            // Only the text before the first underscore of each entry is shown. An entry with no
            // underscore is shown whole, because Split then returns it unchanged.
            trans.GetComponent<WordsUsedObject>().SetText(SceneSingleton<WordProcessor>.Instance.CorrectWords[i].Split('_')[0]);
        }

        Grid.Reposition();
    }

    /// <summary>
    /// Same layout as BasicMode, plus a rank line when master points were earned; word entries are
    /// shown whole, without splitting on underscores.
    /// </summary>
    private void MasterMode(ResultsObject obj)
    {
        WordsContainer.SetActive(true);
        ReplayButton.gameObject.SetActive(true);
        MainMenuButton.gameObject.SetActive(true);
        playerScoreEarned.SetActive(false);
        opponentScoreEarned.SetActive(false);
        CoinsEarned.SetActive(true);
        victoryUI.gameObject.SetActive(false);

        // Rank is only switched on here; with zero or fewer points it keeps whatever active state
        // it already had.
        if (obj.RankPoints > 0)
        {
            Rank.SetActive(true);
            RankLabel.text = "You've earned " + obj.RankPoints + " master points!";
        }

        Exp.SetActive(false);
        PlayerWordsContainer.SetActive(false);
        OpponentsWordsContainer.SetActive(false);

        ReplayButtonLabel.text = REPLAY_TEXT;
        StartCoroutine(RackUp(ScoreLabel, "", obj.Score, 1.5f));

        StartCoroutine(RackUp(CoinsEarnedValueLabel, "", obj.Coins, 1.0f));
        PowerUpCostsLabel.text = obj.PowerUpCosts.ToString();

        RemovePreviousWords();
        for (int i = 0; i < SceneSingleton<WordProcessor>.Instance.CorrectWords.Count; i++)
        {
            Transform trans = Instantiate(WordsUsedPrefab) as Transform;
            trans.parent = Grid.transform;
            trans.GetComponent<WordsUsedObject>().SetText(SceneSingleton<WordProcessor>.Instance.CorrectWords[i]);
        }

        Grid.Reposition();
    }

    /// <summary>
    /// Shows the two-player layout: both score bars and both word lists, with the replay and main
    /// menu buttons hidden until racking ends. The opponent's bar is set at once, while the
    /// player's bar grows from the previous total to that total plus this round's score.
    /// </summary>
    private void VersusMode(ResultsObject obj)
    {
        WordsContainer.SetActive(false);
        ReplayButton.gameObject.SetActive(false);
        MainMenuButton.gameObject.SetActive(false);
        CoinsEarned.SetActive(false);
        Rank.SetActive(false);
        Exp.SetActive(false);
        playerScoreEarned.SetActive(true);
        opponentScoreEarned.SetActive(true);
        Score.SetActive(false);
        victoryUI.gameObject.SetActive(false);

        ReplayButton.gameObject.SetActive(false);
        PlayerWordsContainer.SetActive(true);
        OpponentsWordsContainer.SetActive(true);

        // Subscribed before racking starts so the end of RackUpVersusScore reaches this handler; it
        // removes itself on the first call.
        FinishedRacking += OnVersusFinishedRacking;

        // The opponent label shows the score, a backslash, then the points needed; with 30 of 100
        // the slider is set to 0.3.
        OpponentScoreLabel.text = obj.Friend.score + @"\" + SceneSingleton<Game>.Instance.VSMaximumPoints;
        OpponentScoreSlider.value = (float) obj.Friend.score / SceneSingleton<Game>.Instance.VSMaximumPoints;

        PowerUpCostsLabel.text = obj.PowerUpCosts.ToString();

        // Example: a previous total of 40 and a round score of 30 move the bar from 40 to 70 over
        // 1.2 seconds.
        StartCoroutine(RackUpVersusScore(PlayerScoreSlider, PlayerScoreLabel, obj.Friend.playersScore,
            obj.Friend.playersScore + obj.Score, SceneSingleton<Game>.Instance.VSMaximumPoints, 1.2f));

        // Both grids are emptied before the player's correct words and the friend's words are
        // added.
        RemoveMultiplayerPreviousWords();
        for (int i = 0; i < SceneSingleton<WordProcessor>.Instance.CorrectWords.Count; i++)
        {
            Transform trans = Instantiate(WordsUsedPrefabMultiplayer) as Transform;
            trans.parent = PlayerGrid.transform;
            trans.GetComponent<WordsUsedObject>().SetText(SceneSingleton<WordProcessor>.Instance.CorrectWords[i]);
        }

        for (int i = 0; i < obj.FriendsWords.Length; i++)
        {
            Transform trans = Instantiate(WordsUsedPrefabMultiplayer) as Transform;
            trans.parent = OpponentGrid.transform;
            trans.GetComponent<WordsUsedObject>().SetText(obj.FriendsWords[i]);
        }

        PlayerGrid.Reposition();
        OpponentGrid.Reposition();
    }

    /// <summary>
    /// Runs once, when racking ends after VersusMode.
    /// </summary>
    void OnVersusFinishedRacking()
    {
        FinishedRacking -= OnVersusFinishedRacking;
        // The victory screen is shown once the match is decided, and this panel is hidden.
        if (currentResultsObject.Winner != ResultsWinner.None)
        {
            victoryUI.gameObject.SetActive(true);
            // Passes the player's new total and the winner enum's name. ShareWithFacebookConfirmed
            // is handed over as a callback, so it uses whatever currentShareType holds at that
            // moment.
            victoryUI.SetScore(currentResultsObject.Friend.playersScore + currentResultsObject.Score, currentResultsObject.Winner.ToString(), ShareWithFacebookConfirmed);
            gameObject.SetActive(false);
        }
        else
        {
            // With no winner yet, only the main menu button comes back; replay stays hidden.
            MainMenuButton.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Counts a label from zero to amount over about duration seconds of real time. Each frame,
    /// progress gains deltaTime divided by timeScale, which cancels the game's time scaling. With
    /// duration 1.5 and amount 300, progress is 0.5 after 0.75 seconds and the label shows 150.
    /// </summary>
    private IEnumerator RackUp(UILabel label, string beginningText, int amount, float duration)
    {
        rackingAmounts++;

        float rate = 1 / duration;

        int currentScore = 0;
        float difference = 0.0f;

        while (difference < 1.0f)
        {
            difference += Time.deltaTime * (rate / Time.timeScale);

            // Truncating to int keeps the shown value at or below the exact fraction until the
            // last frame.
            currentScore = (int)(difference * amount);

            label.text = beginningText + currentScore;
            yield return null;
        }

        rackingAmounts--;
        // The last frame can push progress past 1, so the exact amount is written after the loop
        // ends.
        label.text = beginningText + amount;

        // The counter is lowered before this check so that the last coroutine to finish sees zero.
        RackingFinishedCheck();
    }

    /// <summary>
    /// Same timing as the overload above, but counts from one value to another: from 100 to 250,
    /// the label shows 175 halfway through. The label ends on the exact to value.
    /// </summary>
    private IEnumerator RackUp(UILabel label, string beginningText, int from, int to, float duration)
    {
        rackingAmounts++;

        float rate = 1 / duration;

        int currentScore = from;
        float difference = 0.0f;

        int magnitude = to - from;

        while (difference < 1.0f)
        {
            difference += Time.deltaTime * (rate / Time.timeScale);

            currentScore = from + (int)(difference * magnitude);

            label.text = beginningText + currentScore;
            yield return null;
        }

        rackingAmounts--;
        label.text = beginningText + to;

        RackingFinishedCheck();
    }


    /// <summary>
    /// Fills a slider with from and to taken as fractions of max, over about duration seconds of
    /// real time. When to exceeds max, the bar fills toward the top, wraps to empty and fills again
    /// with the excess.
    /// </summary>
    private IEnumerator RackUp(UISlider slider, int from, int to, int max, float duration, bool isExp = false)
    {
        rackingAmounts++;

        float rate = 1 / duration;

        float currentScore = from;
        float difference = 0.0f;

        int magnitude = to - from;

        // Amount above max that is carried into a second pass; zero or negative means no wrap.
        int leftOvers = to - max;

        while (difference < 1.0f)
        {
            difference += Time.deltaTime * (rate / Time.timeScale);

            currentScore = (from + difference * magnitude) / max;
            slider.value = currentScore;

            // Wrap example: from 80 to 130 with max 100 leaves 30 over. The bar reaches 0.9 at
            // progress 0.2, then progress restarts and the bar runs from 0 to 0.3 over a full
            // duration.
            if (leftOvers > 0 && currentScore >= 0.9f)
            {
                leftOvers = 0;
                currentScore = 0;
                difference = 0.0f;
                from = 0;
                magnitude = to - max;
            }
            yield return null;
        }

        rackingAmounts--;
        // Writes the fraction from the final frame, which can be slightly above the target because
        // progress can pass 1.
        slider.value = currentScore;

        // When this is experience and the bar reached or passed max, a collection-earned share
        // prompt is shown.
        if (isExp && to >= max)
            ShareToFacebook(ShareType.Collection);

        RackingFinishedCheck();
    }

    /// <summary>
    /// Moves a slider and a backslash-separated label from one score to another at a constant rate
    /// in scaled game time. The speed is (to - from) / duration points per second, so 40 to 70 over
    /// 1.2 seconds moves 25 points a second. Values are clamped between 0 and to, and the loop
    /// stops once to is reached; if to is not above from, the loop is skipped. It leaves
    /// rackingAmounts unchanged, so its final check raises FinishedRacking whenever no RackUp is
    /// running.
    /// </summary>
    private IEnumerator RackUpVersusScore(UISlider slider, UILabel label, int from, int to, int max, float duration)
    {
        var difference = (to - from) / duration;
        var currentScore = (float) from;

        while (currentScore < to)
        {
            currentScore = Mathf.Clamp(currentScore + Time.deltaTime * difference, 0, to);
            slider.value = currentScore / max;
            // The label shows whole points while the slider keeps the fractional value.
            label.text = (int)currentScore + @"\" + max;
            yield return null;
        }

        RackingFinishedCheck();
    }

    /// <summary>
    /// Raises FinishedRacking only when no RackUp coroutine is running and the event has not been
    /// raised before.
    /// </summary>
    private void RackingFinishedCheck()
    {
        if (rackingEndCalled == false && rackingAmounts == 0)
        {
            rackingEndCalled = true;
            if(FinishedRacking != null)
                FinishedRacking();
        }
    }

    /// <summary>
    /// Shares to facebook
    /// </summary>
    public void ShareToFacebook(ShareType shareType)
    {
        // Stored first, because the confirm callback and the later server calls read it.
        currentShareType = shareType;
        // Only Collection and Versus show a prompt; other types only record the share type. Each
        // prompt passes ShareWithFacebookConfirmed as one callback and null as the other.
        switch (shareType)
        {
            case ShareType.Collection:
                Singleton<PersistentUI>.Instance.ShowEmphasizedConfirm("Collection Earned", "Recieved " + Player.Instance.CurrentCollection.Name + " item.",
                    string.Empty, "Post", "Close", ShareWithFacebookConfirmed, null);
                break;
            case ShareType.Versus:
                // The prompt names the opponent by their stored Facebook id.
                Singleton<PersistentUI>.Instance.ShowEmphasizedConfirm("Winner, winner, chicken dinner", String.Format("Post to your friends on facebook that you beat {0}",
                    currentResultsObject.Friend.account.FacebookId), "Facebook", "Share", "Close", ShareWithFacebookConfirmed, null);
                break;
        }
    }

    /// <summary>
    /// Asks the server for share content. The endpoint is built from "share", "Get" plus the share
    /// type name (for example GetVersus), the current collection id and the operating system text.
    /// Because the collection id is read for every share type, CurrentCollection must be set. On
    /// success the reply is stored and Share opens the dialog; a failure is only logged.
    /// </summary>
    public void ShareWithFacebookConfirmed()
    {
        BMSAPI.Instance.Fire(BMSAPI.Endpoint("share", "Get"+currentShareType.ToString(), Player.Instance.CurrentCollection.Id.ToString(), SystemInfo.operatingSystem), null,
            new BMSAPI.SuccessfulResponse(delegate(JSONObject json)
            {
                shareObject = json;
                Share();
            }),
            new BMSAPI.FailedResponse(delegate(JSONObject error)
            {
                Logger.Log("Error on share send: " + error.ToString());
            })
        );
    }

    /// <summary>
    /// Opens the Facebook share dialog with the url, name, caption, description and image_url
    /// fields of the server reply. Versus, Collection and Score use the same fields; Master and
    /// Basic open nothing.
    /// </summary>
    private void Share()
    {
        switch (currentShareType)
        {
            case ShareType.Versus:
                FacebookDB.Instance.ShareToFacebookDialog(shareObject["url"].Str, shareObject["name"].Str, shareObject["caption"].Str, shareObject["description"].Str, ShareSucceeded, shareObject["image_url"].Str);
                break;
            case ShareType.Collection:
                FacebookDB.Instance.ShareToFacebookDialog(shareObject["url"].Str, shareObject["name"].Str, shareObject["caption"].Str, shareObject["description"].Str, ShareSucceeded, shareObject["image_url"].Str);
                break;
            case ShareType.Score:
                FacebookDB.Instance.ShareToFacebookDialog(shareObject["url"].Str, shareObject["name"].Str, shareObject["caption"].Str, shareObject["description"].Str, ShareSucceeded, shareObject["image_url"].Str);
                break;
        }
    }

    /// <summary>
    /// Logs the failed dialog's error text and message; nothing is retried.
    /// </summary>
    private void ShareFailed(P31Error error)
    {
        Debug.Log(error.ToString());
        Debug.Log(error.message);
    }

    /// <summary>
    /// Called when the facebook share was successful
    /// </summary>
    private void ShareSucceeded(string url)
    {
        // Reports a finished share to the server under "share" and the share type name, with the
        // posted url. The id part is the collection id for Collection shares and empty otherwise.
        // The server's reply is ignored and errors are only logged.
        string id = string.Empty;

        if (currentShareType == ShareType.Collection)
            id = Player.Instance.CurrentCollection.Id.ToString();

        BMSAPI.Instance.Fire(BMSAPI.Endpoint("share", currentShareType.ToString(), id, url), null,
            new BMSAPI.SuccessfulResponse(delegate(JSONObject json)
            {
            }),
            new BMSAPI.FailedResponse(delegate(JSONObject error)
            {
                Logger.Log("Error on share send: " + error.ToString());
            })
        );
    }

    private void ShareSucceeded(Dictionary<string, object> obj)
    {
        // Writes each key and value of the dialog result to the log as "key | value".
        foreach (KeyValuePair<string, object> source in obj)
            Logger.Log(source.Key + " | " + source.Value);
    }

    /// <summary>
    /// Removes previous words used
    /// </summary>
    private void RemovePreviousWords()
    {
        // Walks the children from last to first, destroying each word entry left from an earlier
        // showing.
        for (int i = Grid.transform.childCount - 1; i >= 0; i--)
            Destroy(Grid.transform.GetChild(i).gameObject);
    }

    /// <summary>
    /// Removes previous words used
    /// </summary>
    private void RemoveMultiplayerPreviousWords()
    {
        // Clears both versus word grids the same way.
        for (int i = PlayerGrid.transform.childCount - 1; i >= 0; i--)
            Destroy(PlayerGrid.transform.GetChild(i).gameObject);

        for (int i = OpponentGrid.transform.childCount - 1; i >= 0; i--)
            Destroy(OpponentGrid.transform.GetChild(i).gameObject);
    }
}
