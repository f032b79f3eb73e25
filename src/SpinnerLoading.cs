/*
 * When loader is false, rotates its own transform by -speed degrees per second around z. When
 * loader is true, LoadSpinner creates at most one copy of the spinner prefab under anchor, until
 * DestroySpinner removes it.
 */
using UnityEngine;

public class SpinnerLoading : MonoBehaviour {

	public bool loader = false;
	public GameObject spinner;
	public Transform anchor;
	private GameObject loadedSpinner;
	public float speed = 11.5f;

	// Update is called once per frame
	void Update () {
		if(!loader)
			transform.Rotate(0,0,(-speed*Time.deltaTime));
	}

	public void LoadSpinner()
	{
		if(loader && spinner != null && anchor != null && loadedSpinner == null)
		{
			loadedSpinner = Instantiate(spinner) as GameObject;
			loadedSpinner.transform.parent = anchor;
			loadedSpinner.transform.localScale = Vector3.one;

		}
	}
	
	public void DestroySpinner()
	{
		Destroy(loadedSpinner);
	}
}
