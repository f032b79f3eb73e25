using UnityEngine;
using System.Collections.Generic;

public class BackgroundController : MonoBehaviour {

	public List<ParticleSystem> bubbles = new List<ParticleSystem>();

	void Update () {
		// The integer Random.Range excludes its max: values 1 to 99, so about a 1-in-99 chance
		// each frame. Index runs over the whole list.
		int random = Random.Range(1,100);
		if (random == 50) {
			int index = Random.Range(0,bubbles.Count);
			bubbles[index].Play();
		}
	}
}
