/*
 * Runs the main menu. It slides the menu between Main, Options and Store positions with a
 * TweenPosition and toggles the play-mode panel, credits and gold friends. It also switches
 * Facebook-only buttons on once a Parse user exists or a login succeeds. Transitions lock through
 * _isTransitioning until MenuTransitionFinished is called, so that call must happen when the tween
 * ends or every later slide is ignored. The bubbles hide when leaving Main and reappear after a
 * delay on return.
 */
using UnityEngine;
using System.Collections;

[RequireComponent(typeof(TweenPosition))]
public class MainMenuController : MonoBehaviour
{
	/// <summary>
	/// Seconds to wait after a return slide starts before the bubbles show again.
	/// </summary>
	private const float BUBBLES_REAPPEAR_DELAY = 1.0f;
	private const float SMOOTHTIME = 1.0f;

	public enum MainMenuSection { Main, Options, Purchase, PlayModes, ToTheLab };
	public MainMenuSection Current { get; private set; }
	public Transform MainPosition;
	public Transform StorePosition;
	public Transform OptionsPosition;
	public GameObject FacebookLoginMainButton;
	public GameObject CreditsMenu;
	public GameObject GoldFriends;
	public GameObject Bubbles;

	public UIButton[] FacebookButtons;
	public GameObject[] FacebookToggledObjects;

	public float TransitionDuration = 2.0f;
	public string GameLevel = "SinglePlayer";

	/// <summary>
	/// Set by each slide request and cleared only by MenuTransitionFinished; while set, further
	/// slide requests are ignored.
	/// </summary>
	private bool _isTransitioning = false;
	private Vector3 _startPos;
	private Vector3 _endPos;

	private TweenPosition tweenPosition;
	public Facebooker facebooker;

	void Awake() {
		tweenPosition = gameObject.GetComponent<TweenPosition>();
		facebooker = new Facebooker();
	}

	/// <summary>
	/// The login button is shown and Facebook buttons are disabled first. An existing Parse user
	/// enables them at once; otherwise login events are awaited.
	/// </summary>
	private void Start() {
		DisableFacebookMenu();
		if( Parse.ParseUser.CurrentUser != null ) {
			EnableFacebookMenu();
		} else {
	        Facebooker.loginSuccess += EnableFacebookMenu;
	        Facebooker.loginFailed += FailedLoginAttempt;
		}
	}


	/// <summary>
	/// Slides from the Main position to the Options position and hides the bubbles for the trip.
	/// </summary>
	public void GoToOptions()
	{
		if( !_isTransitioning ) {
			Current = MainMenuSection.Options;
			_startPos = MainPosition.transform.localPosition;
			_endPos = OptionsPosition.transform.localPosition;
			_isTransitioning = true;
			Bubbles.SetActive(false);
			StartMenuTween();
		}
	}

	public void GoToStore()
	{
		if (!_isTransitioning ) {
			Current = MainMenuSection.Purchase;
			_startPos = MainPosition.transform.localPosition;
			_endPos = StorePosition.transform.localPosition;
			_isTransitioning = true;
			Bubbles.SetActive(false);
			StartMenuTween();
		}
	}

	public void BackToMainFromOptions()
	{
		if (!_isTransitioning ) {
			Current = MainMenuSection.Main;
			_startPos = OptionsPosition.transform.localPosition;
			_endPos = MainPosition.transform.localPosition;
			_isTransitioning = true;
			// Any pending reappear is cancelled before a new one starts, so only the latest
			// return's delay shows the bubbles. Stopping by name works because the coroutine was
			// started by name.
			StopCoroutine("DelayTurnOnBubbles");
			StartCoroutine("DelayTurnOnBubbles", BUBBLES_REAPPEAR_DELAY);
			StartMenuTween();
		}
	}

	public void BackToMainFromStore()
	{
		if (!_isTransitioning ) {
			Current = MainMenuSection.Main;
			_startPos = StorePosition.transform.localPosition;
			_endPos = MainPosition.transform.localPosition;
			_isTransitioning = true;
			StopCoroutine("DelayTurnOnBubbles");
			StartCoroutine("DelayTurnOnBubbles", BUBBLES_REAPPEAR_DELAY );
			StartMenuTween();
		}
	}

    /// <summary>
    /// ResetToBeginning before PlayForward restarts the tween from _startPos even if it already
    /// played. Without a TweenPosition component the position does not change and the lock stays
    /// set.
    /// </summary>
    public void StartMenuTween()
    {
		TurnOffObjectsTransition();
        if (!tweenPosition) {
            tweenPosition = gameObject.GetComponent<TweenPosition>();
        }
        if (tweenPosition) {
            tweenPosition.from = _startPos;
            tweenPosition.to = _endPos;
            tweenPosition.ResetToBeginning();
            tweenPosition.PlayForward();
        }
    }

    public void MenuTransitionFinished()
    {
        _isTransitioning = false;
    }

	/// <summary>
	/// Toggles between Main and PlayModes. In any other section it only hides the gold friends
	/// panel. The login button returns only when no Parse user exists.
	/// </summary>
	public void PlayGame() {
		TurnOffObjectsTransition();
		if (Current == MainMenuSection.Main) {
			Current = MainMenuSection.PlayModes;
			FacebookLoginMainButton.SetActive(false);
		} else if (Current == MainMenuSection.PlayModes) {
			Current = MainMenuSection.Main;
			if (Parse.ParseUser.CurrentUser == null) {
				FacebookLoginMainButton.SetActive(true);
			}
		}
	}

	public void VersusButton() {
		Application.LoadLevel("Multiplayer");
	}

	public void CollectionsButton() {
		Application.LoadLevel("Collections");
	}

	public void TutorialButton() {
        Application.LoadLevel("Tutorial");
	}

	public void HighscoresButton() {
		Application.LoadLevel("Highscores");
	}
	
	/// <summary>
	/// The temporary back event lets the device back button close the credits panel.
	/// </summary>
	public void CreditsButton() {
		CreditsMenu.SetActive(true);
		BackButton.Instance.RegisterTempBackEvent(CloseCredits);
	}
	
	
	private void CloseCredits() {
		CreditsMenu.SetActive(false);
	}

	public void FacebookLogin() {
		FacebookLoginMainButton.SetActive(false);
		facebooker.Login();
	}

	void FailedLoginAttempt() {
		FacebookLoginMainButton.SetActive(true);
	}


	public void ShowGoldFriends() {
		if (GoldFriends.activeSelf ) {
			GoldFriends.SetActive(false);
		} else {
			GoldFriends.SetActive(true);
		}
	}

	void DisableFacebookMenu() {
		FacebookLoginMainButton.SetActive(true);
		for (int i = 0; i < FacebookToggledObjects.Length; i++) {
			FacebookToggledObjects[i].SetActive(true);
		}
		for (int i = 0; i < FacebookButtons.Length; i++) {
			FacebookButtons[i].isEnabled = false;
		}
	}

	/// <summary>
	/// Unsubscribes itself, so one login enables the menu only once; it is the exact inverse of
	/// DisableFacebookMenu.
	/// </summary>
	void EnableFacebookMenu() {
		Facebooker.loginSuccess -= EnableFacebookMenu;
		Facebooker.loginFailed -= FailedLoginAttempt;
		FacebookLoginMainButton.SetActive(false);
		for (int i = 0; i < FacebookToggledObjects.Length; i++) {
			FacebookToggledObjects[i].SetActive(false);
		}
		for (int i = 0; i < FacebookButtons.Length; i++) {
			FacebookButtons[i].isEnabled = true;
		}
	}

	/// <summary>
	/// The login events are static, so without unsubscribing they would keep calling into this
	/// destroyed controller.
	/// </summary>
	void OnDestroy() {
		Facebooker.loginSuccess -= EnableFacebookMenu;
		Facebooker.loginFailed -= FailedLoginAttempt;
	}

	private void TurnOffObjectsTransition() {
		GoldFriends.SetActive(false);
	}
	
	
	/// <summary>
	/// Run by name from the back-to-main methods with BUBBLES_REAPPEAR_DELAY as the wait.
	/// </summary>
	private IEnumerator DelayTurnOnBubbles(float amount)
	{
		yield return new WaitForSeconds(amount);
		Bubbles.SetActive(true);
	}
}
