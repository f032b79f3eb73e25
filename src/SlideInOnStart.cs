/*
 * After waiting 0.35 seconds, restricts the parent scroll view back within its bounds.
 */
using UnityEngine;
using System.Collections;

public class SlideInOnStart : MonoBehaviour {

	// Use this for initialization
	IEnumerator Start () {
		yield return new WaitForSeconds(0.35f);
		transform.parent.GetComponent<UIScrollView>().RestrictWithinBounds(false, true, false);
	}
}
