/*
 * Asks ScoreManager for a fivefold score modifier for one word, then waits for the next successful
 * word. On that word it shows particles at the word's first cube, unsubscribes, and re-enables
 * itself if the player has enough coins.
 */
using UnityEngine;

public class MultiplierX5Power : Powerup {
	public GameObject explosionParticles;
    public float scoreModifyer = 5;

	void Awake () {
        Name = "Multiplier_X5";
	}
	
	public override bool Execute () {
        if(!SceneSingleton<ScoreManager>.Instance.ScoreModification(scoreModifyer, 1)) {
            return false;
        }

        SceneSingleton<WordProcessor>.Instance.successfulWord += SuccessfulWord;
        Disable();

        return base.Execute();
	}

    void SuccessfulWord(string word, Cube[] cubes) {
        // Needs at least one cube; the particles are placed one unit along negative z from the
        // first cube.
        explosionParticles.transform.position = cubes[0].transform.position - Vector3.forward;
        explosionParticles.SetActive(true);

        SceneSingleton<WordProcessor>.Instance.successfulWord -= SuccessfulWord;

        if(EnoughCoins) {
            Enable();
        }
    }

    void OnDestroy() {
        SceneSingleton<WordProcessor>.Instance.successfulWord -= SuccessfulWord;
    }
}
