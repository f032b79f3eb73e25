using System;
using UnityEngine;

/// <summary>
/// The game's log, written through Unity's Debug console.
/// </summary>
public static class Logger
{
    public static void Log(params object[] messages)
    {
        Debug.Log(string.Join(" ", messages));
    }

    public static void Error(string message)
    {
        Debug.LogError(message);
    }

    public static void Exception(Exception exception)
    {
        Debug.LogException(exception);
    }
}
