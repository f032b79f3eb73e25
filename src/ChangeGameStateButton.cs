/*
 * On click, switches the scene's Game to a preset state, then deactivates each listed object.
 */
using UnityEngine;

public class ChangeGameStateButton : MonoBehaviour 
{
	public Game.State changeToState;
	public GameObject[] disables;
	
	void OnClick()
	{
		SceneSingleton<Game>.Instance.ChangeState(changeToState);
		foreach(GameObject go in disables)
			go.SetActive(false);
	}
}
