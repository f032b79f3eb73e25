/*
 * Shows a scene at normal speed for waitTimeSwitch seconds, then restores the earlier time scale
 * and loads the next scene in build order.
 */
using UnityEngine;

public class Logo : MonoBehaviour {
	private float startTime;

	public float waitTimeSwitch = 7;
	private float currentTimeScale = 1;
	

	void Awake()
	{
		currentTimeScale = Time.timeScale;
		Time.timeScale = 1;
	}

		
	void Start () {
		startTime = Time.time;
	}
	
	// Update is called once per frame
	void Update () {
		if((startTime + waitTimeSwitch) <= Time.time)
		{
			Time.timeScale = currentTimeScale;
			LoadNextLevel();
		}
	}
	
	public void LoadNextLevel()
	{
		Application.LoadLevel(Application.loadedLevel + 1);
	}
}
