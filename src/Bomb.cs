using UnityEngine;

public class Bomb : Powerup {
    public GameObject explosionParticles;

    // Use this for initialization
    void Awake() {
        Name = "Bomb";
    }

    public override bool Execute() {
        // Don't do anything if the cubes are mid-replacement
        if(!SceneSingleton<GameGrid>.Instance.CanReplaceCubes) {
            return false;
        }

        // Get a list of the obstructions. If there are none, don't do anything
        Cube[] obstructions = SceneSingleton<GameGrid>.Instance.FindObstructions();
        if(obstructions.Length  == 0 ) {
            return false;
        }

        // Randomly select one of the obstructed cubes for our explosion
        Cube targetCube = obstructions[Random.Range(0, obstructions.Length)];

        // Play the explosion
        explosionParticles.transform.position = targetCube.transform.position - Vector3.forward;
        explosionParticles.SetActive(true);

        // Build up the replacement list
        System.Collections.Generic.List<Cube> replacementList = new System.Collections.Generic.List<Cube>(SceneSingleton<GameGrid>.Instance.FindSurrounding(targetCube));
        replacementList.Add(targetCube);
        SceneSingleton<WordProcessor>.Instance.ResetSelection();

        // Execute the power
        SceneSingleton<GameGrid>.Instance.ReplaceCubes(replacementList.ToArray(), true, null);

        // Add the score
        SceneSingleton<ScoreManager>.Instance.AddScore(4);

        return base.Execute();
    }
}
