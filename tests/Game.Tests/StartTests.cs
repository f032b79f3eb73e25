/*
 * Boots the game from scratch. The Logo scene downloads the Background bundle without showing a
 * downloading screen. Within 8 seconds it reaches Title with the player, version, coin pack label
 * and daily word filled in.
 */
using UnityEngine;
using Xunit;

public class StartTests : GameTest
{
	[Fact]
	public void LogoLeadsToTitleWithDownloadsConfigVersionAndDailyWord()
	{
		EngineHost.Reset(Data);
		Program.Install();
		EngineHost.Start();
		Assert.Equal("Logo", Application.loadedLevelName);
		Wait(1);
		Assert.Null(EngineHost.Find("DownloadingScreen"));
		Assert.Equal("Background", BBundleManager.Instance.DownloadingAsset);

		Wait(7);
		Assert.Equal("Title", Application.loadedLevelName);
		Assert.True(Player.Instance);
		Assert.Equal("1.0.0", Text("Version"));
		Assert.Equal("500 Coins ", Text("CoinPack1/Coins"));
		Assert.StartsWith("Today's Word:\n", Text("DailyWord"));
		Assert.Empty(EngineHost.Errors);
	}
}
