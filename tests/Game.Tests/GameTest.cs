using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts the program as a player would, in a fresh data folder, through the engine host's API.
/// The engine is process-wide state, so tests run one at a time.
/// </summary>
public abstract class GameTest : IDisposable
{
	protected readonly string Data = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));

	/// <summary>Starts (or restarts) the program and waits through the logo to the title.</summary>
	protected void StartToTitle()
	{
		EngineHost.Reset(Data);
		Program.Install();
		EngineHost.Start();
		EngineHost.Wait(8);
		Assert.Equal("Title", Application.loadedLevelName);
	}

	protected static void Click(string name) { EngineHost.Click(name); }

	protected static void Tap(string name) { EngineHost.Tap(name); }

	protected static void Wait(float seconds) { EngineHost.Wait(seconds); }

	protected static string Text(string path) { return EngineHost.Find(path).GetComponent<UILabel>().text; }

	protected static bool Shown(string path) { return EngineHost.Find(path) != null; }

	/// <summary>Logs in from the title's Facebook button.</summary>
	protected static void LogIn()
	{
		Click("FacebookLoginButton");
		Wait(2);
	}

	public void Dispose()
	{
		Environment.SetEnvironmentVariable("FACEBOOK_ACCOUNT", null);
		Environment.SetEnvironmentVariable("FACEBOOK_REFUSED_TOKEN", null);
		if (Directory.Exists(Data)) Directory.Delete(Data, true);
	}
}
