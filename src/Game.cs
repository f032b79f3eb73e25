/*
 * Runs one round of the word game as a state machine. Start adopts the round type staged by
 * PrepareNextRound and enters PickingPowerups. BeginGame then asks the Parse server to open the
 * round; Master rounds first call a coin-charging cloud function. Success or offline play leads to
 * BeginCountdown and then StartRound, which reuse one Timer. EndRound either submits the round to
 * the server or raises complete with offline results. Parse replies come back through task
 * continuations, so their work is queued with CallOnMainThread, and Update runs that queue each
 * frame after ticking the Timer.
 */
using UnityEngine;
using System.Collections;
using Parse;
using System;
using System.Collections.Generic;
using Boomlagoon.JSON;

/// <summary>
/// The main game class, this is placed onto the Game scene in all builds.
/// </summary>
public class Game : SceneSingleton<Game>
{
    /// <summary>
    /// The offline flag is true only from the unconnected branch of EndRound and false from
    /// ServerRoundEndSuccess.
    /// </summary>
    public delegate void GameComplete(ResultsObject resultsObject, bool offline);

    #region Members
    // --- Nested Classes/Structs/Enums/Delegates --- //
    public enum State
    {
        None,
        PickingPowerups,
        Countdown,
        Playing,
        /// <summary>
        /// Entered only when the round was connected and its data was submitted; the spinner stays
        /// up until the server answers.
        /// </summary>
        PickingPrize,
        CountingScores,
        End,
        ServerFailure,
        InTutorial
    }
    public enum RoundType
    {
        Basic,
        Master,
        Tournament,
        Versus,
        Cooperative,
        Tutorial
    }
    // Listed in Prize.Kind's order, since the picked value becomes the prize kind.
    public enum BonusType
    {
        DOUBLE_COINS,
        DOUBLE_MASTER_POINTS,
        TRIPLE_COINS,
        NONE
    }
    #endregion

    #region Events
    // --- Events/Delegates --- //
    public event GameComplete complete;
    public delegate void StateChangeEvent(State previousState, State currentState);
    public event StateChangeEvent stateChanged;
    #endregion
    #region Properties
    //Did the connection with the server succeed?
    public bool SuccessfulConnection { get; private set; }
    private const int ROUND_TIME_LENGTH = 60;
    private const int VERSUS_ROUND_TIME_LENGTH = 30;
    private const int COOPERATIVE_ROUND_TIME_LENGTH = 60;
    private const int TOURNAMENT_ROUND_TIME_LENGTH = 90;
    /// <summary>
    /// Length of the playing phase in seconds, read by StartRound and by GameUI to turn time left
    /// into a bar fraction.
    /// </summary>
    public int RoundLength
    {
        get
        {
            switch (TypeOfRound)
            {
                case RoundType.Basic:
                case RoundType.Master:
                    return ROUND_TIME_LENGTH;
                case RoundType.Versus:
                    return VERSUS_ROUND_TIME_LENGTH;
                case RoundType.Cooperative:
                    return COOPERATIVE_ROUND_TIME_LENGTH;
                case RoundType.Tournament:
                    return TOURNAMENT_ROUND_TIME_LENGTH;
            }

            // Tutorial and any other unlisted type get 60 seconds.
            return ROUND_TIME_LENGTH;
        }
    }

    /// <summary>
    /// Static and set only in versus rounds, either from the friend's positive seed or from a fresh
    /// random value, and then fed to UnityEngine.Random.seed.
    /// </summary>
    public static int Seed { get; private set; }

    /// <summary>
    /// One Timer serves both the countdown and the round; BeginCountdown and StartRound swap its
    /// length and handlers.
    /// </summary>
    public Timer Timer { get; private set; }
    public float StartTime { get; private set; }
    public State state { get; private set; }
    public RoundType TypeOfRound { get; private set; }
    /// <summary>
    /// Static, so it keeps its value through Application.LoadLevel; SwitchGameMode relies on this
    /// to reload the scene as another mode, and Start copies it into TypeOfRound.
    /// </summary>
    public static RoundType NextRoundType {get; private set;}
    public static PulledFacebookFriend Friend { get; private set; }
    public PrizePicker PrizePicker { get; private set; }
    #endregion
    #region Fields
    // --- Private Fields --- //
    public const int COUNTDOWN_TIMER = 5;
    /// <summary>
    /// Coin balance restored by ServerRoundEndFailed, so a failed round gives back what the server
    /// charged.
    /// </summary>
    private int startingCoins;

    //Ranked Master Mode
    public const ushort MASTER_ROUND_COST = 100;
    /// <summary>
    /// Falls back to the Inspector value when Awake finds no "VersusData" asset.
    /// </summary>
    public int VSMaximumPoints = 1000;
    private bool tutorialMode;
    /// <summary>
    /// Prize kind returned when the round starts, later handed to the PrizePicker in
    /// ServerRoundEndSuccess.
    /// </summary>
    private Prize serverPrize;
    public GameObject prizePick;
    public GameObject spinner;
    #endregion
    #region Methods
    /// <summary>
    /// Call before loading the game scene. Versus and Cooperative rounds need a non-null opponent,
    /// because BeginGame and SubmitDataToServer read Friend.account.
    /// </summary>
    public static void PrepareNextRound(RoundType roundType, PulledFacebookFriend opponent = null)
    {
        NextRoundType = roundType;
        Friend = opponent;
    }

    // --- Public Methods --- //
    public void ChangeState(State newState)
    {
        // stateChanged fires even when newState equals the current state.
        State previousState = state;

        state = newState;

        if (null != stateChanged)
        {
            stateChanged(previousState, state);
        }
    }

    #region Unity Methods
    protected override void Awake()
    {
        base.Awake();

        SceneSingleton<Game>.Instance = this;

        // When the asset is absent, VSMaximumPoints keeps its Inspector value.
        var versusJSON = BBundleManager.Instance.GetAssetOfType<TextAsset>("VersusData");

        if (null != versusJSON)
        {
            var versus = JSONObject.Parse(versusJSON.text);
            VSMaximumPoints = (int)versus["max_score"].Number;
        }

    }

    private void Start()
    {
        // Created here, before the first Update ticks it.
        Timer = new Timer();
        
        TypeOfRound = NextRoundType;
        
        // GameUIManager reacts to this state by showing the powerup picker and subscribing to the
        // Timer's ticks.
        ChangeState(State.PickingPowerups);
    }

    public void AddTime(int timeToAdd)
    {
        Timer.AddTime(timeToAdd);
    }

    /// <summary>
    /// Reached from GameUIManager.FinalizePowerups after powerups are confirmed, and again from
    /// Reconnect when the player retries.
    /// </summary>
    public void BeginGame()
    {
        // Recorded here too, so a start that fails before ServerRoundStarted restores these coins.
        startingCoins = Player.Instance.Coins;
        JSONObject jsonParams = new JSONObject();

        if (TypeOfRound == RoundType.Versus || TypeOfRound == RoundType.Cooperative)
        {
            JSONObject versusParams = new JSONObject();
            // Throws if Friend was not staged by PrepareNextRound.
            versusParams.Add("friend", Friend.account.FacebookId);

            jsonParams.Add("versus", versusParams);
        }

		//Disconnected
		if (ParseUser.CurrentUser == null)
		{
            // With no Parse user, Try Again calls BeginGame again, and Play Offline goes through
            // GoToOffline.
            PersistentUI.Instance.ShowConfirm("Disconnected", string.Empty, "Try Again", "Play Offline",
                                              Reconnect, GoToOffline);
		}
        //Not Disconnected
		else
		{
            // Wraps the round request so that Master rounds send it only after the coin charge
            // succeeds.
            System.Action callStart = () =>
            {
                // The success callback supplies an integer prize kind; ServerRoundStarted receives
                // it with its default cost of 0.
                ParseActions.StartRound(TypeOfRound, prize =>
                {
                    //Success! start the round
                    ServerRoundStarted(prize);

                }, e =>
                {
                    //Server Error
                    if (null != e)
                    {
                        Logger.Exception(e);
                        InternalServerError();
                    } //Failure to start the round
                    else
                    {
                        //Not enough coins for Player to participate in master mode.
                        ServerRoundStartFailed(false);
                    }
                });
            };

            if (TypeOfRound == RoundType.Master)
            {
                // The reply is JSON whose "coins" field holds the player's balance after the
                // charge.
                ParseCloud.CallFunctionAsync<string>("startRound_Master", new Dictionary<string, object>()).ContinueWith(t =>
                {
                    // A refusal for want of coins names them; any other failure is a server error.
                    if (null != t.Exception && !t.Exception.ToString().Contains(" coins "))
                    {
                        Logger.Exception(t.Exception);
                        InternalServerError();
                        return;
                    }

                    //Insufficient Coins!
                    if (t.IsFaulted || t.IsCanceled)
                    {
                        // Back on the main thread, missingCoins is true only for a fault whose
                        // message contains " coins ". A cancellation therefore shows the
                        // Disconnected dialog.
                        FacebookDB.CallOnMainThread(() =>
                        {
                            ServerRoundStartFailed(t.IsFaulted && t.Exception.ToString().Contains(" coins "));
                        });
                    }
                    else
                    {
                        var parsedRound = JSONObject.Parse(t.Result);
                        // The balance is updated before the round request, so ServerRoundStarted
                        // records the post-charge amount as startingCoins.
                        Player.Instance.Coins = (int)parsedRound["coins"].Number;
                        FacebookDB.CallOnMainThread(callStart);
                    }
                });
            }
            else
            {
                // Non-Master rounds have no charge step and request the round at once.
                callStart();
            }
		}
    }

    void ShowBuyCoinsMenu()
    {
        Application.LoadLevel("Title");
    }

    /// <summary>
    /// A non-Basic round is reloaded as Basic. A Basic round starts its countdown with no server,
    /// so EndRound later takes the offline path.
    /// </summary>
    void GoToOffline()
    {
        if (TypeOfRound != RoundType.Basic)
        {
            GoToBasic();
        }
        else
        {
            SuccessfulConnection = false;
            BeginCountdown();
        }
    }

    void GoToBasic()
    {
        // The scene reloads with Friend cleared, since PrepareNextRound's opponent defaults to
        // null.
        SwitchGameMode(RoundType.Basic); 
    }

    /// <summary>
    /// Five-second countdown whose completion calls StartRound. Each call adds CountdownUpdated
    /// once, and StartRound removes it once.
    /// </summary>
    public void BeginCountdown()
    {
        this.Timer.Length = COUNTDOWN_TIMER;
        this.Timer.oneSecondPassed += CountdownUpdated;
        this.Timer.Completed = StartRound;
        this.ChangeState(State.Countdown);
        this.Timer.Start();
    }

    private void ServerRoundStarted(int prize, int cost = 0)
    {
        this.SuccessfulConnection = true;

        serverPrize = new Prize();
        // The integer maps by position onto Prize.Kind; for example, 1 becomes the second kind.
        serverPrize.type = (Prize.Kind) prize;
        startingCoins = Player.Instance.Coins;

        if (TypeOfRound == RoundType.Master)
        {
            Player.Instance.SpendCoins(cost);
        }

        if (TypeOfRound == RoundType.Versus)
        {
            // A friend's positive seed is reused. Otherwise a new seed is drawn from 1 up to, but
            // not including, Int32.MaxValue, and SubmitDataToServer later sends it.
            if (Friend != null && Friend.seed > 0)
            {
                Game.Seed = Friend.seed;
            } else {
                Game.Seed = UnityEngine.Random.Range(1, Int32.MaxValue);
            }
            // Seeding UnityEngine.Random makes its later values repeat for the same seed.
            UnityEngine.Random.seed = Game.Seed;
        }

        this.BeginCountdown();
    }

    private void ServerRoundStartFailed(bool missingCoins)
    {
        // missingCoins matters only in Master rounds; every other failure with a logged-in user
        // shows the Disconnected dialog.
        this.SuccessfulConnection = false;
        
        if (ParseUser.CurrentUser != null)
        {
            //Not enough coins to play master!
            if (TypeOfRound == RoundType.Master
                && missingCoins)
            {
                PersistentUI.Instance.ShowConfirm("Insufficient Funds",
                                                  "You do not have enough coins to play Master (ranked) mode. You can get coins by playing Basic or by purchasing them. What would you like to do?",
                                                  "Buy Coins",
                                                  "Play Basic",
                                                  ShowBuyCoinsMenu,
                                                  GoToBasic);
            }
            else  //Server Error, allow user to reconnect.
            {
                // Here Play Offline reloads the scene as Basic, unlike the dialog in BeginGame,
                // which can start a Basic round offline in place.
                PersistentUI.Instance.ShowConfirm("Disconnected", string.Empty, "Try Again", "Play Offline",
                                                  Reconnect, GoToBasic);
            }
        }
	    else
	    {
	        // Without a Parse user the round is played offline: SuccessfulConnection stays false
	        // and EndRound skips the server.
	        this.BeginCountdown();//Play the game without decoupling
	    }
    }

	void SwitchGameMode(RoundType roundType)
	{
        PrepareNextRound(roundType);
        // Reloading the same scene runs Awake and Start again, and Start picks up the
        // NextRoundType just staged.
        Application.LoadLevel(Application.loadedLevel);
	}

	void Reconnect()
	{
		this.BeginGame ();
	}

    /// <summary>
    /// Called by the Timer when the countdown completes. It switches the Timer to the round length,
    /// removes the countdown handler and makes EndRound the new completion callback.
    /// </summary>
    private void StartRound()
    {
        Timer.Length = RoundLength;
        Timer.oneSecondPassed -= CountdownUpdated;
        Timer.Completed = this.EndRound;
        this.StartTime = Time.time;
        this.ChangeState(State.Playing);
        Timer.Start();
    }

    #region Networking
    
    //Parse Specifics
    /// <summary>
    /// Submits data to server.
    /// </summary>
    private void SubmitDataToServer()
    {
        //If we aren't logged into parse, there's no server, there's nothing we can do.
        if (ParseUser.CurrentUser == null)
            return;

        // The payload holds the played words, the powerups and the game version, plus a seed and
        // the friend's id in versus rounds.
        var dict = new Dictionary<string, object>();

        dict.Add("words", SceneSingleton<WordProcessor>.Instance.WordsToJSON());
        dict.Add("powerups", SceneSingleton<PowerupManager>.Instance.PowerupsToParse());

        dict.Add("gameVersion", Singleton<WordLab>.Instance.Version);

        // The seed is sent only in a versus round whose friend has no positive seed, meaning this
        // player created it.
        if (TypeOfRound == RoundType.Versus && Friend != null && Friend.seed <= 0)
        {
            dict.Add("seed", Game.Seed);
        }

        //For versus rounds, we need to tell parse who we've played against
        if (TypeOfRound == RoundType.Versus)
        {
            // Versus rounds need a non-null Friend here.
            dict.Add("friend", Friend.account.FacebookId);
        }

        // A thrown exception goes through InternalServerError. A reply with an "error" key goes to
        // ServerRoundEndFailed, and any other reply goes to ServerRoundEndSuccess, each queued for
        // the main thread.
        ParseCloud.CallFunctionAsync<string>("endRound", dict).ContinueWith(t =>
        {
            if (t.Exception != null)
            {
                Logger.Exception(t.Exception);

                InternalServerError();
            }
            else
            {            
                var json = JSONObject.Parse(t.Result);

                if (!json.ContainsKey("error"))
                {
                    CallOnMainThread(() => ServerRoundEndSuccess(json));
                }
                else
                {
                    CallOnMainThread(() => ServerRoundEndFailed(json));
                }

            }
        });
    }
    // --- Private Methods --- //

    void InternalServerError()
    {
        // Builds a synthetic error reply so that task exceptions end in the same
        // ServerRoundEndFailed path, queued onto the main thread.
        CallOnMainThread(() =>
        {
            ServerRoundEndFailed(JSONObject.Parse("{\"error\":\"Internal server error\"}"));
        });
    }


    #endregion
    #endregion

    #region Game Events
    /// <summary>
    /// The Timer's completion callback for the playing phase; it disables the grid before
    /// branching.
    /// </summary>
    private void EndRound()
    {
        SceneSingleton<GameGrid>.Instance.gameObject.SetActive(false);

        #region Networking
        if (this.SuccessfulConnection)
        {
            this.SubmitDataToServer();

            this.spinner.SetActive(true);
            // Results arrive later through ServerRoundEndSuccess, which hides the spinner.
            this.ChangeState(State.PickingPrize);
        }
        else
        {
            this.ChangeState(State.CountingScores);

            if (null != complete)
            {
                // Offline results carry only the local score, with zero coins, experience and rank
                // points, no friend, no winner and no opponent words.
                complete(new ResultsObject(SceneSingleton<ScoreManager>.Instance.Score, 0, 0, 0, 0, null, ResultsWinner.None, 0, null), true);
            }
        }
        #endregion
    }

    /// <summary>
    /// Handler for PrizePicker.pickedPrize; it ignores the prize and moves to CountingScores 3
    /// seconds later.
    /// </summary>
    public void PickedPrize(Prize prize)
    {
        StartCoroutine(DelayCountingScores());
    }

    public IEnumerator DelayCountingScores()
    {
        yield return new WaitForSeconds(3f);

        ChangeState(State.CountingScores);
    }

    private void ServerRoundEndSuccess(JSONObject json)
    {
        // Friend rounds skip the prize picker and go straight to CountingScores; other rounds stay
        // in PickingPrize until a prize is picked.
        if (Friend != null)
        {
            ChangeState(State.CountingScores);
        }

        int score = (int) json["score"].Number;

        int coins = (int) json["coins"].Number;

        ResultsWinner victory = ResultsWinner.None;
        int vsScore = 0;
        var words = new List<string>();

        //Versus Specific Data
        if (json.ContainsKey("versus"))
        {
            var versusData = json["versus"].Obj;
            var vsAccountIDA = versusData["account_id_a"].Str;
            var vsAccountIDB = versusData["account_id_b"].Str;

            vsScore = json.ContainsKey("versusWinScore") ? (int) json["versusWinScore"].Number : 0;

            // The player's own side is found by account id, and the opponent's words come from the
            // other side. If neither id matches, the words list stays empty.
            if (ParseUser.CurrentUser.ObjectId == vsAccountIDA)
            {
                foreach (var word in versusData["current_b"].Obj["words"].Array)
                {
                    words.Add(word.Str);
                }
            }
            else if (ParseUser.CurrentUser.ObjectId == vsAccountIDB)
            {
                foreach (var word in versusData["current_a"].Obj["words"].Array)
                {
                    words.Add(word.Str);
                }
            }

            if (json.ContainsKey("victory"))
            {
                var victoryKey = (int) json["victory"].Number;

                // 3 is a tie. 1 wins for account A and 2 wins for account B; any other case counts
                // as a loss. With no "victory" key the result stays None.
                if (victoryKey == 3)
                {
                    victory = ResultsWinner.Tie;
                }
                else if ((ParseUser.CurrentUser.ObjectId == vsAccountIDA && victoryKey == 1) ||
                    (ParseUser.CurrentUser.ObjectId == vsAccountIDB && victoryKey == 2))
                {
                    victory = ResultsWinner.Winner;
                }
                else
                {
                    victory = ResultsWinner.Loser;
                }
            }
        }

        // Experience, rank points and powerup cost are optional in the reply and default to 0.
        int xp = 0;

        if (json.ContainsKey("exp"))
        {
            xp = (int) json["exp"].Number;
        }

        int rankPoints = 0;

        if (json.ContainsKey("rankPoints"))
        {
            rankPoints = (int) json["rankPoints"].Number;
        }

        int powerupsCost = 0;

        if (json.ContainsKey("powerupsCost"))
        {
            powerupsCost = (int) json["powerupsCost"].Number;
        }

        Singleton<Player>.Instance.UpdatePlayerFromServer();

		if (Friend == null) {
			// The picker is created and subscribed before complete fires, because
			// GameUIManager.InitializeResultsScreen then subscribes to this PrizePicker.
			this.PrizePicker = (Instantiate (prizePick) as GameObject).GetComponent<PrizePicker> ();
			this.PrizePicker.pickedPrize += PickedPrize;
			this.PrizePicker.Initialize (serverPrize);

		}
        spinner.SetActive(false);

        // Raised after the PrizePicker exists; in non-friend rounds the state is still
        // PickingPrize here, so listeners wait for the prize pick.
        if (null != complete)
        {
            complete(new ResultsObject(score, coins, powerupsCost, xp, rankPoints, Friend, victory, vsScore, words.ToArray()), false);
        }
    }

    private void ServerRoundEndFailed(JSONObject json)
    {   
        Debug.Log("Server Error consuming data: " + json);

        // Undoes any coin changes made since the round started.
        Player.Instance.Coins = startingCoins;

        PersistentUI.Instance.ShowNotice("Disconnected",
                                         "It seems that you have lost connection, please feel free to contact support with what may have went wrong if you didn't loose connection.",
                                         "Okay", () =>
        {
            Application.LoadLevel("Title");
        });
        
        // GameAudioManager stops its score loop on this state.
        ChangeState(State.ServerFailure);
    }
    #endregion
    #region Event Handlers

    /// <summary>
    /// Empty; it exists so BeginCountdown and StartRound have a handler to add and remove.
    /// </summary>
    private void CountdownUpdated(TimeManagement sender, float time)
    {
    }

    #endregion
    #region Update
    /// <summary>
    /// Actions queued from background threads under a lock. Update runs them and clears the list on
    /// Unity's main thread.
    /// </summary>
    private List<Action> mainThreadCalls = new List<Action>();
    private object mainThreadCallsMutex = new object();

	/// <summary>
	/// The Timer ticks first, so its completion callbacks run before the queued server actions in
	/// the same frame.
	/// </summary>
	void Update()
	{
        Timer.Update();

        if (mainThreadCalls.Count > 0)
        {
            lock (mainThreadCallsMutex)
            {
                foreach (var action in mainThreadCalls)
                {
                    action();
                }

                // The queue is cleared while the lock is still held, so actions added from other
                // threads wait for the next frame.
                mainThreadCalls.Clear();
            }
        }


	}

    /// <summary>
    /// Callable from any thread; the action runs on the next Update.
    /// </summary>
    void CallOnMainThread(Action action)
    {
        lock (mainThreadCallsMutex)
        {
            mainThreadCalls.Add(action);
        }
    }
    #endregion
    #endregion
}
