using System;
using System.IO;
using UnityEngine;

/// <summary>
/// The start: points the settings at this machine, hands the build list to the engine and runs
/// its console host.
/// </summary>
public static class Program
{
	/// <summary>The game server's base URL: GAME_SERVER_URL, else a host of this machine.</summary>
	public static string ServerUrl
	{
		get { return Environment.GetEnvironmentVariable("GAME_SERVER_URL") ?? "http://localhost:8080/api/"; }
	}

	/// <summary>The word list: WORD_LIST, else Debian's wamerican.</summary>
	public static string WordList
	{
		get { return Environment.GetEnvironmentVariable("WORD_LIST") ?? "/usr/share/dict/words"; }
	}

	/// <summary>The folder of the repo that serves the asset bundle, copied beside the program.</summary>
	public static string BundleLocation
	{
		get { return new Uri(Path.Combine(AppContext.BaseDirectory, "Bundles") + "/").AbsoluteUri; }
	}

	/// <summary>Installs the stand-ins' web hosts and registers the scenes, in build order.</summary>
	public static void Install()
	{
		StandIns.Install(ServerUrl);
		BMSAPI.BaseUrl = ServerUrl;
		Scenes.Register();
	}

	public static void Main()
	{
		Install();
		EngineHost.RunConsole(Console.In);
	}
}
