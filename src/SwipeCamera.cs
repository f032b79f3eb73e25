/*
 * Turns a press-and-release drag into main menu slides on the MainMenuController on the same
 * object. The controller's Current section picks which slide runs, and a release in any other
 * section does nothing.
 */
using UnityEngine;

public class SwipeCamera : MonoBehaviour {
	private MainMenuController mainMenuController;
	private Vector3 origin = Vector3.zero;
	public float distanceThreshold = 125.0f;
	
	void Start()
    {
		mainMenuController = GetComponent<MainMenuController>();
	}
	
	void Update()
	{
        if (Input.GetMouseButtonDown(0))
        {
        	origin = Input.mousePosition;
        }
        else if (Input.GetMouseButtonUp(0) )
        {
			// A release counts as a swipe only if it is at least distanceThreshold (125 by
			// default) from the press point; shorter drags are ignored.
			if (Vector3.Distance(origin, Input.mousePosition) >= distanceThreshold)
			{
				// Release to the right of the press goes Options to Main or Main to Store; release
				// to the left goes Store to Main or Main to Options.
				if (origin.x < Input.mousePosition.x) { // going right to left
					if (mainMenuController.Current == MainMenuController.MainMenuSection.Options ) {
						mainMenuController.BackToMainFromOptions();
					} else if (mainMenuController.Current == MainMenuController.MainMenuSection.Main ) {
						mainMenuController.GoToStore();
					}
				} else
				{ // going left to right
					if (mainMenuController.Current == MainMenuController.MainMenuSection.Purchase ) {
						mainMenuController.BackToMainFromStore();
					} else if (mainMenuController.Current == MainMenuController.MainMenuSection.Main ) {
						mainMenuController.GoToOptions();
					}
				}
			}
		}
	}
}
