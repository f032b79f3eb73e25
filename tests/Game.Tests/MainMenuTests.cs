/*
 * Walks the title menu: sliding between sections, the play-mode toggle, credits, outside links and
 * the scenes its buttons open.
 */
using UnityEngine;
using Xunit;

public class MainMenuTests : GameTest
{
	[Fact]
	public void SlidesTogglesCreditsLinksAndScenes()
	{
		StartToTitle();
		MainMenuController menu = Object.FindObjectOfType<MainMenuController>();

		Click("StoreButton");
		// The second click comes while the menu is still sliding toward the store, and it is
		// ignored: the section stays Purchase.
		Click("OptionsButton");
		Assert.Equal(MainMenuController.MainMenuSection.Purchase, menu.Current);
		Wait(1);
		Assert.Equal(menu.StorePosition.localPosition, menu.transform.localPosition);
		Assert.False(Shown("Bubbles"));
		// Bubbles are shown only while the menu rests on the main section.
		EngineHost.Swipe(true);
		Wait(1);
		Assert.Equal(MainMenuController.MainMenuSection.Main, menu.Current);
		Assert.Equal(menu.MainPosition.localPosition, menu.transform.localPosition);
		Assert.True(Shown("Bubbles"));
		EngineHost.Swipe(true);
		Assert.Equal(MainMenuController.MainMenuSection.Options, menu.Current);
		Wait(1);
		Click("OptionsBackButton");
		Wait(1);
		Assert.Equal(MainMenuController.MainMenuSection.Main, menu.Current);

		Click("PlayButton");
		Assert.Equal(MainMenuController.MainMenuSection.PlayModes, menu.Current);
		Assert.False(Shown("FacebookLoginButton"));
		// Pressing Play a second time closes the play modes, and the login button shows again.
		Click("PlayButton");
		Assert.True(Shown("FacebookLoginButton"));

		Click("CreditsButton");
		Assert.True(Shown("Credits"));
		EngineHost.Key(KeyCode.Escape);
		Assert.False(Shown("Credits"));

		// The host throws when asked to click this button before any login, as it cannot be
		// clicked then.
		Assert.Throws<System.InvalidOperationException>(() => Click("GoldFriendsButton"));
		Click("RateUsButton");
		Click("LikeUsButton");
		// Links are not opened; OpenURL prints them, so the test reads them from Printed.
		Assert.Contains("OpenURL https://www.facebook.com/287576381374866", EngineHost.Printed);
		Assert.Contains(EngineHost.Printed, line => line.Contains("Review"));

		Click("HighscoresButton");
		Assert.Equal("Highscores", Application.loadedLevelName);
		Click("BackButton");
		Click("CollectionsButton");
		Assert.Equal("Collections", Application.loadedLevelName);
		Assert.Empty(EngineHost.Errors);
	}
}
