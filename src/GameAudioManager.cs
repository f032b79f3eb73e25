/*
 * Plays the game's sound effects. Clips that replace each other or loop share the component's
 * AudioSource, and an added AudioSource plays the countdown tick. Start subscribes to cube
 * selection, word results and Game state changes. PlaySound stops the current clip and starts the
 * new one, raising endingSound and startingSound around the swap. The looping events report when
 * the score tally loop begins and ends.
 */
using UnityEngine;
using System.Collections;

public class GameAudioManager : SceneSingleton<GameAudioManager> {

    public AudioClip selectCube;
    public AudioClip successfulWord;
    public AudioClip failedWord;
    public AudioClip pickedPrize;
    public AudioClip scoreAddingUp;
    public AudioClip timerCountdown;
    [HideInInspector]
    public AudioSource countdownSource;
    private bool isCountingdown = false;
    public AudioClip buttonClickSound;

    public delegate void AudioEvent(AudioClip sound);
    public event AudioEvent startingSound;
    public event AudioEvent endingSound;
    public event AudioEvent loopingEnabled;
    public event AudioEvent loopingDisabled;

    #region Unity Methods
    protected override void Awake()
    {
        base.Awake();
        SceneSingleton<GameAudioManager>.Instance = this;
        // A separate source lets countdown ticks play without PlaySound cutting them off.
        countdownSource = gameObject.AddComponent<AudioSource>();
    }

    // Use this for initialization
	void Start () {
	    CubeSelector.Instance.cubeSelected += PlaySelectSound;
        WordProcessor.Instance.successfulWord += PlaySuccessSound;
        WordProcessor.Instance.failedWord += PlayFailedSound;
        Game.Instance.stateChanged += GameStateChanged;
	}
    #endregion

    private void InitializeLooping()
    {
        if (null != loopingEnabled)
        {
            loopingEnabled(audio.clip);
        }

        audio.loop = true;
    }

    private void StopLooping()
    {
        if (null != loopingDisabled)
        {
            loopingDisabled(audio.clip);
        }

        audio.loop = false;
    }

    /// <summary>
    /// CountingScores starts the looping tally. Leaving CountingScores, or entering ServerFailure,
    /// turns looping off, so the current clip still plays to its end.
    /// </summary>
    private void GameStateChanged(Game.State previousState, Game.State currentState)
    {
        if (currentState == Game.State.CountingScores)
        {
            PlaySound(this.scoreAddingUp);
            InitializeLooping();
        }
        //Game has concluded 
        else if(previousState == Game.State.CountingScores || currentState == Game.State.ServerFailure)
        {
            StopLooping();
        }
            
    }

    public void PrizePicked()
    {
        PlaySound(this.pickedPrize);
    }

    public void PlayButtonPopSound()
    {
        // PlayOneShot neither replaces the main clip nor raises the sound events.
        audio.PlayOneShot(buttonClickSound);
    }

    /// <summary>
    /// Stops the current sound and sets the new clip to be played and then plays it.
    /// </summary>
    /// <param name="clip"></param>
    private void PlaySound(AudioClip clip)
    {
        if (null != endingSound)
        {
            endingSound(audio.clip);
        }

        audio.Stop();
        audio.clip = clip;

        if (null != startingSound)
        {
            startingSound(clip);
        }

        audio.Play();
    }

    /// <summary>
    /// GameUIManager calls this on every timer tick of the countdown and of the last 5 seconds; the
    /// flag keeps later calls from starting a second countdown.
    /// </summary>
    public void CountdownGame(int seconds) {
        if (!isCountingdown) {
            isCountingdown = true;
            StartCoroutine("Countdown", seconds);
        }
    }

    /// <summary>
    /// The tick plays at once and again each second. For example, seconds = 3 gives 4 ticks over 3
    /// seconds, then a 2-second hold before a new countdown can start.
    /// </summary>
    IEnumerator Countdown(int seconds) {
        countdownSource.clip = timerCountdown;
        countdownSource.Play();
        while(seconds > 0) {
            yield return new WaitForSeconds(1f);
            seconds--;
            countdownSource.Stop();
            countdownSource.Play();
        }
        yield return new WaitForSeconds(2f);
        isCountingdown = false;
    }

    private void PlaySelectSound(Cube cube)
    {
        PlaySound(selectCube);
    }

    private void PlaySuccessSound(string word, Cube[] cubes)
    {
        PlaySound(successfulWord);
    }

    private void PlayFailedSound(string word, Cube[] cubes)
    {
        PlaySound(failedWord);
    }
}
