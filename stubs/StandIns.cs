// Installs the stand-ins' in-process web hosts (Facebook's Graph and the game server) for WWW.
// The start and the tests call it after every reset of the engine stand-in.
using Prime31;

public static class StandIns
{
	public static void Install(string gameServerUrl)
	{
		FacebookGraph.Register();
		GameServer.Register(gameServerUrl);
	}
}
