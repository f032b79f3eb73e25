using UnityEngine;

public class Spinner_Animator : MonoBehaviour {

	UISprite spinner;


	// Use this for initialization
	void Start () {

		spinner = gameObject.GetComponent<UISprite>();

	}
	private float spinVel = 0;
	// Update is called once per frame
	void Update () {

		// The target fill swings between -0.0425 and 0.8075 and is eased over 0.1 seconds.
		spinner.fillAmount = Mathf.SmoothDamp(spinner.fillAmount,(Mathf.Abs(Mathf.Sin(Time.time * 2))-0.05f) * 0.85f,ref spinVel,0.1f);
		transform.Rotate(Vector3.back * 3);
		// Extra spin only while the fill is growing.
		if (spinVel > 0)
		{
			transform.Rotate(Vector3.back * spinVel * 5.5f);
		}
	}
}
