using UnityEngine;

/// <summary>
/// The app-wide object that carries the game's version; it is kept across scenes.
/// </summary>
public class WordLab : Singleton<WordLab>
{
    public string Version = "1.0.0";
    public int VersionNumber = 1;

    protected override void Awake()
    {
        base.Awake();
        Instance = this;
        DontDestroyOnLoad(gameObject);
    }
}
