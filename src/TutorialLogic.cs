/*
 * Runs the tutorial as a state machine over TutorialFlow. A progress-button press fades the button
 * out and sets moveOnToNextSegment. After amountOfTimeBetweenSegments, Update runs
 * MoveForwardInTutorial with the step NextSegment picks. That coroutine reveals UI, places
 * highlight shadows and the progress button through UIAnchor, sets the text from
 * CurrentTutorialText and fades the button back in. Once spelling has started, presses jump
 * straight to SpellingWord. The submit listener sends a correct word to End and a wrong one back
 * to ShowPressingCubes. Skipping or finishing shows exit buttons that load other scenes.
 */
using UnityEngine;
using System.Collections;

public class TutorialLogic : MonoBehaviour {

	public enum TutorialFlow
	{
		Greeting,
		PointOfGame,
		ShowTimer,
		ShowPowers,
		ShowCubes,
		ShowPressingCubes,
		SpellingWord,
		ShowSubmit,
		ShowWordBacktrack,
		End,
		Broken
	}
	/// <summary>
	/// Static, so it outlives this instance and scene loads; Start resets it to Greeting.
	/// </summary>
	public static TutorialFlow mTutorialFlow = TutorialFlow.Greeting;
	/// <summary>
	/// Seconds Update waits after a press before advancing.
	/// </summary>
	float amountOfTimeBetweenSegments = 0.5f;
	float popInSoundVolume = 0.3f;

	// Private
	private Transform tutorialContainer;
	private UILabel tutorialText;
	private UIButton tutorialButton;
	private GameObject progressButton;
	private char[] cubeLetters;

	/// <summary>
	/// Set by TutorialButtonProgress and cleared by Update once the next segment starts.
	/// </summary>
	private bool moveOnToNextSegment;
	/// <summary>
	/// Becomes true at SpellingWord and never resets here, so every later progress press returns to
	/// SpellingWord.
	/// </summary>
	private bool startedToSpell = false;
	private float timer;
	private bool skipPressed;

	// Published
	public GameObject timerObject;
	public GameObject buttonWordSubmit;
	public GameObject powerUpUI;
	public GameObject wordLabel;
	public GameObject fullScreenDim;
	public GameObject endTutorialButtons;
	public GameObject highlightShadows;
	public GameObject buttonPlay;
	public GameObject buttonMainMenu;
	public GameObject buttonRestartTutorial;
	public GameObject buttonSkipTutorial;
	public GameObject powerScrollBar;

	public GameGrid gameGrid;
	public Game game;
	public WordProcessor wordProcessor;

	public AudioSource audioSource;
	public AudioClip buttonClickSound;
	public AudioClip popInSound;
	#region Initialize

	// Use this for initialization
	void Start () 
	{
		mTutorialFlow = TutorialFlow.Greeting;
		tutorialContainer = this.transform;
		tutorialText = (this.transform.FindChild("ProgressButton/Background/Message")).GetComponent<UILabel>();
		tutorialButton = (this.transform.FindChild("ProgressButton/Background")).GetComponent<UIButton>();
		progressButton = (this.transform.FindChild("ProgressButton")).gameObject;
		// 25 letters that DisplayCubes hands to gameGrid.CreateCustomGrid when the cubes step
		// runs.
		cubeLetters = new char[]{'g', 'd', 'l', 
								 'o', 't', 'k', 
								 't', 'e', 'i',
								 'a', 'k', 'z',
								 'a', 'n', 'c',
								 'b', 'q', 't',
								 'o', 'p', 'f',
								 'v', 'a', 'x', 'r'};
		// Centres the progress button with no anchor container for the greeting.
		progressButton.transform.localPosition = Vector3.zero;
		progressButton.GetComponent<UIAnchor>().container = null;
		progressButton.GetComponent<UIAnchor>().relativeOffset = Vector2.zero;
		progressButton.GetComponent<UIAnchor>().side = UIAnchor.Side.Center;
		UIEventListener.Get(buttonWordSubmit).onClick += this.WordSubmitClicked;
		// Keeps each jiggle tween endpoint's x but pins y to the button's current y, so the jiggle
		// only moves sideways.
		buttonWordSubmit.GetComponent<TweenPosition>().from = new Vector3(buttonWordSubmit.GetComponent<TweenPosition>().from.x, buttonWordSubmit.gameObject.transform.localPosition.y, 0);
		buttonWordSubmit.GetComponent<TweenPosition>().to = new Vector3(buttonWordSubmit.GetComponent<TweenPosition>().to.x, buttonWordSubmit.gameObject.transform.localPosition.y, 0);
		// Submit stays unclickable until the SpellingWord step enables this collider.
		buttonWordSubmit.GetComponent<BoxCollider>().enabled = false;

		if(fullScreenDim == null)
		{
			// Falls back to a scene-path lookup when the inspector field is empty.
			fullScreenDim = GameObject.Find("UI Root/Camera/TutorialContainer/FullScreenDim");
		}

		if(fullScreenDim)
		{
			fullScreenDim.SetActive(false);
		}
	}

	#endregion

	#region Update

	void Update()
	{
		if(moveOnToNextSegment)
		{
			timer += Time.deltaTime;
			// The timer only runs while a move is pending and resets afterwards, so every press
			// gets a fresh 0.5 s delay.
			if(timer > amountOfTimeBetweenSegments)
			{
				StartCoroutine(MoveForwardInTutorial(NextSegment()));
				timer = 0;
				moveOnToNextSegment = false;
			}
		}
	}

	#endregion 
	
	#region Coroutines and Methods

	/// <summary>
	/// Order runs Greeting, PointOfGame, ShowTimer, ShowPowers, ShowCubes, ShowSubmit,
	/// ShowWordBacktrack, ShowPressingCubes, SpellingWord, End, which is not the enum order. End or
	/// Broken yields Broken.
	/// </summary>
	TutorialFlow NextSegment()
	{
		switch (mTutorialFlow)
		{
			case TutorialFlow.Greeting:
				return TutorialFlow.PointOfGame;
			case TutorialFlow.PointOfGame:
				return TutorialFlow.ShowTimer;
			case TutorialFlow.ShowTimer:
				return TutorialFlow.ShowPowers;
			case TutorialFlow.ShowPowers:
				return TutorialFlow.ShowCubes;
			case TutorialFlow.ShowCubes:
				return TutorialFlow.ShowSubmit;
			case TutorialFlow.ShowPressingCubes:
				return TutorialFlow.SpellingWord;
			case TutorialFlow.ShowSubmit:
				return TutorialFlow.ShowWordBacktrack;
			case TutorialFlow.ShowWordBacktrack:
				return TutorialFlow.ShowPressingCubes;
			case TutorialFlow.SpellingWord:
				return TutorialFlow.End;
			default:
				return TutorialFlow.Broken;
		}
	}

	// Invoked on the ProgressButton UI's send event.
	public void TutorialButtonProgress()
	{
		DisableButtonTillNextStep();
		if(startedToSpell)
		{
			StartCoroutine(MoveForwardInTutorial(TutorialFlow.SpellingWord));
		}
		else
		{
			moveOnToNextSegment = true;
		}
	}

	IEnumerator MoveForwardInTutorial(TutorialFlow tutFlow)
	{
		// Set first because CurrentTutorialText reads mTutorialFlow to choose the message.
		mTutorialFlow = tutFlow;
		switch (tutFlow) 
		{
			case TutorialFlow.PointOfGame:

				tutorialText.text = CurrentTutorialText();
				progressButton.GetComponent<UIAnchor>().runOnlyOnce = false;
				ResetButton();
				break;
			
			case TutorialFlow.ShowTimer:
				timerObject.SetActive(true);
				PlayAudioOneShot(popInSound, popInSoundVolume);
				StartCoroutine(PositionHighlightShadows(100, timerObject, true, -0.04f));
				// Waits for the timer's scale tween plus 0.2 s before anchoring the button beneath
				// it.
				yield return new WaitForSeconds(timerObject.GetComponent<TweenScale>().duration + 0.2f);
				PositionProgressButton(timerObject, UIAnchor.Side.Bottom, -2.25f, true);
				yield return null;
			
				tutorialText.text = CurrentTutorialText();
				yield return null;
				progressButton.GetComponent<UIAnchor>().runOnlyOnce = false;
				ResetButton();
				break;
			
			case TutorialFlow.ShowPowers:
				powerUpUI.SetActive(true);
				PlayAudioOneShot(popInSound, popInSoundVolume);
				StartCoroutine(PositionHighlightShadows(300, powerUpUI.transform.FindChild("ScrollingPowerUps").gameObject, true, 0.03f));
				yield return new WaitForSeconds(powerUpUI.GetComponent<TweenAlpha>().duration + 0.2f);
				PositionProgressButton(powerUpUI.transform.FindChild("ScrollingPowerUps").gameObject, UIAnchor.Side.Bottom, -0.55f, true);
				yield return null;
				// ScrollPowersBar waits 1 s, then replays the scroll bar's position tween.
				StartCoroutine("ScrollPowersBar");
				tutorialText.text = CurrentTutorialText();
				yield return null;
				progressButton.GetComponent<UIAnchor>().runOnlyOnce = false;
				ResetButton();
				break;
			
			case TutorialFlow.ShowCubes:
				StartCoroutine("DisplayCubes");
				StartCoroutine(PositionHighlightShadows(1260, null, true, -0.027f));
				// Speeds up cube spawning; the 2.2 s wait lets the grid appear before the centred
				// button shows.
				gameGrid.SetSpawnWaitTime(0.05f);
				yield return new WaitForSeconds(2.2f);
				PositionProgressButton(null, UIAnchor.Side.Center, 0, true);
				yield return null;
				tutorialText.text = CurrentTutorialText();
				yield return null;
				progressButton.GetComponent<UIAnchor>().runOnlyOnce = false;
				ResetButton();
				break;
			
			case TutorialFlow.ShowSubmit:
				StartCoroutine(PositionHighlightShadows(260, buttonWordSubmit, true, 0f));
				PositionProgressButton(buttonWordSubmit, UIAnchor.Side.Top, 0.75f, true);
				yield return null;
				wordLabel.SetActive(true);
				PlayAudioOneShot(popInSound, popInSoundVolume);
				tutorialText.text = CurrentTutorialText();
				progressButton.GetComponent<UIAnchor>().runOnlyOnce = false;
				ResetButton();
				break;
			
			case TutorialFlow.ShowPressingCubes:
				// Gameplay stops while the prompt shows; SpellingWord switches back to Playing.
				game.ChangeState(Game.State.None);
				PositionProgressButton(null, UIAnchor.Side.Center, 0, true);
				tutorialText.text = CurrentTutorialText();
				yield return null;
				progressButton.GetComponent<UIAnchor>().runOnlyOnce = false;
				ResetButton();
				break;
			
			case TutorialFlow.ShowWordBacktrack:
				PositionProgressButton(null, UIAnchor.Side.Center, 0, true);
				tutorialText.text = CurrentTutorialText();
				yield return null;
				progressButton.GetComponent<UIAnchor>().runOnlyOnce = false;
				ResetButton();
				break;
			
			case TutorialFlow.SpellingWord:
				StartCoroutine(PositionHighlightShadows(0, null, false, 0f));
				yield return new WaitForSeconds(0.2f);
				game.ChangeState(Game.State.Playing);
				// First point where submit becomes clickable, so WordSubmitClicked can only fire
				// from here on.
				buttonWordSubmit.GetComponent<BoxCollider>().enabled = true;
				startedToSpell = true;
				progressButton.GetComponent<UIAnchor>().runOnlyOnce = true;
				break;
			
			case TutorialFlow.End:
				buttonSkipTutorial.SetActive(false);
				StartCoroutine(PositionHighlightShadows(0, null, false, 0f));
				game.ChangeState(Game.State.None);
				// Staggers the ending: stop play, dim after 0.5 s, place the button after 1 s, set
				// the text after 0.3 s.
				yield return new WaitForSeconds(0.5f);
				fullScreenDim.SetActive(true);
				yield return new WaitForSeconds(1f);
				PositionProgressButton(null, UIAnchor.Side.Center, 0.16f, true);
				yield return new WaitForSeconds(0.3f);
				tutorialText.text = CurrentTutorialText();
				tutorialText.fontSize = 90;
				ResetButton();
				ShowExitButtons();
				ToggleExitButtonColors();	// Inital call has buttons white from the start.
				// Disabling the progress collider leaves the exit buttons as the only input at the
				// end.
				tutorialButton.GetComponent<BoxCollider>().size = new Vector3(1f, 1f, 1f);
				tutorialButton.GetComponent<BoxCollider>().enabled = false;
				break;
		}
	}

	/// <summary>
	/// A null container with Side.Center centres the button on screen; yOffset goes into the
	/// anchor's relative y offset.
	/// </summary>
	void PositionProgressButton(GameObject container, UIAnchor.Side side, float yOffset, bool enabled)
	{
		progressButton.GetComponent<UIAnchor>().container = container;
		progressButton.GetComponent<UIAnchor>().side = side;
		progressButton.GetComponent<UIAnchor>().relativeOffset = new Vector2(0f, yOffset);
		progressButton.GetComponent<UIAnchor>().enabled = enabled;
	}
	
	void WordSubmitClicked(GameObject btn)
	{
		// Case-sensitive exact match. Both branches clear the label, so every attempt starts
		// empty.
		if(wordLabel.GetComponent<UILabel>().text.Equals("BEARD"))
		{
			wordProcessor.TutorialSuccessfulWord();
			StartCoroutine(MoveForwardInTutorial(TutorialFlow.End));
		}
		else
		{
			wordProcessor.TutorialFailedWord();
			JiggleWordSubmitButton();
			// Returns to the prompt with play stopped; startedToSpell is still true, so the next
			// press goes back to SpellingWord.
			StartCoroutine(MoveForwardInTutorial(TutorialFlow.ShowPressingCubes));
		}
		wordLabel.GetComponent<UILabel>().text = string.Empty;
	}

	IEnumerator DisplayCubes()
	{
		gameGrid.CreateCustomGrid(cubeLetters);
		yield return null;
	}

	/// <summary>
	/// Mirror of DisableButtonTillNextStep: fades the button from alpha 0 to 1 and re-enables its
	/// collider.
	/// </summary>
	void ResetButton()
	{
		progressButton.transform.localScale = Vector3.one;
		tutorialButton.transform.localScale = Vector3.one;
		tutorialButton.GetComponent<BoxCollider>().enabled = true;
		tutorialButton.GetComponent<UISprite>().alpha = 0;
		tutorialButton.GetComponent<TweenAlpha>().from = 0;
		tutorialButton.GetComponent<TweenAlpha>().to = 1;
		tutorialButton.GetComponent<TweenAlpha>().ResetToBeginning();
		tutorialButton.GetComponent<TweenAlpha>().PlayForward();
	}

	IEnumerator ScrollPowersBar()
	{
		yield return new WaitForSeconds(1f);
		powerScrollBar.GetComponent<TweenPosition>().ResetToBeginning();
		powerScrollBar.GetComponent<TweenPosition>().PlayForward();
	}

	/// <summary>
	/// Text is keyed on the step already stored in mTutorialFlow; steps not listed get the fallback
	/// message.
	/// </summary>
	string CurrentTutorialText()
	{
		switch (mTutorialFlow)
		{
			case TutorialFlow.Greeting:
				return "Hello fellow chemist!\n\nPress me to continue";
			case TutorialFlow.PointOfGame:
				return "In Word Lab,\nyou want to submit as many\nwords as possible.";
			case TutorialFlow.ShowTimer:
				return "This is the timer.\n\nSubmit as many words\nas you can before time\nruns out!";
			case TutorialFlow.ShowPowers:
				return "This is your power section.\n\nUse these to give you\na boost during gameplay.";
			case TutorialFlow.ShowCubes:
				return "Boom!\n\nHere are the letter cubes.\n\nTap these to spell out words.";
			case TutorialFlow.ShowSubmit:
				return "Then click here\nto submit the word!";
			case TutorialFlow.ShowPressingCubes:
				return "Try spelling the word\n\nBEARD";
			case TutorialFlow.ShowWordBacktrack:
				return "Also, if you realized that you\nmisspelled a word,\nsimply tap any letter in the word\nto backtrack to that letter.";
			case TutorialFlow.End:
				return "Nice!\n\nReady to play?";
			default:
				return "The tutorial broke.\nJordan is a bad programmer.";
		}
	}

	void DisableButtonTillNextStep()
	{
		// Clicks are ignored while the button fades from 1 to 0, until ResetButton runs for the
		// next step.
		tutorialButton.GetComponent<BoxCollider>().enabled = false;
		tutorialButton.GetComponent<UISprite>().alpha = 1f;
		tutorialButton.GetComponent<TweenAlpha>().from = 1f;
		tutorialButton.GetComponent<TweenAlpha>().to = 0f;
		tutorialButton.GetComponent<TweenAlpha>().ResetToBeginning();
		tutorialButton.GetComponent<TweenAlpha>().PlayForward();
	}

	#endregion

	#region Skipping Tutorial

	public void SkipPressed()
	{
		// Marks a skip so ShowExitButtons hides the progress button; at the natural End it stays
		// to show the final message.
		skipPressed = true;
		ShowExitButtons();
		ToggleExitButtonColors();
	}

	public void ShowExitButtons()
	{
		if(!fullScreenDim.activeInHierarchy)
		{
			fullScreenDim.SetActive(true);
		}

		if(skipPressed)
		{
			progressButton.SetActive(false);
		}
		endTutorialButtons.SetActive(true);
	}

	/// <summary>
	/// Always sets all three exit buttons to white and enables their colliders; it reads no current
	/// state.
	/// </summary>
	public void ToggleExitButtonColors()
	{
		buttonPlay.GetComponent<UIButton>().defaultColor = Color.white;
		buttonMainMenu.GetComponent<UIButton>().defaultColor = Color.white;
		buttonRestartTutorial.GetComponent<UIButton>().defaultColor = Color.white;

		buttonPlay.GetComponent<BoxCollider>().enabled = true;
		buttonMainMenu.GetComponent<BoxCollider>().enabled = true;
		buttonRestartTutorial.GetComponent<BoxCollider>().enabled = true;
	}

	#endregion
	#region Highlight Shadows

	/// <summary>
	/// Places the top shadow at +size/2 and the bottom at -size/2 around the anchor, so 300 gives
	/// ±150. It waits a frame after re-anchoring before fading in. Fading out only reverses the
	/// alpha tweens and moves nothing.
	/// </summary>
	IEnumerator PositionHighlightShadows(int size, GameObject anchorObj, bool active, float yOffset)
	{
		Transform shadowTop = highlightShadows.transform.FindChild("Top");
		Transform shadowBottom = highlightShadows.transform.FindChild("Bottom");
		if(!active) // Fading out shadows
		{
			shadowTop.GetComponent<TweenAlpha>().PlayReverse();
			shadowBottom.GetComponent<TweenAlpha>().PlayReverse();
		}
		else
		{
			shadowTop.localPosition = new Vector3(0, size/2f, 0f);
			shadowBottom.localPosition = new Vector3(0, size/-2f, 0f);
			highlightShadows.GetComponent<UIAnchor>().container = anchorObj;
			highlightShadows.GetComponent<UIAnchor>().relativeOffset = new Vector2(0, yOffset);
			yield return null;
			shadowTop.GetComponent<TweenAlpha>().PlayForward();
			shadowBottom.GetComponent<TweenAlpha>().PlayForward();
		}
	}

	#endregion

	#region Jiggle Buttons
	
	public void JiggleWordSubmitButton()
	{
		buttonWordSubmit.GetComponent<TweenPosition>().from = new Vector3(buttonWordSubmit.GetComponent<TweenPosition>().from.x, buttonWordSubmit.gameObject.transform.localPosition.y, 0);
		buttonWordSubmit.GetComponent<TweenPosition>().to = new Vector3(buttonWordSubmit.GetComponent<TweenPosition>().to.x, buttonWordSubmit.gameObject.transform.localPosition.y, 0);
		// Restarts the sideways tween from the refreshed endpoints and flashes the child Sprite's
		// colour.
		buttonWordSubmit.GetComponent<TweenPosition>().ResetToBeginning();
		buttonWordSubmit.GetComponent<TweenPosition>().PlayForward();
		buttonWordSubmit.transform.FindChild("Sprite").GetComponent<TweenColor>().ResetToBeginning();
		buttonWordSubmit.transform.FindChild("Sprite").GetComponent<TweenColor>().PlayForward();
	}

	#endregion

	#region Audio

	void PlayAudioOneShot(AudioClip clip, float volume)
	{
		audioSource.PlayOneShot(clip, volume);
	}

	/// <summary>
	/// The GameObject argument is unused; the signature matches GameObject click handlers like the
	/// one registered in Start.
	/// </summary>
	public void PlayButtonClick(GameObject go)
	{
		PlayAudioOneShot(buttonClickSound, 1f);
	}
	#endregion

	#region Button Methods

	public void EndTutorialPlayButtonClicked()
	{
		// Prepares a Basic round before the Play scene loads.
		Game.PrepareNextRound(Game.RoundType.Basic);
		Application.LoadLevel("Play");
	}

	public void EndTutorialMainMenuButtonClicked()
	{
        Application.LoadLevel("Title");
	}

	public void EndTutorialRestartTutorialButtonClicked()
	{
        Application.LoadLevel("Tutorial");
	}

	#endregion
}
