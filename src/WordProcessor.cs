using System.Collections.Generic;
using Boomlagoon.JSON;
using UnityEngine;

/// <summary>
/// Builds the word from the selected cubes on its label, in capitals; tapping a cube already in
/// the word backtracks to it. Submitting checks the word against the dictionary (one word a
/// line; entries that are not all lowercase a-z are skipped) and the round's earlier words.
/// </summary>
public class WordProcessor : SceneSingleton<WordProcessor>
{
    public delegate void WordEvent(string word, Cube[] cubes);
    public event WordEvent successfulWord;
    public event WordEvent failedWord;

    public TextAsset dictionary;
    public UILabel wordLabel;

    private HashSet<string> words = new HashSet<string>();
    private List<Cube> selected = new List<Cube>();

    public List<string> CorrectWords { get; private set; }
    public string PreviousWord { get; private set; }

    protected override void Awake()
    {
        base.Awake();
        Instance = this;
        CorrectWords = new List<string>();
        PreviousWord = string.Empty;
        foreach (string line in dictionary.text.Split('\n'))
        {
            string word = line.Trim();
            if (word.Length > 0 && word.Trim("abcdefghijklmnopqrstuvwxyz".ToCharArray()).Length == 0)
            {
                words.Add(word);
            }
        }
    }

    void Start()
    {
        CubeSelector.Instance.cubeSelected += CubeSelected;
    }

    void CubeSelected(Cube cube)
    {
        int index = selected.IndexOf(cube);
        if (index >= 0)
        {
            selected.RemoveRange(index + 1, selected.Count - index - 1);
        }
        else
        {
            selected.Add(cube);
        }
        UpdateLabel();
    }

    private static string WordOf(IEnumerable<Cube> cubes)
    {
        string word = string.Empty;
        foreach (Cube cube in cubes)
        {
            word += cube.Letter;
        }
        return word;
    }

    private void UpdateLabel()
    {
        wordLabel.text = WordOf(selected).ToUpper();
    }

    /// <summary>
    /// The submit button: an unknown or repeated word fails; a good one is kept, and the daily word
    /// is recorded.
    /// </summary>
    public void SubmitWord()
    {
        if (selected.Count == 0)
        {
            return;
        }
        string word = WordOf(selected);
        Cube[] cubes = selected.ToArray();
        ResetSelection();

        if (!words.Contains(word) || CorrectWords.Contains(word))
        {
            if (failedWord != null)
            {
                failedWord(word, cubes);
            }
            return;
        }

        CorrectWords.Add(word);
        PreviousWord = word;
        if (!string.IsNullOrEmpty(Player.Instance.DailyWord) && word == Player.Instance.DailyWord.ToLower())
        {
            Player.Instance.AchievedDailyWord();
        }
        if (successfulWord != null)
        {
            successfulWord(word, cubes);
        }
    }

    public void TutorialSuccessfulWord()
    {
        Cube[] cubes = selected.ToArray();
        ResetSelection();
        if (successfulWord != null)
        {
            successfulWord(WordOf(cubes), cubes);
        }
    }

    public void TutorialFailedWord()
    {
        Cube[] cubes = selected.ToArray();
        ResetSelection();
        if (failedWord != null)
        {
            failedWord(WordOf(cubes), cubes);
        }
    }

    public void ResetSelection()
    {
        selected.Clear();
        UpdateLabel();
    }

    /// <summary>
    /// The round's accepted words as a JSON array, for endRound.
    /// </summary>
    public string WordsToJSON()
    {
        JSONArray array = new JSONArray();
        foreach (string word in CorrectWords)
        {
            array.Add(word);
        }
        return array.ToString();
    }
}
