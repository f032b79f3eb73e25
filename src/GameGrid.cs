using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The 5x5 board. A random board is drawn when the round's countdown starts (from Unity's
/// Random, so a seeded versus round gets the same board) and its cubes appear one per spawn
/// wait. Accepted words have their cubes replaced, now and then by an obstruction.
/// </summary>
public class GameGrid : SceneSingleton<GameGrid>
{
    public const int SIZE = 5;
    /// <summary>Letters drawn for a random board, weighted as in English.</summary>
    public const string LETTER_BAG = "aaaaaaaaabbccddddeeeeeeeeeeeeffggghhiiiiiiiiijkllllmmnnnnnnooooooooppqrrrrrrssssttttttuuuuvvwwxyyz";
    public const int OBSTRUCTION_CHANCE = 8;

    public GameObject cubePrefab;
    public float cubeSpacing = 100f;
    public float spawnWaitTime = 0.1f;

    private Cube[] cubes = new Cube[SIZE * SIZE];
    private bool spawning;

    public bool CanReplaceCubes
    {
        get { return !spawning && cubes[cubes.Length - 1] != null; }
    }

    protected override void Awake()
    {
        base.Awake();
        Instance = this;
    }

    void Start()
    {
        Game.Instance.stateChanged += GameStateChanged;
        WordProcessor.Instance.successfulWord += SuccessfulWord;
    }

    void GameStateChanged(Game.State previousState, Game.State currentState)
    {
        if (currentState == Game.State.Countdown)
        {
            char[] letters = new char[SIZE * SIZE];
            for (int i = 0; i < letters.Length; i++)
            {
                letters[i] = RandomLetter();
            }
            CreateCustomGrid(letters);
        }
    }

    void SuccessfulWord(string word, Cube[] usedCubes)
    {
        ReplaceCubes(usedCubes, false, null);
    }

    static char RandomLetter()
    {
        return LETTER_BAG[Random.Range(0, LETTER_BAG.Length)];
    }

    public void SetSpawnWaitTime(float seconds)
    {
        spawnWaitTime = seconds;
    }

    public void CreateCustomGrid(char[] letters)
    {
        StopCoroutine("SpawnCubes");
        StartCoroutine("SpawnCubes", letters);
    }

    IEnumerator SpawnCubes(char[] letters)
    {
        spawning = true;
        for (int i = 0; i < cubes.Length; i++)
        {
            if (cubes[i] == null)
            {
                GameObject go = NGUITools.AddChild(gameObject, cubePrefab);
                go.name = "Cube" + i;
                go.transform.localPosition = new Vector3((i % SIZE - SIZE / 2) * cubeSpacing, (SIZE / 2 - i / SIZE) * cubeSpacing, 0);
                cubes[i] = go.GetComponent<Cube>();
                cubes[i].Index = i;
            }
            cubes[i].SetLetter(letters[i]);
            yield return new WaitForSeconds(spawnWaitTime);
        }
        spawning = false;
    }

    public Cube[] FindObstructions()
    {
        return System.Array.FindAll(cubes, c => c != null && c.IsObstruction);
    }

    /// <summary>
    /// The cubes around the given one, diagonals included.
    /// </summary>
    public Cube[] FindSurrounding(Cube cube)
    {
        List<Cube> around = new List<Cube>();
        int row = cube.Index / SIZE, column = cube.Index % SIZE;
        for (int r = row - 1; r <= row + 1; r++)
        {
            for (int c = column - 1; c <= column + 1; c++)
            {
                if (r >= 0 && r < SIZE && c >= 0 && c < SIZE && (r != row || c != column))
                {
                    around.Add(cubes[r * SIZE + c]);
                }
            }
        }
        return around.ToArray();
    }

    /// <summary>
    /// Gives the cubes new letters, drawn from letters when given. Unless clearObstructions is set
    /// or letters are given, a replaced cube now and then becomes an obstruction.
    /// </summary>
    public void ReplaceCubes(Cube[] replaced, bool clearObstructions, char[] letters)
    {
        foreach (Cube cube in replaced)
        {
            if (letters != null)
            {
                cube.SetLetter(letters[Random.Range(0, letters.Length)]);
            }
            else if (!clearObstructions && Random.Range(0, OBSTRUCTION_CHANCE) == 0)
            {
                cube.MakeObstruction();
            }
            else
            {
                cube.SetLetter(RandomLetter());
            }
        }
    }

    /// <summary>
    /// Deals the board's letters and obstructions out again in a new order.
    /// </summary>
    public void Shuffle()
    {
        List<Cube> order = new List<Cube>(cubes);
        char[] letters = new char[cubes.Length];
        bool[] obstructions = new bool[cubes.Length];
        for (int i = 0; i < cubes.Length; i++)
        {
            int pick = Random.Range(0, order.Count);
            letters[i] = order[pick].Letter;
            obstructions[i] = order[pick].IsObstruction;
            order.RemoveAt(pick);
        }
        for (int i = 0; i < cubes.Length; i++)
        {
            if (obstructions[i])
            {
                cubes[i].MakeObstruction();
            }
            else
            {
                cubes[i].SetLetter(letters[i]);
            }
        }
    }

    public Cube SelectRandomCube(params Cube[] exclude)
    {
        List<Cube> choices = new List<Cube>(cubes);
        choices.RemoveAll(c => System.Array.IndexOf(exclude, c) >= 0);
        return choices[Random.Range(0, choices.Count)];
    }
}
