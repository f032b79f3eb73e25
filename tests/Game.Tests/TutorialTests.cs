/*
 * Walks the Tutorial scene step by step through its progress button. At each step it checks the
 * message, highlight and layout, along with the fixed BEARD board. It also checks what a wrong
 * word does and the skip, restart, main-menu and play exits.
 */
using UnityEngine;
using Xunit;

public class TutorialTests : GameTest
{
	const string Beard = "Try spelling the word\n\nBEARD";

	static string Message() { return Text("ProgressButton/Background/Message"); }

	/// <summary>
	/// World-space height of a named object, used to check where highlights and the button moved.
	/// </summary>
	static float Y(string path) { return EngineHost.Find(path).transform.position.y; }

	/// <summary>Presses the progress button and waits out the step's tweens.</summary>
	static void Next()
	{
		Click("ProgressButton/Background");
		Wait(2.5f);
	}

	/// <summary>
	/// Enters the tutorial from the title and checks the greeting, so each fact starts at step one.
	/// </summary>
	void ToTutorial()
	{
		StartToTitle();
		Click("TutorialButton");
		Assert.Equal("Tutorial", Application.loadedLevelName);
		Assert.Equal("Hello fellow chemist!\n\nPress me to continue", Message());
	}

	[Fact]
	public void GreetingStepsBeardEndScreenAndPlay()
	{
		ToTutorial();
		// The greeting shows no timer and no highlight, with alpha 0.
		Assert.False(Shown("Timer"));
		Assert.Equal(0f, EngineHost.Find("HighlightShadows/Top").GetComponent<UISprite>().alpha);
		Next();
		Assert.StartsWith("In Word Lab,", Message());
		Next();
		Assert.StartsWith("This is the timer.", Message());
		// The timer step moves the highlight to 396 with its top part 50 higher, and the button to
		// 125.
		Assert.Equal(396f, Y("HighlightShadows"), 3);
		Assert.Equal(446f, Y("HighlightShadows/Top"), 3);
		Assert.Equal(1f, EngineHost.Find("HighlightShadows/Top").GetComponent<UISprite>().alpha);
		Assert.Equal(125f, Y("ProgressButton"), 3);
		Next();
		Assert.StartsWith("This is your power section.", Message());
		Wait(0.5f);
		// After a short wait the power list has scrolled to x -300.
		Assert.Equal(-300f, EngineHost.Find("ScrollingPowerUps").transform.localPosition.x);
		Next();
		Assert.StartsWith("Boom!", Message());
		Assert.Equal(0f, Y("ProgressButton"));
		string letters = "";
		for (int i = 0; i < 25; i++) letters += Text("Cube" + i + "/Letter");
		// The tutorial board is fixed, read here from each cube's label in order.
		Assert.Equal("GDLOTKTEIAKZANCBQTOPFVAXR", letters);
		Next();
		Assert.StartsWith("Then click here", Message());
		Assert.True(Shown("WordLabel"));
		Next();
		Assert.StartsWith("Also, if you realized", Message());
		Next();
		Assert.Equal(Beard, Message());
		// The round starts only once the BEARD step is passed, moving the state from None to
		// Playing.
		Assert.Equal(Game.State.None, Game.Instance.state);
		Next();
		Assert.Equal(Game.State.Playing, Game.Instance.state);
		Assert.Equal(0f, EngineHost.Find("HighlightShadows/Top").GetComponent<UISprite>().alpha);

		string spelt = null;
		WordProcessor.Instance.successfulWord += (word, cubes) => spelt = word;
		// On that board cubes 15, 7, 12, 24 and 1 hold B, E, A, R and D.
		BasicRoundTests.Spell(15, 7, 12, 24, 1);
		Click("SubmitButton");
		Assert.Equal("beard", spelt);
		Wait(2.5f);
		Assert.Equal("Nice!\n\nReady to play?", Message());
		// The end screen hides Skip and relabels the main menu button. It also leaves the progress
		// button unclickable, which Click reports as InvalidOperationException.
		Assert.False(Shown("SkipButton"));
		Assert.Equal("Main Menu", Text("MainMenuButton/Label"));
		Assert.Throws<System.InvalidOperationException>(() => Click("ProgressButton/Background"));
		Click("PlayButton");
		Assert.Equal("Play", Application.loadedLevelName);
		Assert.Equal(Game.RoundType.Basic, Game.Instance.TypeOfRound);
		Assert.Equal(Game.State.PickingPowerups, Game.Instance.state);
		Assert.Empty(EngineHost.Errors);
	}

	[Fact]
	public void WrongWordAsksAgainAndSkipLeadsToRestartOrMainMenu()
	{
		ToTutorial();
		// Eight presses pass the greeting and seven steps, reaching play on the BEARD step.
		for (int i = 0; i < 8; i++) Next();
		string failed = null;
		WordProcessor.Instance.failedWord += (word, cubes) => failed = word;
		// Spelling bear without the D fails. The label clears, the BEARD message returns, and the
		// submit button's tweens finish with it back at x 0.
		BasicRoundTests.Spell(15, 7, 12, 24);
		Click("SubmitButton");
		Assert.Equal("bear", failed);
		Assert.Equal("", Text("WordLabel"));
		Assert.Equal(Beard, Message());
		Assert.Equal(1f, EngineHost.Find("SubmitButton").GetComponent<TweenPosition>().tweenFactor);
		Assert.Equal(1f, EngineHost.Find("SubmitButton/Sprite").GetComponent<TweenColor>().tweenFactor);
		Assert.Equal(0f, EngineHost.Find("SubmitButton").transform.localPosition.x);
		// Cubes ignore taps until the progress button is pressed again.
		Tap("Cube15");
		Assert.Equal("", Text("WordLabel"));
		Next();
		Tap("Cube15");
		Assert.Equal("B", Text("WordLabel"));

		// Skip hides the progress button under a full-screen dim. Restart reloads the tutorial at
		// its greeting with the end buttons hidden.
		Click("SkipButton");
		Assert.False(Shown("ProgressButton"));
		Assert.True(Shown("FullScreenDim"));
		Click("RestartButton");
		Assert.Equal("Tutorial", Application.loadedLevelName);
		Assert.Equal("Hello fellow chemist!\n\nPress me to continue", Message());
		Assert.False(Shown("EndButtons"));
		Next();
		Next();
		// Skipping after two steps and choosing the main menu returns to Title.
		Click("SkipButton");
		Click("MainMenuButton");
		Assert.Equal("Title", Application.loadedLevelName);
		Assert.Empty(EngineHost.Errors);
	}
}
