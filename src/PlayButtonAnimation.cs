/*
 * Each ToggleAnimation call plays the up or down clip from its start, alternating between them;
 * the first call plays up because isDown starts true.
 */
using UnityEngine;

public class PlayButtonAnimation : MonoBehaviour {

    bool isDown = true;

	public void ToggleAnimation () {
        if(isDown) {
            animation["PlayButtonsTweenUp"].time = 0.0f;
            animation.Play("PlayButtonsTweenUp");
            isDown =false;
        }
        else {
            animation["PlayButtonsTweenDown"].time = 0.0f;
            animation.Play("PlayButtonsTweenDown");
            isDown = true;
        }
	}
}
