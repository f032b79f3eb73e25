/*
 * Applies a score modifier for a set number of successful words, counting them down through the
 * WordProcessor successfulWord event, then re-enables itself if the player still has enough coins.
 */
using UnityEngine;

public class EnergizePower : Powerup {
    public GameObject energizeParticles;
    public float scoreModifyer = 1.25f;
    public int wordCountToStop = 5;

    private int countdown = 5;

	void Awake () {
        Name = "Energize";
	}

    public override bool Execute() {
        // When ScoreManager refuses the modification, nothing is subscribed or shown.
        if(!SceneSingleton<ScoreManager>.Instance.ScoreModification(scoreModifyer, wordCountToStop)) {
            return false;
        }
        
        countdown = wordCountToStop;
        SceneSingleton<WordProcessor>.Instance.successfulWord += SuccessfulWord;
        energizeParticles.SetActive(true);
        Disable();
        
        return base.Execute();
    }

    void SuccessfulWord(string word, Cube[] cubes) {
        // Pre-decrement: with wordCountToStop at 5, the fifth successful word reaches zero,
        // unsubscribes and hides the particles.
        if(--countdown == 0) {
            SceneSingleton<WordProcessor>.Instance.successfulWord -= SuccessfulWord;
            energizeParticles.SetActive(false);
            if(EnoughCoins) {
                Enable();
            }
        }
    }

    /// <summary>
    /// Stops the event from calling into a destroyed component.
    /// </summary>
    void OnDestroy() {
        SceneSingleton<WordProcessor>.Instance.successfulWord -= SuccessfulWord;
    }
}
